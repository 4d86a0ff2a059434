using UnityEngine;

public class CameraTransofrm : MonoBehaviour
{
    public Transform camT;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Copies only the local position, every frame; rotation is left unchanged.
        this.gameObject.transform.localPosition = camT.localPosition;
                
	}

}
