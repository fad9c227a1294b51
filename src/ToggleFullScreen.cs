/*
 * Toggles full screen through GameSettings whenever the F key is pressed.
 */
using UnityEngine;

public class ToggleFullScreen : MonoBehaviour {
	
	void Update () {
		if( Input.GetKeyDown( KeyCode.F ) ){
			GameSettings.ToggleFullScreen();
		}
	}
}
