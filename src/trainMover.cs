/*
 * Plays an approach sound as soon as a train exists, then removes the train when it enters a
 * trigger tagged "Destroyer" or when rotationPoint raises OnDestroyCar; both paths clear the
 * spawner's waiting flag.
 */
using Hellmade.Sound;
using UnityEngine;

public class trainMover : MonoBehaviour
{
    public ObjectSpawn spawner;
    public AudioClip TrainComingSound;
    int soundid;
    private void Awake()
    {
        // The id is kept so this train's sound can be found and stopped when it is removed.
        soundid = EazySoundManager.PlaySound(TrainComingSound, 1);
    }
    private void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Destroyer")
        {
            Destroy(gameObject);
            spawner.waiting = false;
            // Any exception from looking up or stopping the sound is swallowed.
            try{
                Audio audio = EazySoundManager.GetAudio(soundid);
                if (audio.Activated)
                {
                    audio.Stop();
                }
            }
            catch (System.Exception){}
            
        }
    }

    private void OnEnable()
    {
        // Pairing this with OnDisable keeps the static event from calling a disabled or destroyed
        // train.
        rotationPoint.OnDestroyCar += DestroySelf;
    }

    private void OnDisable()
    {
        rotationPoint.OnDestroyCar -= DestroySelf;
    }

    public void DestroySelf()
    {
        spawner.waiting = false;
        Destroy(gameObject);
    }
}
