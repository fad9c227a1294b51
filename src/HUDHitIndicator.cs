/*
 * Shows a short-lived on-screen marker pointing toward a world hit position. Create makes a child
 * of one shared container and stores the data, then Start adds the HUDIcon and runs two
 * coroutines. PositionEffect turns the marker around the screen centre each frame, while FadeOut
 * fades it over two seconds and destroys it.
 */
using UnityEngine;

public class HUDHitIndicator : MonoBehaviour
{
	private static Transform _parent;
	private Transform reference;
	private Vector3 worldPos;
	private Vector3 screenCenter;
	private Texture2D texture;
	
	private HUDIcon icon;
	
	private static Transform parent
	{
		get
		{
			// Unity's null check also catches a destroyed container, so a new one is made on next
			// use.
			if (_parent == null)
			{
				_parent = new GameObject("HitIndicators").transform;
			}
			return _parent;
		}
	}
	
	public static HUDHitIndicator Create(Transform reference, Vector3 worldPos, Vector3 center, Texture2D texture)
	{
		GameObject go = new GameObject("HitIndicator");
		go.transform.parent = parent;
		HUDHitIndicator s = go.AddComponent<HUDHitIndicator>();
		s.reference = reference;
		s.worldPos = worldPos;
		s.texture = texture;
		s.screenCenter = center;
		return s;
	}
	
	private float alpha
	{
		get { return icon.alpha; }
		set { icon.alpha = value; }
	}
	
	public float angle
	{
		get
		{
			return Math.SignedAngle(
				Math.FlattenY(Camera.main.transform.forward),
				Math.FlattenY(worldPos - reference.position),
				Vector3.up);
		}
	}
	
	void Start()
	{
		icon = gameObject.AddComponent<HUDIcon>();
		icon.texture = texture;
		gameObject.layer = LayerMask.NameToLayer("HUD");
		icon.rectangleSettings.useElement2D = false;
		alpha = 0;
		StartCoroutine(FadeOut());
		StartCoroutine(PositionEffect());
	}
	
	System.Collections.IEnumerator PositionEffect()
	{
		// The texture is centred on screen, then shifted by a third of screen height: at 1080
		// pixels, about 360.
		Vector2 offset = -Vector2.up * Screen.height * 0.3333f;
		Vector2 center = new Vector2(Screen.width/2f, Screen.height/2f);
		Vector2 point = new Vector2(texture.width/2f, texture.height/2f);
		Rect rect = new Rect(center.x - point.x + offset.x, center.y - point.y + offset.y, texture.width, texture.height);
		icon.rectangleSettings.rect = rect;
		while (!icon.initalized)
		{
			yield return null;
		}
		while (true)
		{
			icon.dirty = true;
			icon.UpdatePosition();
			transform.RotateAround(screenCenter, Vector3.forward, -angle);
			yield return null;
		}
	}
	
	System.Collections.IEnumerator FadeOut()
	{
		while (!icon.initalized)
			yield return null;
		Timer t = new Timer(2f);
		while (t)
		{
			// Progress 0.25 gives alpha 0.75, down to 0 when the timer ends.
			alpha = 1 - t.progress;
			yield return null;
		}
		// Stops PositionEffect's endless loop before destroying the object.
		StopAllCoroutines();
		Destroy(gameObject);
	}
}
