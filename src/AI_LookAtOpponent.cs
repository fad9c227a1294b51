/*
 * Turns the eyes bone toward the opponent's eyes, but only while some caller keeps invoking
 * FaceOpponent. The allowed alignment angle eases toward the cached maximum when asked and back
 * toward zero otherwise.
 */
using UnityEngine;
using System.Collections;

public class AI_LookAtOpponent : AI_Action {

	public Combatant combatant;
	
	public AlignBoneWithWorldVector boneAlignment;
	
	private Transform eyes;	
	private Transform opponentEyes;

	private float targetMaxAngle;
	private float cachedMaxAngle = 35;
	
	void Awake() {
		cachedMaxAngle = boneAlignment.maxAngle;
		// Starts with no rotation allowed, keeping the inspector value as the ceiling.
		boneAlignment.maxAngle = 0;
	}
	
	IEnumerator Start () {
		eyes = combatant.GetComponentInChildren<LimbLookup>().GetLimb("eyes");
		
		while (combatant.opponent == null) yield return null;
		
		opponentEyes = combatant.opponent.GetComponentInChildren<LimbLookup>().GetLimb("eyes");
	}

	public void FaceOpponent() {
		targetMaxAngle = cachedMaxAngle;
	}
	

	void LateUpdate () {
		if (opponentEyes==null) {
			return;
		}
		
		Vector3 newLookPosition = (opponentEyes.position-eyes.position).normalized;
		boneAlignment.maxAngle = Mathf.Lerp(boneAlignment.maxAngle, targetMaxAngle, Time.deltaTime);
		boneAlignment.ForceUpdate(newLookPosition);
		// Cleared every frame, so FaceOpponent must be called every frame to keep looking.
		targetMaxAngle = 0;
	}


	void OnDrawGizmos() {
		if (eyes==null || opponentEyes==null) return;
		
		Gizmos.DrawLine(eyes.position, opponentEyes.position);
	}
}
