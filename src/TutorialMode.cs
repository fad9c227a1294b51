using UnityEngine;
using System.Collections;

public class TutorialMode : MonoBehaviour {
	public PlayMusic music;

	public static bool tutorialEnabled = false;

	public GUIStyleAsset titleStyle;
	public GUIStyleAsset messageStyle;
	public Texture2D backgroundBox;
	
	private CombatantManager _combatantManager;
	private CombatantManager combatantManager {
		get {
			if (_combatantManager==null) {
				_combatantManager = GameObject.FindWithTag("Managers").GetComponentInChildren<CombatantManager>();
			}
			return _combatantManager;	
		}
	}
	
	private Combatant player;
	private Combatant cpu;
	
	private Translator translator;
	
	private string title = "BLOCKING TUTORIAL";
	
	private string _message;
	
	private string message {
		get {
			return _message;
		}
		set {
			// Assigning the same text again is ignored, so Update sees no change and does not
			// restart the fade. Any new text is copied to nextMessage, which Update compares with
			// the previous frame's value.
			if (_message==value) return;
			_message = value;
			nextMessage = value;
		}
	}
	
	private string tutorialMessage = string.Empty;
	private string prevMessage = string.Empty;
	private string nextMessage = string.Empty;
	
	public GameObject hudCamera;
	
	private float messageAlpha;
	
	void Update () {
		// A change is acted on once, in the frame it appears. Empty text fades the box out; any
		// other text fades in with the new wording.
		if (nextMessage!=prevMessage) {
			if (string.IsNullOrEmpty(nextMessage)) {
				FadeOutMessage();
			}
			else {
				FadeInMessage();
			}
		}
		prevMessage = nextMessage;
	}
	
	private void FadeOutMessage() {
		// Both fades are stopped by name first, so only one coroutine ever writes messageAlpha.
		StopCoroutine("DoFadeOutMessage");
		StopCoroutine("DoFadeInMessage");
		StartCoroutine("DoFadeOutMessage");
	}
	
	private IEnumerator DoFadeOutMessage() {
		float duration = 0.1f;
		// The fade-out time scales with the current alpha, so a half-faded box (alpha 0.5) fades
		// out in 0.05 s instead of 0.1 s.
		float outDuration = duration * messageAlpha;
		// The starting alpha is captured so the fade runs linearly from wherever a cut-off fade-in
		// left it.
		float src = messageAlpha;
		Timer t = new Timer(outDuration, true);
		while (t) {
			messageAlpha = src * (1 - t.progress);
			yield return null;
		}
		messageAlpha = 0f;
	}
	
	private void FadeInMessage() {
		StopCoroutine("DoFadeInMessage");
		StopCoroutine("DoFadeOutMessage");
		StartCoroutine("DoFadeInMessage");		
	}
	
	private IEnumerator DoFadeInMessage() {
		// Alpha is zeroed before the text is swapped, so the new wording never shows at the old
		// opacity.
		messageAlpha = 0f;
		tutorialMessage = nextMessage;
		yield return null;
		
		Timer t = new Timer(0.1f, true);
		while (t) {
			messageAlpha = t.progress;
			yield return null;
		}
		messageAlpha = 1f;
	}
	
	void OnGUI () {
		Color tempColor = GUI.color;
		Color colorToAssign = new Color(tempColor.r, tempColor.g, tempColor.b, messageAlpha);
		GUI.color = colorToAssign;
		
		Rect r = Master2D.Rectangle("NOTIFICATIONS_BACKGROUND");
		GUI.DrawTexture(r, backgroundBox);
		
		r = Master2D.Rectangle("NOTIFICATIONS_TITLE");
		GUI.Label(r, title, titleStyle.guiStyle);
		r = Master2D.Rectangle("NOTIFICATIONS_MESSAGE");
		GUI.Label(r, tutorialMessage, messageStyle.guiStyle);
		GUI.color = tempColor;
	}
	
	private AI_State_Walk _playerWalk;
	private AI_State_Walk playerWalk {
		get {
			return _playerWalk ?? (_playerWalk = player.GetComponentInChildren<AI_State_Walk>());
		}
	}
	
	private AI_State_Sidestep _playerSidestep;
	private AI_State_Sidestep playerSidestep {
		get {
			return _playerSidestep ?? (_playerSidestep = player.GetComponentInChildren<AI_State_Sidestep>());
		}
	}
	
	private AI_State_Evade _playerEvade;
	private AI_State_Evade playerEvade {
		get {
			return _playerEvade ?? (_playerEvade = player.GetComponentInChildren<AI_State_Evade>());
		}
	}
	
	private FightingInput playerFightingInput;
	private FightingInput cpuFightingInput;
	
