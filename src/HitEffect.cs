using UnityEngine;

public class HitEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
        // Moves the spark 0.5 units along the line toward the main camera.
        Vector3 diff = (Camera.main.transform.position - transform.position).normalized;
        Vector3 newPos = transform.position + diff * 0.5f;

        transform.position = newPos;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
