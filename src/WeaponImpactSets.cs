/*
 * Looks up impact sound lists by weapon type from a serialized list of sets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class WeaponImpactSets {
    public List<WeaponImpactSet> impactSets = new List<WeaponImpactSet>();

    private Dictionary<WeaponType, List<AudioAsset>> _dict;

    /// <summary>
    /// The dictionary is built from impactSets on the first call only, so later list edits are
    /// ignored, and a repeated weaponType makes Dictionary.Add throw. An unknown type returns the
    /// dictionary's first list; an empty set list returns null.
    /// </summary>
    public List<AudioAsset> GetList(WeaponType weaponType) {
        if(_dict == null) {
            _dict = new Dictionary<WeaponType, List<AudioAsset>>();

            foreach(var set in impactSets) {
                _dict.Add(set.weaponType, set.impactSounds);
            }
        }

        if(_dict.ContainsKey(weaponType)) {
            return _dict[weaponType];
        }

        foreach(var key in _dict.Keys) {
            return _dict[key]; //fallback to 'first' impact set
        }

        return null;
    }
}
