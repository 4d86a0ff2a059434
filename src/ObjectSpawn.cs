using System.Collections;
using UnityEngine;

/// <summary>
/// Sends one object at a time down its lane or track, from its own position and rotation.
/// </summary>
public class ObjectSpawn : MonoBehaviour
{
    public GameObject[] objects;
    public float spawnDelay = 0.5f;
    public bool waiting;
    public CarMovement spawnedVehicle;

    public delegate void spawnEvent();
    public spawnEvent OnObjectSpawned, OnObjectDestroyed;

    GameObject spawnedObject;
    bool spawnedAlive;
    int next;

    void Update()
    {
        if (spawnedAlive && !spawnedObject)
        {
            spawnedAlive = false;
            if (OnObjectDestroyed != null)
            {
                OnObjectDestroyed();
            }
        }
        // The delay lets the object that cleared waiting be gone before the next one comes.
        if (gameManager.instance.gameStarted && tutorialModule.instance.tutorialCompleted && !waiting)
        {
            waiting = true;
            Invoke("spawn", spawnDelay);
        }
    }

    void spawn()
    {
        waiting = true;
        spawnedObject = Instantiate(objects[next], transform.position, transform.rotation);
        next = (next + 1) % objects.Length;
        spawnedAlive = true;

        CarMovement car = spawnedObject.GetComponent<CarMovement>();
        if (car)
        {
            car.objectSpwaner = this;
            spawnedVehicle = car;
        }
        trainMover train = spawnedObject.GetComponent<trainMover>();
        if (train)
        {
            train.spawner = this;
        }
        if (OnObjectSpawned != null)
        {
            OnObjectSpawned();
        }
    }

    public IEnumerator SpawnDownObject(int count, float delay)
    {
        for (int i = 0; i < count; i++)
        {
            spawn();
            yield return new WaitForSeconds(delay);
        }
    }
}
