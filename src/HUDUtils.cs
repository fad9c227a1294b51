/*
 * Builds HUD objects in code. Each HUDIcon factory creates a GameObject named from the given name,
 * gives it the parent's layer, parents it to the parent and adds a HUDIcon. Overloads that take an
 * element name also bind the icon to that Element2D and set its depth. The texture, blending and
 * material overloads wrap their settings in actions for the params overload, which runs them
 * before the object is activated. CreateElement2D makes a tagged child holding an Element2D and
 * registers it with the given master.
 */
using UnityEngine;
using StickyUtils;
using System;

public static class HUDUtils
{
	public static HUDIcon CreateHUDIcon(GameObject parent)
	{
		return CreateHUDIcon(parent, parent.name);
	}

	public static HUDIcon CreateHUDIcon(GameObject parent, string name)
    {
        return new GameObject("HUDICON: " + name) {
        	layer = parent.layer,
        	transform = {
        		parent = parent.transform
        	}
        }.AddComponent<HUDIcon>();
    }

	public static HUDIcon CreateHUDIcon(GameObject parent, string elem, float depth)
	{
		// With no sorting given, the icon uses overlay sorting; the params overload below leaves
		// sorting at the component's own default.
		return CreateHUDIcon(parent, elem, depth, HUDIcon.Sorting.overlay);
	}

	public static HUDIcon CreateHUDIcon(GameObject parent, string elem, float depth, HUDIcon.Sorting sorting)
	{
		HUDIcon icon = CreateHUDIcon(parent, elem);
		
		icon.rectangleSettings.useElement2D = true;
		icon.rectangleSettings.element2DName = elem;
		icon.depth = depth;
		icon.sorting = sorting;
		
		return icon;
	}

	public static HUDIcon CreateHUDIcon(GameObject parent, string elem, float depth, Texture2D texture)
	{
		return CreateHUDIcon(parent, elem, depth, new Action<HUDIcon>(delegate(HUDIcon hudIcon) {
			hudIcon.texture = texture;
		}));
	}

	public static HUDIcon CreateHUDIcon(GameObject parent, string elem, float depth, Texture2D texture, HUDIcon.BlendType blending)
	{
		return CreateHUDIcon(parent, elem, depth, new Action<HUDIcon>(delegate(HUDIcon hudIcon) {
			hudIcon.texture = texture;
			hudIcon.blending = blending;
		}));
	}

	public static HUDIcon CreateHUDIcon(GameObject parent, string elem, float depth, Material material)
	{
		return CreateHUDIcon(parent, elem, depth, new Action<HUDIcon>(delegate(HUDIcon hudIcon) {
			hudIcon.overrideMaterial = material;
		}));
	}

	public static HUDIcon CreateHUDIcon(GameObject parent, string elem, float depth, params Action<HUDIcon>[] setSettings)
	{
		GameObject go = new GameObject("HUDICON: " + elem);

		go.layer = parent.layer;

		go.transform.parent = parent.transform;

		// Adding a component to an inactive GameObject defers its Awake and OnEnable until the
		// object is activated, so the HUDIcon first sees its element, depth and every setSettings
		// action in place.
		go.active = false;

		HUDIcon icon = go.AddComponent<HUDIcon>();

		icon.rectangleSettings.useElement2D = true;
		icon.rectangleSettings.element2DName = elem;
		icon.depth = depth;

		foreach(Action<HUDIcon> action in setSettings)
			action(icon);

		go.active = true;

		return icon;
	}

	public static Element2D CreateElement2D(Master2D master, GameObject parent, string name, string id, Rect rect)
	{
		GameObject go = new GameObject("Element2D: " + name);

		go.tag = "Element2D";

		go.transform.parent = parent.transform;

		Element2D element2D = go.AddComponent<Element2D>();

		element2D.identifier = id;

		element2D.rect = rect;

		master.AddElement2D(element2D);

		return element2D;
	}


}
