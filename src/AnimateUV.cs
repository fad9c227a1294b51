using UnityEngine;

public class AnimateUV : MonoBehaviour {

	public bool u = false, v = false;
	public Material mat;
	public float scrollSpeed = 0.5f;
  
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Grows without bound with Time.time; only the v offset moves, whatever u and v are set
		// to.
		float offset = Time.time * scrollSpeed;
		mat.SetTextureOffset ("_MainTex", new Vector2(0, offset));
	}
}
