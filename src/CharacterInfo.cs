/*
 * Plain data for a character: display name, HUD portrait and an animation name prefix.
 */
using UnityEngine;

public class CharacterInfo : MonoBehaviour
{

	public string name;
	public Texture2D hudPortrait;
	public string characterAnimationPrefix;

}
