/*
 * Stores an editable GUIStyle beside a hidden serialized snapshot; Revert overwrites the editable
 * style with a copy of that snapshot.
 */
using UnityEngine;

public class GUIStyleAsset : ScriptableObject
{
	[SerializeField, HideInInspector]
	private GUIStyle _cachedStyle;
	
	public GUIStyle cachedStyle {
					get { return _cachedStyle; }
					set { _cachedStyle = value; }
	}
	
	public GUIStyle guiStyle;
	
	public void Revert()
	{
		// Reverts only when the snapshot has a font; copying keeps later edits from altering the
		// snapshot.
		if ( cachedStyle.font != null ) guiStyle = new GUIStyle(cachedStyle);
	}
}
