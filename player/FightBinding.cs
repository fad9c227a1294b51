// The fight scene's sword-binding parts: the binding camera beside the fight camera and the "TAP TAP TAP!!" hints on the
// managers' BindingGame (the flock that BindingGame stills is the CombatantManager's, placed by the fight).
using UnityEngine;

public static partial class Scenes {
	static partial void FightBinding() {
		Layout("BindingGameBox", 275, 330, 400, 60);
		var binding = GameObject.FindWithTag("Managers").GetComponentInChildren<BindingGame>();
		binding.bindingCamera = Object("BindingCamera", null, GameObject.FindWithTag("CameraSystem").transform).AddComponent<BindingGameCamera>();
		binding.gameObject.AddComponent<BindingGameHints>().styleAsset = Style("bindingHints", 32);
	}
}
