/*
 * FightTests plays the whole game through Play.Run and reads health from the show dumps, while
 * FightRuleTests builds a bare in-process scene holding only a cutscene manager, game events, an
 * arena of radius 6 and a BindingGame, spawns two fighters from prefabs and steps the engine frame
 * by frame with EngineHost.Frame. Each FightRuleTests test starts on a freshly loaded scene, and
 * Dispose loads it again and restores the time scale, so fighters and time changes do not leak
 * between tests. In the Engine collection these tests do not run in parallel with the other engine
 * tests.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The fight from the start program: Thorin (blue, the player) against Balin (red, the computer) on Easy.
public class FightTests {
	/// <summary>
	/// Adds half a second of RightArrow, which walks the player toward the computer, and a show
	/// whose health line is the first entry Healths returns.
	/// </summary>
	const string ToFight = Play.ToFight + "key RightArrow 0.5\nshow\n";

	// Blue's and red's health at each show.
	static (float blue, float red)[] Healths(string output) {
		// The number after health on every combatant line, parsed with the invariant culture so
		// the decimal point reads the same under any machine locale.
		float[] h = Regex.Matches(output, @"combatant \w+ \w+ health (-?[\d.]+)").Select(m => float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
		// Pairs consecutive values as blue then red, which relies on each show listing blue first;
		// an odd leftover is dropped by the integer halving, so values 100, 90, 88 give the one
		// pair (100, 90).
		return Enumerable.Range(0, h.Length / 2).Select(i => (h[2 * i], h[2 * i + 1])).ToArray();
	}

	[Fact]
	public void SpaceSkipsTheIntroThePlayerWalksCloserAndItsAttacksLowerTheComputersHealth() {
		// Four rounds of X held 0.1 s then a 1.4 s wait give about six seconds of attacks before
		// the single final show.
		string output = Play.Run(ToFight + string.Concat(Enumerable.Repeat("key X 0.1\nwait 1.4\n", 4)) + "show");
		// Without the skip the intro pan and the countdown would still hold the fighters here.
		Assert.Matches(@"combatant Blue Thorin health 100 \w+ at \(-1\.[0-4]", output);
		Assert.True(Healths(output).Last().red < 100);
	}

	[Fact]
	public void AFighterAtZeroYieldsBothAreResetForTheNextRoundAndTwoRoundWinsLoadTheResultScreen() {
		string output = Play.Run(ToFight + string.Concat(Enumerable.Repeat("key X 0.1\nwait 1.4\nshow\n", 80)));
		var shows = Healths(output);
		// FindIndex gives -1 when no show has a fighter at or below zero, which the later check
		// down > 0 rules out.
		int down = Array.FindIndex(shows, s => s.blue <= 0 || s.red <= 0);
		// The search starts after the knockdown, so the full-health pair found is the reset for
		// the next round, not the opening shows.
		int reset = Array.FindIndex(shows, down + 1, s => s.blue == 100 && s.red == 100);
		Assert.True(down > 0 && reset > down);
		Assert.Contains(shows.Skip(reset), s => s.blue <= 0 || s.red <= 0);
		Assert.Contains("loading scene ResultScreen", output);
	}
}

// The rules the fight rests on, with two fighters from the player's prefabs in an otherwise empty scene (in-process).
[Collection("Engine")]
public class FightRuleTests : IDisposable {
	/// <summary>
	/// Registers the fighter prefabs and the FightRules scene's builder once for the type, before
	/// any test loads the scene.
	/// </summary>
	static FightRuleTests() {
		Fighter.Register();
		EngineHost.AddScene("FightRules", () => {
			new GameObject("CutsceneManager") { tag = "CutsceneManager" }.AddComponent<CutsceneManager>();
			new GameObject("GameEvents").AddComponent<GameEvents>();
			// The edge test leans on this radius: a fighter at 5.5 m along z stands half a metre
			// inside it.
			new GameObject("Arena") { tag = "Arena" }.AddComponent<Arena>().radius = 6;
			new GameObject("Managers") { tag = "Managers" }.AddComponent<BindingGame>();
		});
	}

	readonly Combatant blue, red;

	// Blue at the origin facing red 1.8 m away along x, both under player control with no key pressed.
	public FightRuleTests() {
		Application.LoadLevel("FightRules");
		EngineHost.Frame();
		blue = Spawn("Kili", Vector3.zero, Vector3.right);
		red = Spawn("Dwalin", new Vector3(1.8f, 0, 0), Vector3.left);
		Wait(0.1f);
	}
	public void Dispose() {
		// Loading the scene again removes the fighters and any objects a test made; the time scale
		// is put back in case a test changed it.
		Application.LoadLevel("FightRules");
		EngineHost.Frame();
		Time.timeScale = 1;
	}

	static Combatant Spawn(string name, Vector3 at, Vector3 facing) {
		var c = ((GameObject)UnityEngine.Object.Instantiate(Fighter.Prefab(name), at, Quaternion.LookRotation(facing))).GetComponent<Combatant>();
		c.GetComponent<BrainToggler>().SetControlMode(ControlMode.Player1);
		return c;
	}
	static void Wait(float seconds, Action each = null) {
		// Runs 1 + floor(seconds / frame time) frames, so even zero seconds runs one; at a 0.05 s
		// frame time, 0.1 s gives 1 + 2 = 3 frames, with each invoked before every one.
		for (int i = 0; i < 1 + (int)(seconds / EngineHost.FrameTime); i++) { each?.Invoke(); EngineHost.Frame(); }
	}
	/// <summary>
	/// The action is set again before each frame for the whole span, which acts like holding the
	/// input down.
	/// </summary>
	static void Input(Combatant c, CombatActionType action, float seconds) { Wait(seconds, () => c.GetComponent<FightingInput>().SetCombatInput(action)); }

	[Fact]
	public void AnAttackHitsBlocksOrIsParriedOrEvadedByActionAndMissesOutsideItsZone() {
		var contacts = red.GetComponentInChildren<WeaponContacts>();
		string Contacts(CombatActionType defence) {
			// Blue's defence is dispatched as its current action, then red's weapon is checked
			// with each of the three attacks against it.
			blue.combatEvents.DispatchCombatEvent(defence);
			return string.Join(" ", new[] { CombatActionType.AttackVertical, CombatActionType.AttackHorizontal, CombatActionType.PowerAttackVertical }.Select(a => contacts.CheckWeaponContact(a)));
		}
		Assert.Equal("Hit Hit Hit", Contacts(CombatActionType.None));
		// Block and parry stop both plain attacks but not the power attack, while evade and
		// sidestep avoid the vertical and power attacks but not the horizontal one.
		Assert.Equal("Block Block Hit", Contacts(CombatActionType.Block));
		Assert.Equal("Parry Parry Hit", Contacts(CombatActionType.Parry));
		Assert.Equal("Evade Hit Evade", Contacts(CombatActionType.Evade));
		Assert.Equal("Sidestep Hit Sidestep", Contacts(CombatActionType.Sidestep));
		blue.transform.position = new Vector3(-2, 0, 0);
		Wait(0.1f);
		Assert.Equal("Miss Miss Miss", Contacts(CombatActionType.None));
		Assert.Equal("Evade Miss Evade", Contacts(CombatActionType.Evade));
	}

	[Fact]
	public void DamageFollowsTheModifiersAndAHitCostsHealthOnceInItsCooldown() {
		var processor = red.GetComponentInChildren<WeaponDamageProcessor>();
		float Damage(CombatActionType attack) {
			red.combatEvents.DispatchCombatEvent(attack);
			return processor.GetHitEvent(red, blue, attack, WeaponContacts.WeaponContactType.Hit).weaponDamage;
		}
		Assert.Equal(new[] { 10f, 12f, 18f, 15f }, new[] { CombatActionType.AttackHorizontal, CombatActionType.AttackVertical, CombatActionType.PowerAttackHorizontal,
			CombatActionType.EvadedCounter }.Select(Damage));
		// A horizontal attack after parrying a vertical one crosses it (once); each counter used raises the tier.
		red.OnReceiveWeaponImpact(new CombatHitEvent(blue, red, CombatActionType.AttackVertical, WeaponContacts.WeaponContactType.Parry, 10));
		Assert.Equal(new[] { 15f, 10f }, new[] { Damage(CombatActionType.AttackHorizontal), Damage(CombatActionType.AttackHorizontal) });
		var window = red.GetComponentInChildren<ParryCounterWindow>();
		// Each counter window used adds five to the horizontal attack: 15 after the first, 20
		// after the second.
		window.UseCounterWindow();
		Assert.Equal(15f, Damage(CombatActionType.AttackHorizontal));
		window.UseCounterWindow();
		Assert.Equal(20f, Damage(CombatActionType.AttackHorizontal));

		var hit = new CombatHitEvent(red, blue, CombatActionType.AttackVertical, WeaponContacts.WeaponContactType.Hit, 12);
		// The same event twice: 100 - 12 = 88, the second falls in the cooldown and costs nothing,
		// while after 0.7 s the third takes 12 more.
		blue.OnReceiveWeaponImpact(hit);
		blue.OnReceiveWeaponImpact(hit);
		Assert.Equal(88f, blue.currentHealth);
		Wait(0.7f);
		blue.OnReceiveWeaponImpact(hit);
		Assert.Equal(76f, blue.currentHealth);
	}

	[Fact]
	public void AHitWhoseClipTheFighterLacksEndsAtOnceSoLaterHitsAreTakenToo() {
		var hit = blue.GetComponentInChildren<AI_TakeHit>();
		hit.hitAnimations = new StancedAnimationSet { clip_Left = "Take Hit Missing", clip_Right = "Take Hit Missing" };
		blue.OnReceiveWeaponImpact(new CombatHitEvent(red, blue, CombatActionType.AttackVertical, WeaponContacts.WeaponContactType.Hit, 12));
		Wait(0.1f);
		// Within 0.1 s the take-hit has ended and the fighter is back to no action, free to take
		// the next hit.
		Assert.False(hit.isBusy);
		Assert.Equal(CombatActionType.None, blue.currentCombatAction);
	}

	[Fact]
	public void BlockingAsTheParryWindowOpensParriesAndOpensACounterWindowThatTurnsTheNextAttackIntoACounter() {
		var window = blue.GetComponentInChildren<ParryCounterWindow>();
		Input(red, CombatActionType.AttackHorizontal, 0.1f);
		// The parry window is shut 0.1 s into red's attack but open at 0.2 s, so it opens partway
		// through the swing.
		Assert.False(window.parryOpen);
		Wait(0.1f);
		Assert.True(window.parryOpen);
		Input(blue, CombatActionType.Block, 0.35f);
		Assert.Equal(CombatActionType.Parry, blue.currentCombatAction);
		Assert.True(window.counterOpen);
		Assert.True(red.GetComponent<Animator>().IsPlaying("Attack Horizontal Parry"), "the attack goes on as parried");
		Input(blue, CombatActionType.AttackVertical, 0.1f);
		Assert.Equal(CombatActionType.CounterVertical, blue.currentCombatAction);
		Assert.False(window.counterOpen);
		Assert.Equal(100f, blue.currentHealth);
	}

	[Fact]
	public void AHeldBlockOnlyBlocksAnUnusedCounterWindowIsLostAndAnAttackAfterAnEvadeIsAnEvadedCounter() {
		var window = blue.GetComponentInChildren<ParryCounterWindow>();
		int frame = 0;
		// Block is held from the first frame and red's attack is input only for three frames, so
		// the block is already down when the parry window opens.
		Wait(0.8f, () => {
			blue.GetComponent<FightingInput>().SetCombatInput(CombatActionType.Block);
			if (frame++ < 3) red.GetComponent<FightingInput>().SetCombatInput(CombatActionType.AttackHorizontal);
		});
		Assert.True(red.GetComponent<Animator>().IsPlaying("Attack Horizontal Block"), "the attack goes on as blocked");
		Assert.False(window.counterOpen);
		Assert.Equal(100f, blue.currentHealth);
		Wait(0.5f);

		// A parry hit received directly opens the counter window, and 0.4 s without an attack lets
		// it close unused.
		blue.OnReceiveWeaponImpact(new CombatHitEvent(red, blue, CombatActionType.AttackVertical, WeaponContacts.WeaponContactType.Parry, 10));
		Assert.True(window.counterOpen);
		Wait(0.4f);
		Assert.False(window.counterOpen);

		blue.combatEvents.DispatchCombatEvent(CombatActionType.Evade);
		blue.OnReceiveWeaponImpact(new CombatHitEvent(red, blue, CombatActionType.AttackVertical, WeaponContacts.WeaponContactType.Evade, 10));
		Input(blue, CombatActionType.AttackHorizontal, 0.1f);
		Assert.Equal(CombatActionType.EvadedCounter, blue.currentCombatAction);
	}

	[Fact]
	public void FightersWalkCloserAndAwayAndSidestepThroughTheirClipsAndNearTheEdgeStepInwards() {
		// The walk input as the computer's brain sets it (the player's keys stay out of it).
		blue.GetComponentInChildren<PlayerTravelInput>().enabled = false;
		GameEvents.OnGameStateEvent(GameEventType.FightStarted);
		Vector3 Walk(MoveDirectionType direction) {
			Vector3 from = blue.worldPosition;
			// The walk input is held 0.6 s, then 0.6 s more lets the clip play out before the
			// displacement is measured.
			Wait(0.6f, () => blue.GetComponent<TravelInput>().SetWalkInput(direction));
			Wait(0.6f);
			return blue.worldPosition - from;
		}
		Assert.True(Walk(MoveDirectionType.Advance).x > 0.2f);
		Assert.True(Walk(MoveDirectionType.Retreat).x < -0.2f);
		Assert.True(System.Math.Abs(Walk(MoveDirectionType.Left).z) > 0.3f);
		var edge = blue.GetComponent<ArenaEdgeAwareness>();
		// With radius 6, z = 5.5 is half a metre from the edge; facing +x, Right points to -z, so
		// at both spots the chosen sidestep heads toward the centre.
		blue.transform.position = new Vector3(0, 0, 5.5f);
		Assert.Equal(MoveDirectionType.Right, edge.bestSidestep);
		blue.transform.position = new Vector3(0, 0, -5.5f);
		Assert.Equal(MoveDirectionType.Left, edge.bestSidestep);
	}

	[Fact]
	public void ACameraLayerFadingInBlendsWithThePoseBelowAndACrossfadeAskedForDuringAFadeOutFollowsIt() {
		var camera = new GameObject("Camera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 3, -8);
		var control = camera.gameObject.AddComponent<CameraControl>();
		// A still shot: a pan from a spot with no destination (as the fight's next-round shot).
		CameraPanToTarget Shot(float x) {
			var shot = new GameObject("Shot").AddComponent<CameraPanToTarget>();
			(shot.originPos, shot.duration) = (new GameObject("From").transform, 60);
			shot.originPos.position = new Vector3(x, 3, -8);
			return shot;
		}
		Wait(0.1f);
		control.CrossFade(Shot(4), 1, 4);
		Wait(0.5f);
		// Half faded in: on the way from the camera's pose to the shot's, at their height and field of view.
		Assert.Equal(3f, camera.transform.position.y, 3);
		Assert.Equal(60f, camera.fieldOfView, 3);
		Wait(1);
		// Over a shot on layer 0 the top layer fades out, and another shot is asked for on it halfway.
		control.HardCut(Shot(0), 0);
		control.CrossFade(null, 1, 4);
		Wait(0.5f);
		// Halfway through the 1 s fade-out of layer 4, a new shot is asked for on that layer with
		// a 0.2 s fade.
		control.CrossFade(Shot(-4), 0.2f, 4);
		Wait(2);
		// After 2 s the camera sits at the new shot's pose within 1 cm, not at the layer-0 shot's
		// x = 0.
		Assert.True((new Vector3(-4, 3, -8) - camera.transform.position).magnitude < 0.01f);
	}

	[Fact]
	public void AWeaponTrailStoppedTwiceFadesOnceAndTheNextTrailStays() {
		WeaponTrailRenderer trail = blue.GetComponentInChildren<WeaponTrails>().refractionRenderer;
		// The second stop comes on a trail already fading; after the fade time plus 0.2 s the
		// restarted trail still has content, so that stop's fade did not clear it.
		trail.StartTrail();
		trail.StopTrail();
		trail.StopTrail();
		trail.StartTrail();
		Wait(trail.fadeTime + 0.2f);
		Assert.False(trail.empty);
	}

	[Fact]
	public void AtZeroHealthAFighterKneelsThenYieldsAndTheResetForTheNextRoundStandsItUp() {
		var events = new System.Collections.Generic.List<GameEventType>();
		GameEvents.gameStateEvent.Subscribe(events.Add);
		blue.OnReceiveWeaponImpact(new CombatHitEvent(red, blue, CombatActionType.AttackVertical, WeaponContacts.WeaponContactType.Hit, 100));
		var animator = blue.GetComponent<Animator>();
		Wait(0.1f);
		Assert.True(animator.IsPlaying("Death"));
		Wait(6);
		Assert.Equal(new[] { GameEventType.CharacterLost, GameEventType.CharacterKneeled, GameEventType.CharacterYielded }, events);
		Assert.True(animator.IsPlaying("Yield Loop"));
		// RequireReceiver makes Unity log an error if no component on the fighter handles
		// ResetForRematch.
		blue.gameObject.BroadcastMessage("ResetForRematch", SendMessageOptions.RequireReceiver);
		Wait(0.1f);
		Assert.False(animator.IsPlaying("Yield Loop"));
		Assert.Equal(100f, blue.currentHealth);
	}
}
