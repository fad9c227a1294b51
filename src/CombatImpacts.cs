/*
 * Reacts to each global combat hit event other than a miss with sound, effects and an editor
 * gizmo. OnImpact works out the impact point, picks a sound list from the contact type and the
 * attacker's weapon type, and plays a random clip there. It then restarts the shrinking gizmo
 * sphere, and for blocks and parries it also shakes the camera and spawns the matching effect
 * prefab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CombatImpacts : MonoBehaviour
{
	public CameraShaker camShaker;
	public List<AudioAsset> blockSounds = new List<AudioAsset>();
	public List<AudioAsset> hitSounds = new List<AudioAsset>();
	public List<AudioAsset> evadeSounds = new List<AudioAsset>();
	public WeaponImpactSets blockImpactSets = new WeaponImpactSets();
	public WeaponImpactSets hitImpactSets = new WeaponImpactSets();

	public GameObject blockEffectPrefab;
	public GameObject parryEffectPrefab;

	Color currentColor = Color.blue;

	void Start()
	{
		GameEvents.combatHitEvent.Subscribe(OnCombatHitEvent);
	}

	void OnCombatHitEvent(CombatHitEvent hitEvent)
	{
		if(hitEvent.contactType == WeaponContacts.WeaponContactType.Miss) { return; }
		OnImpact(hitEvent);
	}

	void OnImpact(CombatHitEvent hitEvent)
	{
		// Stored before the sound check, so the gizmo position updates even if no sound follows.
		impactPoint = GetImpactPoint(hitEvent);

		List<AudioAsset> impactList = GetSoundList(hitEvent);
		// An empty or missing list ends the impact here, skipping the gizmo, shake and effect as
		// well.
		if(impactList == null || impactList.Count == 0) { return; }

		AudioAsset impactClip = Arrays.PickRandom(impactList);

		AudioPlayer.Blast(impactClip, impactPoint);

		// Stopping by name cancels a running animation, so a quick second impact starts again from
		// full radius.
		StopCoroutine("DrawImpact");
		StartCoroutine("DrawImpact", hitEvent.contactType);

		if(hitEvent.contactType == WeaponContacts.WeaponContactType.Block ||
		   hitEvent.contactType == WeaponContacts.WeaponContactType.Parry)
		{
			camShaker.Shake(0.01f, 2);

			if(hitEvent.contactType == WeaponContacts.WeaponContactType.Block)
			{
				Instantiate(blockEffectPrefab, impactPoint, Quaternion.identity);
			}
			else
			{
				Instantiate(parryEffectPrefab, impactPoint, Quaternion.identity);
			}
		}
	}

	Vector3 GetImpactPoint(CombatHitEvent hitEvent)
	{
		Transform attackerWeapon = hitEvent.attacker.GetComponentInChildren<WeaponPower>().sweetSpot;

		if(hitEvent.contactType == WeaponContacts.WeaponContactType.Hit)
		{
			return attackerWeapon.position;
		}

		// Blocks, parries and evades are placed between the two weapons' sweet spots, combined by
		// Math.Average.
		Transform receiverWeapon = hitEvent.receiver.GetComponentInChildren<WeaponPower>().sweetSpot;
		return Math.Average(attackerWeapon.position, receiverWeapon.position);
	}

	List<AudioAsset> GetSoundList(CombatHitEvent hitEvent)
	{
		WeaponType type = hitEvent.attacker.GetComponentInChildren<WeaponDamageProcessor>().weaponType;
		if(hitEvent.contactType == WeaponContacts.WeaponContactType.Block ||
		   hitEvent.contactType == WeaponContacts.WeaponContactType.Parry)
		{
			return blockImpactSets.GetList(type);
		}
		else if(hitEvent.contactType == WeaponContacts.WeaponContactType.Evade)
		{
			return evadeSounds;
		}
		else if(hitEvent.contactType == WeaponContacts.WeaponContactType.Hit)
		{
			return hitImpactSets.GetList(type);
		}

		// Other contact types have no sounds.
		return null;
	}

	IEnumerator DrawImpact(WeaponContacts.WeaponContactType contactType)
	{
		currentColor = (contactType == WeaponContacts.WeaponContactType.Block || contactType == WeaponContacts.WeaponContactType.Parry) ? Color.blue : Color.red;
		Timer t = new Timer(0.1f);
		rad = 0.3f;
		while(t)
		{
			yield return null;
		}

		t = new Timer(0.3f);
		float src = rad;
		while(t)
		{
			// The radius eases out: starting from 0.3, halfway through the fade it is 0.3 × (1 −
			// 0.25) = 0.225.
			rad = src * (1 - t.progress * t.progress);
			yield return null;
		}

		rad = 0;
	}

	Vector3 impactPoint;
	float rad;

	void OnDrawGizmos()
	{

		Color c = currentColor;
		c.a = 0.6f;
		Gizmos.color = c;
		Gizmos.DrawSphere(impactPoint, rad);

	}

}
