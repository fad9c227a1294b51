/*
 * Fight camera that frames the red and blue combatants from a point on a curve chosen by their
 * separation. Each frame it builds a Bezier from a resting point, offset from the fighters'
 * midpoint along the ActionAxis, to the nearer of blue's two camera targets. It moves a damped
 * fraction along that curve, a fraction that grows as the fighters part, and aims at a point
 * between the midpoint and blue. Until the GameStart event it stays disabled and returns without
 * changing the view.
 */
using UnityEngine;
using System.Collections;
using System;

public class CameraFocusOnFighters : CameraScript {
    private ActionAxis _actionAxis;
    private CombatantManager _combatantManager;

    private Combatant _blue;
    private Combatant _red;
    private Transform _blueTrans;
    private Transform _redTrans;
    private PlayerCameraTargets _cameraTargets;

    private ActionAxis actionAxis {
        get {
            return _actionAxis ?? (_actionAxis = Hierarchy.GetComponentWithTag<ActionAxis>("ActionAxis"));
        }
    }

    private CombatantManager combatantManager {
        get {
            if(_combatantManager == null) {
                GameObject managers = GameObject.FindWithTag("Managers");
                _combatantManager = managers.GetComponentInChildren<CombatantManager>();
            }

            return _combatantManager;
        }
    }

    private Combatant blue {
        get { return combatantManager.blue; }
    }

    private Combatant red {
        get { return combatantManager.red; }
    }

    private Transform blueTrans {
        get { return blue.trans; }
    }

    private Transform redTrans {
        get { return red.trans; }
    }

    private PlayerCameraTargets cameraTargets {
        get {
            if(_cameraTargets == null) {
                LimbLookup limbLookup = blue.GetComponentInChildren<LimbLookup>();
                Transform trans = limbLookup.GetLimb("CameraTargets");

                _cameraTargets = trans.GetComponentInChildren<PlayerCameraTargets>();
            }

            return _cameraTargets;
        }
    }

    public bool alwaysShowGizmos;
    public float distanceForSidewaysView = 5.0f;
    public float distanceForShoulderView = 12.0f;

    public float damping = 3.0f;
    public float bezierPrecision = 100.0f;

    public float fovVal = 60.0f;

    public Vector3 offset = new Vector3(0.0f, 2.0f, 3.0f);
    public Vector3 lookOffset = new Vector3(0.0f, 2.0f, 0.0f);

    private void Awake() {
        enabled = false;
        GameEvents.gameStateEvent.Subscribe(OnGameEvent);
    }

    private void OnGameEvent(GameEventType gameEvent) {
        if(gameEvent == GameEventType.GameStart) {
            started = true;
            enabled = true;
        }
    }

    /// <summary>
    /// Waits a frame before reading the fighters' transforms, then seeds the resting point from
    /// their midpoint plus the raw offset; each view update recomputes it in ActionAxis space.
    /// </summary>
    private IEnumerator Start() {
        yield return null; //trying to get combatants to initialize

        Vector3 toOpponent = redTrans.position - blueTrans.position;
        restingPosition = blueTrans.position + toOpponent * 0.5f + offset;
        cameraPosition = restingPosition;
    }

    private Vector3 lookTarget;
    private Vector3 center;
    private Vector3 restingPosition;
    private Vector3 cameraPosition;
    private Vector3 targetPosition;

    //Overrides

