/*
 * Turns a player character's combat actions into global achievement events. Start subscribes to
 * the combatant's combat events and, for a player-controlled character, reports the game start
 * with its CharacterInfo.
 */
using UnityEngine;

public class AchievementEvents : MonoBehaviour
{

	CharacterRoot _croot;
	CharacterRoot croot
	{
		get
		{
			return _croot ?? (_croot = Hierarchy.GetComponentInParents<CharacterRoot>(transform));
		}
	}

	Combatant _combatant;
	Combatant combatant
	{
		get
		{
			return _combatant ?? (_combatant = croot.GetComponentInChildren<Combatant>());
		}
	}

	CharacterInfo _charInfo;
	CharacterInfo charInfo
	{
		get
		{
			return _charInfo ?? (_charInfo = croot.GetComponentInChildren<CharacterInfo>());
		}
	}

	void Start()
	{
		combatant.combatEvents.combatEvent.Subscribe(OnCombatEvent);

		if(combatant.isPlayer)
		{
			GameEvents.OnGameBegin(charInfo);
		}
	}

	void OnCombatEvent(CombatActionType combatAction)
	{
		// Actions of AI-controlled characters are ignored.
		if(!combatant.isPlayer) { return; }

		if(FightingInput.IsBlockingAction(combatAction))
		{
			GameEvents.onBlock.Invoke();
		}

		// This check is independent of the block check, so one action can raise both events.
		if(FightingInput.IsEvasiveAction(combatAction))
		{
			GameEvents.onSideStep.Invoke();
		}
	}

}
