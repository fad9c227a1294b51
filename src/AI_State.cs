/*
 * Base for AI states, with a lazily found AI_StatePrioritizer on the same GameObject. Activate and
 * Deactivate set the active flag before calling the subclass hooks, and Behave holds the state's
 * per-tick logic. Gizmos are always drawn when forceGizmos is set and otherwise only when the
 * object is selected.
 */
using UnityEngine;

public abstract class AI_State : MonoBehaviour {
	
	private AI_StatePrioritizer _brain;
	protected AI_StatePrioritizer brain {
		get {
			if (_brain == null) _brain = GetComponent<AI_StatePrioritizer>();
			return _brain;
		}
	}	
	
	private Transform _trans;
	protected Transform trans {
		get {
			if (_trans==null) _trans = transform;
			return _trans;
		}
	}
	
	private bool _isActive = false;
	public bool isActive { get { return _isActive; } }
	
	public bool forceGizmos = false;
	
	void OnDrawGizmos () {
		if (forceGizmos) DrawGizmos();
	}
	
	void OnDrawGizmosSelected () {
		if (!forceGizmos) DrawGizmos();
	}	
	
	public abstract bool IsValid();
	
	public void Activate() {
		_isActive = true;
		OnActivate();
	}
	
	public void Deactivate() {
		_isActive = false;
		OnDeactivate();
	}
	
	protected virtual void OnActivate() {
	}
	
	protected virtual void OnDeactivate() {
	}
	
	public virtual void Behave() {
	}
	
	
	public virtual void DrawGizmos() {
	}
}
