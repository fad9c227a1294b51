/*
 * Sits on a HUD camera. Just before that camera culls, it positions every registered HUDIcon whose
 * layerID matches its own, and moves each other icon to Unity layer 0 until OnPostRender restores
 * it. Icons live in a static list shared by all layers. Its own alpha fades over real time and
 * reaches icons through onAlphaUpdated.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HUDIconLayer : MonoBehaviour
{
	public int layerID;
	
	private Vector3 pos;
	private Quaternion rot;
	private Matrix4x4 pro;
	
	[HideInInspector]
	public Camera HUDCamera;
	[HideInInspector]
	public Transform HUDTransform;
	
	private float _alpha = 1;
	public float alpha
	{
		get{return _alpha;}
		set
		{
			if(_alpha != value)
			{
				_alpha = value;
				onAlphaUpdated.Invoke();
			}
		}
	}
	
	public EventInfo onAlphaUpdated = new EventInfo();
	
	public Coroutine FadeTo(float to, float time)
	{
		StopCoroutine("DoFade");
		return StartCoroutine("DoFade", new FadeInfo(to,time));
	}
	
	IEnumerator DoFade(FadeInfo info)
	{
		float from = alpha;
		Timer t = new Timer(info.duration,true);
		while(t)
		{
			alpha = Mathf.Lerp(from,info.targetValue,t.progress);
			yield return null;
		}
		alpha = info.targetValue;
	}
	
	private static List<HUDIcon> icons = new List<HUDIcon>();
	private static Dictionary<HUDIcon,int> iconLayers = new Dictionary<HUDIcon, int>();
	
	public static void Register(HUDIcon icon)
	{
		icons.Add(icon);
		// Dictionary.Add throws if the same icon is registered twice.
		iconLayers.Add(icon,icon.gameObject.layer);
	}
	public static void Unregister(HUDIcon icon)
	{
		icons.Remove(icon);
		iconLayers.Remove(icon);
	}

	void Awake()
	{
		HUDCamera = camera;
		HUDTransform = transform;
		OnResolutionChanged();
	}
	
	void Start()
	{
		Master2D.SubscribeToResolutionUpdates(this);
	}
	
	void Recalculate(HUDIcon icon)
	{
		if(icon.layerID == layerID)
		{
			if(icon.layer == null) icon.layer = this;
			icon.UpdatePosition();
		}
	}
	
	void OnResolutionChanged()
	{
		foreach(HUDIcon icon in icons)
		{
			Recalculate(icon);
		}
	}
	
	private int width;
	private int height;
	
	void OnPreCull()
	{//better on preCull, because preRender only affects one camera, not the whole scene as preCull
		Vector3 cPos = HUDTransform.position;
		Quaternion cRot = HUDTransform.rotation;
		Matrix4x4 cProj = camera.projectionMatrix;
		foreach(HUDIcon icon in icons)
		{
			if(icon.layerID != layerID)
			{
				iconLayers[icon] = icon.gameObject.layer;
				icon.gameObject.layer = 0;
			}
			//check if one of the variables has changed
			if(pos != cPos || rot != cRot || pro != cProj || width != Screen.width || height != Screen.height) icon.dirty = true;
			Recalculate(icon); //needs to be done this layer to accomodate rapid changes
			//icon.layer is assigned in Recalculate
		}
		
		width = Screen.width;
		height = Screen.height;
		pro = cProj;
		pos = cPos;
		rot = cRot;
	}
	
	void OnPostRender()
	{
		foreach(HUDIcon icon in icons)
		{
			if(icon.layerID != layerID)
			{
				// Restores the layer that OnPreCull saved.
				icon.gameObject.layer = iconLayers[icon];
			}
		}
	}
}
