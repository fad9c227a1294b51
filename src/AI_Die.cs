/*
 * Plays a combatant's defeat. Guarded by isBusy, Act starts PlayHit once: the death clip with a
 * CharacterLost event, then CharacterKneeled and the yield start clip, then the looping yield clip
 * with CharacterYielded two seconds after its crossfade begins. ResetForRematch stops the sequence
 * and clears the three clips for a new round.
 */
using System.Collections;

using UnityEngine;

using CnControls;

public class AI_Die : MonoBehaviour, IResettable {

  public Animator animator;
  private Combatant _combatant;
  public string deathAnimation;
  private string currentAnim;
  public string startYield = "Yield Start";
  public string loopYield = "Yield Loop";

  protected Combatant combatant {
    get {
      if (_combatant == null) {
        _combatant = Hierarchy.GetComponentInParents<Combatant>(transform);
      }
      return _combatant;
    }
  }

  public bool isBusy { get; private set; }

  public void Act(float hitForce) {
    if (isBusy) {
      return;
    }
    isBusy = true;

    StartCoroutine("PlayHit");
  }

  public void ResetForRematch() {
    StopCoroutine("PlayHit");

    // Reset the animator for all animation-related idles. 
    animator.Stop(startYield);
    // Weight and time are zeroed so a replay starts at its first frame with no leftover pose
    // blended in.
    animator[startYield].weight = 0f;
    animator[startYield].normalizedTime = 0f;

    animator.Stop(loopYield);
    animator[loopYield].weight = 0f;
    animator[loopYield].normalizedTime = 0f;

    animator.Stop(deathAnimation);
    animator[deathAnimation].weight = 0f;
    animator[deathAnimation].normalizedTime = 0f;

    isBusy = false;
  }

  private IEnumerator PlayHit() {
    isBusy = true;

    currentAnim = deathAnimation;
    var anis = animator[currentAnim];
    anis.normalizedTime = 0f;

    GameEvents.OnGameStateEvent(GameEventType.CharacterLost);

    animator.CrossFade(currentAnim, 0.2f);
    while (animator.IsPlaying(currentAnim) &&
           animator[currentAnim].normalizedTime < 1f) {
      yield return null;
    }

    animator.Blend(currentAnim, 0f, 0.6f);

    GameEvents.OnGameStateEvent(GameEventType.CharacterKneeled);

    currentAnim = startYield;
    anis = animator[currentAnim];
    // ClampForever keeps the clip playing on its last frame, so the loop below ends on
    // normalizedTime reaching 1 rather than on IsPlaying.
    anis.wrapMode = WrapMode.ClampForever;
    anis.normalizedTime = 0f;

    animator.CrossFade(currentAnim, 0.2f);
    while (animator.IsPlaying(currentAnim) &&
           animator[currentAnim].normalizedTime < 1f) {
      yield return null;
    }

    currentAnim = loopYield;
    anis = animator[currentAnim];
    anis.normalizedTime = 0f;

    animator.CrossFade(currentAnim, 1f);
    yield return new WaitForSeconds(2.0f);
    GameEvents.OnGameStateEvent(GameEventType.CharacterYielded);
  }

}
