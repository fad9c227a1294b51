/*
 * Subscribes to game state events on wake, and its handler ignores every event.
 */
using System;
using UnityEngine;

public class Referee : MonoBehaviour
{
	public CombatantManager combatantManager;

	void Awake()
	{
		GameEvents.gameStateEvent.Subscribe(OnGameEvent);
	}

	void OnGameEvent(GameEventType eventType)
	{
	}
}
