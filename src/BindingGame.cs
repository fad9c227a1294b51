/*
 * Runs the sword bind minigame between the red and blue combatants. Combat events from both
 * fighters feed OnCombatantAttack, which starts a bind when both are attacking within a short
 * window. DoGame then switches off flocking displacement and root-motion translation, closes the
 * gap between the two sword connection points, cuts to the binding camera and runs DoBind. During
 * the bind, AddInfluence moves points of a shared 100-point balance between the fighters, and
 * DoBind ends once one side's points reach zero. It then lands the winning hit, restores the
 * normal setup and starts a cooldown before the next bind.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

//This is the main chunk of code for the Binding Game
public class BindingGame : MonoBehaviour {
    private CombatantManager _combatantManager;

    /// <summary>
    /// Looked up by the Managers tag the first time it is read, then cached in _combatantManager.
    /// </summary>
    private CombatantManager combatantManager {
        get {
            if(_combatantManager == null) {
                GameObject managers = GameObject.FindWithTag("Managers");
                _combatantManager = managers.GetComponentInChildren<CombatantManager>();
            }

            return _combatantManager;
        }
    }

    /// <summary>
    /// AddInfluence always moves 10 points from one side to the other, so the two balances keep
    /// summing to 100 and both can never be at 100 or more; null means the bind is still undecided.
    /// </summary>
    public Combatant winner {
        get {
            if(powerBalance[red] >= 100) return red;
            if(powerBalance[blue] >= 100) return blue;
            
            return null;
        }
    }

    /// <summary>
    /// Opponent of winner, or null while nobody has won.
    /// </summary>
    public Combatant loser {
        get {
            if(winner == null) return null;
            return winner == blue ? red : blue;
        }
    }

    /// <summary>
    /// Red's points divided by 100, so 0.5 at the 50/50 start and 0.8 when red holds 80.
    /// </summary>
    private float _distribution = 0.5f;

    public float distribution {
        get { return _distribution; }
        private set { _distribution = value; }
    }

	/// <summary>
	/// Seconds after one offensive action during which a second one can start a bind.
	/// </summary>
	private float bindGameWindow = 0.1f;
    /// <summary>
    /// Seconds after a bind ends before OnCombatantAttack accepts a new one.
    /// </summary>
    private float cooldownTime = 5.0f;
    /// <summary>
    /// Every maxCount-th AddInfluence call raises a block hit event.
    /// </summary>
    private int maxCount = 3;
    private CameraControl _cameraControl;
    public BindingGameCamera bindingCamera;
    private Combatant red;
    private Combatant blue;

    private AI_BindSwords blueBind;
    private AI_BindSwords redBind;
    private Timer intervalTimer;
    private Timer cooldownTimer;

    /// <summary>
    /// Points held by each fighter; reset to 50 each at the start of every bind.
    /// </summary>
    private Dictionary<Combatant, int> powerBalance;
    private int count;

    private CameraControl cameraControl {
        get {
            return _cameraControl ?? (_cameraControl = Hierarchy.GetComponentWithTag<CameraControl>("CameraControl"));
        }
    }

    public bool inProgress { get; private set; }
    public bool inBindProper { get; private set; }
    public bool inTimeout { get; private set; }

    /// <summary>
    /// Unity calls Start only once the component is first enabled, so the combatant lookup and
    /// subscriptions in Start wait until GameStart enables it.
    /// </summary>
    private void Awake() {
        enabled = false;
        GameEvents.gameStateEvent.Subscribe(OnGameEvent);
    }

    private void OnDestroy() {
        GameEvents.gameStateEvent.Unsubscribe(OnGameEvent);
    }

    private void OnGameEvent(GameEventType gameEvent) {
        if(gameEvent == GameEventType.GameStart) {
            enabled = true;
        }
    }

    /// <summary>
    /// powerBalance gets exactly the red and blue keys here; winner and AddInfluence index it
    /// directly, so any other combatant would not be found.
    /// </summary>
    private void Start() {
        red = this.combatantManager.red;
        blue = this.combatantManager.blue;
        red.combatEvents.combatEvent.Subscribe(OnRedCombat);
        blue.combatEvents.combatEvent.Subscribe(OnBlueCombat);

        powerBalance = new Dictionary<Combatant, int>();
        powerBalance.Add(red, 50);
        powerBalance.Add(blue, 50);
    }

    private void OnBlueCombat(CombatActionType combatAction) {
        StartCoroutine(OnCombatantAttack(blue, combatAction));
    }

    private void OnRedCombat(CombatActionType combatAction) {
        StartCoroutine(OnCombatantAttack(red, combatAction));
    }

    /// <summary>
    /// The first offensive action with no window open starts intervalTimer; a later one while that
    /// timer runs starts the bind if both fighters' current actions are offensive. Actions during a
    /// bind or before the cooldown expires are ignored. Example: red attacks at 0 s, opening a 0.1
    /// s window; blue attacks at 0.05 s while red is still attacking, and StartGame runs.
    /// </summary>
    private IEnumerator OnCombatantAttack(Combatant attacker, CombatActionType combatAction) {
        yield return null; //otherwise this method might get called before the combat manager can stop the combat action event from propagation
        if(inProgress || !cooldownTimer.expired) {
            yield break;
        }

        if(!FightingInput.IsOffensiveAction(combatAction)) {
            yield break;
        }


        if(!intervalTimer.expired) {
            bool redAttacking = FightingInput.IsOffensiveAction(red.currentCombatAction);
            bool blueAttacking = FightingInput.IsOffensiveAction(blue.currentCombatAction);

            if(redAttacking && blueAttacking) {
                StartGame();
            }
        }
        else {
			intervalTimer = new Timer(bindGameWindow);
        }
    }

    /// <summary>
    /// Balance and distribution are reset before the coroutine runs, so winner reads null until the
    /// new bind is decided.
    /// </summary>
    public void StartGame() {
        inProgress = true;
        distribution = 0.5f;
        powerBalance[red] = 50;
        powerBalance[blue] = 50;
        StartCoroutine("DoGame");
    }

    /// <summary>
    /// Flocking displacement and root-motion translation are switched off, and a frame is waited,
    /// before the fighters are positioned; the binding camera is cut to only after both positioning
    /// steps, and inBindProper is true only while DoBind runs.
    /// </summary>
    private IEnumerator DoGame() {
		SetFlocking(false);
        SetRMCTranslation(false);

        yield return null; //POST - flocking

        yield return StartCoroutine("SynchCombatants");
        // Closes the connector gap once more, instantly, after the eased move in SynchCombatants.
        FinalRecalibration();

        cameraControl.HardCut(bindingCamera);

        inBindProper = true;
        yield return StartCoroutine("DoBind");
        inBindProper = false;
    }

    /// <summary>
    /// Shifts blue by half the vector from blue's connection point to red's and red by the negative
    /// of it, splitting the gap between them; a gap of (0.4, 0, 0) moves blue +0.2 and red -0.2
    /// along x.
    /// </summary>
    private void FinalRecalibration() {
        AI_BindSwords blueBind = blue.GetComponentInChildren<AI_BindSwords>();
        AI_BindSwords redBind = red.GetComponentInChildren<AI_BindSwords>();

        Transform blueConnector = blueBind.connectionPoint;
        Transform redConnector = redBind.connectionPoint;

        Debug.DrawLine(blueConnector.position, redConnector.position, Color.magenta);

        Vector3 moveVec = redConnector.position - blueConnector.position;
        moveVec *= 0.5f;

        blue.trans.position += moveVec;
        red.trans.position -= moveVec;
    }

    /// <summary>
    /// Turns the fighters to face each other, waits for the end of the frame, then over 0.25 s
    /// eases each by half the connector gap, the same split FinalRecalibration applies instantly.
    /// Grounding is disabled here and re-enabled only at the end of DoBind.
    /// </summary>
    private IEnumerator SynchCombatants() {
        inProgress = true;

        AI_BindSwords blueBind = blue.GetComponentInChildren<AI_BindSwords>();
        AI_BindSwords redBind = red.GetComponentInChildren<AI_BindSwords>();

        Grounding blueGround = blue.GetComponentInChildren<Grounding>();
        Grounding redGround = red.GetComponentInChildren<Grounding>();

        blueGround.enabled = false;
        redGround.enabled = false;

        Transform blueConnector = blueBind.connectionPoint;
        Transform redConnector = redBind.connectionPoint;

        Vector3 blueFlat = blue.worldPosition.FlattenY();
        Vector3 redFlat = red.worldPosition.FlattenY();

        Vector3 blueToRed = redFlat - blueFlat;
        blue.trans.forward = blueToRed;
        red.trans.forward = -blueToRed;

        yield return new WaitForEndOfFrame();

        Debug.DrawLine(blueConnector.position, redConnector.position);

        // The gap is measured only after the turn, from connector positions read at the end of the
        // frame.
        Vector3 moveVec = redConnector.position - blueConnector.position;
        moveVec *= 0.5f;

        //position perfection
        Vector3 blueStartPos = blue.worldPosition;
        Vector3 blueDesiPos = blueStartPos + moveVec;

        Vector3 redStartPos = red.worldPosition;
        Vector3 redDesiPos = redStartPos - moveVec;

        Debug.DrawLine(blueStartPos, blueDesiPos, Color.blue);
        Debug.DrawLine(redStartPos, redDesiPos, Color.red);

        yield return null;

        Timer t = new Timer(0.25f);

        // Lerps by the timer's progress while it runs; the assignments after the loop put both
        // fighters exactly on their targets whatever progress the last frame reached.
        while(t) {
            blue.trans.position = Vector3.Lerp(blueStartPos, blueDesiPos, t.progress);
            red.trans.position = Vector3.Lerp(redStartPos, redDesiPos, t.progress);

            Debug.DrawLine(blueConnector.position, redConnector.position);
            yield return null;
        }

        blue.trans.position = blueDesiPos;
        red.trans.position = redDesiPos;
    }

    /// <summary>
    /// Each frame blue's binder gets distribution and red's gets 1 - distribution as
    /// overpowerWeight, until one side's points reach 0; at red 80 and blue 20, blue's weight is
    /// 0.8 and red's 0.2.
    /// </summary>
    private IEnumerator DoBind() {
        distribution = 0.5f;

        blueBind = blue.GetComponentInChildren<AI_BindSwords>();
        redBind = red.GetComponentInChildren<AI_BindSwords>();

        while(powerBalance[red] > 0 && powerBalance[blue] > 0) {
            blueBind.overpowerWeight = distribution;
            redBind.overpowerWeight = (1.0f - distribution);

            yield return null;
        }

        inProgress = false;

        // The winner is sent a horizontal attack input, and a frame later the loser takes a
        // 50-damage horizontal hit from the winner.
        winner.GetComponentInChildren<FightingInput>().SetCombatInput(CombatActionType.AttackHorizontal);
        yield return null;

        loser.OnReceiveWeaponImpact(new CombatHitEvent(winner, loser, CombatActionType.AttackHorizontal, WeaponContacts.WeaponContactType.Hit,
            50.0f));

        // Restores what DoGame and SynchCombatants switched off, cuts back to the main camera and
        // starts the cooldown checked in OnCombatantAttack.
        Grounding blueGround = blue.GetComponentInChildren<Grounding>();
        Grounding redGround = red.GetComponentInChildren<Grounding>();

        blueGround.enabled = true;
        redGround.enabled = true;

		SetRMCTranslation(true);
		SetFlocking(true);

		cameraControl.HardCut(cameraControl.mainScript);

		cooldownTimer = new Timer(cooldownTime);
    }

    /// <summary>
    /// This and the RMC setters act on every combatant in the manager, not only red and blue.
    /// </summary>
    void SetFlocking(bool value) {
        foreach(Combatant c in combatantManager.combatants) {
            c.GetComponentInChildren<SimpleFlockMember>().displace = value;
        }
    }

    void SetRMCTranslation(bool value) {
        foreach(Combatant c in combatantManager.combatants) {
            RMCComputer rmcComputer = c.GetComponentInChildren<RMCComputer>();
            rmcComputer.applyMotionToRootTransform = value;
        }
    }

    void SetRMCEnable(bool value) {
        foreach(Combatant c in combatantManager.combatants) {
            RMCComputer rmcComputer = c.GetComponentInChildren<RMCComputer>();
            rmcComputer.enabled = value;
        }
    }

    /// <summary>
    /// Moves 10 points from the combatant's opponent to it and recomputes distribution from red's
    /// points; red at 60 gaining gives 70/30 and 0.7. count cycles 1, 2, 0, so every third call
    /// raises a zero-damage block event with blue as attacker and red as receiver, whoever gained
    /// the points.
    /// </summary>
    public void AddInfluence(Combatant combatant) {
        powerBalance[combatant] += 10;
        powerBalance[combatant.opponent] -= 10;

        distribution = powerBalance[red] / 100.0f;

        count++;
        count %= maxCount;
        if(count == 0) {
            //SKIP SOME COMMANDS
            GameEvents.OnCombatHitEvent(new CombatHitEvent(blue, red, CombatActionType.AttackHorizontal, WeaponContacts.WeaponContactType.Block, 0.0f));
        }
    }
}
