/*
 * Reports which of a character's feet is in front and draws both feet as gizmos. The feet are
 * found by name through the LimbLookup under the character root and cached. Their positions are
 * moved to the root's height and then compared along the root's local forward axis.
 */
using UnityEngine;

public class Footwork : MonoBehaviour {

	public string rightLimb = "rightfoot";
	public string leftLimb = "leftfoot";
	
	public enum Footing {
		Left,
		Right
	}

	CharacterRoot _croot = null;
	
	protected CharacterRoot croot {
		get {
			return _croot = _croot ?? Hierarchy.GetComponentInParents<CharacterRoot>(transform);
		}
	}

	
	LimbLookup _limbLookup = null;
	
	protected LimbLookup limbLookup {
		get {
			return _limbLookup = _limbLookup ?? croot.GetComponentInChildren<LimbLookup>();
		}
	}
	
	Transform _root = null;
	
	protected Transform root {
		get {
			if (_root == null) {
				_root = croot.transform;
			}
			
			return _root;
		}
	}

	Transform _rightFoot = null;
	
	protected Transform rightFoot {
		get {
			if (_rightFoot == null) {
				_rightFoot = limbLookup.GetLimb(rightLimb);
			}
			
			return _rightFoot;
		}
	}
	
	Transform _leftFoot = null;
	
	protected Transform leftFoot {
		get {
			if (_leftFoot == null) {
				_leftFoot = limbLookup.GetLimb(leftLimb);
			}
			
			return _leftFoot;
		}
	}
	
	public Vector3 rightFootPosition {
		get {
			return GetFootPosition(rightFoot);
		}
	}
	
	public Vector3 leftFootPosition {
		get {
			return GetFootPosition(leftFoot);
		}
	}
	
	/// <summary>
	/// Keeps the foot's x and z but uses the root's y, so a raised foot does not change the
	/// flattened position used by footing.
	/// </summary>
	Vector3 GetFootPosition(Transform foot) {
		return new Vector3(foot.position.x, root.position.y, foot.position.z);
	}


	public Footing footing {
		get {
			Vector3 leftLocalPos = root.InverseTransformPoint(leftFootPosition);
			Vector3 rightLocalPos = root.InverseTransformPoint(rightFootPosition);

			// A larger local z means further forward; on a tie, Right is returned.
			return leftLocalPos.z > rightLocalPos.z ? Footing.Left : Footing.Right;
		}
	}


	void OnDrawGizmos() {
		DrawGizmos(0.6f);
	}

	void OnDrawGizmosSelected() {
		DrawGizmos(1f);
	}

	void DrawGizmos(float alpha) {
		// The front foot is drawn bluish and the other white, at alpha 0.6 normally and 1 when the
		// object is selected.
		Transform currentFoot = footing == Footing.Left ? leftFoot : rightFoot;
		Color current = new Color(0.5f, 0.5f, 1, alpha);
		Color other = new Color(1f, 1f, 1f, alpha);


		Gizmos.color = currentFoot == rightFoot ? current : other;
		GizmosUtils.DrawFoot(rightFootPosition, Math.FlattenY(rightFoot.up), 0.2f);
		Gizmos.color = currentFoot == leftFoot ? current : other;
		GizmosUtils.DrawFoot(leftFootPosition, Math.FlattenY(leftFoot.up), 0.2f);
	}
}
