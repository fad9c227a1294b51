using UnityEngine;

/// <summary>
/// Shared plain textures and texture/material colour helpers.
/// </summary>
public static class Imaging {
	static Texture2D _blankTexture;
	static Texture2D _clearTexture;

	public static Texture2D blankTexture {
		get {
			if (_blankTexture == null) {
				_blankTexture = Solid(Color.white, "blank");
			}
			return _blankTexture;
		}
	}

	public static Texture2D clearTexture {
		get {
			if (_clearTexture == null) {
				_clearTexture = Solid(Color.clear, "clear");
			}
			return _clearTexture;
		}
	}

	static Texture2D Solid(Color color, string name) {
		Texture2D texture = new Texture2D(1, 1);
		texture.name = name;
		texture.SetPixels(new Color[] { color });
		texture.Apply();
		return texture;
	}

	/// <summary>
	/// The colour of texture drawn stretched over rect at a GUI point (y down; texture rows count
	/// from the bottom).
	/// </summary>
	public static Color ReadTexture(Vector2 point, Rect rect, Texture2D texture) {
		return texture.GetPixelBilinear((point.x - rect.x) / rect.width, 1 - (point.y - rect.y) / rect.height);
	}

	public static Color GetColor(Material material) {
		return material.color;
	}

	public static void SetColor(Material material, Color color) {
		material.color = color;
	}
}
