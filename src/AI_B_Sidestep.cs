/*
 * Lateral movement behaviour, valid when the character is retreating near the arena edge or when
 * TemporaryButtonBash asks for a move. While it is active, escaping the edge takes priority,
 * stepping the way ArenaEdgeAwareness picks. Otherwise the bashed direction is passed to
 * TravelInput.
 */
using UnityEngine;

public class AI_B_Sidestep : AI_State {

    public TemporaryButtonBash buttonBash;

    CharacterRoot _characterRoot;
    CharacterRoot characterRoot {
        get { return _characterRoot ?? (_characterRoot = Hierarchy.GetComponentInParents<CharacterRoot>(transform)); }
    }

    TravelInput _travelInput;
    TravelInput travelInput {
        get { return _travelInput ?? (_travelInput = characterRoot.GetComponentInChildren<TravelInput>()); }
    }

    ArenaEdgeAwareness _edgeAwareness;
    ArenaEdgeAwareness edgeAwareness {
        get { return _edgeAwareness ?? (_edgeAwareness = characterRoot.GetComponentInChildren<ArenaEdgeAwareness>()); }
    }

    WalkDirection _walkDirection;
    WalkDirection walkDirection {
        get { return _walkDirection ?? (_walkDirection = characterRoot.GetComponentInChildren<WalkDirection>()); }
    }

    /// <summary>
    /// edgeProximity is distance divided by arena radius, so this holds beyond 70 percent of the
    /// radius: 8 units out in a radius-10 arena gives 0.8.
    /// </summary>
    bool tooCloseToEdge {
        get { return edgeAwareness.edgeProximity > 0.7f; }
    }

    Combatant _combatant;
    Combatant combatant {
        get { return _combatant ?? (_combatant = Hierarchy.GetComponentInParents<Combatant>(transform)); }
    }

    public override bool IsValid() {

        if (combatant.opponent.currentHealth <= 0) return false;

        // Move away from the edge when retreating towards it...
        if (tooCloseToEdge && walkDirection.travelHeading == MoveDirectionType.Retreat) return true;

        if (buttonBash.desiredMoveDirection != MoveDirectionType.None) return true;

        return false;
    }

    protected override void OnActivate() {
        base.OnActivate();
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
    }

    public override void Behave() {

        // Unlike IsValid, this ignores the walk heading, so whenever the edge threshold is passed,
        // the edge sidestep replaces a bashed direction.
        if (tooCloseToEdge) {
            travelInput.SetWalkInput(edgeAwareness.bestSidestep);
        } else if (buttonBash.desiredMoveDirection != MoveDirectionType.None) {
            travelInput.SetWalkInput(buttonBash.desiredMoveDirection);
        }

        base.Behave();
    }

}
