/*
 * Saves a PNG screenshot from an inspector button and names each file with a counter that goes up
 * after every capture.
 */
using UnityEngine;
using EasyButtons;

public class captureScreenshot : MonoBehaviour{
	public int counter = 0;
	public int resolutionMultiplier = 1;
	public string name = "Screenshot ";
	
	[Button]
	public void capture(){
		ScreenCapture.CaptureScreenshot("/Volumes/Data/jdoe/DownTheSignal/DownTheSignal/Recordings/" + name + counter + ".png");
		// Raising the counter after each capture gives the next file a new name.
		counter++;
	}
}
