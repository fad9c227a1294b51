/*
 * Base for the combat action components. It resolves the Combatant above this object and the
 * components under it lazily, and keeps the clip, input and busy state that subclasses drive. Act
 * forwards to StartCombatAction, which dispatches the action as a combat event, only when not
 * busy. GetAnim turns an input into a clip through the subclass's GetAnimSet and the current
 * footing. The three constants are suffixes appended to a swing clip's name to pick its follow-up.
 */
using UnityEngine;

public class AI_Combat : AI_Action {

  public const string ATTACK_SUCCESS = "Swing";
  public const string ATTACK_BLOCKED = "Block";
  public const string ATTACK_PARRIED = "Parry";

  public Animator animator;

  private Combatant _combatant;

  private Footwork _footwork;

  private WeaponContacts _weaponContacts;

  private CharacterCombatEvents _combatEvents;

  public ActionPoints attackActionPoints; // reference to your AP component

  public ActionPoints blockActionPoints; // reference to your AP component
  
  protected string currentAnim;

  public virtual bool isBusy { get; protected set; }
  
  protected Combatant combatant {
    get {
      if (_combatant == null) {
        _combatant = Hierarchy.GetComponentInParents<Combatant>(transform);
      }
      return _combatant;
    }
  }

  private CombatActionType _combatInput = CombatActionType.None;
  protected CombatActionType combatInput {
    get {
      return _combatInput;
    }
    set {
      _combatInput = value;
    }
  }

  protected Footwork footwork {
    get {
      if (_footwork == null) {
        _footwork = combatant.GetComponentInChildren<Footwork>();
      }
      return _footwork;
    }
  }

  protected WeaponContacts weaponContacts {
    get {
      if (_weaponContacts == null) {
        _weaponContacts = combatant.GetComponentInChildren<WeaponContacts>();
      }
      return _weaponContacts;
    }
  }

  protected CharacterCombatEvents combatEvents {
    get {
      if (_combatEvents == null) {
        _combatEvents = combatant.GetComponentInChildren<CharacterCombatEvents>();
      }
      return _combatEvents;
    }
  }

  public virtual void Act(CombatActionType input) {
    if (isBusy) {
      return;
    }
    StartCombatAction(input);
  }

  public virtual void StopAction() {}

  protected virtual void StartCombatAction(CombatActionType input) {
    combatEvents.DispatchCombatEvent(input);
  }

  /// <summary>
  /// Fades the clip over 0.1 s and clears all playback state.
  /// </summary>
  protected virtual void RoundupAnimation() {
    animator.Blend(currentAnim, 0f, 0.1f);
    currentAnim = string.Empty;
    combatInput = CombatActionType.None;    
    isBusy = false;
  }

  protected string GetAnim(CombatActionType input) {
    StancedAnimationSet animSet = GetAnimSet(input);
    if (animSet == null) {
      throw new System.Exception("No animation set for action '" + 
                                 input.ToString() + "!!");
    }
    // Left footing picks clip_Left; every other footing picks clip_Right.
    return (footwork.footing == Footwork.Footing.Left) ? 
        animSet.clip_Left : animSet.clip_Right;
  }

  /// <summary>
  /// Subclasses return the set for inputs they handle; the null default makes GetAnim throw.
  /// </summary>
  protected virtual StancedAnimationSet GetAnimSet(CombatActionType input) {
    return null;
  }

}
