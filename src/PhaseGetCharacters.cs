/*
 * Loads the player and computer characters on wake, spawns them, gives each one a shadow and then
 * completes the phase. Bootstrap waits for GetDwarves to finish and spawns both prefabs. After one
 * frame it clones the assigned shadow for red and keeps the original for blue. After another frame
 * it raises Initialize and CharactersLoaded, then sets completed.
 */
using UnityEngine;
using System.Collections;
using System;

public class PhaseGetCharacters : LevelPhase
{
    private const string defaultPlayerName = "Fili";
    private const string defaultCpuName = "Kili";

	public CharacterProvider characterProvider;
	public CombatantManager combatantManager;

    public CharacterShadow characterShadow;

	GameObject char1 = null;
	GameObject char2 = null;

	void Awake()
	{
		StartCoroutine("Bootstrap");
	}

	IEnumerator Bootstrap()
	{
		Fader.Maxxed();
		FaderOnGUI.Maxxed();

		yield return StartCoroutine("GetDwarves");

		combatantManager.Spawn(char1, char2);

		yield return null; // Make sure impedimenta is there

		GameObject go = GameObject.Instantiate(characterShadow.gameObject, characterShadow.transform.position, characterShadow.transform.rotation) as GameObject;
		CharacterShadow redShadow = go.GetComponentInChildren<CharacterShadow>();
		redShadow.SetTarget(combatantManager.red.gameObject);
		characterShadow.SetTarget(combatantManager.blue.gameObject);

		yield return null;
		GameEvents.OnGameStateEvent(GameEventType.Initialize);
		GameEvents.OnGameStateEvent(GameEventType.CharactersLoaded);
		// This runs from Awake rather than OnActivate, so the phases in unlocks are activated as
		// soon as loading ends.
		completed = true;
	}

	IEnumerator GetDwarves()
	{
		DwarfHandle h1 = new DwarfHandle();
        bool useHardcodedCharacters = false;
        // useHardcodedCharacters is false, so the name always comes from CharSelectionScreen. A
        // null or empty name falls back to the default.
        string playerName = (Application.platform == RuntimePlatform.WindowsEditor && useHardcodedCharacters) ? defaultPlayerName : CharSelectionScreen.playerName;
        if (String.IsNullOrEmpty(playerName))
            playerName = defaultPlayerName;
        characterProvider.GetDwarf(playerName, out h1);

        DwarfHandle h2 = new DwarfHandle();
        string cpuName = (Application.platform == RuntimePlatform.WindowsEditor && useHardcodedCharacters) ? defaultCpuName : CharSelectionScreen.cpuName;
        if (String.IsNullOrEmpty(cpuName))
		    cpuName = defaultCpuName;
		characterProvider.GetDwarf(cpuName, out h2);

		// The loop polls once per frame until both handles are finished. If either handle never
		// finishes, this coroutine and Bootstrap stay suspended.
		while (!h1.finished || !h2.finished)
			yield return null;

		char1 = h1.prefab;
        char2 = h2.prefab;
	}
}
