/*
 * Value type describing one weapon contact: attacker, receiver, action, contact type and damage.
 */
using UnityEngine;

public struct CombatHitEvent {
    public Combatant attacker, receiver;
    public CombatActionType combatAction;
    public WeaponContacts.WeaponContactType contactType;
    public float weaponDamage;
    public float initialDamage;

    /// <summary>
    /// initialDamage starts equal to weaponDamage, so it keeps the constructed amount if
    /// weaponDamage is later changed on a copy.
    /// </summary>
    public CombatHitEvent(Combatant attacker, Combatant receiver, CombatActionType combatAction, WeaponContacts.WeaponContactType contactType, float weaponDamage) {
        this.attacker = attacker;
        this.receiver = receiver;
        this.combatAction = combatAction;
        this.contactType = contactType;
        this.weaponDamage = weaponDamage;
        this.initialDamage = weaponDamage;
    }
}