    public override void GetPositionAndLookVector(ref Vector3 pos, ref Vector3 forward, ref Vector3 up) {
        if(!enabled) {
            return;
        }

        Vector3 toOpponent = redTrans.position - blueTrans.position;

        center = blueTrans.position + toOpponent * 0.5f;
        // offset.x, y and z scale the ActionAxis xAxis, yAxis and zAxis rather than the world
        // axes.
        Vector3 centerOffset = actionAxis.xAxis * offset.x + actionAxis.yAxis * offset.y + actionAxis.zAxis * offset.z;

        restingPosition = center + centerOffset;

        // Nearer target to the resting point by squared distance; ties pick the left one.
        float dist1 = (cameraTargets.targetLeft.position - restingPosition).sqrMagnitude;
        float dist2 = (cameraTargets.targetRight.position - restingPosition).sqrMagnitude;

        Vector3 moveTarget = dist2 < dist1 ? cameraTargets.targetRight.position : cameraTargets.targetLeft.position;

        // Both middle control points lie at the resting point moved along the action x axis by the
        // target's offset in that direction, raised to the target's height.
        Vector3 proj = Vector3.Project((moveTarget - restingPosition), actionAxis.xAxis);

        Vector3 toMoveTarget = (restingPosition + proj);
        toMoveTarget.y = moveTarget.y;

        Bezier.bezierLengthPrecision = bezierPrecision;
        bezier = new Bezier(restingPosition, toMoveTarget, toMoveTarget, moveTarget);
        // Horizontal fighter distance, clamped to [5, 12] by default, maps to 0 at the sideways
        // distance and 1 at the shoulder distance: 8.5 apart gives (8.5 - 5) / (12 - 5) = 0.5.
        float dist = Mathf.Clamp(toOpponent.FlattenY().magnitude, distanceForSidewaysView, distanceForShoulderView);

        float num = (dist - distanceForSidewaysView);
        float denum = (distanceForShoulderView - distanceForSidewaysView);

        float newFrac = num / denum;

        // bezierFrac closes damping * deltaTime of the remaining gap each frame, about 5 percent
        // at 60 fps with damping 3; Reparameterize is applied before Evaluate.
        bezierFrac = Mathf.Lerp(bezierFrac, newFrac, damping * Time.deltaTime);
        cameraPosition = bezier.Evaluate(bezier.Reparameterize(bezierFrac));

        Vector3 blueFwd = blueTrans.position - center;
        Vector3 camFwd = center - cameraPosition;

        // frac is 0 when the camera sees the fighters' line side-on and 1 when it looks along it,
        // moving the look point from the midpoint to halfway toward blue.
        float frac = Mathf.Abs(Vector3.Dot(blueFwd.normalized, camFwd.normalized));
        Vector3 centerLook = Vector3.Lerp(center, blueTrans.position, frac * 0.5f);

        Vector3 lookOffset = actionAxis.xAxis * this.lookOffset.x + actionAxis.yAxis * this.lookOffset.y + actionAxis.zAxis * this.lookOffset.z;
        targetPosition = centerLook + lookOffset;

        // The final pose eases from the incoming values by 15 * deltaTime, about 0.25 at 60 fps;
        // forward is aimed from the already eased position.
        pos = Vector3.Lerp(pos, cameraPosition, Time.deltaTime * 15.0f);
        forward = Vector3.Lerp(forward, (targetPosition - pos).normalized, Time.deltaTime * 15.0f);
        up = Vector3.up;
    }

    public override void GetFieldOfView(ref float fov) {
        fov = fovVal;
    }

    private Bezier bezier;
    /// <summary>
    /// Carries the damped curve position from frame to frame.
    /// </summary>
    private float bezierFrac;
    private bool started;

    /// <summary>
    /// Gizmos draw always when alwaysShowGizmos is set, otherwise only while the object is
    /// selected.
    /// </summary>
    private void OnDrawGizmos() {
        if(alwaysShowGizmos) {
            DrawGizmos();
        }
    }

    private void OnDrawGizmosSelected() {
        if(!alwaysShowGizmos) {
            DrawGizmos();
        }
    }

    /// <summary>
    /// Nothing is drawn before GameStart or before the first curve exists; the curve is drawn as 50
    /// segments at raw parameters, without Reparameterize.
    /// </summary>
    private void DrawGizmos() {
        if(!started) return;

        if(bezier != null) {
            int numLines = 50;
            for(int i = 0; i < numLines; ++i) {
                Gizmos.DrawLine(bezier.Evaluate(i / (float)numLines), bezier.Evaluate((i + 1) / (float)numLines));
            }

            if(blueTrans != null && redTrans != null) {
                Gizmos.DrawLine(blueTrans.position, redTrans.position);
            }

            Gizmos.DrawLine(center, bezier.origin);
            Gizmos.DrawLine(cameraPosition, targetPosition);

            float size = 0.05f;
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(targetPosition, size);
            Gizmos.DrawSphere(bezier.origin, size);
            Gizmos.DrawSphere(bezier.destination, size);
            Gizmos.DrawSphere(bezier.controlPoint1, size);
        }
    }
}
