using Hellmade.Sound;
using UnityEngine;

public class destroyMe : MonoBehaviour
{
    private float timer;
    public float deathtimer=10;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Adds scaled time, so a timeScale of 0 also pauses this countdown.
        timer += Time.deltaTime;
        if (timer >= deathtimer)
        {
            Destroy(gameObject);
        }
    }

   
}
