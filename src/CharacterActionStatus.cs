/*
 * Holds a reference to a character's combat event hub and nothing else.
 */
using UnityEngine;

public class CharacterActionStatus : MonoBehaviour
{

	public CharacterCombatEvents combatEvents;

}
