/*
 * Static event channels shared across the game: each On or Send method invokes its channel, and
 * listeners subscribe to the public static fields directly. Because the fields are static,
 * subscriptions outlive any single GameEvents instance.
 */
using UnityEngine;

public class GameEvents : MonoBehaviour {
    public static EventInfo<GameEventType> gameStateEvent = new EventInfo<GameEventType>();
    public static EventInfo<CombatHitEvent> combatHitEvent = new EventInfo<CombatHitEvent>();
    public static EventInfo<CharacterInfo> onGameBegin = new EventInfo<CharacterInfo>();
    public static EventInfo<Combatant> onCombatantWins = new EventInfo<Combatant>();
    public static EventInfo onSideStep = new EventInfo();
    public static EventInfo onBlock = new EventInfo();
    public static EventInfo<string> textMessage = new EventInfo<string>();

    public static void OnGameStateEvent(GameEventType gameEvent)
    {
        gameStateEvent.Invoke(gameEvent);
    }

    public static void OnCombatHitEvent(CombatHitEvent hitInfo)
    {
        combatHitEvent.Invoke(hitInfo);
    }

    public static void OnGameBegin(CharacterInfo characterInfo)
    {
        onGameBegin.Invoke(characterInfo);
    }

    public static void OnCombatantWins(Combatant winner)
    {
        onCombatantWins.Invoke(winner);
    }

    public static void SendTextMessage(string message)
    {
        textMessage.Invoke(message);
    }

    /// <summary>
    /// Only gameStateEvent and combatHitEvent are cleared on destroy; the other channels keep their
    /// listeners.
    /// </summary>
    void OnDestroy()
    {
        gameStateEvent.Clear();
        combatHitEvent.Clear();
    }
}
