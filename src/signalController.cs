/*
 * Keeps a stop flag that flips on each click of this object's collider, and sets the light
 * Animator's "init" while ObjectSpawn reports an object spawned and not yet destroyed.
 */
using UnityEngine;

public class signalController : MonoBehaviour
{
    public bool stop;
    public Animator anim;

    public ObjectSpawn spawner;
    // Start is called before the first frame update
    void Start()
    {
        spawner.OnObjectSpawned += animateLight;
        spawner.OnObjectDestroyed += stopLightAnimation;
    }

    private void OnMouseDown()
    {
        if (stop)
        {
            stop = false;
        }
        else
        {
            stop = true;
        }
    }

    private void animateLight()
    {
        anim.SetBool("init", true);
    }

    private void stopLightAnimation()
    {
        anim.SetBool("init", false);
    }

    /// <summary>
    /// Clears stop. Because the method is named Reset, Unity also calls it when the component is
    /// reset in the editor.
    /// </summary>
    public void Reset()
    {
        stop = false;
    }
}
