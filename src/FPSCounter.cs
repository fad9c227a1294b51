/*
 * Displays a frame rate near the bottom-left corner. A coroutine counts frames over half-second
 * windows, and OnGUI draws the last result.
 */
using UnityEngine;
using System.Collections;

public class FPSCounter : MonoBehaviour {
		
    public GUIStyleAsset styleAsset;

	private float frames;	
    private float sampleTime = 0.5f;
	private float seconds;
	private float fps;
	
	void Start ()
	{
		StartCoroutine("DoFPS");
	}	
	
	IEnumerator DoFPS()
	{
		while (true)
		{
		    Timer t = new Timer(sampleTime);
			fps = frames / sampleTime;
			// For example, 60 frames in 0.5 s gives 120 − 2 = 118. The first reading is 0 because
			// no frames have been counted yet.
			fps -= 2; 
			if (fps < 0) fps = 0;
			frames= 0;	
			while(t)
			{
				frames++;
				yield return null;
			}
		}       
	}	
	
	void OnGUI()
	{
		Rect r = new Rect(25, Screen.height - 50, 300, 20);
		GUI.Label(r, fps.ToString("#0.0"), styleAsset.guiStyle);
	}		
}
