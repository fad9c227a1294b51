/*
 * Waits two frames, assigns the red and blue objects through the combatant manager, and then
 * raises the CharactersLoaded game event.
 */
using UnityEngine;
using System.Collections;

public class TralalaSendCharactersLoaded : MonoBehaviour {

	public CombatantManager combatantManager;
	public GameObject red;
	public GameObject blue;

	IEnumerator Start () {
		yield return null;
		yield return null;
		combatantManager.AssignColours( red, blue );
		GameEvents.OnGameStateEvent( GameEventType.CharactersLoaded );
	}
}
