using UnityEngine;

/// <summary>
/// Toggles this object's renderer and collider together; Start fills either field only when a
/// component of that type is present.
/// </summary>
public class setState : MonoBehaviour {
    public MeshRenderer renderer;
    public Collider col;
    [EasyButtons.Button]
    private void Start()
    {
        if(GetComponent<Collider>())
        col = GetComponent<Collider>();

        if(GetComponent<MeshRenderer>())
        renderer = GetComponent<MeshRenderer>();
    }
    public void state(bool value){
        // A field may be empty, so each part is switched only if set.
        if (renderer)
            renderer.enabled = value;
        if (col)
            col.enabled = value;
    }
}
