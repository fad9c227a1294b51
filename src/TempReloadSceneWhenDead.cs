/*
 * Waits for the CharactersLoaded game event, then checks each frame whether any combatant's health
 * has reached zero or below. When one has, it picks the combatant of the other colour as winner
 * and draws a banner naming them, with a replay prompt. Pressing Q reloads the configured scene at
 * any time once enabled.
 */
using UnityEngine;

public class TempReloadSceneWhenDead : MonoBehaviour {

	public GUIStyleAsset winStyleAsset;
	public CombatantManager combatantManager;
	private Combatant winner;
	private GUIStyle myStyle;

	public string sceneToLoad;

	private void Awake(){
		myStyle = new GUIStyle( winStyleAsset.guiStyle );
		myStyle.fontSize = 30;
		// Starts disabled, so Update and OnGUI do not run until OnGameEvent sees CharactersLoaded.
		enabled = false;
		GameEvents.gameStateEvent.Subscribe( OnGameEvent );
	}

	private void OnGameEvent( GameEventType gameEvent ){
		if( gameEvent == GameEventType.CharactersLoaded ){
			enabled = true;
		}
	}
	
	void Update () {
		CheckWinner();
	}

	private void CheckWinner(){
		if( Input.GetKeyDown( KeyCode.Q ) ){
			Application.LoadLevel( sceneToLoad );
		}

		// Once set, the winner stays fixed and the scan stops for good.
		if( winner != null ) return;

		foreach( Combatant c in combatantManager.combatants ) {
			// The first dead combatant found decides the result; for example, a dead Blue makes
			// combatantManager.red the winner.
			if( c.currentHealth <= 0f ){
				if( c.colour == Combatant.Colour.Blue ){
					winner = combatantManager.red;
				} else if ( c.colour == Combatant.Colour.Red ){
					winner = combatantManager.blue;
				}
				return;
			}
		}
	}

	void OnGUI(){
		if( winner == null ) return;

		float width = 400f;
		
		Rect winTextRect = new Rect( (Screen.width - width)/2f, Screen.height/4f, width, 50f );
		
		myStyle.normal.textColor = winner.colour == Combatant.Colour.Blue ? Color.blue : Color.red;
		// Reset on every call because the prompt below shrinks the shared style to 15.
		myStyle.fontSize = 30;
		Color guiOgColour = GUI.color;
		Color blackness = Color.black;
		blackness.a = 0.25f;
		GUI.color = blackness;
		GUI.DrawTexture( winTextRect, Imaging.blankTexture );
		GUI.color = guiOgColour;
		GUI.Label( winTextRect, winner.name.ToUpper() + " WINS!", myStyle );

		winTextRect.y += 50f;
		myStyle.fontSize = 15;
		GUI.color = blackness;
		GUI.DrawTexture( winTextRect, Imaging.blankTexture );
		GUI.color = guiOgColour;
		GUI.Label( winTextRect, "Press Q to play again.", myStyle );
	}

}