	/// <summary>
	/// The reading time is one second plus 0.03 s per character. For example, a 30-character
	/// message gives 1 + 0.9 = 1.9 s.
	/// </summary>
	private float CalculateMessageTime(string txt) {
		float t = 1;
		int letters = txt.ToCharArray().Length;
		float letterTime = letters * 0.03f;
		t += letterTime;
		return t;
	}
	
	private Notifications _notifications;
	private Notifications notifications {
		get {
			return _notifications ??
					(_notifications = GameObject.FindWithTag("HUD").GetComponentInChildren<Notifications>());
		}
	}
	
	private void Awake () {
		// The component stays disabled, so Update and OnGUI do nothing, until FightStarted
		// arrives. It only subscribes when the tutorial flag is set.
		enabled = false;
		
		if (tutorialEnabled) {
			GameEvents.gameStateEvent.Subscribe(OnGameEvent);
			music.enabled = false;
			Music.FadeOutAll(2f);
			hudCamera.GetComponentInChildren<HUDIconLayer>().alpha = 0f;
		}
	}
	
	private void OnGameEvent(GameEventType gameEvent) {
		if (gameEvent == GameEventType.FightStarted) {
			enabled = true;
		}
	}
	
	private void OnDestroy () {
		GameEvents.gameStateEvent.Unsubscribe(OnGameEvent);
		GameEvents.combatHitEvent.Unsubscribe(OnCombatHit);
		GameEvents.combatHitEvent.Unsubscribe(CheckForParry);
	}
	
	/// <summary>
	/// Start runs as a coroutine: it waits one frame and then for any cutscene to finish before the
	/// lessons begin.
	/// </summary>
	private IEnumerator Start () {
		translator = Localization.GetTranslator();
		title = translator.Translate("tutorial_blocking");
		
		// The player is whichever side is flagged isPlayer, and the CPU is always the other side.
		player = combatantManager.blue.isPlayer ? combatantManager.blue : combatantManager.red;
		cpu = player==combatantManager.blue ? combatantManager.red : combatantManager.blue;
		
		playerFightingInput = player.GetComponentInChildren<FightingInput>();
		cpuFightingInput = cpu.GetComponentInChildren<FightingInput>();
		
		yield return null;
		while (CutsceneManager.inCutscene) {
			yield return null;
		}
		
		// The chained assignment sets both the health bars and the difficulty GUI to disabled.
		GameObject.FindWithTag("HUD").GetComponentInChildren<HealthBars>().enabled = 
			GameObject.FindWithTag("Managers").GetComponentInChildren<DifficultyGUI>().enabled = false;
		
		StartCoroutine("StartTutorial");
		GameEvents.combatHitEvent.Subscribe(OnCombatHit);
		player.GetComponentInChildren<CharacterCombatEvents>().combatEvent.Subscribe(OnPlayerCombatEvent);
		TemporaryButtonBash tbb = cpu.GetComponentInChildren<TemporaryButtonBash>();
		tbb.randomSidestep = false;
		tbb.randomBlock = false;
		// Both fighters are made invulnerable, so no lesson can end early through a knockout.
		cpu.GetComponentInChildren<HealthStatus>().invulnerable = true;
		player.GetComponentInChildren<HealthStatus>().invulnerable = true;
	}
	
	bool playerHit;
	bool playerParried;
	bool playerBlocked;
	bool playerEvaded;
	bool playerCountered;
	bool playerSidestepped;
	
	bool cpuHit;
	bool cpuParried;
	bool cpuBlocked;
	bool cpuEvaded;
	bool cpuCountered;
	
	private void OnPlayerCombatEvent(CombatActionType actionType) {
		// Every player combat event clears the evade and sidestep flags. The counter flag is only
		// rewritten by offensive actions, so a later defensive action leaves it as it was.
		playerEvaded = false;
		playerSidestepped = false;
		if (FightingInput.IsOffensiveAction(actionType)) {
			playerCountered = false;
			if (FightingInput.IsCounterAction(actionType)) {
				playerCountered = true;
			}
		}
		if (actionType == CombatActionType.Sidestep) {
			playerEvaded = false;
			playerSidestepped = true;
		}
		if (actionType == CombatActionType.Evade) {
			playerEvaded = true;
			playerSidestepped = false;
		}
	}
	
