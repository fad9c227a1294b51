/*
 * Layers the blink clip additively at full weight from Start, over other animation.
 */
using UnityEngine;

public class AI_Blink : MonoBehaviour {

  public Animator animator;
  public string blinkAnim = "Eye Blink";

  private void Start() {
    animator[blinkAnim].blendMode = AnimationBlendMode.Additive;
    animator.Blend(blinkAnim, 1f, 0f);
  }

}
