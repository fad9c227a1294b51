/*
 * Forwards a weapon swoosh request to the weapon CharacterSounds, which plays a random clip.
 */
using UnityEngine;

public class CharacterSoundDistributor : MonoBehaviour
{

	public CharacterSounds weaponSounds;

	public void WeaponSwoosh()
	{
		weaponSounds.PlaySound();
	}

}
