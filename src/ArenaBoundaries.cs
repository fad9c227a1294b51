/*
 * Keeps both combatants within the arena radius. It is disabled until MatchBegan, then in each
 * LateUpdate it moves any combatant farther than radius from the centre back to where it stood at
 * the end of the previous LateUpdate.
 */
using UnityEngine;

public class ArenaBoundaries : MonoBehaviour {
	public Arena arena;
	private CombatantManager _combatantManager;
	CombatantManager combatantManager { get {
			if (_combatantManager == null)
				_combatantManager = GameObject.FindWithTag("Managers").GetComponentInChildren<CombatantManager>();
			return _combatantManager;
		}}

	/// <summary>
	/// Positions recorded at the end of each LateUpdate; before the first one they are zero
	/// vectors.
	/// </summary>
	private Vector3 prevBluePos, prevRedPos;

	void Awake () {
		GameEvents.gameStateEvent.Subscribe(OnGameEvent);
		enabled = false;
	}

	void OnDestroy () {
		GameEvents.gameStateEvent.Unsubscribe(OnGameEvent);
	}

	void OnGameEvent(GameEventType gameEvent) {
		if (gameEvent == GameEventType.MatchBegan)
			enabled = true;
	}

	void LateUpdate () {
		var redPosition = combatantManager.red.trans.position;
		var bluePosition = combatantManager.blue.trans.position;

		var redDistance = (arena.center - redPosition).magnitude;
		var blueDistance = (arena.center - bluePosition).magnitude;
		if (redDistance > arena.radius) {
			Reposition(combatantManager.red, prevRedPos);
		}

		if (blueDistance > arena.radius) {
			Reposition(combatantManager.blue, prevBluePos);
		}

		// Read after any reposition, so a combatant that was pushed back keeps its last position
		// inside the radius.
		prevRedPos = combatantManager.red.trans.position;
		prevBluePos = combatantManager.blue.trans.position;
	}
	
	void Reposition(Combatant combatant, Vector3 prevPos) {
		combatant.trans.position = prevPos;
	}
}