	private void OnCombatHit(CombatHitEvent hitEvent) {
		if (hitEvent.receiver == cpu) {
			// Flags describe only the latest hit on each side, so all of them are cleared before
			// the new contact type is applied.
			cpuHit = false;
			cpuParried = false;
			cpuEvaded = false;
			cpuBlocked = false;
			if (hitEvent.contactType==WeaponContacts.WeaponContactType.Hit) {
				cpuHit = true;
			}
			if (hitEvent.contactType==WeaponContacts.WeaponContactType.Parry || 
				hitEvent.contactType==WeaponContacts.WeaponContactType.Evade) {
				cpuParried = true;
			}
			if (hitEvent.contactType==WeaponContacts.WeaponContactType.Evade) {
				cpuEvaded=true;
			}
			if (hitEvent.contactType==WeaponContacts.WeaponContactType.Block) {
				cpuBlocked = true;
			}
		}
		else {
			// impactReceived is set for every hit whose receiver is not the CPU. The sidestep
			// repeat waits on it.
			impactReceived = true;
			playerHit = false;
			playerParried = false;
			playerEvaded = false;
			playerBlocked = false;
			if (hitEvent.contactType==WeaponContacts.WeaponContactType.Hit) {
				playerHit = true;
			}
			if (hitEvent.contactType==WeaponContacts.WeaponContactType.Parry || 
				hitEvent.contactType==WeaponContacts.WeaponContactType.Evade) {
				playerParried = true;
			}
			if (hitEvent.contactType==WeaponContacts.WeaponContactType.Evade) {
				playerEvaded=true;
			}
			if (hitEvent.contactType==WeaponContacts.WeaponContactType.Block) {
				playerBlocked = true;
			}
		}
	}
	
	private void CheckForParry(CombatHitEvent hitEvent) {
		if (hitEvent.receiver != player) {
			return;
		}
		if (hitEvent.contactType==WeaponContacts.WeaponContactType.Parry) {
			// During the parry lesson, a parry against the player slows time to 0.2 for 1 s.
			StartCoroutine("SlowMotion", new Vector2(0.2f,1f));
		}
	}
	
	private void SlowdownForCounter(CombatHitEvent hitEvent) {
		if (hitEvent.receiver != player) {
			return;
		}
		if (hitEvent.contactType==WeaponContacts.WeaponContactType.Parry) {
			message = translator.Translate("tutorial_00");
			StartCoroutine("SlowMotion",new Vector2(0.05f,1.5f));
		}
	}
	
	private IEnumerator SlowMotion(Vector2 parameters) {
		// In the parameters, x is the time modifier and y is the duration. The modifier is keyed
		// by this component; stopping this coroutine by name skips the removal, so callers remove
		// the modifier themselves afterwards.
		TimeManager.AddTimeModifier(this, parameters.x);
		Timer t = new Timer(parameters.y, true);
		while (t) {
			yield return null;
		}
		TimeManager.RemoveTimeModifier(this);
	}
		
	/// <summary>
	/// Lessons run strictly one after another. They are started by name so StopCoroutine can target
	/// them.
	/// </summary>
	private IEnumerator StartTutorial () {
		cpu.GetComponentInChildren<TemporaryButtonBash>().Deactivate();
		player.GetComponentInChildren<TemporaryButtonBash>().Deactivate();
		// Player attacks stay off until the countering lesson turns them on.
		player.GetComponentInChildren<AI_State_Offence>().enabled = false;
		
		yield return StartCoroutine("HoldBlock");
		yield return StartCoroutine("HoldBlockWhileAttacked");
		yield return StartCoroutine("QuickBlock");
		yield return StartCoroutine("QuickBlockWhileAttacked");
		yield return StartCoroutine("QuickBlockWhileAttackedSeries");
		yield return StartCoroutine("ParryAttack");
		yield return StartCoroutine("TryAttacks");
		yield return StartCoroutine("CounterAttack");
		yield return StartCoroutine("DoSidestep");
		yield return StartCoroutine("RoundUp");
	}
	
	private IEnumerator HoldBlock () {
		//Blocking is a defensive move. You can hold the block button to defend yourself from attacks.
		while(playerFightingInput.combatInput==CombatActionType.Block) {
			yield return null;
		}
		message = translator.Translate("tutorial_01");
		yield return new WaitForSeconds(0.5f);
		while (player.currentCombatAction != CombatActionType.Block) {
			yield return null;
		}
		message = string.Empty;
		Timer t = new Timer(4);
		// The lesson waits until input is released and the block has ended. After 4 s without
		// that, the hold prompt is shown again.
		while (playerFightingInput.combatInput!=CombatActionType.None || player.currentCombatAction==CombatActionType.Block) {
			if (t.expired) {
				message = translator.Translate("tutorial_01");
			}
			yield return null;
		}
		
		message = translator.Translate("tutorial_03");
		yield return WaitForText(message);
	}
	
	private void ShowMessage(string msg) {
		notifications.ShowTimedNotification(float.PositiveInfinity,title,msg);
	}
	
	private IEnumerator HoldBlockWhileAttacked () {
		//The opponent will now attack you. Hold the block key to defend yourself from their attack.
		message = translator.Translate("tutorial_04");
		yield return WaitForText(message);
		
		bool success = false;
		while (!success) {
			yield return StartCoroutine("ImplBlockWhileAttacking");
			// The lesson passes only if block is still held when the attack phase ends. Otherwise
			// it explains and repeats.
			if (playerFightingInput.combatInput!=CombatActionType.Block) {
				message = translator.Translate("tutorial_05");
				yield return WaitForText(message);
				message = translator.Translate("tutorial_06");
				yield return new WaitForSeconds(2f);	
			}
			else {
				success = true;
			}
		}
		message = translator.Translate("tutorial_07");
		yield return new WaitForSeconds(3f);
	}
	
