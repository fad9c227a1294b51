using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Keeps named HUD layers, each with a stored alpha, change listeners and per-component alpha
/// limits, and can fade any of them over time.
/// </summary>
public class HUDLayers : MonoBehaviour 
{
	public bool fadeInLayers = false;

	public float		fadeInTime		= 0.5f;
	
	public HUDLayer[]	hudlayers;

	Dictionary<string, HUDLayer>		layers	= new Dictionary<string, HUDLayer>();

	Dictionary<string, LayerInfo>		layerInfos;

	bool								initialized;

	/// <summary>
	/// Registration may run before Awake, so it can build the tables first; the flag stops a second
	/// build from replacing subscriber lists.
	/// </summary>
	void Awake()
	{
		if(!this.initialized)
			this.Initialize();
	}

	void Initialize()
	{
		// ToDictionary throws on a duplicate or null id, so every entry in hudlayers needs its own
		// non-null id.
		this.layerInfos			= hudlayers.ToDictionary(h => h.id, h => new LayerInfo(h.startAlpha));
		this.layers				= hudlayers.ToDictionary(h => h.id, h => h);
		this.initialized		= true;
	}

	void Start()
	{
		if(this.fadeInLayers)
		{
			foreach(KeyValuePair<string, LayerInfo> pair in layerInfos)
			{
				// Each layer fades from 0 up to its startAlpha, since layerInfos still holds the
				// start values at this point.
				this.FadeLayer(pair.Key, 0.0f, pair.Value.alpha, this.fadeInTime);
			}
		}
	}

	// This allows us to set the alpha modifier to apply to the layer on a 
	// per object basis.  The layer will the track these modifiers, and 
	// apply the mulitplier of the lowest alpha value.  The user will 
	// be responsible for removing the alpha modifiers either when 
	// then script is destroyed or the value needs to be removed
	// based on another action.

	public void AddAlphaModifier(MonoBehaviour modifier, string layerName, float alpha)
	{
		if(this.layers.ContainsKey(layerName))
		{
			HUDLayer layer = this.layers[layerName];
			layer.AddAlphaModifier(modifier, alpha);
			// SetAlpha stores the layer's lowest modifier value, not the value passed in, and
			// listeners hear of the change.
			this.SetAlpha(layerName, layer.layerAlpha);
		}
	}

	public void RemoveAlphaModifier(MonoBehaviour modifier, string layerName)
	{
		if(this.layers.ContainsKey(layerName))
		{
			HUDLayer layer = this.layers[layerName];
			layer.RemoveAlphaModifier(modifier);
			this.SetAlpha(layerName, layer.layerAlpha);
		}
	}

	// == External Begin ==

	// The following functions are used to Subscribe functions
	// to an alpha changed event, so that the object can 
	// take actions when the alpha of the layer has changed

	public void RegisterAlphaUpdate(string id, System.Action action)
	{
		if(!this.initialized)
			this.Initialize();

		if(!this.layerInfos.ContainsKey(id))
			throw new System.Exception("There is no HUDLayer for id " + id);

		this.layerInfos[id].alphaUpdate.Subscribe(action);
	}

	public void UnregisterAlphaUpdate(string id, System.Action action)
	{
		if(!this.layerInfos.ContainsKey(id))
			throw new System.Exception("There is no HUDLayer for id " + id);

		this.layerInfos[id].alphaUpdate.Unsubscribe(action);
	}

	// The following functions are used to fade the alpha
	// for all layers at once, or external layers at once "relative
	// the the layer with 'id'".  The optional 'from' value will
	// set the startAlpha

	public Coroutine FadeAllLayers(float to, float time)
	{
		// A negative 'from' means the fade starts from the layer's current alpha.
		return this.FadeAllLayers(-1.0f, to, time);
	}

	public Coroutine FadeAllLayers(float from, float to, float time)
	{
		// Only the coroutine started last comes back, so waiting on it waits for one layer; the
		// fades share a duration and end together. With no layers this is null.
		Coroutine coroutine = null;
		foreach(KeyValuePair<string, LayerInfo> pair in layerInfos)
		{
			coroutine = this.StartCoroutine(this.DoFadeAlpha(pair.Key, from, to, time));
		}
		return coroutine;
	}

	public Coroutine FadeOtherLayers(string id, float to, float time)
	{
		return this.FadeOtherLayers(id, -1.0f, to, time);
	}

