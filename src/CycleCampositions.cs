/*
 * Snaps this object to one of a list of preset transforms and steps through them with Left, Right
 * or Space, wrapping at both ends and syncing MouseLook's rotation after each jump.
 */
using UnityEngine;
using System.Collections.Generic;

public class CycleCampositions : MonoBehaviour
{
	public int currentCam;
	public List<Transform> cameraPosition = new List<Transform>();
	
	private MouseLook mouseLook;
	
	// Use this for initialization
	void Start () {
		transform.position = cameraPosition[currentCam].position;
		transform.rotation = cameraPosition[currentCam].rotation;	
		mouseLook = this.gameObject.GetComponent<MouseLook>();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.Space))
		{
			if(Input.GetKeyDown(KeyCode.LeftArrow))
			{
				currentCam--;
			}
			
			if(Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.Space))
			{
				currentCam++;
			}
		
			// Example: with 4 positions, Left at 0 gives -1 and wraps to 3; Right at 3 gives 4 and
			// wraps to 0.
			if(currentCam == -1)
			{
				currentCam = cameraPosition.Count - 1;
			}
			
			if(currentCam == cameraPosition.Count)
			{
				currentCam = 0;				
			}
			
			Debug.Log(currentCam);
			transform.position = cameraPosition[currentCam].position;
			transform.rotation = cameraPosition[currentCam].rotation;
			
			mouseLook.SetRotation(transform.rotation);
		}
	}
}
