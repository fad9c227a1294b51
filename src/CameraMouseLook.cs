/*
 * Locks the cursor at start, then each frame turns the local Euler angles by the mouse axes times
 * the negated sensitivities, yaw from horizontal and pitch from vertical movement.
 */
using UnityEngine;

public class CameraMouseLook : MonoBehaviour {
    public float sensitivityX;
    public float sensitivityY;

    public float minY;
    public float maxY;

    private Vector3 rotation;
    private Vector3 prevPosition;

    void Start () {
        Screen.lockCursor = true;
    }

    private void Update() {
        rotation = transform.localEulerAngles;

        rotation.y += Input.GetAxis("Mouse X") * -sensitivityX;
        rotation.x += Input.GetAxis("Mouse Y") * -sensitivityY;

        transform.localEulerAngles = rotation;
    }
}
