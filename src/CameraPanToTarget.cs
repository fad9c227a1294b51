/*
 * Camera shot that moves from an origin transform to a destination over the inherited duration,
 * easing the progress and optionally zooming the field of view. OnStartMoving resolves the ends,
 * may reposition them, runs the base start logic and launches PanToTarget. PanToTarget writes the
 * eased progress into easedValue each frame, and GetPositionAndLookVector blends position,
 * rotation and field of view by it. OnStopMoving halts the pan coroutine.
 */
using UnityEngine;
using System.Collections;

public class CameraPanToTarget : TargetedCameraScript {
    public string originTag;
    public string destinationTag;
    public Transform originPos;
    public Transform destinationPos;

    private Transform _origin;

    /// <summary>
    /// Resolved on first use and cached: an assigned originPos wins, otherwise an object is looked
    /// up by originTag.
    /// </summary>
    private Transform origin {
        get {
            if(_origin == null) {
                if(originPos == null)
                    _origin = Hierarchy.GetComponentWithTag<Transform>(originTag);
                else {
                    _origin = originPos;
                }
            }

            return _origin;
        }
    }

    private Transform _destination;

    /// <summary>
    /// Same rule as origin, using destinationPos or destinationTag.
    /// </summary>
    private Transform destination {
        get {
            if(_destination == null) {
                if(destinationPos == null)
                    _destination = Hierarchy.GetComponentWithTag<Transform>(destinationTag);
                else {
                    _destination = destinationPos;
                }
            }

            return _destination;
        }
    }

    protected Vector3 startPosition;
    protected Vector3 destPosition;
    protected Vector3 currentPosition;

    protected Quaternion startRotation;
    protected Quaternion destRotation;
    protected Quaternion currentRotation;

    public float startFov = 60.0f;
    public float destFov = 60.0f;

    public bool forceWorldUp;

    public bool zoom;
    public EasingType easeType;

    public Transform overrideStartPos;
    public Transform overrideEndPos;

    private float currentFov;

    [HideInInspector]
    public bool panning;

    /// <summary>
    /// Override transforms copy their pose onto the origin and destination objects themselves;
    /// nothing here moves those objects back afterwards.
    /// </summary>
    public override void OnStartMoving() {
        if(overrideStartPos != null) {
            origin.position = overrideStartPos.position;
            origin.rotation = overrideStartPos.rotation;
        }

        if(overrideEndPos != null) {
            destination.position = overrideEndPos.position;
            destination.rotation = overrideEndPos.rotation;
        }


        base.OnStartMoving();

        startPosition = origin.position;
        startRotation = origin.rotation;

        if(destination == null) {
            destPosition = startPosition;
            destRotation = startRotation;
        }
        else {
            destPosition = destination.position;
            destRotation = destination.rotation;
        }

        // currentFov is reset to startFov here, so with zoom off the shot keeps startFov
        // throughout.
        currentFov = startFov;
        currentPosition = startPosition;
        currentRotation = startRotation;

        StartCoroutine("PanToTarget");
    }

    public override void OnStopMoving() {
        base.OnStopMoving();

        StopCoroutine("PanToTarget");
    }

    private Timer panTimer;

    /// <summary>
    /// StartCoroutine runs this up to its first yield, so with a destination easedValue already
    /// holds the start progress when OnStartMoving returns. The raw progress set before the switch
    /// stays for none and any unlisted easing type, and easedValue is pinned to 1 once the timer
    /// ends so the pan rests on the destination.
    /// </summary>
    IEnumerator PanToTarget() {

        currentPosition = startPosition;
        currentRotation = startRotation;
        currentFov = startFov;

        if(destination != null) {
            panTimer = new Timer(duration);

            while(panTimer) {

                easedValue = panTimer.progress;
                switch(easeType) {
                    case EasingType.none:
                        easedValue = panTimer.progress;
                        break;
                    case EasingType.easeIn:
                        easedValue = EasingFunction.easeIn.Ease(panTimer.progress);
                        break;
                    case EasingType.easeOut:
                        easedValue = EasingFunction.easeOut.Ease(panTimer.progress);
                        break;
                    case EasingType.easeInOut:
                        easedValue = EasingFunction.easeInOut.Ease(panTimer.progress);
                        break;
                    case EasingType.easeInOutMild:
                        easedValue = EasingFunction.easeInOutMild.Ease(panTimer.progress);
                        break;
                    default:
                        break;
                }

                yield return null;
            }
            easedValue = 1;
        }
        else {
            yield return null;
        }
    }

    private float easedValue;


    // Script's contribution
    public override void GetPositionAndLookVector(ref Vector3 pos, ref Vector3 forward, ref Vector3 up) {
        // Start and end are re-read every frame, so moving origin or destination during the pan is
        // followed. With no destination the shot holds the start pose.
        startPosition = origin.transform.position;
        startRotation = origin.transform.rotation;

        destPosition = destination == null ? startPosition : destination.transform.position;
        destRotation = destination == null ? startRotation : destination.transform.rotation;

        // Mathf.Lerp clamps its parameter, so an easing value of 1.1 becomes 1 and progress stays
        // in [0, 1].
        float progress = Mathf.Lerp(0.0f, 1.0f, easedValue);
        currentPosition = Vector3.Lerp(startPosition, destPosition, progress);
        currentRotation = Quaternion.Lerp(startRotation, destRotation, progress);

        if(zoom) {
            currentFov = Mathf.Lerp(startFov, destFov, progress);
        }

        pos = currentPosition;

        // With a target set the camera looks at it from the blended position, and the blended
        // rotation is used only without one.
        if(target != null) {
            forward = (target.position - currentPosition).normalized;
        }
        else {
            forward = currentRotation * Vector3.forward;
        }

        up = Vector3.up;
    }

    public override void GetFieldOfView(ref float fov) {
        fov = currentFov;
    }
}
