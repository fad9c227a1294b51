/*
 * Forwards this object's camera pre-cull and post-render callbacks to the CharacterShadow on its
 * parent, found in Start.
 */
using UnityEngine;

[AddComponentMenu("")]
public class CharacterShadowHelper : MonoBehaviour {
    CharacterShadow shadow;

	// Use this for initialization
	void Start () {
        shadow = transform.parent.GetComponent<CharacterShadow>();
	}

    void OnPreCull() { shadow.OnPreCull(); }
    void OnPostRender() { shadow.OnPostRender(); }

}
