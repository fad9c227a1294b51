/*
 * Keeps three first-time flags in EncryptedPrefs, each under its own key. A flag reads true when
 * nothing is stored yet, and each setter writes the bool in its string form. ResetGameplayData
 * sets all three back to true.
 */
using UnityEngine;

public static class PlayerSaveData
{
	const string FIRST_SEWER_OWN			= "_firstsewerown_";
	const string FIRST_SEWER_FRIEND			= "_firstsewerfriend_";
	const string FIRST_GAMEPLAY				= "_firstgame_";


	/// <summary>
	/// value.ToString() stores "True" or "False", which GetBool is expected to read back.
	/// </summary>
	public static bool firstSewerVisit_Own				{ get { return EncryptedPrefs.GetBool(FIRST_SEWER_OWN, true); } set { EncryptedPrefs.Set(FIRST_SEWER_OWN, value.ToString()); } }
	public static bool firstSewerVisit_Friend			{ get { return EncryptedPrefs.GetBool(FIRST_SEWER_FRIEND, true); } set { EncryptedPrefs.Set(FIRST_SEWER_FRIEND, value.ToString()); } }
	public static bool firstGameplay					{ get { return EncryptedPrefs.GetBool(FIRST_GAMEPLAY, true); } set { EncryptedPrefs.Set(FIRST_GAMEPLAY, value.ToString()); } }

	public static void ResetGameplayData()
	{
		PlayerSaveData.firstSewerVisit_Own			= true;
		PlayerSaveData.firstSewerVisit_Friend		= true;

		PlayerSaveData.firstGameplay				= true;
	}
}
