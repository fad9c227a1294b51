using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds components up the hierarchy or by tag, and destroys objects.
/// </summary>
public static class Hierarchy {
	// The first T on the transform itself or on its nearest ancestor; null when none has one.
	public static T GetComponentInParents<T>(Transform transform) where T : Component {
		for (Transform t = transform; t != null; t = t.parent) {
			T component = t.GetComponent<T>();
			if (component != null) {
				return component;
			}
		}
		return null;
	}

	// Looks on the GameObject tagged with the type's name.
	public static T GetComponentWithTag<T>() where T : Component {
		return GetComponentWithTag<T>(typeof(T).Name);
	}

	public static T GetComponentWithTag<T>(string tag) where T : Component {
		GameObject go = GameObject.FindWithTag(tag);
		return go != null ? go.GetComponent<T>() : null;
	}

	public static List<T> GetComponentsWithTag<T>(string tag) where T : Component {
		List<T> list = new List<T>();
		foreach (GameObject go in GameObject.FindGameObjectsWithTag(tag)) {
			T component = go.GetComponent<T>();
			if (component != null) {
				list.Add(component);
			}
		}
		return list;
	}

	// A GameObject that is already gone (or null) is left alone.
	public static void SafeDestroy(GameObject go) {
		if (go != null) {
			Object.Destroy(go);
		}
	}
}
