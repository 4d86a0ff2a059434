/*
 * Each frame, in edit mode too, eases the camera's orthographic size toward a base size plus
 * offsets and sets the camera's height. A static field holds the controller that last ran Awake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class cameraAnimationController : MonoBehaviour{
	public static cameraAnimationController instance;
	public Camera cam;
	public float minScopeSize;
	public float minScopeSizeOffset;
	[HideInInspector] public float yOffset;
	[Range(-30, 30)] public float adjustedYOffset;
	public float scopeOffset;
	public float zoomSpeed = 1;
	private float tempOffset;
	private float adjustedOffset;

	private void Awake(){
		instance = this;
	}

	private void Update(){
		tempOffset = minScopeSize + minScopeSizeOffset;
		adjustedOffset = tempOffset + scopeOffset;

		// Only a positive scopeOffset widens the target; at zero or below the target falls back to
		// the base size.
		if(adjustedOffset > tempOffset){
			// Lerping by deltaTime times zoomSpeed closes a frame-scaled share of the gap, so the
			// size eases in rather than moving at a fixed speed.
			cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, adjustedOffset, Time.deltaTime * zoomSpeed);
		}
		else {
			cam.orthographicSize = Mathf.Lerp(cam.orthographicSize, tempOffset, Time.deltaTime * zoomSpeed);
		}

		// The hidden yOffset plus the inspector tweak gives the height; x and z stay unchanged.
		float offset = yOffset + adjustedYOffset;

		cam.transform.position = new Vector3(cam.transform.position.x, offset, cam.transform.position.z);
	}
}
