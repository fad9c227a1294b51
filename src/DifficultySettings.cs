/*
 * Holds AI tuning values for one combatant and hands out response odds sets by index.
 */
using UnityEngine;

public class DifficultySettings : MonoBehaviour
{

	public Combatant combatant;

	public bool agressiveOpponent = false;
	public ResponseOddsManager.ResponseOddsSet[] odds;

	public float telegraphSlowdownDuration = 0.15f;
	public float telegraphSlowdownFactor = 0.2f;

	public float horVerDistribution = 0.5f;
	public float chanceAtSidestepVertical = 0.3f;
	public float chanceAtPowerAttack = 0.05f;

	public float minimumBindTapSpeed = 0.2f;
	public float maximumBindTapSpeed = 0.25f;

	public ResponseOddsManager.ResponseOddsSet GetOddsSet(int index)
	{
		// An index past the end is clamped to the last set: with three sets, index 7 gives set 2.
		// A negative index returns null, and so does an empty array, where the index is clamped to
		// −1.
		index = Mathf.Min(index, odds.Length - 1);
		if(index < 0 || index >= odds.Length)
		{
			return null;
		}
		return odds[index];
	}

	public ResponseOddsManager.ResponseOdds[] GetOdds(int index)
	{
		ResponseOddsManager.ResponseOddsSet set = GetOddsSet(index);
		if(set == null) { return null; }
		return set.responseOdds;
	}

}
