using UnityEngine;

/// <summary>
/// Does what an animation clip would in the Unity scene: moves its object at a steady velocity, and
/// drives one animator parameter from 0 to 1 over the clip's length, re-entering the state as it loops.
/// </summary>
public class ClipStandIn : MonoBehaviour
{
    public Vector3 velocity;
    public Animator animator;
    public string state, parameter;
    public float length = 1;
    float t;

    void Start()
    {
        if (animator) animator.Play(state);
    }

    void Update()
    {
        transform.position += velocity * Time.deltaTime;
        if (!animator) return;
        t += Time.deltaTime;
        if (t > length)
        {
            t = 0;
            animator.Play(state);
        }
        animator.SetFloat(parameter, t / length);
    }
}
