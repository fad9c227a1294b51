using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds a character's bones and markers by name (case-insensitive), cached.
/// </summary>
public class LimbLookup : MonoBehaviour {
	Dictionary<string, Transform> limbs;

	/// <summary>
	/// The first descendant with that name, or null.
	/// </summary>
	public Transform GetLimb(string limbName) {
		if (limbs == null) {
			limbs = new Dictionary<string, Transform>(StringComparer.OrdinalIgnoreCase);
		}
		Transform limb;
		if (!limbs.TryGetValue(limbName, out limb) || limb == null) {
			limb = Find(transform, limbName);
			limbs[limbName] = limb;
		}
		return limb;
	}

	static Transform Find(Transform parent, string limbName) {
		foreach (Transform child in parent) {
			if (string.Equals(child.name, limbName, StringComparison.OrdinalIgnoreCase)) {
				return child;
			}
			Transform found = Find(child, limbName);
			if (found != null) {
				return found;
			}
		}
		return null;
	}
}
