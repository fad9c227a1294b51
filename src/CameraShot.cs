/*
 * Serializable settings for one camera shot: which targeted script, easing, cut style and timing,
 * shot length, black and fade times, and layer.
 */
using System;

[Serializable]
public class CameraShot {
    public TargetedCameraScript cameraScript;
    public EasingType easingType;
    public bool startOnBlack = false;
    public bool endOnBlack = false;

    public int layer = 4;

    public CameraCutType cutType = CameraCutType.hardcut;
    public float cutDuration = 0.5f;
    public float shotDuration = 2.0f;

    public float blackTimeStart = 0.1f;
    public float blackTimeEnd = 0.1f;

    public float fadeTimeStart = 0.5f;
    public float fadeTimeEnd = 0.5f;
}
