/// <summary>
/// The game states raised through GameEvents.gameStateEvent.
/// </summary>
public enum GameEventType {
	Initialize,
	CharactersLoaded,
	ReadyToStart,
	GameStart,
	GameStarted,
	MatchBegan,
	RoundStart,
	FightBegins,
	FightStarted,
	StartCutScene,
	EndCutScene,
	CharacterLost,
	CharacterKneeled,
	CharacterYielded,
	MatchEnded
}
