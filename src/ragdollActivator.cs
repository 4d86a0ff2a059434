/*
 * Turns the ragdoll on by making every listed Rigidbody non-kinematic, so physics moves it.
 */
using UnityEngine;

public class ragdollActivator : MonoBehaviour
{
    public Rigidbody[] parts;

    public void activateRagdoll()
    {
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].isKinematic = false;
        }
    }
}
