/*
 * Spins a target around its Y axis while shouldRotate is set. The flag is set by the game-over
 * event or by the target entering this trigger, and cleared when the target leaves or StopRotate
 * runs. StopRotate shows the back button and fires the static OnDestroyCar. It then puts this
 * transform and its first child back to fixed local poses and swaps the barriers for a fresh one.
 */
using UnityEngine;

public class rotationPoint : MonoBehaviour {
	// Use this for initialization
	void Start () {
        gameManager.instance.OnGameOver += () => {
            shouldRotate = true;
        };
        Backup = transform;
	}

	// Update is called once per frame
	void Update () {
        if(shouldRotate==false){
            return;
        }
        // The step is per frame, not scaled by time: speed 2 at 60 frames per second turns 120
        // degrees each second.
        target.eulerAngles = new Vector3(target.eulerAngles.x, target.eulerAngles.y + speed, target.eulerAngles.z);
	}

    public void StopRotate(){
        ShopBackBackButton.SetActive(true);
        shouldRotate = false;
        OnDestroyCar();
        transform.localPosition = new Vector3(-7.6f, 0, -9.2f);
        transform.localEulerAngles = new Vector3(45, 45, 0);
        transform.GetChild(0).localPosition=new Vector3(0, 0, -570);
        // Each listed barrier is destroyed before resetBarriors creates the replacement.
        foreach (var bariors in Barrier){
            Destroy(bariors);
        }
        resetBarriors();
    }

    private void OnTriggerEnter(Collider col){
        if(col.gameObject==target.gameObject){
        shouldRotate = true;
        }
    }

    private void OnTriggerExit(Collider col){
        if(col.gameObject==target.gameObject)
            shouldRotate = false;
    }

    public delegate void CarDestroyCar();
    public static CarDestroyCar OnDestroyCar;


    public Transform target;
    public float speed;
    public bool shouldRotate;

    private Transform Backup;


    public GameObject ShopBackBackButton;

    public GameObject[] Barrier;
    public GameObject[] BarrierPrefab;
    public GameObject BarrierParent;

    public void HideBackButton(){
        ShopBackBackButton.SetActive(false);
    }

    public void resetBarriors(){
        // Only the first prefab is used, and the new instance fills slot 0 at the parent's origin.
        GameObject obj = Instantiate(BarrierPrefab[0], BarrierParent.transform);
        obj.transform.localPosition=new Vector3(0, 0, 0);
        obj.transform.localEulerAngles = new Vector3(0, 0, 0);
        Barrier[0] = obj;
    }
}
