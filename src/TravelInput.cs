/*
 * Holds a walk direction that lasts one frame. Each SetWalkInput stores the value and restarts a
 * coroutine that resets it to None on the next frame, so callers must set it every frame to keep
 * moving. Calls made during a cutscene are ignored.
 */
using UnityEngine;
using System.Collections;

public class TravelInput : MonoBehaviour
{
    MoveDirectionType _walkInput = MoveDirectionType.None;
    public MoveDirectionType walkInput
    {
        get { return _walkInput; }
        private set { _walkInput = value; }
    }

    public void SetWalkInput(MoveDirectionType input)
    {
        if (CutsceneManager.inCutscene) return;
        walkInput = input;
        StopCoroutine("WaitAndReset");
        StartCoroutine("WaitAndReset");
    }

    IEnumerator WaitAndReset()
    {
        yield return null;
        walkInput = MoveDirectionType.None;
    }

    public static bool IsLongitudinalMove(MoveDirectionType moveType)
    {
        return moveType == MoveDirectionType.Advance || moveType == MoveDirectionType.Retreat;
    }
    public static bool IsLateralMove(MoveDirectionType moveType)
    {
        return moveType == MoveDirectionType.Left || moveType == MoveDirectionType.Right;
    }
}
