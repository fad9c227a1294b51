/*
 * Empty marker component; AchievementEvents searches parents for it to find a character's top
 * object.
 */
using UnityEngine;

public class CharacterRoot : MonoBehaviour
{

}
