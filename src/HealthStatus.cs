/*
 * Applies damage from received weapon hits to a health pool that starts at 100, and raises the
 * death event at most once until ResetForRematch. Only Hit contacts count, and nothing lands while
 * invulnerable. After each damaging hit, further hits are ignored until the 0.6 second cooldown
 * runs out.
 */
using UnityEngine;

public class HealthStatus : MonoBehaviour, IResettable
{
	public Combatant combatant;
	public bool invulnerable;

	public const float DAMAGE_MULTIPLIER = 10;

	public float _health = 100;
	public float health 
	{ 
		get { return _health; } 
		private set { _health = value; } 
	}
	
	public float healthProgress	
	{
		// Example: a health of 75 gives 0.75; once health drops below zero, the value goes
		// negative.
		get { return health / 100; }
	}

	public bool isDead { get; private set; }

	const float cooldownTime = 0.6f;
	Timer cooldownTimer;

	CharacterCombatEvents _combatEvents;
	protected CharacterCombatEvents combatEvents
	{
		get
		{
			return _combatEvents ?? (_combatEvents = combatant.GetComponentInChildren<CharacterCombatEvents>());
		}
	}

	void Start()
	{
		combatEvents.receiveHitEvent.Subscribe(OnReceivedHit);
	}

	void OnReceivedHit(CombatHitEvent hitEvent)
	{
		if(invulnerable) { return; }

		if(hitEvent.contactType == WeaponContacts.WeaponContactType.Hit)
		{
			if(!cooldownTimer.expired) { return; }

			float damage = hitEvent.weaponDamage * 1;
			health -= damage;

			cooldownTimer = new Timer(cooldownTime);
			if(health <= 0 && !isDead)
			{
				// isDead stops a second death event when hits keep landing after health reaches
				// zero.
				isDead = true;
				combatEvents.OnDeathEvent();
			}
		}
	}

	public void ResetForRematch()
	{
		health = 100;
		// The cooldown timer is left unchanged.
		isDead = false;
	}

}
