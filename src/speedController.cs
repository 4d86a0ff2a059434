/*
 * Each time playerController fires OnSpeedChanged, raises the Animator's "speed multiplier" float
 * by 0.5, e.g. from 1 to 1.5. It subscribes in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class speedController : MonoBehaviour {
    public Animator anim;
	// Use this for initialization
	void Start () {
        anim = GetComponent<Animator>();
        playerController.instance.OnSpeedChanged += IncrementSpeed;
	}

    void OnDestroy()
    {
        playerController.instance.OnSpeedChanged -= IncrementSpeed;
    }

    void IncrementSpeed(){
        var sM = anim.GetFloat("speed multiplier");
        sM += 0.5f;
        anim.SetFloat("speed multiplier", sM);
    }
}
