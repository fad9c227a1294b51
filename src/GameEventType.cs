// Project class missing from the first commit: the game states raised through GameEvents.gameStateEvent.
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
