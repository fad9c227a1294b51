/*
 * Binding-view camera that, when a shot starts, picks whichever of the two targets under blue's
 * BindingCameraTargets limb is nearer the main camera. Each frame it then places the camera at
 * that target's position, looking along its forward with world up. The choice holds until the next
 * OnStartMoving, so GetPositionAndLookVector relies on OnStartMoving having run first.
 */
using UnityEngine;

public class BindingGameCamera : CameraScript {
    private ActionAxis _actionAxis;
    private CombatantManager _combatantManager;

    private Combatant _blue;
    private Combatant _red;
    private Transform _blueTrans;
    private Transform _redTrans;
    private PlayerCameraTargets _cameraTargets;

    private Transform _camTrans;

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

    /// <summary>
    /// Resolved once from blue's BindingCameraTargets limb and cached for later calls.
    /// </summary>
    private PlayerCameraTargets cameraTargets {
        get {
            if(_cameraTargets == null) {
                LimbLookup limbLookup = blue.GetComponentInChildren<LimbLookup>();
                Transform trans = limbLookup.GetLimb("BindingCameraTargets");

                _cameraTargets = trans.GetComponentInChildren<PlayerCameraTargets>();
            }

            return _cameraTargets;
        }
    }

    private Transform camTrans {
        get {
            if(_camTrans == null) {
                _camTrans = Camera.mainCamera.transform;
            }

            return _camTrans;
        }
    }

    private Transform positionTransform;

    public override void OnStartMoving() {
        GetReferenceTransforms();
    }

    /// <summary>
    /// Squared distances order the same as true distances without a square root; on a tie the left
    /// target is used.
    /// </summary>
    private void GetReferenceTransforms() {
        float dist1 = (camTrans.position - cameraTargets.targetLeft.position).sqrMagnitude;
        float dist2 = (camTrans.position - cameraTargets.targetRight.position).sqrMagnitude;

        positionTransform = dist2 < dist1 ? cameraTargets.targetRight : cameraTargets.targetLeft;
    }

    //Overrides

    public override void GetPositionAndLookVector(ref Vector3 pos, ref Vector3 forward, ref Vector3 up) {
        pos = positionTransform.position;

        forward = positionTransform.forward;
        up = Vector3.up;
    }
}
