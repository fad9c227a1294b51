using System.Linq;
using UnityEngine;
using Xunit;

// The fight scene in-process on the player's scene table: Thorin (blue, the player) against Balin (the computer) on
// Easy. The sword bind: the computer attacks on its own schedule, so the player's Z goes down as the computer's attack
// starts. And an achievement's pop-up while the hits' score floaters are up, and the difficulty menu after a show fight.
[Collection("Engine")]
public class BindingTests {
	static BindingTests() { Scenes.Register(); }

	readonly Page page;
	readonly Combatant blue, red;
	readonly BindingGame game;
	float blueAttack = -1, redAttack = -1;

	public BindingTests() {
		page = new Page("");
		// The fighters' bundles as the loading scene leaves them cached.
		Bundles.Cleanup();
		foreach (string name in new[] { "Thorin", "Balin" }) Bundles.Add("Char_" + name, Fighter.Prefab(name));
		(CharSelectionScreen.playerName, CharSelectionScreen.cpuName, DifficultyGUI.mainMode) = ("Thorin", "Balin", DifficultyGUI.Mode.Easy);
		TutorialMode.tutorialEnabled = false;
		Time.timeScale = 1;
		Application.LoadLevel(Scenes.FightSceneName);
		page.RunUntil(() => false, 2);
		bool fighting = false;
		GameEvents.gameStateEvent.Subscribe(e => fighting |= e == GameEventType.FightStarted);
		var manager = GameObject.FindWithTag("Managers").GetComponentInChildren<CombatantManager>();
		Assert.True(page.RunUntil(() => manager.red != null));
		(blue, red, game) = (manager.blue, manager.red, manager.transform.parent.GetComponentInChildren<BindingGame>());
		blue.combatEvents.combatEvent.Subscribe(a => { if (FightingInput.IsOffensiveAction(a)) blueAttack = Time.time; });
		red.combatEvents.combatEvent.Subscribe(a => { if (FightingInput.IsOffensiveAction(a)) redAttack = Time.time; });
		Press(KeyCode.Space);
		Assert.True(page.RunUntil(() => fighting, 600));
	}

	void Press(KeyCode key, int frames = 2) {
		Input.SetKey(key, true);
		page.RunUntil(() => false, frames);
		Input.SetKey(key, false);
		page.RunUntil(() => false, 1);
	}

	// Waits for the computer's next attack and presses Z as it starts; tells whether both attacks started within 0.1 s.
	bool AttackWithTheComputer(float seconds = 20) {
		float since = Time.time;
		Assert.True(page.RunUntil(() => redAttack > since, (int)(seconds * 30)), "the computer attacks");
		Press(KeyCode.Z);
		return System.Math.Abs(blueAttack - redAttack) < 0.1f;
	}

	void Click(float x, float y) {
		Input.SetMousePosition(new Vector3(x, Screen.height - y, 0));
		Input.SetMouseButton(0, true);
		page.RunUntil(() => false, 1);
		Input.SetMouseButton(0, false);
		page.RunUntil(() => false, 1);
	}

	bool TapShown() { return GUI.Draws.Any(d => d.text == "TAP TAP TAP!!" && d.color.a > 0); }

	[Fact]
	public void BothAttackingAtOnceBindSwordsTheTapsDecideAndTheLoserTakes50() {
		Press(KeyCode.Z);
		page.RunUntil(() => false, 30);
		Assert.False(game.inProgress);
		Assert.True(AttackWithTheComputer());
		Assert.True(page.RunUntil(() => game.inBindProper && TapShown(), 30));
		Assert.True(game.bindingCamera.playing);
		// The computer taps on its own (red's share of the 100 points grows); a press of the player's just after takes 10 back.
		float share = game.distribution;
		Assert.True(page.RunUntil(() => game.distribution > share, 15));
		share = game.distribution;
		Press(KeyCode.Z, 1);
		Assert.Equal(share - 0.1f, game.distribution, 0.001f);
		float health = red.currentHealth;
		for (int i = 0; i < 300 && game.inProgress; i++) Press(KeyCode.Z, 1);
		page.RunUntil(() => false, 2);
		Assert.Equal(health - 50, red.currentHealth);
		Assert.False(game.bindingCamera.playing);
	}

	// Both players press attack in one frame (the red one under the second player's joystick); tells whether both
	// attacks started and whether they bound.
	(bool, bool) BothAttack() {
		float since = Time.time;
		Input.SetKey(KeyCode.Joystick2Button0, true);
		Press(KeyCode.Z);
		Input.SetKey(KeyCode.Joystick2Button0, false);
		return (blueAttack > since && redAttack > since, page.RunUntil(() => game.inProgress, 5));
	}

	[Fact]
	public void ForFiveSecondsAfterABindAttacksTogetherDoNotBind() {
		red.GetComponent<BrainToggler>().SetControlMode(ControlMode.Player2);
		page.RunUntil(() => false, 30);
		Assert.Equal((true, true), BothAttack());
		for (int i = 0; i < 300 && game.inProgress; i++) Press(KeyCode.Z, 1);
		float end = Time.time;
		page.RunUntil(() => Time.time > end + 3, 200);
		Assert.Equal((true, false), BothAttack());
		page.RunUntil(() => Time.time > end + 5.2f, 200);
		Assert.Equal((true, true), BothAttack());
	}

	[Fact]
	public void AnAchievementCompletedWhileEveryScoreFloaterIsBusyStillFloatsItsBonusAndPopsUp() {
		page.RunUntil(() => false, 2);
		var floaters = (ScoreFloaters)Object.FindObjectOfType(typeof(ScoreFloaters));
		for (int i = 0; i < 4; i++) floaters.ShowFloater(65);
		GameService.onAchievementUnlocked.Invoke(new Achievement { id = 21 }, 250);
		page.RunUntil(() => false, 30);
		var shown = Object.FindObjectsOfType(typeof(HUDIcon)).Cast<HUDIcon>().Where(i => i.visible && i.alpha > 0).Select(i => i.texture.name).ToArray();
		Assert.Contains("+250 ", shown);
		Assert.Contains("achievement_perfect_score", shown);
	}

	// The pause screen's demo reloads the fight in Showfight, both fighters invulnerable; Easy from the difficulty menu
	// (its SHOW button, then the first preset) lets a hit cost health again.
	[Fact]
	public void EasyChosenFromTheDifficultyMenuAfterTheShowfightLetsHitsCostHealth() {
		DifficultyGUI.mainMode = DifficultyGUI.Mode.Showfight;
		Application.LoadLevel(Scenes.FightSceneName);
		page.RunUntil(() => false, 2);
		var manager = GameObject.FindWithTag("Managers").GetComponentInChildren<CombatantManager>();
		Assert.True(page.RunUntil(() => manager.red != null));
		Press(KeyCode.Space);
		Assert.True(page.RunUntil(() => manager.red.GetComponentInChildren<HealthStatus>().invulnerable, 600));
		var menu = manager.transform.parent.GetComponentInChildren<DifficultyGUI>();
		// Its Start, at the first enable, disables it once more.
		for (int i = 0; i < 2; i++) { menu.enabled = true; page.RunUntil(() => false, 1); }
		Click(125, 10);
		Click(125, 45);
		Assert.Equal(DifficultyGUI.Mode.Easy, DifficultyGUI.mainMode);
		manager.red.OnReceiveWeaponImpact(new CombatHitEvent(manager.blue, manager.red, CombatActionType.AttackVertical, WeaponContacts.WeaponContactType.Hit, 12));
		Assert.True(manager.red.currentHealth < 100);
	}
}
