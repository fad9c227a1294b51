/*
 * Decides an attack's outcome from the attack type, which of the weapon's two kill zones holds the
 * opponent, and the opponent's current combat action.
 */
using UnityEngine;

public class WeaponContacts : MonoBehaviour {
    public enum WeaponContactType { Miss, Hit, Block, Parry, Evade, Sidestep };

    private Combatant _combatant;
    private Combatant combatant {
        get { return _combatant != null ? _combatant : _combatant = Hierarchy.GetComponentInParents<Combatant>(transform); }
    }

    public CombatAttackCollider collider_Horizontal;
    public CombatAttackCollider collider_Vertical;

    public WeaponContactType CheckWeaponContact(CombatActionType input) {
        CombatActionType opponentInput = combatant.opponent.currentCombatAction;

        bool vertical = FightingInput.IsVerticalAttack(input);
        bool verticalInKillzone = collider_Vertical.opponentInKillzone;
        bool horizontalInKillzone = collider_Horizontal.opponentInKillzone;
        bool horizontal = FightingInput.IsHorizontalAttack(input);
        bool power = FightingInput.IsPowerAttack(input);

        // Power attacks are checked first and ignore block and parry. If neither zone holds the
        // opponent, the checks below apply as the power attack classifies.
        if (power) {
            if (verticalInKillzone || horizontalInKillzone) {
                if (opponentInput == CombatActionType.Sidestep)
                    return WeaponContactType.Sidestep;
                if (opponentInput == CombatActionType.Evade)
                    return WeaponContactType.Evade;
                return WeaponContactType.Hit;
            }
        }

        // A vertical attack in range checks parry, block, sidestep and evade in that order. Out of
        // range it misses, unless the opponent is evading, which reports Evade.
        if (vertical) {
            if (verticalInKillzone) {
                if (opponentInput == CombatActionType.Parry)
                    return WeaponContactType.Parry;
                if (opponentInput == CombatActionType.Block)
                    return WeaponContactType.Block;
                if (opponentInput == CombatActionType.Sidestep)
                    return WeaponContactType.Sidestep;
                if (opponentInput == CombatActionType.Evade)
                    return WeaponContactType.Evade;
                return WeaponContactType.Hit;
            }
            else if (!verticalInKillzone) {
                if (opponentInput == CombatActionType.Sidestep)
                    return WeaponContactType.Miss;
                if (opponentInput == CombatActionType.Evade)
                    return WeaponContactType.Evade;
                return WeaponContactType.Miss;
            }
        }
        else if (horizontal && horizontalInKillzone) {
            if (opponentInput == CombatActionType.Parry)
                return WeaponContactType.Parry;
            if (opponentInput == CombatActionType.Block)
                return WeaponContactType.Block;
            return WeaponContactType.Hit;
        }

        // Any other input, or a horizontal attack out of range, is a Miss.
        return WeaponContactType.Miss;
    }

}
