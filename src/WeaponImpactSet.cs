/*
 * Serializable pairing of a weapon type with its list of impact sounds.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class WeaponImpactSet {
    public WeaponType weaponType;
    public List<AudioAsset> impactSounds;
}
