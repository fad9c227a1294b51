/*
 * Tracks which objects are inside this box trigger, so opponentInKillzone reports whether anything
 * is in reach. The selected gizmo is tinted red or green to match.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombatAttackCollider : MonoBehaviour
{
	public Transform rootNode;

	BoxCollider _col;
	BoxCollider col
	{
		get
		{
			if(_col == null) { _col = (BoxCollider)collider; }
			return _col;
		}
	}

	List<GameObject> insiders = new List<GameObject>();
	public bool opponentInKillzone { get { return insiders.Count > 0; } }

	void Awake()
	{
		// Ignoring every other collider under rootNode keeps the character's own body from
		// entering its own trigger.
		Collider[] cols = rootNode.GetComponentsInChildren<Collider>();
		foreach(Collider c in cols)
		{
			if(c != collider)
			{
				Physics.IgnoreCollision(c, collider);
			}
		}
	}

	void OnTriggerEnter(Collider other)
	{
		// The Contains check keeps each object listed once.
		if(!insiders.Contains(other.gameObject))
		{
			insiders.Add(other.gameObject);
		}
	}

	void OnTriggerExit(Collider other)
	{
		insiders.Remove(other.gameObject);
	}

	void DrawGizmos(float alpha)
	{
		Color c = opponentInKillzone ? Color.red : Color.green;
		c.a = alpha * 0.3f;
		Gizmos.color = c;
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawCube(col.center, col.size);
	}

	void OnDrawGizmosSelected()
	{
		DrawGizmos(1);
	}

}
