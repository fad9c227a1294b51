/*
 * Picks this combatant's opponent as the first Combatant-tagged object that is not itself, caches
 * it, and hands it to SetOpponent in Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class Targeting : MonoBehaviour
{
    private Combatant _combatant;
    public Combatant combatant
    {
        get { return _combatant != null ? _combatant : _combatant = Hierarchy.GetComponentInParents<Combatant>(transform); }
    }

    private Combatant _opponent;
    public Combatant opponent {
        get {
            // If no other combatant exists, the search runs again on every access and returns
            // null.
            if (_opponent == null) {
                List<Combatant> list = Hierarchy.GetComponentsWithTag<Combatant>("Combatant");
                foreach (Combatant c in list) {
                    if (c != combatant) {
                        _opponent = c;
                        break;
                    }
                }
            }
            return _opponent;
        }
    }

    void Start() {
        combatant.SetOpponent(opponent);
    }
}
