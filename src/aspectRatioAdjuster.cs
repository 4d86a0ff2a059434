/*
 * Keeps the camera controller's minimum orthographic size fitted to the screen aspect so a fixed
 * width stays visible, in edit mode too.
 */
using UnityEngine;
using EasyButtons;

[ExecuteInEditMode]
public class aspectRatioAdjuster : MonoBehaviour{
	public cameraAnimationController camAnimController;
	[Range(-1, 1)] public int adaptPosition;
	public float defaultWidth;
	public float defaultHeight;
	public bool maintainWidth = true;
	public AnimationClip clip;

	Vector3 CameraPos;

	[Button]
	void Adjust(){
		CameraPos = Camera.main.transform.position;
		if(maintainWidth){
			// Width divided by aspect gives the needed size, held between 6 and 10; a width of 16
			// at aspect 2 gives 8.
			float tempVal = Mathf.Clamp(defaultWidth / Camera.main.aspect, 6, 10);
			camAnimController.minScopeSizeOffset = tempVal - camAnimController.minScopeSize;
		}
		Debug.Log("Adjusted.");
	}
	
	void Update(){
		// While maintainWidth is set, this runs every frame and overwrites any other value of
		// minScopeSize.
		if(maintainWidth){ camAnimController.minScopeSize = Mathf.Clamp(defaultWidth / Camera.main.aspect, 6, 10); }
	}
}
