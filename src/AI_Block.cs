/*
 * Handles blocking and parrying. Act accepts a Block input that block points can afford, spends
 * points and runs DoBlock. DoBlock turns the block into a Parry if the parry window is open and
 * Block was pressed that frame, dispatches the action, plays the entry clip, holds the idle stance
 * while lastCombatAction stays defensive, then returns to idle. A blocked or parried hit during a
 * block interrupts with DoHitResponse, which picks the success or fail clip from whether the parry
 * window was open when the block began.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_Block : AI_Combat {

  public string toStanceAnim;
  public string idleStanceAnim;

  public string successAnim;
  public string failAnim;

  public string backToIdleAnim;

  public StancedAnimationSet toStanceSet = new StancedAnimationSet();
  public StancedAnimationSet idleSet = new StancedAnimationSet();
  public StancedAnimationSet successSet = new StancedAnimationSet();
  public StancedAnimationSet failSet = new StancedAnimationSet();
  public StancedAnimationSet backToIdleSet = new StancedAnimationSet();

  private OpponentReading _opponentReading;

  protected OpponentReading opponentReading {
    get {
      if (_opponentReading == null) {
        _opponentReading = combatant.GetComponentInChildren<OpponentReading>();
      }
      return _opponentReading;
    }
  }

  private FightingInput _fightingInput;

  private FightingInput fightingInput {
    get {
      if (_fightingInput == null) {
        _fightingInput = combatant.GetComponentInChildren<FightingInput>();
      }
      return _fightingInput;
    }
  }

  private List<string> allAnims;

  public ParryCounterWindow parryCounterWindow;

  /// <summary>
  /// Every stance clip is listed once, to be checked here and faded out after a hit response.
  /// </summary>
  private void Awake() {
    allAnims = new List<string>();
    allAnims.Add(toStanceSet.clip_Left);
    allAnims.Add(toStanceSet.clip_Right);
    allAnims.Add(idleSet.clip_Left);
    allAnims.Add(idleSet.clip_Right);
    allAnims.Add(successSet.clip_Left);
    allAnims.Add(successSet.clip_Right);
    allAnims.Add(failSet.clip_Left);
    allAnims.Add(failSet.clip_Right);
    allAnims.Add(backToIdleSet.clip_Left);
    allAnims.Add(backToIdleSet.clip_Right);

    foreach (var anim in allAnims) {
      if (animator[anim] == null) {
        Debug.LogError("Can't find animation '" + anim + "' on " 
            + combatant.name + "!");
      }
    }
  }

  private void Start() {
    var evt = combatant.GetComponentInChildren<CharacterCombatEvents>();
    evt.receiveHitEvent.Subscribe(OnReceiveHit);
  }

  /// <summary>
  /// Hits outside a block, or with another contact type, are ignored.
  /// </summary>
  private void OnReceiveHit(CombatHitEvent hitEvent) {
    if (!isBusy) {
      return;
    }
    if (hitEvent.contactType == WeaponContacts.WeaponContactType.Block ||
        hitEvent.contactType == WeaponContacts.WeaponContactType.Parry) {
      ResetAll();
      StartCoroutine("DoHitResponse");
    }
  }

  private bool parryWasOpen;
  private CombatActionType lastCombatAction = CombatActionType.None;

  public override void Act(CombatActionType input) {
    // lastCombatAction records every accepted input, not only Block; repeats are ignored, and a
    // change to a non-defensive input ends WaitForIdle's hold.
    if (lastCombatAction == input) {
      return;
    }

    // During the combatant's own power attack, input is dropped without being recorded.
    if (FightingInput.IsPowerAttack(combatant.currentCombatAction)) {
      Debug.Log("Sorry, special!");
      return;
    }

    lastCombatAction = input;
    if (input != CombatActionType.Block) {
      return;
    }
    if (isBusy && 
        !blockActionPoints.CanAfford(lastCombatAction)) {
      return;
    }
    if (!isBusy && 
        !blockActionPoints.CanAfford(lastCombatAction)) {
      return;
    }
    ResetAll();
    // DoHitResponse picks success or fail from this value, not from the window's state when the
    // hit lands.
    parryWasOpen = parryCounterWindow.parryOpen;
    blockActionPoints.Deplete(lastCombatAction);
    attackActionPoints.Deduct(lastCombatAction);
    StartCoroutine("DoBlock");
  }

  private void ResetAll() {
    StopCoroutine("DoBlock");
    StopCoroutine("GotoStance");
    StopCoroutine("WaitForIdle");
    StopCoroutine("DoHitResponse");

    if (!string.IsNullOrEmpty(currentAnim)) {
      animator.Blend(currentAnim, 0f, 0.3f);      
    }
  }

  /// <summary>
  /// Only started from DoHitResponse when the parry window was open: time factor 0.1 for 0.065 s,
  /// then this component's modifier is removed.
  /// </summary>
  private IEnumerator DoTimeTrick() {
    TimeManager.AddTimeModifier(this, 0.1f);
    var t = new Timer(0.065f, true);
    while (t) {
      yield return null;
    }
    TimeManager.RemoveTimeModifier(this);
  }

  private IEnumerator DoBlock() {
    isBusy = true;

    // A started coroutine runs to its first yield at once, so this is read in the same frame as
    // the Act that started the block.
    bool pressedInWindow = fightingInput.GetKeyDown(CombatActionType.Block);

    if (parryCounterWindow.parryOpen && 
        pressedInWindow && 
        lastCombatAction == CombatActionType.Block) {
      lastCombatAction = CombatActionType.Parry;
      parryCounterWindow.UseParryWindow();
    }

    StartCombatAction(lastCombatAction);
    yield return StartCoroutine("GotoStance", 
        new ClipFade(toStanceSet.GetClipForStance(footwork.footing), 
                     0.1f));
    yield return StartCoroutine("WaitForIdle");
    yield return StartCoroutine("GoBackFromStance", 
        backToIdleSet.GetClipForStance(footwork.footing));

    isBusy = false;
  }

  private struct ClipFade {
    public string clipName;
    public float duration;

    public ClipFade(string clipName, float duration) {
      this.clipName = clipName;
      this.duration = duration;
    }
  }

  private IEnumerator GotoStance(ClipFade input) {
    string stanceAnim = input.clipName;
    currentAnim = stanceAnim;
    var anis = animator[currentAnim];

    anis.normalizedTime = 0f;
    float blendDuration = input.duration;
    animator.CrossFade(currentAnim, blendDuration);

    while (animator.IsPlaying(currentAnim) && 
           animator[currentAnim].normalizedTime < 1f) {
      yield return null;
    }
  }

  public override void StopAction() {
    lastCombatAction = CombatActionType.None;
    combatEvents.DispatchCombatEvent(CombatActionType.None);
  }

  private IEnumerator WaitForIdle() {
    string prevAnim = currentAnim;
    currentAnim = idleSet.GetClipForStance(footwork.footing);
    var anis = animator[currentAnim];

    anis.normalizedTime = 0f;
    animator.Blend(currentAnim, 1f, 0.2f);
    yield return null;

    animator.Blend(prevAnim, 0, 0.5f);

    Timer t = new Timer(0.01f);
    // Holds at least 0.01 s, then until a later Act makes lastCombatAction non-defensive.
    while (FightingInput.IsDefensiveAction(lastCombatAction) || t) {
      yield return null;
    }
  }

  /// <summary>
  /// The return clip rises to full weight over 0.5 s, the previous clip fades from the next frame,
  /// and the return clip fades once finished.
  /// </summary>
  private IEnumerator GoBackFromStance(string stanceAnim) {
    string prevAnim = currentAnim;
    currentAnim = stanceAnim;
    var anis = animator[currentAnim];
    anis.normalizedTime = 0f;
    animator.Blend(currentAnim, 1f, 0.5f);
    yield return null;

    animator.Blend(prevAnim, 0, 0.5f);

    while (animator.IsPlaying(currentAnim) && 
           animator[currentAnim].normalizedTime < 1f) {
      yield return null;
    }
    animator.Blend(currentAnim, 0f, 0.5f);
  }

  private IEnumerator DoHitResponse() {
    if (parryWasOpen) {
      StopCoroutine("DoTimeTrick");
      StartCoroutine("DoTimeTrick");
    }

    StancedAnimationSet reactionSet = parryWasOpen ? successSet : failSet;
    string followup = reactionSet.GetClipForStance(footwork.footing);

    parryWasOpen = false;
    // Zero fade switches to the reaction clip instantly. ResetAll stopped DoBlock, so clearing
    // isBusy falls to this coroutine.
    yield return StartCoroutine("GotoStance", 
        new ClipFade(followup, 
                     0f)); // no blending
    animator.Blend(currentAnim, 0f, 0.15f);

    foreach (var anim in allAnims) {
      if (animator[anim].weight > 0) {
        animator.Blend(anim, 0f, 0.5f);
      }
    }

    isBusy = false;
  }
}
