using UnityEngine;

public abstract class CameraScript : MonoBehaviour {
	/* rotation and offset either specify a new rotation/offset from the current look-vector
	 * or from the origin (0,0,1)
	 */
	
	/* position will be used as a *new* position for the camera */
	public abstract void GetPositionAndLookVector(ref Vector3 pos, ref Vector3 forward, ref Vector3 up);
	
	/* descendant should set this in Awake() to control
	 * how the camera looks in this mode 
	 */
	public virtual void GetFieldOfView(ref float fov) { fov = 60; }
	
	bool _running = false;
	public bool playing {
		get { return _running; }
	}
	
	/// <summary>
	/// Layers call this on entering a layer and StopMoving when a script is replaced or cleared.
	/// </summary>
	public void StartMoving() {
		_running = true;
		OnStartMoving();
	}
	
	public void StopMoving() {
		_running = false;
		OnStopMoving();
	}
	
	public virtual void OnStartMoving() { }
	public virtual void OnStopMoving() { }
	
	void OnDrawGizmosSelected() {
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(transform.position, 0.1f);
	}
}