	private IEnumerator ImplBlockWhileAttacking() {
		message = translator.Translate("tutorial_08");
		while (playerFightingInput.combatInput != CombatActionType.Block) {
			yield return null;
		}
		bool isBlocking = (playerFightingInput.combatInput==CombatActionType.Block);
		
		bool ready = false;
		// ready is set at the end of the first pass, so this loop body runs at most once.
		while (isBlocking && !ready) {
			message = translator.Translate("tutorial_09");
			Timer t = new Timer(3);
			while (t && isBlocking) {
				isBlocking = (playerFightingInput.combatInput==CombatActionType.Block);
				yield return null;
			}
			
			t = new Timer(3);
			while (t && isBlocking) {
				isBlocking = (playerFightingInput.combatInput==CombatActionType.Block);
				// The attack input is pulsed, on for one frame and off for the next, so each press
				// registers as a separate attack for as long as the player holds block.
				cpuFightingInput.SetCombatInput(CombatActionType.AttackHorizontal);
				yield return null;
				cpuFightingInput.SetCombatInput(CombatActionType.None);
				yield return null;
			}
			cpuFightingInput.SetCombatInput(CombatActionType.None);
			ready = true;
		}	
	}
	
	private IEnumerator QuickBlock () {
		while (playerFightingInput.combatInput==CombatActionType.Block) {
			message = translator.Translate("tutorial_10");
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
		
		//Quick blocks are a little different. But not too much...
		message = translator.Translate("tutorial_11");
		yield return WaitForText(message);
		
		//Press the block button again to try a quick block.
		message = translator.Translate("tutorial_12");
		while (!playerIsBlocking) {
			yield return null;
		}
		//Good job! Now wait for the indicator to disappear, and repeat quick blocks until instructed otherwise.
		message = string.Empty;
		while (playerFightingInput.combatInput!=CombatActionType.None || playerIsBlocking) {
			yield return null;
		}
		message = translator.Translate("tutorial_13");
		yield return new WaitForSeconds(3f);
		message = string.Empty;
		
	}
	
	private IEnumerator QuickBlockWhileAttacked() {
		while (playerIsBlocking) {
			//"Watch the shield indicator to determine when a quick block can be performed again."
			message = translator.Translate("tutorial_14");
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		message = translator.Translate("tutorial_59");
		yield return WaitForText(message); 
		
		//Incoming attacks interrupt your quick block cooldown and make you vulnerable."
		message = translator.Translate("tutorial_15");
		yield return WaitForText(message);
		
		//Good luck
		yield return StartCoroutine("WaitForAttackRow",1);
		
		message = translator.Translate("tutorial_16");
		Timer k = new Timer(2);
		// This waits at least 2 s and also until the block is released.
		while (k || playerIsBlocking) {
			yield return null;
		}
		if(playerIsBlocking) {
			message = translator.Translate("tutorial_17");
			Timer t = new Timer(2);
			while (t || playerIsBlocking) {
				yield return null;
			}
		}
	
	}
	
	private IEnumerator QuickBlockWhileAttackedSeries () {
		int attacks = 3;
		message = translator.TranslateReplace("tutorial_18",attacks.ToString());
		yield return WaitForText(message);

		//Disable all controls for our player
		playerWalk.enabled = false;
		playerSidestep.enabled = false;
		playerEvade.enabled = false;

		yield return StartCoroutine("WaitForAttackRow",attacks);
		
		//Reenable controls
		playerWalk.enabled = true;
		playerSidestep.enabled = true;
		playerEvade.enabled = true;
		
		yield return new WaitForSeconds(0.5f);
		//"Perfect!"
		message = translator.TranslateReplace("tutorial_60",attacks.ToString());
		yield return new WaitForSeconds(1.5f);
		message = translator.Translate("tutorial_19");
		yield return new WaitForSeconds(2f);
	}
	
	private IEnumerator DoNiceBlock() {
		//Reset our response to clean
		cpuFightingInput.SetCombatInput(CombatActionType.None);
		yield return new WaitForSeconds(0.5f);
		
		//Attempt interrupt an attack with a quick block
		cpuFightingInput.SetCombatInput(cpuAttackType);
		yield return null;
		cpuFightingInput.SetCombatInput(CombatActionType.None);
	}
	
	private bool playerIsBlocking {
		get {
			return playerFightingInput.combatInput==CombatActionType.Block;	
		}
	}
	
	private IEnumerator WaitForAttackRow(int attacks) {
		
		bool success = false;
		while (!success) {
			
			// A hit from the previous attempt is reported before the retry. The longer warning is
			// shown only once for the whole tutorial, because alreadyPainful is never reset.
			if (playerHit) {
				if (!alreadyPainful) {
					alreadyPainful = true;
					//Ouch! [P1], if you get hit too often you'll take damage!
					message = translator.Translate("tutorial_20");
					yield return new WaitForSeconds(2f);
				}
				//Ouch! Keep defending yourself from the oncoming attacks.";
				message = translator.Translate("tutorial_21");
				yield return new WaitForSeconds(2f);
			}
			// The flag is cleared, so only hits during the next attempt count.
			playerHit = false;
			
			//Countdown to allow block button to be released
			yield return StartCoroutine("Countdown");
			
			// Holding block after the countdown fails the attempt. The player must release first
			// so each quick block is a new press.
			if (playerIsBlocking) {
				//"Oops, you shouldn't have blocked there..."
				message = translator.Translate("tutorial_22");
				Timer t = new Timer(2);
				while (t || playerIsBlocking) {
					yield return null;		
				}
				//Unless, of course, we're persistently blocking and you're trying to block an attack..."
				message = translator.Translate("tutorial_23");
				yield return new WaitForSeconds(2f);
				success = false;
			}
			else {
				int counts = 0;
				// The row stops at the first hit, and any hit restarts the whole row from zero.
				while (counts < attacks && !playerHit) {
					//Begin attacking
					cpuFightingInput.SetCombatInput(cpuAttackType);
					yield return null;
					cpuFightingInput.SetCombatInput(CombatActionType.None);
					
					//count number of attacks they've taken
					counts++;
					yield return new WaitForSeconds(0.5f);
					// On the last attack the notification is removed instead of showing a count.
					if (counts == attacks) {
						notifications.KillCurrent();
					}
					else {
					//"Perfect!"
						message = translator.TranslateReplace("tutorial_60",counts.ToString());	
					}
					Timer t = new Timer(0.5f);
					// Between attacks, the loop waits at least 0.5 s and until the block is
					// released.
					while ((t || playerIsBlocking) && !playerHit) {
						yield return null;
					}
				}
				if (playerHit) {
					success = false;
				}
				else {
					success = true;
				}
			}
		}
	}
	
	private IEnumerator ParryAttack() {
		while (playerIsBlocking) {
			message = translator.Translate("tutorial_24");
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		message = translator.Translate("tutorial_25");
		yield return WaitForText(message);
		title = translator.Translate("tutorial_parrying");
		//Sometimes, you'll have a chance to Parry an attack..."
		message = translator.Translate("tutorial_26");
		yield return WaitForText(message);
		//"A parry is the same as a well timed block and is easier to execute than a quick block"
		message = translator.Translate("tutorial_27");
		yield return WaitForText(message);
		//"If you successfully parry an attack, you're counter meter will grow and your opponent will be thrown off balance."
		message = translator.Translate("tutorial_28");
		yield return WaitForText(message);
		
		playerParried = false;
		int parries = 0;
		// The parry slow-motion handler is attached only for this lesson. Two successful parries
		// are needed before it is removed.
		GameEvents.combatHitEvent.Subscribe(CheckForParry);
		while(parries<2) {
			//"Parries are an important part of getting good at the game, so practice this!"
			if (parries>0) {
				message = translator.Translate("tutorial_29");
				yield return WaitForText(message);
			}
			
			yield return StartCoroutine("WaitForAttackRow",1);
			if (playerParried ){
				parries++;
				// The first parry and the second parry get different praise.
				message = parries==1? translator.Translate("tutorial_30") : translator.Translate("tutorial_42");
			}
			else {
				message = translator.Translate("tutorial_31");
			}
			// The flag is cleared after each attempt, so a parry is not counted twice.
			playerParried = false;
			yield return WaitForText(message);
		}
		GameEvents.combatHitEvent.Unsubscribe(CheckForParry);
		
		message = translator.Translate("tutorial_32");
		yield return WaitForText(message);
	}

	private IEnumerator TryAttacks () {
		title = translator.Translate("tutorial_countering");
		//Good work. Now it's time to go on the offence!
		message = translator.Translate("tutorial_33");
		yield return WaitForText(message);
		
		AI_State_Offence playerOffence = player.GetComponentInChildren<AI_State_Offence>();
		playerOffence.enabled = true;
		//"To perform a counter attack, press your attack key(s) just after a successful block or parry."
		message = translator.Translate("tutorial_34") + " " + translator.Translate("tutorial_35");
		
		CPUPerfectDefence();
		
		DifficultySettings diffSet = cpu.GetComponentInChildren<DifficultySettings>();
		diffSet.odds[0].chanceAtCounter = 0;
		
		yield return new WaitForSeconds(10f);
	}
	
	/// <summary>
	/// This gives the CPU one response set. It is non-aggressive, has zero counter-miss chance and
	/// no counters, and always picks the Right response (odds 1).
	/// </summary>
	private void CPUPerfectDefence() {
		DifficultySettings diffSet = cpu.GetComponentInChildren<DifficultySettings>();
		diffSet.agressiveOpponent = false;
		diffSet.odds = new ResponseOddsManager.ResponseOddsSet[1];
		diffSet.odds[0] = new ResponseOddsManager.ResponseOddsSet();
		diffSet.odds[0].baseCounterMissChance = 0f;
		diffSet.odds[0].chanceAtCounter = 0;
		diffSet.odds[0].responseOdds = new ResponseOddsManager.ResponseOdds[1];
		diffSet.odds[0].responseOdds[0] = new ResponseOddsManager.ResponseOdds();
		diffSet.odds[0].responseOdds[0].responseType = OpponentReading.ResponseType.Right;
		diffSet.odds[0].responseOdds[0].odds = 1f;
	}
	
	private IEnumerator WaitForParry () {
		bool success = false;
		while (!success) {
			
			// A plain block counts as a failed parry and is explained before the retry.
			if (playerHit || playerBlocked) {
				if (playerHit) {
					if (!alreadyPainful) {
						alreadyPainful = true;
						//Ouch! [P1], if you get hit too often you'll take damage!
						message = translator.Translate("tutorial_20");
						yield return new WaitForSeconds(2f);
					}
					//Ouch! Keep defending yourself from the oncoming attacks.";
					message = translator.Translate("tutorial_21");
					yield return new WaitForSeconds(2f);
				}
				else if (playerBlocked) {
					Debug.Log("Apparently they blocked rather than parried...");
					message = translator.Translate("tutorial_31");
					yield return WaitForText(message);
				}
			}
			playerHit = false;
			
			//Countdown to allow block button to be released
			yield return StartCoroutine("Countdown");
			
			if (playerIsBlocking) {
				//"Oops, you shouldn't have blocked there..."
				message = translator.Translate("tutorial_22");
				Timer t = new Timer(2);
				while (t || playerIsBlocking) {
					yield return null;		
				}
				//Unless, of course, we're persistently blocking and you're trying to block an attack..."
				message = translator.Translate("tutorial_23");
				yield return new WaitForSeconds(2f);
				
				success = false;
			}
			else {
				//Begin attacking
				cpuFightingInput.SetCombatInput(cpuAttackType);
				yield return null;
				cpuFightingInput.SetCombatInput(CombatActionType.None);
				
				//Countdown
				Timer t = new Timer(0.5f,true);
				while (t) { yield return null; }
				
				t = new Timer(0.5f,true);
				// Success needs a parry with no hit inside the 0.5 s window that follows the 0.5 s
				// wind-up.
				while (t && !playerHit && !playerParried) {
					yield return null;
				}
				//If I hit with a parry attempt...
				if (playerHit || !playerParried) {
					success = false;
				}
				else {
					success = true;
				}
			}
		}
	}
	
	private bool alreadyPainful = false;
	
	private IEnumerator CounterAttack () {
		AI_State_Offence playerOffence = player.GetComponentInChildren<AI_State_Offence>();
		DifficultySettings diffSet = cpu.GetComponentInChildren<DifficultySettings>();
		playerOffence.enabled = false;
		
		//"One key to getting good is learning patterns of attacks, both for you and for your opponents."
		message = translator.Translate("tutorial_36");
		yield return WaitForText(message);
		//"After you parry an attack point in the direction the opponent is coming, then quickly counter with a move..."
		message = translator.Translate("tutorial_37");
		yield return WaitForText(message);
		//"[P1], you are currently dodging to the right side of your opponent and countering with an attack."
		message = translator.Translate("tutorial_38");
		yield return WaitForText(message);
		//"Try it out!"
		message = translator.Translate("tutorial_39");
		yield return WaitForText(message);
		
		playerParried = false;
		CPUPerfectDefence();
		
		// In the counter lesson the CPU's single response is switched to Wrong.
		diffSet.odds[0].responseOdds[0].responseType = OpponentReading.ResponseType.Wrong;
		playerWalk.enabled = false;
		playerSidestep.enabled = false;
		playerEvade.enabled = false;


		bool success = false;
		while (!success) {
			playerOffence.enabled = false;
			playerParried = false;
			playerHit = false;
			playerBlocked = false;
			playerCountered = false;
			
			// WaitForParry already loops until a parry succeeds. This outer loop also guards the
			// flag.
			while (!playerParried) {
				yield return StartCoroutine("WaitForParry");
			}
			
			//Parried!
			message = translator.Translate("tutorial_00");
			playerOffence.enabled = true;
		
			//Now wait..
			float duration = 1;
			Timer t = new Timer(duration,true);
			
			StartCoroutine("SlowMotion",new Vector2(0.1f,1f));
			while (t && !playerCountered) {
				yield return null;
			}
			// The slow-motion coroutine is stopped by name, so its modifier has to be removed here
			// by hand.
			StopCoroutine("SlowMotion");
			TimeManager.RemoveTimeModifier(this);
			
			//Take damage
			if (!playerCountered) {
				success = false;
				playerOffence.enabled = false;
				message = translator.Translate("tutorial_55");
				yield return WaitForText(message);
				//Ouch! Keep defending yourself from the oncoming attacks.";
				message = translator.Translate("tutorial_21");
				yield return WaitForText(message);
			}
			else {
				success = true;
			}
		}
		
		//Re-enable movement so we can dodge away from the attack
		playerWalk.enabled = true;
		playerSidestep.enabled = true;
		playerEvade.enabled = true;
		
		//Handle the next phases
		Timer tim = new Timer(1f,true);
		// This waits up to 1 s for the counter to land. A landed counter nearly freezes time for
		// 0.1 s.
		while (!cpuHit && tim) {
			yield return null;
		}
		playerOffence.enabled = false;
		if (cpuHit) {
			StartCoroutine("SlowMotion",new Vector2(0.00001f,0.1f));
		}
		
		//Success!
		tim = new Timer(1f,true);
		while (tim) { yield return null;}
		StopCoroutine("SlowMotion");
		TimeManager.RemoveTimeModifier(this);
		
		//"You hit my attack and countered. Good job!"
		message = translator.Translate("tutorial_42");
		AI_Attack playerAttack = player.GetComponentInChildren<AI_Attack>();
		// Player offence is turned off only after the current attack finishes or resets, so the
		// counter is not cut off.
		while (playerAttack.isBusy && !playerAttack.wasReset) {
			yield return null;
		}
		playerOffence.enabled = false;
		yield return WaitForText(message);
		
		yield return new WaitForSeconds(2f);

		GameEvents.combatHitEvent.Unsubscribe(SlowdownForCounter);

	}
	
	private IEnumerator DoSidestep () {
		AI_State_Offence playerOffence = player.GetComponentInChildren<AI_State_Offence>();
		playerOffence.enabled = false;
		
		//Sometimes, you won't want to block or parry an attack. In those cases you should sidestep...
		message = translator.Translate("tutorial_43");
		yield return WaitForText(message);
		
		//"Sidestepping is more of an offensive move, so it's usually a bad idea to do when you're being attacked."
		message = translator.Translate("tutorial_44");
		yield return WaitForText(message);
		
		//"Instead, press the sidestep key when your opponent is about to use an Evade Breaker..."
		message = translator.Translate("tutorial_45");
		yield return WaitForText(message);
		
		//"Evade Breakers are attacks that can hit your sidestep during the first half of the sidestep..."
		message = translator.Translate("tutorial_46");
		yield return WaitForText(message);
		//"Now put this into practice..."
		message = translator.Translate("tutorial_47");
		yield return WaitForText(message);
		
		//"Press your sidestep key just before you get hit to sidestep the attack..."
		message = translator.Translate("tutorial_48");
		yield return new WaitForSeconds(2f);
		message = translator.Translate("tutorial_49");
		
		AI_State_Block playerBlock = player.GetComponentInChildren<AI_State_Block>();
		// Block is turned off, and so are walk and sidestep, leaving evade as the only defence in
		// this lesson.
		playerBlock.enabled = false;
		playerWalk.enabled = false;
		playerSidestep.enabled = false;
		
		bool success = false;
		while (!success) {
			yield return StartCoroutine("WaitForSidestep");
			if (playerEvaded) {
				success = true;
			}
		}
		
		if (playerEvaded) {
			StartCoroutine("SlowMotion",new Vector2(0.1f,1f));
			Timer t = new Timer(1f,true);
			while (t) {
				yield return null;
			}
			StopCoroutine("SlowMotion");
			TimeManager.RemoveTimeModifier(this);
			success = true;
		}
		
		//Show them where to go
		message = translator.Translate("tutorial_50");
		yield return WaitForText(message);
		yield return new WaitForSeconds(3f);
		
		#region Repeat Earlier Tut
		// This changes the attack the CPU uses in WaitForParry and WaitForAttackRow for the rest
		// of the tutorial.
		cpuAttackType = CombatActionType.AttackVertical;
		
		message = translator.Translate("tutorial_47");
		yield return new WaitForSeconds(1f);
		yield return WaitForText(message);
		
		//"Try it out!"
		message = translator.Translate("tutorial_39");
		yield return WaitForText(message);
		
		success = false;
		while (!success) {
			playerOffence.enabled = false;
			bool parryChecksOut = false;
			playerParried = false;
			playerHit = false;
			playerBlocked = false;
			playerCountered = false;
			// impactReceived is cleared, so the wait below ignores impacts from earlier attempts.
			impactReceived = false;
			
			while (!parryChecksOut) {
				yield return StartCoroutine("WaitForSidestep");
				if (playerEvaded) {
					parryChecksOut = true;
					playerOffence.enabled=true;
				}
			}
			//Successful sidestep. Now go into semi-slow motion and have them try to counter.
			
			message = translator.Translate("tutorial_00");
			playerOffence.enabled = true;
			// Slow motion starts only after the next impact, then runs at 0.01 for 1 s while the
			// player tries to counter.
			while (!impactReceived) { yield return null; }
			
			TimeManager.AddTimeModifier(this, 0.01f);
			Timer t = new Timer(1, true);
			while (t && !playerCountered) {
				yield return null;
			}
			TimeManager.RemoveTimeModifier(this);
			
			//Take damage
			if (!playerCountered) {
				success = false;
				playerOffence.enabled = false;
				message = translator.Translate("tutorial_55");
				yield return WaitForText(message);
				message = translator.Translate("tutorial_23");
				yield return WaitForText(message);
			}
			else {
				success = true;
			}
		}
		#endregion
		
		message = translator.Translate("tutorial_56");
		yield return WaitForText(message);
		yield return new WaitForSeconds(2f);
	}
	
	private IEnumerator WaitForSidestep () {
		bool success = false;
		while (!success) {
			
			// A sidestep, as distinct from an evade, is reported as a failure before the retry.
			if (playerHit || playerSidestepped) {
				if (playerHit) {
					if (!alreadyPainful) {
						alreadyPainful = true;
						//Ouch! [P1], if you get hit too often you'll take damage!
						message = translator.Translate("tutorial_20");
						yield return new WaitForSeconds(2f);
					}
					//Ouch! Keep defending yourself from the oncoming attacks.";
					message = translator.Translate("tutorial_51");
					yield return new WaitForSeconds(2f);
				}
				else if (playerSidestepped) {
					
					//Yeah, you cannot sidestep and hit with an attack, sorry. 
					message = translator.Translate("tutorial_31");
					yield return WaitForText(message);
				}
			}
			playerHit = false;
			
			//Countdown to allow block button to be released
			yield return StartCoroutine("Countdown");			
			
			//Begin attacking
			cpuFightingInput.SetCombatInput(CombatActionType.AttackVertical);
			yield return null;
			cpuFightingInput.SetCombatInput(CombatActionType.None);
			
			//Countdown
			Timer t = new Timer(0.5f,true);
			while (t) { yield return null; }
			
			t = new Timer(0.5f,true);
			while (t && !playerHit && !playerEvaded) {
				yield return null;
			}
			//If I hit with a parry attempt...
			if (playerHit || !playerEvaded) {
				success = false;
			}
			else {
				success = true;
			}
		}
	}
	
	private IEnumerator RoundUp () {
		message = translator.Translate("tutorial_57");

		//Re-enable player movement
		AI_State_Offence playerOffence = player.GetComponentInChildren<AI_State_Offence>();
		// Every player control is restored and the CPU returns to perfect defence for the free
		// practice before the scene change.
		playerOffence.enabled = true;
		AI_State_Block playerBlock = player.GetComponentInChildren<AI_State_Block>();
		playerBlock.enabled = true;
		playerWalk.enabled = true;
		playerSidestep.enabled = true;
		
		CPUPerfectDefence();
		
		yield return WaitForText(message);
		yield return new WaitForSeconds(5f);
		// The screen fades out fully before the selection screen loads.
		yield return Fader.FadeOut(1f);
		Application.LoadLevel("CharacterSelectionScreen");
	}
	
	/// <summary>
	/// This returns the Coroutine, so callers can yield on it until the reading time has passed.
	/// </summary>
	private UnityEngine.Coroutine WaitForText(string txt) {
		return StartCoroutine("DoWaitForText",txt);
	}
	
	private IEnumerator DoWaitForText(string txt) {
		float t = CalculateMessageTime(txt);
		Timer timer = new Timer(t);
		while (timer) {
			yield return null;
		}
	}
	
	private bool impactReceived = false;
	/// <summary>
	/// cpuAttackType is the attack sent by WaitForAttackRow, WaitForParry and DoNiceBlock.
	/// </summary>
	private CombatActionType cpuAttackType = CombatActionType.AttackHorizontal;
	
	/// <summary>
	/// The countdown lasts up to 1.5 s and ends early as soon as the player presses block, which
	/// the caller then treats as a block held too early.
	/// </summary>
	private IEnumerator Countdown () {
		//wait until player stops pressing block
		message = translator.Translate("tutorial_58");
		Timer t = new Timer(1.5f);
		while (t && !playerIsBlocking) {
			yield return null;
		}
		message = translator.Translate("tutorial_49");
	}
	
}
