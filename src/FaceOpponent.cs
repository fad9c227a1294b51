/*
 * Each LateUpdate points boneAlignment at the opponent by passing the unit direction from this
 * combatant's eyes to the opponent's eyes.
 */
using UnityEngine;

public class FaceOpponent : MonoBehaviour
{

	public Combatant combatant;
	Transform eyes;

	Transform opponentEyes;

	public AlignBoneWithWorldVector boneAlignment;

	void Start()
	{
		eyes = combatant.GetComponentInChildren<LimbLookup>().GetLimb("eyes");
		// The opponent must be set before Start, or this lookup fails.
		opponentEyes = combatant.opponent.GetComponentInChildren<LimbLookup>().GetLimb("eyes");
	}

	void LateUpdate()
	{
		Vector3 dirToOpponentsEyes = (opponentEyes.position - eyes.position).normalized;
		boneAlignment.ForceUpdate(dirToOpponentsEyes);
	}

	void OnDrawGizmos()
	{
		if(eyes == null || opponentEyes == null) { return; }
		Gizmos.DrawLine(eyes.position, opponentEyes.position);
	}

}
