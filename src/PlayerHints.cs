/*
 * Shows a training tip above the fighters once the fight begins. When the computer fighter raises
 * a combat event, a vertical attack gives SIDESTEP and a horizontal one gives BLOCK. When the
 * player's counter window opens with MobPunish, the tip becomes COUNTER. The component stays
 * disabled until FightBegins arrives, and showHints also switches enabled on and off. OnGUI draws
 * the text with a black outline.
 */
using System;
using UnityEngine;


public class PlayerHints : MonoBehaviour
{

	public CombatantManager combatantManager;
	Combatant player;
	Combatant cpuPlayer;

	public GUIStyleAsset tipStyleAsset;

	public Color shadowColor;

	public Color horizontalColor;
	public Color verticalColor;

	string currentTip = string.Empty;

	private bool _showHints = true;

	void Awake()
	{
		enabled = false; // do not render training text until (after) the game has started
		GameEvents.gameStateEvent.Subscribe(OnGameEvent);
	}

	void OnGameEvent(GameEventType gameEvent)
	{
		if (gameEvent == GameEventType.FightBegins)
		{
			enabled = true;
		}
	}

	CombatActionType lastActionType = CombatActionType.None;

	void Start()
	{
		player = GetPlayer(ControlMode.Player1);
		cpuPlayer = GetPlayer(ControlMode.AI);
		// With both fighters under the computer (Showfight) there is no one to give tips to.
		if (player == null)
		{
			showHints = false;
			return;
		}
		// Attack tips react to the computer fighter's actions, but COUNTER comes from the player's
		// own counter window.
		CharacterCombatEvents aiCombatEvents = cpuPlayer.GetComponentInChildren<CharacterCombatEvents>();
		aiCombatEvents.combatEvent.Subscribe(OnCombatEvent);
		CharacterCombatEvents playerCombatEvents = player.GetComponentInChildren<CharacterCombatEvents>();
		playerCombatEvents.counterWindowEvent.Subscribe(OnCounterWindow);
	}

	public bool showHints
	{
		get
		{
			return _showHints;
		}
		set
		{
			if (_showHints != value)
			{
				_showHints = value;
				// OnGUI still checks the flag, because a later FightBegins event turns enabled
				// back on even when hints are off.
				enabled = _showHints;
			}
		}
	}

	void OnCombatEvent(CombatActionType combatAction)
	{
		if (showHints)
		{
			ShowTip(combatAction);
		}
	}

	void OnCounterWindow(CounterEvent counterEvent)
	{
		// Clearing the last action makes the COUNTER tip use the default white color.
		lastActionType = CombatActionType.None;

		if (counterEvent == CounterEvent.MobPunish)
		{
			currentTip = "COUNTER!";
		}
		else
		{
			currentTip = string.Empty;
		}
	}

	Color tipColor
	{
		get
		{
			if (FightingInput.IsVerticalAttack(lastActionType))
			{
				return verticalColor;
			}
			else if (FightingInput.IsHorizontalAttack(lastActionType))
			{
				return horizontalColor;
			}
			return Color.white;
		}
	}

	void ShowTip(CombatActionType combatAction)
	{
		lastActionType = combatAction;
		if (FightingInput.IsVerticalAttack(lastActionType))
		{
			currentTip = "SIDESTEP!";
		}
		else if (FightingInput.IsHorizontalAttack(lastActionType))
		{
			currentTip = "BLOCK!";
		}
		else
		{
			currentTip = string.Empty;
		}
	}

	Combatant GetPlayer(ControlMode controlMode)
	{
		foreach (Combatant combatant in combatantManager.combatants)
		{
			// Returns the first combatant with the mode, or null if none.
			if (combatant.GetComponentInChildren<BrainToggler>().controlMode == controlMode)
			{
				return combatant;
			}
		}
		// If no combatant uses the mode, this returns null. With no Player1 combatant, Start turns
		// hints off before using either result.
		return null;
	}

	void OnGUI()
	{
		if (!showHints)
		{
			return;
		}

		string tip = currentTip;
		Vector3 worldPos = Math.Average(player.worldPosition, cpuPlayer.worldPosition) + Vector3.up * 1.0f;
		Vector3 screenPos = Camera.mainCamera.WorldToScreenPoint(worldPos);

		// The y value is flipped because WorldToScreenPoint counts from the bottom and GUI
		// coordinates count from the top. The 400 by 60 box is centred horizontally on the point,
		// with its top 50 pixels above it.
		Rect textPos = new Rect(screenPos.x - 200.0f, Screen.height - screenPos.y - 50.0f, 400.0f, 60.0f);

		Rect shadowPos = new Rect(textPos.x, textPos.y, textPos.width, textPos.height);
		tipStyleAsset.guiStyle.normal.textColor = Color.black;
		// Drawing the text in black at all nine offsets from -1 to 1 pixel in x and y builds a
		// one-pixel outline. The colored label is then drawn on top at the unshifted position.
		for (int i = -1; i <= 1; ++i)
		{
			for (int j = -1; j <= 1; ++j)
			{
				textPos.x = shadowPos.x + i;
				textPos.y = shadowPos.y + j;

				GUI.Label(textPos, tip, tipStyleAsset.guiStyle);
			}
		}

		tipStyleAsset.guiStyle.normal.textColor = tipColor;
		GUI.Label(shadowPos, tip, tipStyleAsset.guiStyle);
	}
}
