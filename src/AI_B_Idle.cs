/*
 * Behaviour whose validity check always passes and which adds nothing to the base state.
 */
using UnityEngine;

public class AI_B_Idle : AI_State {

    public override bool IsValid() {
        return true;
    }

}
