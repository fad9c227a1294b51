/*
 * Base for targeted camera shots that end themselves: starting runs a countdown of duration
 * seconds that calls StopMoving, and stopping sets completed and sends ShotFinished upward.
 * WaitForComplete gives callers a coroutine that finishes once completed is set.
 */
using UnityEngine;
using System.Collections;

public abstract class TargetedCameraScript : CameraScript {
    private Transform _target;

    public Transform target {
        get { return _target; }
        // A non-null target also copies its position into targetPosition; setting null keeps the
        // last position.
        set { _target = value; if(_target) targetPosition = _target.position; }
    }

    private Vector3 _targetPosition = Vector3.zero;

    public Vector3 targetPosition {
        get { return _targetPosition; }
        set { _targetPosition = value; }
    }

    public bool followTarget = true;
    public float duration = 2.0f;

    protected bool completed;

    public Coroutine WaitForComplete() {
        return StartCoroutine(WaitForFinished());
    }

    private IEnumerator WaitForFinished() {
        while(!completed) {
            yield return null;
        }
    }

    /// <summary>
    /// Stopping WaitAndFinish first gives a restarted shot one fresh countdown instead of two
    /// running side by side.
    /// </summary>
    public override void OnStartMoving() {
        StopCoroutine("WaitAndFinish");
        StartCoroutine("WaitAndFinish");
        completed = false;

        SendMessageUpwards("ShotStarted", this, SendMessageOptions.DontRequireReceiver);
    }

    private IEnumerator WaitAndFinish() {
        yield return new WaitForSeconds(duration);
        StopMoving();
    }

    public override void OnStopMoving() {
        completed = true;

        SendMessageUpwards("ShotFinished", this, SendMessageOptions.DontRequireReceiver);
    }
}
