/*
 * Multiplies each rendered camera frame by a vertical color gradient. OnRenderImage hands a cached
 * one-pixel-wide gradient texture to a shared material whose shader multiplies the source image by
 * it, then blits through that material. The texture is rebuilt only when top, bottom or
 * gradientSize change. Start disables the component when image effects or the shader are
 * unsupported.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/GradientMultiplier")]
public class GradientMultiplier : MonoBehaviour
{

	public Color top, bottom;

	/// <summary>
	/// These hold the inputs the cached texture was last built from; the -1 size forces a build on
	/// first access.
	/// </summary>
	private Color _builtTop = Color.clear, _builtBottom = Color.clear;
	private int _builtSize = -1;
	public int gradientSize = 32;
	private Texture2D _grad = null;
	private Texture2D gradient
	{
		get
		{
			if (top != _builtTop || bottom != _builtBottom || _grad == null || _builtSize != gradientSize)
			{
				if (_grad) DestroyImmediate(_grad);
				_grad = new Texture2D(1, gradientSize, TextureFormat.ARGB32, false);
				var pixels = new Color[gradientSize];
				// Row 0 is the bottom color and the last row is the top color; with 32 rows, row
				// 31 gets 31/31 = 1.
				for (int i = 0; i < gradientSize; i++)
					pixels[i] = Color.Lerp(bottom, top, (float)i / (gradientSize - 1));
				_grad.SetPixels(pixels);
				_grad.Apply();
				_builtTop = top;
				_builtBottom = bottom;
				_builtSize = gradientSize;
			}
			return _grad;
		}
	}

	/// <summary>
	/// The first texture stage outputs the gradient texel and the second multiplies the main
	/// texture by it.
	/// </summary>
	static string matString = "" +
		"Shader \"GradientBlend\" {\n" +
		"\tProperties\n" +
		"\t{ \n" +
		"\t\t_MainTex\t(\"\", any)\t= \"\" {} \n" +
		"\t\t_Gradient\t(\"\", any)\t= \"\" {}\n" +
		"\t}\n" +
		"\tSubShader \n" +
		"\t{\n" +
		"\t\tPass \n" +
		"\t\t{\n" +
		"\t\t\tZTest Always Cull Off ZWrite Off Fog { Mode Off }\n" +
		"\t\t\tSetTexture [_Gradient]\t{combine texture}\n" +
		"\t\t\tSetTexture [_MainTex]\t{combine texture * previous}\n" +
		"\t\t}\n" +
		"\t}\n" +
		"\tFallback off\n" +
		"}";

	static Material m_Material;
	protected static Material material
	{
		get
		{
			if (m_Material == null)
			{
				m_Material = new Material(matString);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
				m_Material.shader.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}

	protected void OnDisable()
	{
		if (_grad) DestroyImmediate(_grad);
		if (m_Material)
		{
			DestroyImmediate(m_Material.shader);
			DestroyImmediate(m_Material);
		}
	}

	protected void Start()
	{
		if (!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;
		}

		if (!material.shader.isSupported)
		{
			enabled = false;
			return;
		}
	}

	public void OnRenderImage(RenderTexture source, RenderTexture destination)
	{
		material.SetTexture("_Gradient", gradient);
		Graphics.Blit(source, destination, material);
	}
}
