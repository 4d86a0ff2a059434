/*
 * Drives lanes from an animator state: entering hides both lane sets, then as "Scale Over Time"
 * reaches two set points the mid lane and then the center lanes switch on, and leaving the state
 * turns the center lanes on.
 */
using UnityEngine;

public class animScriptTest : StateMachineBehaviour{
	public lanesController laneController;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		// The first entry only finds the controller and returns, so the lanes are not deactivated
		// on that entry.
		if(!laneController){
			laneController = FindObjectOfType<lanesController>();
			return;
		}
		
		laneController.deactivateBoth(false);
	}

	public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		if(!laneController){ return; }

		// Clamping and then comparing tests whether the value is at least 0.49: 0.6 clamps to 0.49
		// and fires, but 0.3 does not.
		if(Mathf.Clamp(animator.GetFloat("Scale Over Time"), 0, 0.49f) == 0.49f){ laneController.activateMidlane(true); }
		if(Mathf.Clamp(animator.GetFloat("Scale Over Time"), 0, 0.99f) == 0.99f){ laneController.activateMidlane(false); laneController.activateCenterLanes(true);}
	}

	public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){
		if(!laneController){ return; }

		laneController.activateCenterLanes(true);
	}
}
