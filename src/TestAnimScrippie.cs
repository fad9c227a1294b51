/*
 * On start, puts two named clips on separate layers with the base clip at full weight. It then
 * sets the upper clip's weight every frame from a sine of the time since the level loaded.
 */
using UnityEngine;
using System.Collections;

public class TestAnimScrippie : MonoBehaviour {

	public string animBase;
	public string animUp;
	public Animation animator;
	
	void Start () {
		StartCoroutine( "DoBlendThing" );
	}

	private IEnumerator DoBlendThing(){
		AnimationState ani_a = animator[ animBase ];
		ani_a.layer = 1;
		ani_a.speed = 1f;
		ani_a.enabled = true;

		AnimationState ani_b = animator[ animUp ];
		ani_b.layer = 2;
		ani_b.speed = 1f;
		ani_b.enabled = true;

		animator.Blend( animBase, 1f, 0f );
		animator.Blend( animUp, 0.5f, 0f );

		while( true ){
			float weight = Mathf.Sin( Time.timeSinceLevelLoad );
	
			// Maps the sine's range of -1 to 1 onto 0 to 1; for example, a sine of 0 gives a
			// weight of 0.5.
			weight += 1f;
			weight /= 2f;
			animator.Blend( animUp, weight, 0f );

			yield return null;
		}
	}



}
