/*
 * Waits delay seconds after Start, then begins loading the scene "test" asynchronously.
 */
using UnityEngine;

public class sceneLoader : MonoBehaviour {

    public float delay = 2f;
	// Use this for initialization
	void Start () {
        Invoke("loadScene",delay);
	}

    private void loadScene(){
        Application.LoadLevelAsync("test");
    }
}
