using UnityEngine;

public class objectBreaker : MonoBehaviour
{
    public GameObject brokenPrefab;

    /// <summary>
    /// Swaps the whole object for its broken pieces.
    /// </summary>
    public void breakMe()
    {
        Instantiate(brokenPrefab, transform.position, transform.rotation);
        Destroy(gameObject);
    }
}
