/*
 * Swings a hinge-jointed barrier in time with a spawner. It drives the spring target to -1.5 when
 * an object spawns, but only from level 2 on, and back to 75 when that object is destroyed.
 */
using UnityEngine;

public class barrierController : MonoBehaviour
{
    public HingeJoint joint;
    public ObjectSpawn spawner;
    
    void Start()
    {
        if( spawner == null && GameObject.Find("Train_Spawner")){
            spawner = GameObject.Find("Train_Spawner").GetComponent<ObjectSpawn>();
        }
        // JointSpring is a struct, so it is copied, changed and assigned back for the change to
        // take effect.
        spawner.OnObjectSpawned += () =>
        {
            if(joint && ProgressTracker.instance.currentLevel >= 2){
                JointSpring jointSpring = joint.spring;
                jointSpring.targetPosition = -1.5f;
                joint.spring = jointSpring;
            }
        };
        spawner.OnObjectDestroyed += () =>
        {
            if(joint){
               JointSpring jointSpring = joint.spring;
               jointSpring.targetPosition = 75f;
               joint.spring = jointSpring; 
            }
        };
    }
}
