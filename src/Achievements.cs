/*
 * Turns match events into achievement updates and keeps a static bonus score. The constructor
 * subscribes handlers to static game events. Round ends, blocks and side steps map to a Type whose
 * integer value is looked up in the loader's achievement list, and the update is sent to
 * GameService only while logged in. When GameService reports an unlocked achievement with a
 * verified score, that score is added to the total, announced through onScoreUpdated and shown as
 * a floater. At match end the total plus Scoring.playerScore is posted after a one-second delay,
 * and the won or lost game is logged as a metric.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Achievements {
	/// <summary>
	/// The numeric values are the ids matched against Achievement.id in UpdateAchievement(int), so
	/// changing a value changes which server achievement is updated.
	/// </summary>
	public enum Type {
		MASTERED_GLOIN = 1,
		MASTERED_DWALIN = 2,
		MASTERED_BOFUR = 3,
		MASTERED_THORIN = 4,
		MASTERED_DORI = 5,
		MASTERED_OIN = 6,
		MASTERED_ORI = 7,
		MASTERED_BIFUR = 8,
		MASTERED_BOMBUR = 9,
		MASTERED_NORI = 10,
		MASTERED_FILI = 11,
		MASTERED_KILI = 12,
		MASTERED_BALIN = 13,
		ROOKIE = 14,
		SKILLED_FIGHTER = 15,
		EXPERT_FIGHTER = 16,
		SCRATCHES = 17,
		LINE_DANCER = 18,
		EAGER_TO_LEARN = 19,
		BLOCKER = 20,
		PERFECT_SCORE = 21
	}

	public EventInfo<int> onScoreUpdated = new EventInfo<int>();
	private AchievementsLoader _loader;
	/// <summary>
	/// Looked up by tag on first use and cached; with ?? a null result is looked up again on the
	/// next access.
	/// </summary>
	private AchievementsLoader loader { get { return _loader ?? (_loader = Hierarchy.GetComponentWithTag<AchievementsLoader>()); } }
	private ScoreFloaters _floaters;
	private ScoreFloaters floaters { get { return _floaters ?? (_floaters = Hierarchy.GetComponentWithTag<ScoreFloaters>()); } }
	/// <summary>
	/// Static, so it is shared by every instance and reset to zero by each constructor.
	/// </summary>
	public static int score { get; private set; }
	/// <summary>
	/// Kept so the MatchEnded handler can tell whether the player won the last round.
	/// </summary>
	private Combatant lastWinner;

	public Achievements() {
		GameEvents.onBlock.Subscribe(OnBlock);
		GameEvents.onSideStep.Subscribe(OnSideStep);
		GameEvents.onGameBegin.Subscribe(OnGameBegin);
		GameEvents.onCombatantWins.Subscribe(OnRoundEnd);
		GameEvents.gameStateEvent.Subscribe(OnGameStateEvent);
		GameService.onAchievementUnlocked.Subscribe(OnAchievementComplete);
		score = 0;
	}

	/// <summary>
	/// Called by the owning Scoring when its scene ends, so a later match's events reach only the new instance.
	/// </summary>
	public void Unsubscribe() {
		GameEvents.onBlock.Unsubscribe(OnBlock);
		GameEvents.onSideStep.Unsubscribe(OnSideStep);
		GameEvents.onGameBegin.Unsubscribe(OnGameBegin);
		GameEvents.onCombatantWins.Unsubscribe(OnRoundEnd);
		GameEvents.gameStateEvent.Unsubscribe(OnGameStateEvent);
		GameService.onAchievementUnlocked.Unsubscribe(OnAchievementComplete);
	}

	/// <summary>
	/// Only reached after GameService has matched the score signature; the score is added before
	/// the event, so listeners get the new total, e.g. 50 then 30 gives 50 then 80.
	/// </summary>
	private void OnAchievementComplete(Achievement achievement, int resultScore) {
		score += resultScore;
		onScoreUpdated.Invoke(score);
		floaters.ShowFloater(resultScore);
	}

	private void OnGameBegin(CharacterInfo player) {
	}

	/// <summary>
	/// A player win at full health (healthProgress at least 1.0) also counts toward PERFECT_SCORE,
	/// then the three win-count achievements and the mastery one for the selected character; a loss
	/// counts toward SCRATCHES, and every round counts toward EAGER_TO_LEARN.
	/// </summary>
	private void OnRoundEnd(Combatant winner) {
		lastWinner = winner;
		if (winner.isPlayer) {
			if (winner.healthStatus.healthProgress >= 1.0f)
				UpdateAchievement(Type.PERFECT_SCORE);

			UpdateAchievement(Type.ROOKIE);
			UpdateAchievement(Type.SKILLED_FIGHTER);
			UpdateAchievement(Type.EXPERT_FIGHTER);

			// Lower-cased so the chosen name matches in any case; a name with no case here updates
			// no mastery achievement.
			switch (CharSelectionScreen.playerName.ToLower()) {
				case "gloin":
					UpdateAchievement(Type.MASTERED_GLOIN);
					break;
				case "dwalin":
					UpdateAchievement(Type.MASTERED_DWALIN);
					break;
				case "bofur":
					UpdateAchievement(Type.MASTERED_BOFUR);
					break;
				case "thorin":
					UpdateAchievement(Type.MASTERED_THORIN);
					break;
				case "dori":
					UpdateAchievement(Type.MASTERED_DORI);
					break;
				case "oin":
					UpdateAchievement(Type.MASTERED_OIN);
					break;
				case "ori":
					UpdateAchievement(Type.MASTERED_ORI);
					break;
				case "bifur":
					UpdateAchievement(Type.MASTERED_BIFUR);
					break;
				case "bombur":
					UpdateAchievement(Type.MASTERED_BOMBUR);
					break;
				case "nori":
					UpdateAchievement(Type.MASTERED_NORI);
					break;
				case "fili":
					UpdateAchievement(Type.MASTERED_FILI);
					break;
				case "kili":
					UpdateAchievement(Type.MASTERED_KILI);
					break;
				case "balin":
					UpdateAchievement(Type.MASTERED_BALIN);
					break;
			}

		} else
			UpdateAchievement(Type.SCRATCHES);

		UpdateAchievement(Type.EAGER_TO_LEARN);
		// Count up played rounds
		Playtomic.Log.CustomMetric("RoundsPlayed");
	}

	private void OnGameStateEvent(GameEventType type) {
		if (type == GameEventType.MatchEnded)
		{
			// The score post is skipped when the achievement list failed to load, since loggedIn
			// is set from that download.
			if (GameService.loggedIn) {
				Coroutines.Run(AddScore());
			}

			// The match counts as won or lost by the winner of its last round.
			if (lastWinner.isPlayer) {
				Playtomic.Log.LevelCounterMetric("GamesWon", DifficultyGUI.mainMode.ToString());
			} else {
				Playtomic.Log.LevelCounterMetric("GamesLost", DifficultyGUI.mainMode.ToString());
			}

			Playtomic.Log.ForceSend();
		}
	}

	/// <summary>
	/// The sum is read after the one-second wait, so achievement scores that arrive within that
	/// second are included in the posted value.
	/// </summary>
	private static IEnumerator AddScore() {
		yield return new WaitForSeconds(1.0f);
		GameService.AddScore(DifficultyGUI.mainMode, Scoring.playerScore + score);
	}

	private void OnSideStep() {
		UpdateAchievement(Type.LINE_DANCER);
	}

	private void OnBlock() {
		UpdateAchievement(Type.BLOCKER);
	}

	private void UpdateAchievement(Type type) {
		UpdateAchievement((int) type);
	}

	/// <summary>
	/// Does nothing when not logged in or when no loaded achievement has this id; GameService may
	/// still decline one that is already complete.
	/// </summary>
	private void UpdateAchievement(int ID) {
		if (GameService.loggedIn)
		{
			Achievement achievement = loader.achievements.Find(ID);
			if (achievement != null)
				GameService.UpdateAchievement(achievement);
		}
	}
}
