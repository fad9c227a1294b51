/*
 * Serializable containers for table styling: TableStyle holds simple style settings with a shared
 * default, and StyleArray wraps a GUIStyle array with an indexer and a length.
 */
using UnityEngine;


[System.Serializable]
public class TableStyle
{
	public Texture2D background;
	public Color textColor = new Color(1f, 1f, 1f, 0f);
	public Font font;
	public int fontSize;
	public TextAnchor textAlignment = TextAnchor.MiddleLeft;
	public Vector2 contentOffset = new Vector2(0, 0);
	public static TableStyle defaultStyle = new TableStyle();
}

[System.Serializable]
public class StyleArray
{
	public StyleArray(int size)
	{
		array = new GUIStyle[size];
	}
	public GUIStyle[] array = new GUIStyle[0];
	public GUIStyle this[int idx]
	{
		get
		{
			return array[idx];
		}
		set
		{
			array[idx] = value;
		}
	}
	
	public int Length
	{
		get
		{
			return array.Length;
		}
	}
}
