/*
 * Picks clip_Left for Left footing and clip_Right for any other footing.
 */
using UnityEngine;

[System.Serializable]
public class StancedAnimationSet
{
	public string clip_Left;
	public string clip_Right;
	
	public string GetClipForStance(Footwork.Footing footing)
	{
		return footing == Footwork.Footing.Left ? clip_Left : clip_Right;
	}
}
