/*
 * Drives a character's walking at random: while the component is enabled, a coroutine wakes once
 * per second and passes a direction drawn from a fixed table to the TravelInput under the same
 * CharacterRoot. Enabling the component starts the loop and disabling it stops the loop.
 */
using System.Collections;
using UnityEngine;

public class AITravelInput : MonoBehaviour {

    private TravelInput _travelInput;
    private TravelInput travelInput {
        get { return _travelInput ?? (_travelInput = Hierarchy.GetComponentInParents<CharacterRoot>(transform).GetComponentInChildren<TravelInput>()); }
    }

    /// <summary>
    /// Three of the seven slots are None, which weights the table towards standing still.
    /// </summary>
    MoveDirectionType[] inputs = {
        MoveDirectionType.Advance,
        MoveDirectionType.Left,
        MoveDirectionType.Retreat,
        MoveDirectionType.None,
        MoveDirectionType.None,
        MoveDirectionType.None,
        MoveDirectionType.Right
    };

    void ChooseSomething() {

        var action = Arrays.PickRandom(inputs);

        travelInput.SetWalkInput(action);

    }

    void OnDisable() {
        StopCoroutine("PickRandom");
    }

    void OnEnable() {
        StartCoroutine("PickRandom");
    }

    IEnumerator PickRandom() {

        while (true) {
            yield return new WaitForSeconds(1f);
            ChooseSomething();
        }

    }
}
