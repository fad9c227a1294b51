// The fighter prefab a Char_<Name> bundle holds: the project's components wired as the scripts look each other up, with
// placeholder clips carrying the animation events the scripts are written for; walk and step clips move the marker
// OffsetMotionControl reads.
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable CS0612 // the game marks ActionPoints obsolete, yet its fighters hold them
/// <summary>
/// Builds each character's fighter prefab in code. It wires the components to each other and gives
/// them placeholder clips with the events and marker moves they expect.
/// </summary>
public static class Fighter {
	// Layers of the project's physics settings: attack zones touch only bodies, the ground only rays.
	public const int AttackLayer = 10, GroundLayer = 11;
	/// <summary>
	/// The cache is case-insensitive and keyed by the normalized name, so each character is built
	/// at most once.
	/// </summary>
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);

	/// <summary>
	/// Attack zones no longer collide with each other or with the ground. A bundle named "Char_X"
	/// resolves to Prefab("X"), and any other bundle name resolves to null.
	/// </summary>
	public static void Register() {
		Physics.IgnoreLayerCollision(AttackLayer, AttackLayer);
		Physics.IgnoreLayerCollision(AttackLayer, GroundLayer);
		EngineHost.BundleResolver = bundle => bundle.StartsWith("Char_") ? Prefab(bundle.Substring(5)) : null;
	}

	/// <summary>The prefab of a character, built once per name (as the bundle's main asset).</summary>
	public static GameObject Prefab(string name) {
		// Normalizes case, so "tHORIN" becomes "Thorin". An empty name throws at name[0].
		name = char.ToUpper(name[0]) + name.Substring(1).ToLower();
		// The first call per name builds inside EngineHost.Build and keeps what MakePrefab
		// returns. Later calls return that cached object.
		if (!prefabs.TryGetValue(name, out GameObject prefab)) prefabs[name] = prefab = EngineHost.Build(() => EngineHost.MakePrefab(Build(name)));
		return prefab;
	}

	// Response odds by reading right: the better the difficulty, the more often the computer reads an attack right.
	public static ResponseOddsManager.ResponseOddsSet[] Odds(float right, float counter) {
		// Returns one odds set whose Right and Wrong odds always add to 1. For example, right 0.7
		// gives 0.7 and 0.3, with chanceAtCounter as given.
		return new[] { new ResponseOddsManager.ResponseOddsSet { chanceAtCounter = counter, responseOdds = new[] {
			new ResponseOddsManager.ResponseOdds { responseType = OpponentReading.ResponseType.Right, odds = right },
			new ResponseOddsManager.ResponseOdds { responseType = OpponentReading.ResponseType.Wrong, odds = 1 - right } } } };
	}

	/// <summary>
	/// Both stances play the same clip.
	/// </summary>
	static StancedAnimationSet Set(string clip) { return new StancedAnimationSet { clip_Left = clip, clip_Right = clip }; }

	static Transform Child(Transform parent, string name, float x, float y, float z) {
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go.transform;
	}

	/// <summary>
	/// Puts the box collider and a T component on one child at the parent's origin. The centre
	/// offset alone moves the box in front of or above the root.
	/// </summary>
	static T Box<T>(Transform parent, string name, Vector3 center, Vector3 size, int layer, bool trigger) where T : Component {
		Transform t = Child(parent, name, 0, 0, 0);
		t.gameObject.layer = layer;
		var box = t.gameObject.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return t.gameObject.AddComponent<T>();
	}

	static GameObject Build(string name) {
		// The root carries the "Combatant" tag and is named "Char_" plus the name, the same name
		// as the bundle that resolves to it.
		var root = new GameObject("Char_" + name) { tag = "Combatant" };
		Transform r = root.transform;
		T Add<T>() where T : Component { return root.AddComponent<T>(); }

		// Bones and markers the scripts ask LimbLookup for.
		Transform pelvis = Child(r, "pelvis", 0, 1, 0), eyes = Child(r, "eyes", 0, 1.6f, 0.1f), motion = Child(r, "Motion", 0, 0, 0);
		Child(r, "leftfoot", -0.15f, 0, 0.1f);
		Child(r, "rightfoot", 0.15f, 0, -0.1f);
		// The sweet spot lies 0.8 ahead of the hand. It serves as the weapon's tip for trails,
		// power, switching hands and contacts.
		Transform hand = Child(r, "lefthand", -0.3f, 1, 0.3f), sweetSpot = Child(hand, "SweetSpot", 0, 0, 0.8f);
		// Two identical target rigs are built, each with Left and Right points 2.5 to the side,
		// 2.2 up and 2.5 behind.
		foreach (string limb in new[] { "CameraTargets", "BindingCameraTargets" }) {
			var cameraTargets = Child(r, limb, 0, 0, 0).gameObject.AddComponent<PlayerCameraTargets>();
			cameraTargets.targetLeft = Child(cameraTargets.transform, "Left", -2.5f, 2.2f, -2.5f);
			cameraTargets.targetRight = Child(cameraTargets.transform, "Right", 2.5f, 2.2f, -2.5f);
		}
		// The body runs from y 0 to 1.8, 0.6 wide and deep, on layer 0. It is a solid collider,
		// not a trigger, so the attack triggers can touch it.
		var body = Box<CombatDamageCollider>(r, "Body", new Vector3(0, 0.9f, 0), new Vector3(0.6f, 1.8f, 0.6f), 0, false);
		var renderer = body.gameObject.AddComponent<MeshRenderer>();
		renderer.sharedMaterials = new[] { new Material(Shader.Find("Character")) };

		Add<CharacterRoot>();
		var combatant = Add<Combatant>();
		Add<AchievementEvents>();
		var events = Add<CharacterCombatEvents>();
		var info = Add<CharacterInfo>();
		var health = Add<HealthStatus>();
		// The two ActionPoints live on one object. GetComponent would only ever return the first,
		// so each user below is handed its own instance explicitly.
		var attackPoints = Add<ActionPoints>();
		var blockPoints = Add<ActionPoints>();
		var limbs = Add<LimbLookup>();
		Add<Footwork>();
		var range = Add<RangeFinding>();
		Add<WalkDirection>();
		Add<ArenaEdgeAwareness>();
		Add<Targeting>();
		var reading = Add<OpponentReading>();
		var difficulty = Add<DifficultySettings>();
		var fighting = Add<FightingInput>();
		var travel = Add<TravelInput>();
		var bash = Add<TemporaryButtonBash>();
		var window = Add<ParryCounterWindow>();
		var power = Add<WeaponPower>();
		var focus = Add<AI_A_FocusOn>();
		var look = Add<AI_LookAtOpponent>();
		var align = eyes.gameObject.AddComponent<AlignBoneWithWorldVector>();
		var flash = Add<BasicHitFlash>();
		combatant.positionTransform = r;
		combatant.combatEvents = events;
		// The chained assignment gives all five components the same Combatant.
		events.combatant = health.combatant = difficulty.combatant = reading.combatant = look.combatant = combatant;
		info.name = name;
		info.characterAnimationPrefix = name;
		// The HUD portrait uses the same name and 300 × 230 size as Scenes.FighterPortraits, so
		// each character's HUD and menus show one picture.
		info.hudPortrait = Scenes.Texture("portrait_" + name.ToLower(), 300, 230);
		attackPoints.description = "ATTACK POINTS";
		blockPoints.description = "BLOCK POINTS";
		reading.attackActionPoints = window.attackActionPoints = attackPoints;
		reading.blockActionPoints = window.blockActionPoints = blockPoints;
		reading.difficultySettings = bash.difficultySettings = difficulty;
		difficulty.agressiveOpponent = true;
		difficulty.odds = Odds(0.7f, 0.5f);
		bash.combatEvents = power.combatEvents = events;
		bash.rangeFinding = range;
		bash.myHealthStatus = health;
		power.parryCounterWindow = window;
		power.sweetSpot = power.connectionPoint = sweetSpot;
		focus.rootTransform = r;
		look.boneAlignment = align;
		align.boneFacing = Vector3.forward;
		flash.renderer = renderer;
		// The swoosh of a swing (a clip event), picked by name from the scene's ManagedAudio.
		var swooshes = Child(r, "Sounds", 0, 1, 0).gameObject.AddComponent<CharacterSounds>();
		(swooshes.audioPlayer, swooshes.clipNames) = (swooshes.gameObject.AddComponent<AudioPlayer>(), new[] { "swoosh", "swooshHeavy" });
		// The distributor gets the CharacterSounds on the "Sounds" child, whose clip names must
		// match ManagedAudio's identifiers.
		Add<CharacterSoundDistributor>().weaponSounds = swooshes;

		// Root motion: clips move the marker, OffsetMotionControl carries it to the root; Grounding keeps it on the ground.
		Add<OffsetMotionControl>().offsetMarker = motion;
		var rmc = Add<RMCComputer>();
		rmc.pelvis = pelvis;
		rmc.rootNode = r;
		var grounding = Add<Grounding>();
		grounding.rootTransform = grounding.groundingTransform = r;
		grounding.pelvis = pelvis;
		// The mask 1 << 11 = 2048 selects only GroundLayer, the layer of the arena's ground box.
		grounding.groundLayers = 1 << GroundLayer;
		grounding.legFactor = 1;

		// The clips, prefixed by the character's animation prefix, on the Animation the Animator wraps.
		var animation = Add<Animation>();
		var animator = Add<Animator>();
		animator.animator = animation;
		// Clips are stored as prefix plus name, for example "Thorin Idle". The sets below hold the
		// bare names, and info.characterAnimationPrefix keeps the prefix.
		Clips(animation, name + " ");

		// The actions, on the Animation's object: its clips' events reach them by SendMessage.
		var attack = Add<AI_Attack>();
		attack.weaponPower = power;
		attack.difficultySettings = difficulty;
		attack.verticalAttacks = Set("Attack Vertical");
		attack.verticalVariations = Set("Attack Vertical Variation");
		attack.horizontalAttacks = Set("Attack Horizontal");
		attack.specialAttacks = Set("Attack Special");
		attack.powerAttackHorizontal = Set("Power Attack Horizontal");
		attack.powerAttackVertical = Set("Power Attack Vertical");
		Add<AttackPause>().attack = attack;
		var trails = Add<WeaponTrails>();
		// Each trail runs from the hand to the sweet spot and starts switched off. Its material's
		// shader carries the same name as the trail object.
		WeaponTrailRenderer Trail(string trail) {
			var t = Child(hand, trail, 0, 0, 0).gameObject.AddComponent<WeaponTrailRenderer>();
			t.pointA = hand;
			t.pointB = t.reference = sweetSpot;
			t.on = false;
			t.material = new Material(Shader.Find(trail));
			return t;
		}
		trails.refractionRenderer = Trail("RefractionTrail");
		trails.glowRenderer = Trail("GlowTrail");
		trails.mirrorRenderer = Trail("MirrorTrail");
		Add<OpponentAttackDirection>();
		Add<AI_SwitchHands>().weaponTransform = sweetSpot;
		var block = Add<AI_Block>();
		block.toStanceSet = Set("Block To Stance");
		block.idleSet = Set("Block Idle");
		block.successSet = Set("Block Success");
		block.failSet = Set("Block Fail");
		block.backToIdleSet = Set("Block Back To Idle");
		var parry = Add<AI_Parry>();
		// All four parry sets play the single "Parry Block" clip.
		parry.blocksAgainstLeft = parry.blocksAgainstRight = parry.parriesAgainstLeft = parry.parriesAgainstRight = Set("Parry Block");
		var sidestep = Add<AI_Sidestep>();
		sidestep.sidestepSetLeft = Set("Sidestep Left");
		sidestep.sidestepSetRight = Set("Sidestep Right");
		var walk = Add<AI_AdvanceRetreat>();
		walk.advanceSet = Set("Step Advance");
		walk.retreatSet = Set("Step Retreat");
		walk.walkForward = "Walk Forward";
		walk.walkBackward = "Walk Backward";
		var hit = Add<AI_TakeHit>();
		hit.hitAnimations = Set("Take Hit");
		var knockDown = Add<AI_TakeKnockDown>();
		knockDown.hitAnimations = Set("Knock Down");
		var die = Add<AI_Die>();
		die.deathAnimation = "Death";
		var idle = Add<AI_Idle>();
		idle.idleSet = Set("Idle");
		// The sword bind: into the stance, then the overpower pose held where the balance stands; the fighters are drawn
		// together until their connection points meet.
		var bind = Add<AI_BindSwords>();
		bind.animator = animator;
		bind.toStanceSet = Set("Bind To Stance");
		bind.overpowerPose = "Bind Overpower";
		bind.connectionPoint = Child(r, "BindConnection", 0, 1.2f, 0.75f);
		Add<SimpleFlockMember>();
		// Attack, block and parry share the animator and both point pools through their AI_Combat
		// base.
		foreach (AI_Combat c in new AI_Combat[] { attack, block, parry }) {
			c.animator = animator;
			c.attackActionPoints = attackPoints;
			c.blockActionPoints = blockPoints;
		}
		attack.parryCounterWindow = block.parryCounterWindow = parry.parryCounterWindow = sidestep.parryCounterWindow = window;
		sidestep.blockActionPoints = blockPoints;
		// Every action plays through the one Animator that wraps the Animation built above.
		sidestep.animator = walk.animator = hit.animator = knockDown.animator = die.animator = idle.animator = animator;
		hit.hitFlash = knockDown.hitFlash = flash;

		// Hits through the attack zones in front, damage through the modifiers.
		var weapon = Child(r, "Weapon", 0, 0, 0).gameObject;
		var contacts = weapon.AddComponent<WeaponContacts>();
		// Both attack triggers are centred at (0, 1.2, 1.45) with depth 1.7, reaching from z 0.6
		// to 2.3 ahead. Fighters start 3 apart, and the opponent's body begins at 2.7, so they
		// must close about 0.4 before a swing connects.
		contacts.collider_Horizontal = Box<CombatAttackCollider>(r, "AttackHorizontal", new Vector3(0, 1.2f, 1.45f), new Vector3(1.4f, 0.8f, 1.7f), AttackLayer, true);
		// The vertical zone swaps the horizontal zone's width and height: 0.8 wide and 1.4 tall,
		// against 1.4 wide and 0.8 tall.
		contacts.collider_Vertical = Box<CombatAttackCollider>(r, "AttackVertical", new Vector3(0, 1.2f, 1.45f), new Vector3(0.8f, 1.4f, 1.7f), AttackLayer, true);
		contacts.collider_Horizontal.rootNode = contacts.collider_Vertical.rootNode = r;
		var damage = weapon.AddComponent<WeaponDamageProcessor>();
		var counters = weapon.AddComponent<CounterCountModifier>();
		// The counter tiers give multipliers of 1, 1.5 and 2.
		counters.counterTiers = new[] { 1f, 1.5f, 2f };
		weapon.AddComponent<VerticalAttackModifier>().verticalAttackModifier = 1.2f;
		// damage sits on weapon, so GetComponent on its object returns the VerticalAttackModifier
		// added just above. The list keeps this order of modifiers.
		damage.damageModifiers = new List<DamageModifier> { counters, weapon.AddComponent<MirroredCounterModifier>(), damage.gameObject.GetComponent<VerticalAttackModifier>(),
			weapon.AddComponent<SpecialAttackModifier>(), weapon.AddComponent<PowerAttackModifier>() };
		damage.GetComponent<PowerAttackModifier>().powerAttackType = PowerAttackModifier.PowerAttackType.AnyPowerAttack;

		// The inputs: the player's, and the computer's brain (on only under AI control).
		Transform inputs = Child(r, "Inputs", 0, 0, 0);
		// BrainToggler gets the Inputs object that holds both the player inputs and the brain.
		root.AddComponent<BrainToggler>().inputsRoot = inputs.gameObject;
		inputs.gameObject.AddComponent<PlayerFightingInput>();
		inputs.gameObject.AddComponent<PlayerTravelInput>().edgeAwareness = root.GetComponent<ArenaEdgeAwareness>();
		// The AI travel input starts disabled, so the player travel input is the one in use.
		inputs.gameObject.AddComponent<AITravelInput>().enabled = false;
		GameObject brain = Child(inputs, "Brain", 0, 0, 0).gameObject;
		var defence = brain.AddComponent<AI_B_Defence>();
		defence.fightingInput = fighting;
		defence.travelInput = travel;
		defence.parryCounterWindow = window;
		var offence = brain.AddComponent<AI_B_Offence>();
		offence.fightingInput = fighting;
		offence.buttonBash = bash;
		offence.parryCounterWindow = window;
		var sidestepping = brain.AddComponent<AI_B_Sidestep>();
		sidestepping.buttonBash = bash;
		var bindTaps = brain.AddComponent<AI_B_BindSwords>();
		bindTaps.fightingInput = fighting;
		// The brain's states are listed from first to last, with sword-binding taps first and idle
		// last.
		Prioritizer(brain, "Brain", bindTaps, defence, offence, sidestepping, brain.AddComponent<AI_B_AdvanceRetreat>(), brain.AddComponent<AI_B_Idle>());

		// The body's states, always on: what the fighter does with its inputs.
		GameObject states = Child(r, "Body States", 0, 0, 0).gameObject;
		var dieState = states.AddComponent<AI_State_Die>();
		dieState.healthStatus = health;
		var knockDownState = states.AddComponent<AI_State_KnockDown>();
		// Hits of less than 20 damage don't trigger the knock-down state.
		knockDownState.minimumDamage = 20;
		var hitState = states.AddComponent<AI_State_TakeHit>();
		// The knock-down state shares the hit state's inputs and block points. The array typed
		// AI_State_TakeHit means AI_State_KnockDown derives from it.
		foreach (AI_State_TakeHit s in new[] { knockDownState, hitState }) {
			s.combatInput = fighting;
			s.travelInput = travel;
			s.blockActionPoints = blockPoints;
		}
		var blockState = states.AddComponent<AI_State_Block>();
		blockState.blockActionPoints = blockPoints;
		blockState.attackActionPoints = attackPoints;
		blockState.opponentReading = reading;
		blockState.fightingInput = fighting;
		blockState.travelInput = travel;
		blockState.attackAction = attack;
		blockState.blockAction = block;
		blockState.focusAction = focus;
		blockState.parryCounterWindow = window;
		var parryState = states.AddComponent<AI_State_Parry>();
		parryState.blockActionPoints = blockPoints;
		parryState.opponentReading = reading;
		parryState.fightingInput = fighting;
		parryState.travelInput = travel;
		parryState.attackAction = attack;
		parryState.parryAction = parry;
		parryState.focusAction = focus;
		parryState.parryCounterWindow = window;
		var evadeState = states.AddComponent<AI_State_Evade>();
		evadeState.blockActionPoints = blockPoints;
		evadeState.opponentReading = reading;
		evadeState.fightingInput = fighting;
		evadeState.travelInput = travel;
		evadeState.attackAction = attack;
		evadeState.walkAction = sidestep;
		// Here the evade state's blockAction is the parry action, as the offence state's is below.
		// Only the block state gets AI_Block.
		evadeState.blockAction = parry;
		evadeState.focusAction = focus;
		evadeState.parryCounterWindow = window;
		var offenceState = states.AddComponent<AI_State_Offence>();
		offenceState.attackActionPoints = attackPoints;
		offenceState.blockActionPoints = blockPoints;
		offenceState.fightingInput = fighting;
		offenceState.travelInput = travel;
		offenceState.attackAction = attack;
		offenceState.blockAction = parry;
		offenceState.focusAction = focus;
		var sidestepState = states.AddComponent<AI_State_Sidestep>();
		sidestepState.travelInput = travel;
		sidestepState.walkAction = sidestep;
		sidestepState.focusAction = focus;
		var walkState = states.AddComponent<AI_State_Walk>();
		walkState.travelInput = travel;
		walkState.walkAction = walk;
		walkState.focusAction = focus;
		var idleState = states.AddComponent<AI_State_Idle>();
		idleState.focusAction = focus;
		var bindState = states.AddComponent<AI_State_BindSwords>();
		bindState.fightingInput = fighting;
		bindState.focusAction = focus;
		bindState.bindAction = bind;
		// Body states are ordered from death first to idle last, with binding ahead of knock-down
		// and hits.
		Prioritizer(states, "Body", dieState, bindState, knockDownState, hitState, blockState, parryState, evadeState, offenceState, sidestepState, walkState, idleState);
		return root;
	}

	/// <summary>
	/// Adds a prioritizer holding one "Default" set made from order and selects it. brainOwner is
	/// go's root, here the Char_ root object.
	/// </summary>
	static void Prioritizer(GameObject go, string description, params AI_State[] order) {
		var p = go.AddComponent<AI_StatePrioritizer>();
		p.description = description;
		p.brainOwner = go.transform.root.gameObject;
		p.orderSets = new List<AI_StateSet> { new AI_StateSet { stateName = "Default", orderList = new List<AI_State>(order) } };
		p.currentSetName = "Default";
	}

	// Placeholder clips: name, length, wrap mode, events (name at time) and the marker's move over one play.
	static void Clips(Animation animation, string prefix) {
		// events alternate name and time, and Convert.ToSingle accepts ints such as 1. An odd
		// count reads past the end and throws.
		void Clip(string name, float length, WrapMode wrap, Vector3 move, params object[] events) {
			var clip = new AnimationClip(prefix + name, length, wrap);
			for (int i = 0; i < events.Length; i += 2) clip.AddEvent(new AnimationEvent((string)events[i], Convert.ToSingle(events[i + 1])));
			// Only clips that move get a sampler. Still clips move nothing.
			if (move != Vector3.zero) clip.sample = Mover(clip, move);
			animation.AddClip(clip, clip.name);
		}
		Vector3 still = Vector3.zero;
		Clip("Idle", 2, WrapMode.Loop, still);
		// Idle becomes the Animation's default clip.
		animation.clip = animation.GetClip(prefix + "Idle");
		foreach (string attack in new[] { "Attack Horizontal", "Attack Vertical", "Attack Vertical Variation", "Attack Special" }) {
			// In a 0.8-second attack, the pause event fires at 0.1, the parry window opens at
			// 0.15, the trail and swoosh start at 0.35, and contact is checked at 0.5.
			Clip(attack, 0.8f, WrapMode.Once, still, "PauseAttack", 0.1f, "OpenOpponentParryWindow", 0.15f, "StartWeaponTrail", 0.35f, "WeaponSwoosh", 0.35f, "CheckWeaponContact", 0.5f);
			Clip(attack + " Swing", 0.4f, WrapMode.Once, still);
			Clip(attack + " Block", 0.5f, WrapMode.Once, still);
			Clip(attack + " Parry", 0.7f, WrapMode.Once, still);
		}
		foreach (string attack in new[] { "Power Attack Horizontal", "Power Attack Vertical" }) {
			// Power attacks run 1.2 seconds, with the same events later: parry window at 0.3,
			// trail and swoosh at 0.6, contact at 0.8.
			Clip(attack, 1.2f, WrapMode.Once, still, "PauseAttack", 0.1f, "OpenOpponentParryWindow", 0.3f, "StartWeaponTrail", 0.6f, "WeaponSwoosh", 0.6f, "CheckWeaponContact", 0.8f);
			Clip(attack + " Swing", 0.5f, WrapMode.Once, still);
			Clip(attack + " Block", 0.6f, WrapMode.Once, still);
			Clip(attack + " Parry", 0.8f, WrapMode.Once, still);
		}
		Clip("Block To Stance", 0.15f, WrapMode.Once, still);
		Clip("Block Idle", 1, WrapMode.Loop, still);
		Clip("Block Success", 0.4f, WrapMode.Once, still);
		Clip("Block Fail", 0.5f, WrapMode.Once, still);
		Clip("Block Back To Idle", 0.2f, WrapMode.Once, still);
		Clip("Parry Block", 0.6f, WrapMode.Once, still);
		// ClampForever holds the last frame, so a sidestep moves the marker 0.6 over its 0.5
		// seconds.
		Clip("Sidestep Left", 0.5f, WrapMode.ClampForever, new Vector3(-0.6f, 0, 0));
		Clip("Sidestep Right", 0.5f, WrapMode.ClampForever, new Vector3(0.6f, 0, 0));
		Clip("Step Advance", 0.5f, WrapMode.ClampForever, new Vector3(0, 0, 0.35f));
		Clip("Step Retreat", 0.5f, WrapMode.ClampForever, new Vector3(0, 0, -0.35f));
		// Looping walks move the marker 0.6 per second forward or back.
		Clip("Walk Forward", 1, WrapMode.Loop, new Vector3(0, 0, 0.6f));
		Clip("Walk Backward", 1, WrapMode.Loop, new Vector3(0, 0, -0.6f));
		Clip("Take Hit", 0.5f, WrapMode.Once, still);
		Clip("Knock Down", 1.5f, WrapMode.Once, still);
		Clip("Death", 1.5f, WrapMode.Once, still);
		Clip("Yield Start", 1, WrapMode.Once, still);
		Clip("Yield Loop", 2, WrapMode.Loop, still);
		Clip("Bind To Stance", 0.3f, WrapMode.Once, still);
		Clip("Bind Overpower", 1, WrapMode.ClampForever, still);
	}

	// Stands in for a root-motion curve: moves the Motion marker by the clip's share of move since the last sample,
	// weighted by the state's weight (a loop goes on forward when it wraps; a replay starts from its beginning).
	static Action<GameObject, float> Mover(AnimationClip clip, Vector3 move) {
		// One dictionary per clip keeps each object's last sample time. An object not seen before
		// starts from 0.
		var last = new Dictionary<GameObject, float>();
		return (go, t) => {
			last.TryGetValue(go, out float before);
			last[go] = t;
			// For a loop of length 1 with before 0.9 and t 0.1, d is 0.2. For a non-looping
			// replay, where t is below before, d is just t.
			float d = t >= before ? t - before : clip.wrapMode == WrapMode.Loop ? t + clip.length - before : t;
			AnimationState state = go.GetComponent<Animation>()[clip.name];
			// For Walk Forward at weight 1, d of 0.2 moves Motion 0.6 × 0.2 = 0.12 forward. At
			// weight 0.5 it moves half that.
			go.transform.Find("Motion").localPosition += move * (d / clip.length * state.weight);
		};
	}
}
