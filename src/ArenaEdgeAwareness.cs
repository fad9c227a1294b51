/*
 * Measures how near a combatant stands to the arena edge and which sidestep turns it back inward.
 * It uses the combatant's offset from the arena center, the arena radius and the combatant's right
 * axis.
 */
using UnityEngine;

public class ArenaEdgeAwareness : MonoBehaviour {
    LazyGetter components = new LazyGetter(new LGTBase[]{
        new LGT<Arena>("Arena"),
        new LGT<ActionAxis>("ActionAxis"),
    });

    Combatant _combatant;
    Combatant combatant {
        get { return _combatant ?? (_combatant = Hierarchy.GetComponentInParents<Combatant>(transform)); }
    }

    WalkDirection _walkDirection;
    WalkDirection walkDirection {
        get { return _walkDirection ?? (_walkDirection = combatant.GetComponentInChildren<WalkDirection>()); }
    }

    Arena arena {
        get { return components.Get<Arena>(); }
    }

    ActionAxis actionAxis {
        get { return components.Get<ActionAxis>(); }
    }

    Vector3 fromCenter {
        get { return Math.FlattenY(combatant.worldPosition - arena.center); }
    }

    public float edgeProximity {
        // Gives 0 at the center and 1 at the radius: standing 6 units out in a radius-8 arena
        // gives 0.75.
        get { return fromCenter.magnitude / arena.radius; }
    }

    public MoveDirectionType bestSidestep {
        get {
            // When the flattened offset is zero, it normalizes to zero, the dot product is 0 and
            // Right is returned.
            float rightOutward = Vector3.Dot(combatant.right, fromCenter.normalized);

            // Compares the combatant's right axis with the outward direction; it steps left when
            // right points outward and right otherwise.
            return rightOutward > 0 ? MoveDirectionType.Left : MoveDirectionType.Right;
        }
    }
}
