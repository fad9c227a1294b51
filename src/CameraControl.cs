using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CameraControl : MonoBehaviour {
	public Camera mainCamera;
	/* Cache all child cameras of the main camera so we can change the field of view
	 * of them together with the main camera.  Child cameras usually handle special display
	 * behavior and require the same basic framing, so it makes sense to display all of them
	 * under the same camera logic.
	 */
	Camera[] allCameras;
	
	/* The main script.  This is either supplied manually after instance-time,
	 * or it is the first script on the camera object
	 */
	public CameraScript mainScript;
	
	/* Cameras modifiers are things that are added to the camera position/orientation after
	 * all camera layers have been processed.  Think points for the camera to avoid when framing.
	 */
	public AdditiveCameraScript defaultAdditiveScript;
	
	public List<CameraLayer> layers = new List<CameraLayer>(4);
	
	Dictionary<int, CameraLayer> layerIndex = new Dictionary<int, CameraLayer>(4);
	
	List<AdditiveCameraScript> additiveCameraScripts = new List<AdditiveCameraScript>(2);

	public bool updateAutomatically = true;

	void Awake() {
		if(mainCamera == null) {
			mainCamera = camera;
		}
		allCameras = mainCamera.GetComponentsInChildren<Camera>();
	}
	
	/// <summary>
	/// The control is disabled for one frame after the initial cut, so camera updates begin the
	/// frame after Start.
	/// </summary>
	IEnumerator Start() {
		if(defaultAdditiveScript) {
			AddAdditiveCamera(defaultAdditiveScript);
		}
		if(mainScript) {
			HardCut(mainScript);
		}
		enabled = false;
		yield return null;
		enabled = true;
	}
	
	public void AddAdditiveCamera(AdditiveCameraScript c) {
		additiveCameraScripts.Add(c);
	}
	
	public void RemoveAdditiveCamera(AdditiveCameraScript c) {
		additiveCameraScripts.Remove(c);
	}
	
	public Coroutine CrossFade(CameraScript script, float duration, int layer, EasingType easingType, bool useTimeScale) {
		CameraLayer camLayer = null;
		if(!layerIndex.TryGetValue(layer, out camLayer)) {
			camLayer = CreateLayer(layer);
		}
		else {
			foreach(CameraLayer tryLayer in layers) {
				if(tryLayer.layerNumber == layer) {
					camLayer = tryLayer;
				}
			}
		}
		
		return camLayer.CrossFade(script, duration, easingType, useTimeScale);
	}
	
	public Coroutine CrossFade(CameraScript script, float duration) {
		return CrossFade(script, duration, 0, EasingType.none, true);
	}
	
	public Coroutine CrossFade(CameraScript script, float duration, int layer) {
		return CrossFade(script, duration, layer, EasingType.none, true);
	}
	
	public Coroutine CrossFade(CameraScript script, float duration, EasingType easingType) {
		return CrossFade(script, duration, 0, easingType, true);
	}
	
	public Coroutine HardCut(CameraScript script, int layer) {
		CameraLayer camLayer = null;
		if(!layerIndex.TryGetValue(layer, out camLayer)) {
			camLayer = CreateLayer(layer);
		}
		else {
			foreach(CameraLayer tryLayer in layers) {
				if(tryLayer.layerNumber == layer) {
					camLayer = tryLayer;
				}
			}
		}
		return camLayer.HardCut(script);
	}
	
	public Coroutine HardCut(CameraScript script) {
		return HardCut(script, 0);
	}
	
	/// <summary>
	/// Sorts higher layer numbers first, so they take weight before lower ones.
	/// </summary>
	static int CompareCameraLayers(CameraLayer a, CameraLayer b) {
		return b.layerNumber.CompareTo(a.layerNumber);
	}
	
	CameraLayer CreateLayer(int i) {
		CameraLayer layer = new CameraLayer(this, i);
		layers.Add(layer);
		layerIndex.Add(i, layer);
		layers.Sort(CompareCameraLayers);
		return layer;
	}
	
	public void RemoveLayer(int i) {
		if(layerIndex.ContainsKey(i)) {
			CameraLayer layer = layerIndex[i];
			layerIndex.Remove(i);
			layers.Remove(layer);
		}
	}
	
	void LateUpdate() {
		if(updateAutomatically) {
			UpdateCamera();
		}
	}

	public void UpdateCamera() {
		Vector3 pos = mainCamera.transform.position;
		Vector3 fwd = mainCamera.transform.forward;
		Vector3 up = mainCamera.transform.up;
		
		Vector3 blendedPos = Vector3.zero;
		Vector3 blendedFwd = Vector3.zero;
		Vector3 blendedUp = Vector3.zero;
		
		float blendedFOV = mainCamera.fieldOfView;
		
		float blendFOV = 0;
		
		float totalBlend = 0;
		
		foreach(CameraLayer layer in layers) {
			Vector3 fromPos = pos;
			Vector3 fromFwd = fwd;
			Vector3 fromUp = up;
			float fromFOV = blendedFOV;
			
			// Caps each weight so the total never goes past 1: with 0.7 already used, a layer of
			// weight 0.5 gets 0.3.
			float weight = Mathf.Clamp01(layer.weight + Mathf.Min(1 - (totalBlend + layer.weight), 0));
			if(weight > 0) {
				totalBlend += weight;
				
				// Each layer starts from the camera's current pose, not from the result of the
				// layer above.
				layer.GetPositionAndLookVector(ref fromPos, ref fromFwd, ref fromUp, ref fromFOV);
				blendedPos += fromPos * weight;
				blendedFwd += fromFwd * weight;
				blendedUp += fromUp * weight;
				blendFOV += fromFOV * weight;
			}
			
			if(totalBlend >= 1)
				break;
		}
		
		// When the total weight is below 1, the remainder keeps the camera's previous pose.
		pos = pos * (1 - totalBlend) + blendedPos;
		fwd = fwd * (1 - totalBlend) + blendedFwd;
		up = up * (1 - totalBlend) + blendedUp;
		blendedFOV = blendedFOV * (1 - totalBlend) + blendFOV;
		
		Vector3 totalOffset = Vector3.zero;
		
		foreach(AdditiveCameraScript cameraScript in additiveCameraScripts) {
			cameraScript.GetPositionOffset(ref totalOffset, fwd, up);
		}
		
		pos += totalOffset;
		
		mainCamera.transform.position = pos;
		// A zero forward vector leaves the rotation unchanged, since LookRotation needs a
		// direction.
		if(fwd.magnitude != 0)
			mainCamera.transform.rotation = Quaternion.LookRotation(fwd, up);
		
		// Child cameras were cached in Awake; ones added later are not updated.
		foreach(Camera childCam in allCameras) {
			childCam.fieldOfView = blendedFOV;
		}
	}
}
