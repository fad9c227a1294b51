/*
 * Runs the sword-bind pose for a combatant. When idle, Act resets and starts DoBind, which plays
 * the footing-matched entry clip and then holds the overpower pose, scrubbing its frozen clip
 * toward overpowerWeight every frame. While busy, Act instead adds binding influence on each new
 * offensive input during a binding game. Collaborators are found lazily through the CharacterRoot
 * above this object and cached; StopAction is what clears isBusy.
 */
using System.Collections;
using UnityEngine;

public class AI_BindSwords : MonoBehaviour {

  public Animator animator;
  public StancedAnimationSet toStanceSet = new StancedAnimationSet();

  private BindingGame _bindingGame;

  private CharacterRoot _charRoot;

  private Combatant _combatant;

  private CharacterInfo _charInfo;

  private Footwork _footwork;

  private WeaponContacts _weaponContacts;

  private CharacterCombatEvents _combatEvents;

  [Tooltip("Animation name for leanest the combatant should go into.")]
  public string minPose;

  [Tooltip("Animation name for furthest the combatant should go into.")]
  public string maxPose;

  public string overpowerPose;

  private OpponentReading _opponentReading;

  protected string currentAnim;

  public bool isBusy { get; protected set; }

  /// <summary>
  /// Found under the object tagged Managers on first access, then cached.
  /// </summary>
  private BindingGame bindingGame {
    get {
      if (_bindingGame == null) {
        _bindingGame = GameObject.FindWithTag("Managers").
            GetComponentInChildren<BindingGame>();
      }
      return _bindingGame;
    }
  }

  private CharacterRoot charRoot {
    get {
      if (_charRoot == null) {
        _charRoot = Hierarchy.GetComponentInParents<CharacterRoot>(transform);
      }
      return _charRoot;
    }
  }

  protected Combatant combatant {
    get {
      if (_combatant == null) {
        _combatant = charRoot.GetComponentInChildren<Combatant>();
      }
      return _combatant;
    }
  }

  private CharacterInfo charInfo {
    get {
      if (_charInfo == null) {
        _charInfo = charRoot.GetComponentInChildren<CharacterInfo>();
      }
      return _charInfo;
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
        _footwork = charRoot.GetComponentInChildren<Footwork>();
      }
      return _footwork;
    }
  }

  protected WeaponContacts weaponContacts {
    get {
      if (_weaponContacts == null) {
        _weaponContacts = charRoot.GetComponentInChildren<WeaponContacts>();
      }
      return _weaponContacts;
    }
  }

  protected CharacterCombatEvents combatEvents {
    get {
      if (_combatEvents == null) {
        _combatEvents = charRoot.GetComponentInChildren<CharacterCombatEvents>();
      }
      return _combatEvents;
    }
  }

  protected OpponentReading opponentReading {
    get {
      if (_opponentReading == null) {
        _opponentReading = charRoot.GetComponentInChildren<OpponentReading>();
      }
      return _opponentReading;
    }
  }

  public float overpowerWeight = 0.5f;
  private RMCComputer _rmcComputer;

  private RMCComputer rmcComputer {
    get {
      if (_rmcComputer == null) {
        _rmcComputer = charRoot.GetComponentInChildren<RMCComputer>();
      }
      return _rmcComputer;
    }
  }

  public Transform connectionPoint;
  private Vector3 connectionOffset;

  /// <summary>
  /// Rotates the connection point's local position by the combatant's orientation;
  /// TransformDirection ignores position and scale, so the result is an offset added to a world
  /// point, as OnDrawGizmos does.
  /// </summary>
  public Vector3 worldConnectionOffset {
    get {
      return combatant.trans.TransformDirection(
          connectionPoint.localPosition);   
    }
  }

  public void Act(CombatActionType actionType) {
    if (isBusy) {
      // Check if the current action is a offensive action, and if so, add more
      // binding influence pressure towards the opponent. 

      if (bindingGame.inProgress) {
        // Influence is added only on a rising edge: offensive, offensive, non-offensive, offensive
        // adds it on the first and fourth inputs. The edge state changes only while a binding game
        // runs.
        bool curOffensive = FightingInput.IsOffensiveAction(actionType);
        if (curOffensive && !wasOffensive) {
          bindingGame.AddInfluence(combatant);
          wasOffensive = curOffensive;
        }
        wasOffensive = FightingInput.IsOffensiveAction(actionType);
      }
      return;
    }
    // Stops any earlier bind so two coroutines never drive currentAnim.
    ResetAll();
    StartCoroutine("DoBind");
  }

  private bool wasOffensive;

  private void ResetAll() {
    StopCoroutine("DoBind");
    StopCoroutine("GotoStance");
    StopCoroutine("WaitForIdle");
    if (!string.IsNullOrEmpty(currentAnim)) {
      animator.Blend(currentAnim, 0f, 0.3f);      
    }
  }

  private IEnumerator DoBind() {
    isBusy = true;

    currentAnim = toStanceSet.GetClipForStance(footwork.footing);
    // WaitForIdle loops forever, so the isBusy = false below is not reached; StopAction clears the
    // flag.
    yield return StartCoroutine("GotoStance", currentAnim);
    yield return StartCoroutine("WaitForIdle");

    isBusy = false;
  }

  private IEnumerator GotoStance(string stanceAnim) {
    currentAnim = stanceAnim;
    var anis = animator[currentAnim];
    anis.normalizedTime = 0f;
    float blendDuration = 0.2f;
    animator.CrossFade(currentAnim, blendDuration);

    while (animator.IsPlaying(currentAnim) && 
           animator[currentAnim].normalizedTime < 1f) {
      yield return null;
    }

    animator.Blend(currentAnim, 0f, 0.5f);
  }

  private IEnumerator WaitForIdle() {
    currentAnim = overpowerPose;
    var anis = animator[currentAnim];

    // Full weight at once and speed 0: the clip never advances itself and acts as a pose scrubbed
    // through normalizedTime.
    animator.Blend(currentAnim, 1f, 0f);
    anis.speed = 0f;
    while (true) {
      float weight = Mathf.Clamp(overpowerWeight, 0f, 1f);
      // Moves deltaTime*20 of the remaining gap each frame, about a third at 60 fps: from 0 toward
      // 0.5 it goes 0.167, 0.278, 0.352. Mathf.Lerp clamps that fraction at 1 on long frames.
      anis.normalizedTime = Mathf.Lerp(anis.normalizedTime,
                                       weight,
                                       Time.deltaTime * 20f); // interpollation
      yield return null;
    }
  }

  public void StopAction() {
    ResetAll();
    isBusy = false;
  }

  void OnDrawGizmos() {
    if (rmcComputer == null) {
      return;
    }

    // A faint sphere of radius 0.06 with a more opaque 0.01 core marks the connection point
    // relative to the root node.
    Vector3 targ = rmcComputer.rootNode.position + worldConnectionOffset;

    Color col = Color.magenta;
    col.a = 0.1f;
    Gizmos.color = col;
    Gizmos.DrawSphere(targ, 0.06f);
    col.a = 0.6f;
    Gizmos.color = col;
    Gizmos.DrawSphere(targ, 0.01f);
  }

}
