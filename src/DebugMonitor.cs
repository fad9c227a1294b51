/*
 * Holds inspector references to action points, opponent reading and the parry window, and looks up
 * its character root, combatant and main camera on first use; Start switches the component off.
 */
using UnityEngine;
public class DebugMonitor : MonoBehaviour {

	CharacterRoot _characterRoot;

	CharacterRoot characterRoot {
		get {
			// The parent chain is searched once and the result is cached; the combatant lookup
			// goes through this root.
			return _characterRoot = _characterRoot ?? Hierarchy.GetComponentInParents<CharacterRoot>(transform);
		}
	}

	Combatant _combatant;

	Combatant combatant {
		get {
			return _combatant = _combatant ?? characterRoot.GetComponentInChildren<Combatant>();
		}
	}

	Camera _mainCam = null;

	Camera mainCam {
		get {
			if (_mainCam == null) {
				_mainCam = Camera.mainCamera;
			}

			return _mainCam;
		}
	}

	public ActionPoints blockActionPoints;
	public ActionPoints attackActionPoints;
	public OpponentReading opponentReading;
	public ParryCounterWindow parryCounterWindow;
	Color fullColor = new Color(0,1,0,1);
	Color halfColor = new Color(0f, 0.6f, 0, 1);
	void Start() {
		enabled = false;
	}
}
