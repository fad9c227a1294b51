/*
 * Holds the shared button style and click sound. Button draws a GUI.Button in that style, plays
 * the click sound at the main camera's position when the button is clicked, and returns the click
 * result. PlayClick does nothing when no sound is assigned.
 */
using UnityEngine;

public class SharedGUI : MonoBehaviour {

	public Texture2D button;
	public Texture2D buttonHover;
	public Texture2D buttonDown;

	public GUIStyleAsset buttonStyle;
	public AudioAsset clickSound;


	public bool Button ( Rect rect ) {
		return Button ( rect , string.Empty );
	}

	public bool Button ( Rect rect , string label ) {
		bool result = GUI.Button( rect, label, buttonStyle.guiStyle );
		if ( result ) {
			PlayClick();
		}
		return result;
	}

	public void PlayClick() {
		if ( clickSound ) {
			AudioPlayer.Blast ( clickSound , Camera.main.transform.position );
		}
	}

}
