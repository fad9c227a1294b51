using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the flock's members at least spacing apart on the ground plane.
/// </summary>
public class FlockCreator : MonoBehaviour {
	public float spacing = 1f;

	List<SimpleFlockMember> members = new List<SimpleFlockMember>();

	public void AddToFlock(GameObject go) {
		SimpleFlockMember member = go.GetComponentInChildren<SimpleFlockMember>();
		if (member == null) {
			member = go.AddComponent<SimpleFlockMember>();
		}
		members.Add(member);
	}

	void LateUpdate() {
		members.RemoveAll(m => m == null);
		for (int i = 0; i < members.Count; i++) {
			for (int j = i + 1; j < members.Count; j++) {
				Separate(members[i], members[j]);
			}
		}
	}

	/// <summary>
	/// Pushes two members apart along the line between them; two displaceable members share the
	/// push.
	/// </summary>
	void Separate(SimpleFlockMember a, SimpleFlockMember b) {
		if (!a.displace && !b.displace) {
			return;
		}
		Vector3 gap = b.transform.position - a.transform.position;
		gap.y = 0;
		float distance = gap.magnitude;
		if (distance >= spacing || distance == 0) {
			return;
		}
		Vector3 push = gap.normalized * (spacing - distance);
		if (a.displace && b.displace) {
			push = push * 0.5f;
		}
		if (a.displace) {
			a.transform.position -= push;
		}
		if (b.displace) {
			b.transform.position += push;
		}
	}
}
