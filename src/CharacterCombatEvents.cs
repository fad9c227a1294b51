/*
 * Serves as one character's hub of combat event channels that other components subscribe to.
 * Combatant forwards dealt and received weapon hits here and listens for actions and movement.
 * HealthStatus listens for received hits and reports death here. The other methods only invoke
 * their matching channel.
 */
using UnityEngine;

public class CharacterCombatEvents : MonoBehaviour
{

	public Combatant combatant;

	public EventInfo<CombatActionType> combatEvent = new EventInfo<CombatActionType>();
	public EventInfo<MoveDirectionType> movementEvent = new EventInfo<MoveDirectionType>();
	public EventInfo<CombatHitEvent> receiveHitEvent = new EventInfo<CombatHitEvent>();
	public EventInfo<CombatHitEvent> dealHitEvent = new EventInfo<CombatHitEvent>();
	public EventInfo onDeathEvent = new EventInfo();
	public EventInfo startParryPhaseForOpponent = new EventInfo();
	public EventInfo<CounterEvent> counterWindowEvent = new EventInfo<CounterEvent>();
	public EventInfo<CounterEvent> parryWindowEvent = new EventInfo<CounterEvent>();

	public void OnDealHitEvent(CombatHitEvent hitEvent)
	{
		dealHitEvent.Invoke(hitEvent);
		// Only the dealing side reports to the global GameEvents; received hits stay on this
		// character.
		GameEvents.OnCombatHitEvent(hitEvent);
	}

	public void OnReceiveHitEvent(CombatHitEvent hitEvent)
	{
		receiveHitEvent.Invoke(hitEvent);
	}

	public void DispatchCombatEvent(CombatActionType combatAction)
	{
		combatEvent.Invoke(combatAction);
	}

	public void DispatchMovementEvent(MoveDirectionType moveDirection)
	{
		movementEvent.Invoke(moveDirection);
	}

	public void DispatchParryWindowEvent()
	{
		// Raises startParryPhaseForOpponent; parryWindowEvent is raised only by
		// OnParryWindowEvent.
		startParryPhaseForOpponent.Invoke();
	}

	public void OnCounterWindowEvent(CounterEvent counterEvent)
	{
		counterWindowEvent.Invoke(counterEvent);
	}

	public void OnParryWindowEvent(CounterEvent counterEvent)
	{
		parryWindowEvent.Invoke(counterEvent);
	}

	public void OnDeathEvent()
	{
		onDeathEvent.Invoke();
		// A death is announced as a win for this character's opponent, so the opponent must have
		// been set.
		GameEvents.OnCombatantWins(combatant.opponent);
	}

}