	public Coroutine FadeOtherLayers(string id, float from, float to, float time)
	{
		Coroutine coroutine = null;
		foreach(KeyValuePair<string, LayerInfo> pair in layerInfos)
		{
			if(pair.Key != id)
				coroutine = this.StartCoroutine(this.DoFadeAlpha(pair.Key, from, to, time));
		}
		return coroutine;
	}

	public Coroutine FadeLayer(string id, float to, float time)
	{
		return this.FadeLayer(id, -1.0f, to, time);
	}

	public Coroutine FadeLayer(string id, float from, float to, float time)
	{
		return this.StartCoroutine(this.DoFadeAlpha(id, from, to, time));
	}

	/// <summary>
	/// A fade does not stop any fade already running on the same layer; both keep setting the alpha
	/// each frame.
	/// </summary>
	IEnumerator DoFadeAlpha(string id, float from, float to, float time)
	{
		if(from < 0.0f)
			from = this.GetAlpha(id);

		Timer t = new Timer(time, true);

		while (t)
		{
			this.SetAlpha(id, Mathf.Lerp(from, to, t.progress));
			yield return null;
		}

		// Sets the exact target once the timer ends, since the last frame's lerp can stop short of
		// 'to'.
		this.SetAlpha(id, to);
	}

	// The following function set the alpha on all layers
	// or all layers but the one with 'id'

	public void SetGlobalAlpha(float alpha)
	{
		foreach(KeyValuePair<string, LayerInfo> pair in layerInfos)
		{
			this.SetAlpha(pair.Key, alpha);
		}
	}

	public void SetAlpha(string id, float alpha)
	{
		if(!this.layerInfos.ContainsKey(id))
			throw new System.Exception("There is no HUDLayer for id '" + id + "'");

		// Listeners run inside this call on every set, so during a fade they are called once per
		// frame.
		this.layerInfos[id].alpha = alpha;
		this.layerInfos[id].alphaUpdate.Invoke();
	}

	public void SetOtherAlpha(string id, float alpha)
	{
		foreach(KeyValuePair<string, LayerInfo> pair in layerInfos)
		{
			if(pair.Key != id)
				this.SetAlpha(pair.Key, alpha);
		}
	}

	// The following function will return the current
	// alpha of the layer.

	public float GetAlpha(string id)
	{
		// A null or empty id counts as fully opaque instead of throwing.
		if(string.IsNullOrEmpty(id))
			return 1.0f;

		if(!this.layers.ContainsKey(id))
			throw new System.Exception("There is no HUDLayer for id '" + id + "'");

		return this.layerInfos[id].alpha;
	}

	// == External End  ==


	private class LayerInfo
	{
		public float	alpha;
		public EventInfo alphaUpdate;

		public LayerInfo(float alpha)
		{
			this.alphaUpdate = new EventInfo();
			this.alpha = alpha;
		}
	}

	/// <summary>
	/// Serializable so layers can be listed in the inspector; id names the layer for every lookup.
	/// </summary>
	[System.Serializable]
	public class HUDLayer
	{
		public string	id;

		public float	startAlpha = 1.0f;

		float			_layerAlpha = 1.0f;
		
		public float layerAlpha { get { return this._layerAlpha; } private set { this._layerAlpha = value; } }

		Dictionary<MonoBehaviour, float>	modifiers		= new Dictionary<MonoBehaviour, float>();

		public void AddAlphaModifier(MonoBehaviour modifier, float alpha)
		{
			// Adding the same component again replaces its value instead of adding a second limit.
			if(!this.modifiers.ContainsKey(modifier))
				this.modifiers.Add(modifier, alpha);
			else
				this.modifiers[modifier] = alpha;

			this.RecalculateAlpha();
		}

		public void RemoveAlphaModifier(MonoBehaviour modifier)
		{
			// Removing an unknown component does nothing, but the alpha is still recalculated.
			this.modifiers.Remove(modifier);

			this.RecalculateAlpha();
		}

		void RecalculateAlpha()
		{
			// Starts at 1, so values above 1 never raise the alpha and no modifiers gives 1.
			// Example: modifiers 0.8 and 0.3 give 0.3.
			float lowest = 1.0f;
			foreach(KeyValuePair<MonoBehaviour, float> pair in this.modifiers)
			{
				if(pair.Value < lowest)
					lowest = pair.Value;
			}

			this.layerAlpha = lowest;
		}
	}
}
