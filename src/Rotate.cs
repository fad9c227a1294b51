using UnityEngine;

public class Rotate : MonoBehaviour
{
	public float X_Rot, Y_Rot, Z_Rot;
	
	// Update is called once per frame
	void Update ()
	{
		// Rates are in degrees per second; scaling by deltaTime keeps the spin independent of
		// frame rate.
		transform.Rotate(X_Rot*Time.deltaTime, Y_Rot*Time.deltaTime, Z_Rot*Time.deltaTime);
	}
}
