using UnityEngine;

public class faceObject : MonoBehaviour
{
    public GameObject lookAt;

    // Update is called once per frame
    void Update()
    {
        // Unity's bool check also skips a target that has been destroyed.
        if (lookAt)
        {
            transform.LookAt(lookAt.transform);
        }
    }
}
