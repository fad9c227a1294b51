/*
 * Drives a combatant's attacks. Act filters offensive inputs by attack points, the counter window
 * and a short leniency timer. It rewrites inputs into counter variants when a counter is used,
 * then hands them to StartCombatAction, which dispatches the combat event and runs DoAttackAction
 * to play the footing-matched clip to its end. When weapon contact is checked, the hit event goes
 * to both combatants and a follow-up clip named from the contact result finishes the swing.
 * PauseAttack and PauseKick slow the playing clip for a while, and every playback path ends in
 * RoundupAnimation, which clears currentAnim, combatInput and isBusy.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_Attack : AI_Combat {

  public WeaponPower weaponPower;

  public DifficultySettings difficultySettings;

  public ParryCounterWindow parryCounterWindow;

  private WeaponTrails weaponTrails;

  private WeaponDamageProcessor _damageProcessor;

  /// <summary>
  /// Looked up among the combatant's children on first use and cached; while none is found, each
  /// access searches again.
  /// </summary>
  private WeaponDamageProcessor damageProcessor {
    get {
      if (_damageProcessor == null) {
        _damageProcessor = 
            combatant.GetComponentInChildren<WeaponDamageProcessor>();
      }
      return _damageProcessor;
    }
  }

  public StancedAnimationSet verticalAttacks = new StancedAnimationSet();
  public StancedAnimationSet verticalVariations = new StancedAnimationSet();
  public StancedAnimationSet horizontalAttacks = new StancedAnimationSet();
  public StancedAnimationSet specialAttacks = new StancedAnimationSet();
  public StancedAnimationSet powerAttackHorizontal = new StancedAnimationSet();
  public StancedAnimationSet powerAttackVertical = new StancedAnimationSet();

  public bool wasReset { get; private set; }

  private Dictionary<string, float> _origAnimSpeeds;

  /// <summary>
  /// Base speed of the twelve attack clips, captured on first access, so the random AI multiplier
  /// in DoAttackAction scales that captured speed instead of compounding on an already multiplied
  /// one.
  /// </summary>
  private Dictionary<string, float> origAnimSpeeds {
    get {
      if (_origAnimSpeeds == null) {
        _origAnimSpeeds = new Dictionary<string, float>();
        AddToDict(verticalAttacks.clip_Left);
        AddToDict(verticalAttacks.clip_Right);
        AddToDict(verticalVariations.clip_Left);
        AddToDict(verticalVariations.clip_Right);
        AddToDict(horizontalAttacks.clip_Left);
        AddToDict(horizontalAttacks.clip_Right);
        AddToDict(specialAttacks.clip_Left);
        AddToDict(specialAttacks.clip_Right);
        AddToDict(powerAttackHorizontal.clip_Left);
        AddToDict(powerAttackHorizontal.clip_Right);
        AddToDict(powerAttackVertical.clip_Left);
        AddToDict(powerAttackVertical.clip_Right);
      }
      return _origAnimSpeeds;
    }
  }

  /// <summary>
  /// Sets can share clip names, and Dictionary.Add throws on a repeated key, so repeats are
  /// skipped.
  /// </summary>
  private void AddToDict(string animClip) {
    if (_origAnimSpeeds.ContainsKey(animClip)) {
      return;
    }
    _origAnimSpeeds.Add(animClip, 
                        animator[animClip].speed);
  }

  /// <summary>
  /// Replaced by a 0.1 s timer after each accepted action; until it expires, a player may start a
  /// power attack without enough attack points.
  /// </summary>
  private Timer specialLeniencyTimer;

  public override void Act(CombatActionType input) {
    if (!FightingInput.IsOffensiveAction(input)) {
      return;
    }

    // A running power attack cannot be interrupted by a new offensive input.
    if (isBusy) {
      if (FightingInput.IsPowerAttack(combatant.currentCombatAction)) {
        return;
      }
    }

    bool usedCounter = false;

    // Unaffordable input still proceeds in two cases: the counter window is open (it becomes a
    // counter), or it is a player's power attack within the leniency time.
    if (!attackActionPoints.CanAfford(input)) {      
      if (!parryCounterWindow.counterOpen) {
        if (FightingInput.IsPowerAttack(input)) {
          if (specialLeniencyTimer.expired || !combatant.isPlayer) {
            return;
          }
        }
        else {
          return;
        }
      }
      else {
        usedCounter = true;
      }      
    }    

    // RoundupAnimation resets combatInput to None, so StartCombatAction below sees a new input
    // even when it matches the interrupted one: Vertical pressed during Vertical restarts the
    // swing.
    if (isBusy) {
      wasReset = true;
      RoundupAnimation();
    }

    // Stops both playback coroutines so the interrupted swing cannot round up the new one later.
    StopCoroutine("DoAttackAction");
    StopCoroutine("ContinueAttackAnimation");

    // An open window makes this a counter even when the points were affordable.
    if (parryCounterWindow.counterOpen) {
      usedCounter = true;
    }

    attackActionPoints.Deplete(input);
    blockActionPoints.Deplete(input);

    // An evade in progress gives EvadedCounter; other non-power inputs become HorizontalCounter or
    // VerticalCounter by direction; power attacks keep their type.
    if (usedCounter) {
      if (combatant.currentCombatAction == CombatActionType.Evade) {
        input = CombatActionType.EvadedCounter;
      } else {
        if (!FightingInput.IsPowerAttack(input)) {
          input = FightingInput.IsHorizontalAttack(input) ? 
              CombatActionType.HorizontalCounter : 
              CombatActionType.VerticalCounter;
        }
      }
      usedCounter = false;
      parryCounterWindow.UseCounterWindow();
    }

    StartCombatAction(input);
    parryCounterWindow.CloseCounterWindow();
    specialLeniencyTimer = new Timer(0.1f);
  }

  protected override void StartCombatAction(CombatActionType input) {
    base.StartCombatAction(input);
    // The base call has already dispatched the event; only a changed input starts playback, so
    // repeating the current input does not restart the clip.
    if (combatInput == input) {
      return;
    }
    combatInput = input;
    if (combatInput == CombatActionType.None) {
      return;
    }
    StartCoroutine("DoAttackAction");
  }

  protected IEnumerator DoAttackAction() {
    isBusy = true;

    currentAnim = GetAnim(combatInput);
    var anis = animator[currentAnim];
    if (anis == null) {
      throw new Exception("Animation '" + currentAnim 
          + "' not present in character '" + combatant.name + "'!");
    }
    anis.normalizedTime = 0f;

    // AI swings run at 90% to 115% of the clip's base speed: base 1.2 with multiplier 1.1 gives
    // 1.32.
    if (!combatant.isPlayer) {
      float multiplier = UnityEngine.Random.Range(0.90f, 1.15f);
      anis.speed = origAnimSpeeds[currentAnim] * multiplier;
    }

    animator.CrossFade(currentAnim, 0.2f);
    yield return null;

    wasReset = false;
    // Ends when the clip stops or its normalized time reaches 1.
    while (animator.IsPlaying(currentAnim) && 
           animator[currentAnim].normalizedTime < 1f) {
      yield return null;
    }
    RoundupAnimation();
  }

  private void CheckWeaponContact() {
    // Stops the windup loop so it cannot round up and clear currentAnim, which
    // ContinueAttackAnimation needs to build the follow-up name.
    StopCoroutine("DoAttackAction");

    WeaponContacts.WeaponContactType result = 
        weaponContacts.CheckWeaponContact(combatInput);
    CombatHitEvent combatInfo = 
        damageProcessor.GetHitEvent(combatant,
                                    combatant.opponent,
                                    combatInput,
                                    result);

    combatant.opponent.OnReceiveWeaponImpact(combatInfo);
    combatant.OnDealWeaponImpact(combatInfo);
    StartCoroutine("ContinueAttackAnimation", result);
  }

  private IEnumerator ContinueAttackAnimation(
      WeaponContacts.WeaponContactType contactResult) {

    // Nothing to continue once the swing has been rounded up.
    if (string.IsNullOrEmpty(currentAnim)) {
      yield break;
    }

    animator.Blend(currentAnim, 0f, 0.3f);

    // The follow-up is the clip name plus a space and the suffix, so clip X with a Parry result
    // becomes "X Parry"; it starts with zero fade while the windup fades over 0.3 s.
    string suffix = GetContactSuffix(contactResult);
    string anim = currentAnim + " " + suffix;
    currentAnim = anim;
    var anis = animator[anim];

    anis.normalizedTime = 0f;

    animator.CrossFade(anim, 0f);
    while (animator.IsPlaying(anim) && 
           animator[anim].normalizedTime < 1f) {
      yield return null;
    }

    RoundupAnimation();
  }

  protected override void RoundupAnimation() {
    if (!string.IsNullOrEmpty(currentAnim)) {
      animator.Blend(currentAnim, 0f, 0.2f);      
    }
    currentAnim = string.Empty;
    combatInput = CombatActionType.None;    
    isBusy = false;
    // Reaches every component on the combatant's object and its children; DontRequireReceiver
    // avoids an error when none handles SwitchToOrig.
    combatant.gameObject.BroadcastMessage("SwitchToOrig", 
                                          SendMessageOptions.DontRequireReceiver);
  }

  public void PauseAttack() {
    // Only AI attacks are slowed; restarting the coroutine restarts the slowdown from its ease-in.
    if (combatant.isPlayer) {
      return;
    }
    StopCoroutine("DoPauseAttack");
    StartCoroutine("DoPauseAttack");
  }

  private IEnumerator DoPauseAttack() {
    if (string.IsNullOrEmpty(currentAnim)) {
      yield break;
    }

    // Counters use 60% of the configured time. Timing splits into a 20% ease-in, a 60% hold at the
    // minimum factor and a 20% ease-out: 1.0 s on a counter becomes 0.6 s, with 0.12 s eases and a
    // 0.36 s hold.
    float duration = difficultySettings.telegraphSlowdownDuration;
    if (FightingInput.IsCounterAction(combatInput)) {
      duration *= 0.6f;
    }
    float minSpeedFactor = difficultySettings.telegraphSlowdownFactor;

    var anis = animator[currentAnim];
    float mainAnimationSpeed = anis.speed;
    float easeDuration = duration * 0.20f; // ease out slowdown factor

    Timer t = new Timer(easeDuration);
    // Squared progress starts the slowdown gently and steepens it; the assignment after the loop
    // snaps to the exact target.
    while (t) {
      anis.speed = mainAnimationSpeed * Mathf.Lerp(1f,
                                                   minSpeedFactor,
                                                   t.progress * t.progress);
      yield return null;
    }
    anis.speed = mainAnimationSpeed * minSpeedFactor;

    t = new Timer(duration - 2f * easeDuration);
    while (t) {
      yield return null;
    }

    t = new Timer(easeDuration);
    while (t) {
      anis.speed = mainAnimationSpeed * Mathf.Lerp(minSpeedFactor,
                                                   1f,
                                                   t.progress * t.progress);
      yield return null;
    }
    anis.speed = mainAnimationSpeed;
  }

  public void PauseKick() {
    // Also cancels an attack slowdown, so only one coroutine scales the clip's speed.
    StopCoroutine("DoPauseAttack");
    StopCoroutine("DoPauseKick");
    StartCoroutine("DoPauseKick");
  }

  private IEnumerator DoPauseKick() {
    if (string.IsNullOrEmpty(currentAnim)) {
      yield break;
    }

    // Applies to players too, shorter and less deep: AI 0.25 s down to 7% speed (0.05 s eases,
    // 0.15 s hold), player 0.1 s down to 15% (0.02 s eases, 0.06 s hold).
    float duration = 0.25f;
    if (combatant.isPlayer) {
      duration = 0.1f;  // 100 ms of time dilation
    }
    float minSpeedFactor = 0.07f;
    if (combatant.isPlayer) {
      minSpeedFactor = 0.15f;
    }

    var anis = animator[currentAnim];
    float mainAnimationSpeed = anis.speed;
    float easeDuration = duration * 0.20f; // ease out slowdown factor

    Timer t = new Timer(easeDuration);
    while (t) {
      anis.speed = mainAnimationSpeed * Mathf.Lerp(1f,
                                                   minSpeedFactor,
                                                   t.progress * t.progress);
      yield return null;
    }
    anis.speed = mainAnimationSpeed * minSpeedFactor;

    t = new Timer(duration - 2f * easeDuration);
    while (t) {
      yield return null;
    }

    t = new Timer(easeDuration);
    while (t) {
      anis.speed = mainAnimationSpeed * Mathf.Lerp(minSpeedFactor,
                                                   1f,
                                                   t.progress * t.progress);
      yield return null;
    }
    anis.speed = mainAnimationSpeed;
  }

  // Find out what animation to use for next stage of the attack
  private string GetContactSuffix(WeaponContacts.WeaponContactType contactType) {
    // Any contact other than Block or Parry counts as a successful swing.
    if (contactType == WeaponContacts.WeaponContactType.Block) {
      return ATTACK_BLOCKED;
    }
    if (contactType == WeaponContacts.WeaponContactType.Parry) {
      return ATTACK_PARRIED;
    }
    return ATTACK_SUCCESS;
  }

  protected override StancedAnimationSet GetAnimSet(CombatActionType input) {
    // Players always use the direct counter; AI does so half the time, or always while the
    // opponent is in a power attack. It only affects EvadedCounter.
    bool useDirectCounter = 
        combatant.isPlayer ? true : 
        UnityEngine.Random.value < 0.5f ||
        FightingInput.IsPowerAttack(combatant.opponent.currentCombatAction);

    if (input == CombatActionType.EvadedCounter && useDirectCounter) {
      return specialAttacks;
    }
    if (FightingInput.IsPowerAttack(input)) {
      if (input == CombatActionType.PowerAttackHorizontal) {
        return powerAttackHorizontal;
      }
      else if (input == CombatActionType.PowerAttackVertical) {
        return powerAttackVertical;
      }
    }
    else if (FightingInput.IsHorizontalAttack(input)) {
      return horizontalAttacks;
    }
    else if (FightingInput.IsVerticalAttack(input)) {
      // Outside the tutorial, 30% of vertical attacks use the variation set.
      if (!TutorialMode.tutorialEnabled) {
        if (UnityEngine.Random.value < 0.3f) {
          return verticalVariations;
        }
        return verticalAttacks;
      }
      return verticalAttacks;
    }
    return null;
  }

  public override void StopAction() {
    if (isBusy) {
      RoundupAnimation();
    }
    // The None event is dispatched even when nothing was running.
    combatEvents.DispatchCombatEvent(CombatActionType.None);
  }

}
