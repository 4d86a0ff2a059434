using UnityEngine;
using UnityEngine.Android;

/// <summary>
/// Asks for the storage permission that saving screenshots needs.
/// </summary>
public class AndroidPermissionsUsage : MonoBehaviour
{
    public static AndroidPermissionsUsage Instance;

    void Awake()
    {
        Instance = this;
    }

    public void InitiatePermissionsUsage()
    {
        if (!Permission.HasUserAuthorizedPermission(Permission.ExternalStorageWrite))
        {
            Permission.RequestUserPermission(Permission.ExternalStorageWrite);
        }
    }
}
