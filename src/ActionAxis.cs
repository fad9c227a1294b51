/*
 * Keeps a camera-relative frame for the fight. Each frame it moves itself to the camera and
 * derives the x, y and z axes from the horizontal line between the two combatants. It stays
 * disabled until MatchBegan, then recalculates once at that event and again on every Update. Other
 * code reads the axes and combatantDistance.
 */
using System;
using UnityEngine;

public class ActionAxis : MonoBehaviour {

	CombatantManager _combatantManager;
	CombatantManager combatantManager { get {
			if (_combatantManager == null)
				_combatantManager = GameObject.FindWithTag("Managers").GetComponentInChildren<CombatantManager>();
			return _combatantManager;
		}}

	ActionAxis _actionAxis;
	ActionAxis actionAxis { get { return _actionAxis ?? (_actionAxis = Hierarchy.GetComponentWithTag<ActionAxis>("ActionAxis")); } }

	public Vector3 xAxis { get { return ux; } }
	public Vector3 yAxis { get { return uy; } }
	public Vector3 zAxis { get { return uz; } }

	public float combatantDistance { get; private set; }

	private Transform _trans;
	Transform trans { get { return _trans ?? (_trans = transform); } }

	private Transform _viewpoint;
	Transform viewpoint { get { return _viewpoint ?? (_viewpoint = Camera.main.transform); } }

	/// <summary>
	/// Start as the world axes, and keep the last valid frame whenever the combatants are too close
	/// to define one.
	/// </summary>
	private Vector3 ux = Vector3.right,
		uy = Vector3.up,
		uz = Vector3.forward;

	void Start () {
		enabled = false;
		GameEvents.gameStateEvent.Subscribe(OnGameEvent);
	}

	void OnDestroy () {
		GameEvents.gameStateEvent.Unsubscribe(OnGameEvent);
	}

	void OnGameEvent(GameEventType gameEvent) {
		if (gameEvent == GameEventType.MatchBegan) {
			Recalculate();
			enabled = true;
		}
	}

	// Update is called once per frame
	void Update () {
		Recalculate ();
	}

	void Recalculate() {
		trans.position = viewpoint.position;

		// Blue minus red with the height removed, so the axes lie in the ground plane.
		var t = Math.FlattenY(combatantManager.blue.worldPosition - combatantManager.red.worldPosition);
		combatantDistance = t.magnitude;
		// Below 0.1 units the direction is unstable, so the previous axes are kept, while
		// combatantDistance is still updated.
		if (combatantDistance > 0.1f) {
			// The camera's right vector is projected onto the combatant line, so x runs along that
			// line toward the camera's right; z is x cross up. E.g. t = (2,0,0) with camera right
			// (1,0,0) gives x = (1,0,0) and z = (0,0,1).
			ux = Math.FlattenY(Vector3.Project (viewpoint.right, t)).normalized;
			uy = Vector3.up;
			uz = Vector3.Cross (ux, uy);
		}
	}

	/// <summary>
	/// Editor drawing while playing: a marker for each combatant, then the axes at their midpoint,
	/// with x in red, z in blue and y in green.
	/// </summary>
	void OnDrawGizmos() {
		if (!Application.isPlaying) return;

		foreach (var c in this.combatantManager.combatants) {
			Gizmos.color = c.colour == Combatant.Colour.Red ? Color.red : Color.blue;
			GizmosUtils.DrawPolyStarXZ(Math.FlattenY(c.worldPosition), 0.3f, 6);
		}

		var t = Math.Average (combatantManager.blue.worldPosition, combatantManager.red.worldPosition);
		Gizmos.color = Color.red;
		Gizmos.DrawLine (t, t - ux * 0.3f);
		Gizmos.DrawLine (t, t + ux * 1);

		Gizmos.color = Color.blue;
		Gizmos.DrawLine (t, t - uz * 0.3f);
		Gizmos.DrawLine (t, t + uz * 1);

		Gizmos.color = Color.green;
		Gizmos.DrawLine (t, t + uy * 1);
	}

}
