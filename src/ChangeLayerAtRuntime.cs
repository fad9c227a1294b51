/*
 * At start moves the GameObject of every Renderer on this object and its children onto the layer
 * toLayer's ToLayerNumber returns.
 */
using UnityEngine;

public class ChangeLayerAtRuntime : MonoBehaviour {
    public LayerMask toLayer;

	// Use this for initialization
	void Start () {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach(Renderer renderer in renderers) {
            renderer.gameObject.layer = toLayer.ToLayerNumber();
        }
	}
}
