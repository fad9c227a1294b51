// Stand-in for Unity's rendering: cameras (real screen/world maths), materials, meshes, textures, GL and Graphics as property holders that draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine;

public class Camera : Behaviour {
	public float fieldOfView { get; set; } = 60f;
	public float nearClipPlane { get; set; } = 0.3f;
	public float farClipPlane { get; set; } = 1000f;
	public bool orthographic { get; set; }
	public bool isOrthoGraphic { get => orthographic; set => orthographic = value; }
	public float orthographicSize { get; set; } = 5f;
	public int cullingMask { get; set; } = -1;
	public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
	public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
	public RenderTexture targetTexture { get; set; }
	float pixelWidth => targetTexture != null ? targetTexture.width : Screen.width;
	float pixelHeight => targetTexture != null ? targetTexture.height : Screen.height;
	public float aspect => pixelWidth / pixelHeight;
	public Matrix4x4 projectionMatrix => orthographic
		? Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane)
		: Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);

	public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
	public static Camera mainCamera => main;
	public static Camera current => main;

	// The frame's render draws nothing, but the camera's scripts hear of it as in Unity.
	protected internal override void EngineTick() {
		foreach (string message in new[] { "OnPreCull", "OnPreRender", "OnPostRender" })
			foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) {
				var m = EngineHost.FindMethod(b.GetType(), message, 0);
				if (m != null && EngineHost.IsLive(b)) EngineHost.Invoke(b, m, null);
			}
	}

	// Half extents of the view at distance 1 (perspective) or at any distance (orthographic).
	Vector2 Extent(float z) {
		float h = orthographic ? orthographicSize : MathF.Tan(fieldOfView * 0.5f * MathF.PI / 180f) * z;
		return new Vector2(h * aspect, h);
	}
	public Vector3 WorldToScreenPoint(Vector3 p) {
		Transform t = transform;
		Vector3 v = p - t.position;
		float z = Vector3.Dot(v, t.forward);
		Vector2 e = Extent(z);
		return new Vector3((Vector3.Dot(v, t.right) / e.x + 1) * 0.5f * pixelWidth, (Vector3.Dot(v, t.up) / e.y + 1) * 0.5f * pixelHeight, z);
	}
	public Vector3 ScreenToWorldPoint(Vector3 s) {
		Transform t = transform;
		Vector2 e = Extent(s.z);
		return t.position + t.right * ((s.x / pixelWidth * 2 - 1) * e.x) + t.up * ((s.y / pixelHeight * 2 - 1) * e.y) + t.forward * s.z;
	}
	// Draws nothing; rendering into a texture names it after the text of the camera's GUIText (as TextGeneratorNew
	// renders its text), so the player's `show` can tell what a text texture says.
	public void Render() {
		GUIText text = targetTexture != null ? GetComponentInChildren<GUIText>() : null;
		if (text != null) targetTexture.name = text.text;
	}
	/// <summary>
	/// An empty body: Unity renders the camera with the replacement shader here.
	/// </summary>
	public void RenderWithShader(Shader shader, string replacementTag) { }
}

public class Shader : Object {
	/// <summary>
	/// Always true here; Unity reports false for a shader the graphics hardware can't run.
	/// </summary>
	public bool isSupported => true;
	/// <summary>
	/// Any name gives a new shader here, even a name no shader has; Unity returns null for a shader
	/// it can't find.
	/// </summary>
	public static Shader Find(string name) => new Shader { name = name };
}

public class Material : Object {
	readonly Dictionary<string, object> props = new Dictionary<string, object>();
	internal Material() { }
	public Material(string contents) {
		Match m = Regex.Match(contents ?? "", "Shader\\s*\"([^\"]*)\"");
		shader = Shader.Find(m.Success ? m.Groups[1].Value : contents);
		name = shader.name;
	}
	public Material(Shader shader) { this.shader = shader; name = shader?.name; }
	public Material(Material source) {
		shader = source.shader; name = source.name; renderQueue = source.renderQueue;
		foreach (var p in source.props) props[p.Key] = p.Value;
	}
	public Shader shader { get; set; }
	public int renderQueue { get; set; } = 2000;
	public int passCount => 1;
	public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
	public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

	T Get<T>(string n, T def) => props.TryGetValue(n, out object v) && v is T t ? t : def;
	/// <summary>
	/// _Color and _MainTex always count as present here, whatever the shader; in Unity the answer
	/// depends on the properties the shader declares.
	/// </summary>
	public bool HasProperty(string n) => props.ContainsKey(n) || n == "_Color" || n == "_MainTex";
	public void SetFloat(string n, float v) { props[n] = v; }
	public float GetFloat(string n) => Get(n, 0f);
	public void SetColor(string n, Color v) { props[n] = v; }
	public Color GetColor(string n) => Get(n, Color.white);
	public void SetVector(string n, Vector4 v) { props[n] = v; }
	public Vector4 GetVector(string n) => Get(n, Vector4.zero);
	public void SetTexture(string n, Texture v) { props[n] = v; }
	public Texture GetTexture(string n) => Get<Texture>(n, null);
	public void SetTextureOffset(string n, Vector2 v) { props[n + "_Offset"] = v; }
	public bool SetPass(int pass) => true;
}

public class ProceduralMaterial : Material {
	public bool isProcessing => false;
	public void RebuildTextures() { }
}

public class Mesh : Object {
	public Vector3[] vertices { get; set; } = new Vector3[0];
	public Vector3[] normals { get; set; } = new Vector3[0];
	public Vector2[] uv { get; set; } = new Vector2[0];
	public Color[] colors { get; set; } = new Color[0];
	public int[] triangles { get; set; } = new int[0];
	public void RecalculateBounds() { }
	internal Mesh Copy() => new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), normals = (Vector3[])normals.Clone(),
		uv = (Vector2[])uv.Clone(), colors = (Color[])colors.Clone(), triangles = (int[])triangles.Clone() };
}

public class MeshFilter : Component {
	bool instanced;
	Mesh shared;
	public Mesh sharedMesh { get => shared; set { shared = value; instanced = false; } }
	// As Unity: the first read of mesh gives this filter its own copy of the shared mesh.
	public Mesh mesh {
		get { if (!instanced && shared != null) { shared = shared.Copy(); instanced = true; } return shared; }
		set => sharedMesh = value;
	}
}

public class Renderer : Component {
	bool instanced;
	public bool enabled { get; set; } = true;
	public Material[] sharedMaterials { get; set; } = new Material[0];
	public Material sharedMaterial {
		get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
		set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; instanced = false; }
	}
	// As Unity: the first read of material(s) replaces the shared materials with copies owned by this renderer.
	public Material[] materials {
		get { if (!instanced) { sharedMaterials = sharedMaterials.Select(m => m == null ? null : new Material(m)).ToArray(); instanced = true; } return sharedMaterials; }
		set { sharedMaterials = value; instanced = true; }
	}
	public Material material {
		get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
		set { sharedMaterial = value; instanced = true; }
	}
}
public class MeshRenderer : Renderer { }
public class SkinnedMeshRenderer : Renderer { }
public class SkinnedCloth : Component { }

public class Texture : Object {
	public int width { get; internal set; }
	public int height { get; internal set; }
	public TextureWrapMode wrapMode { get; set; }
}

public class Texture2D : Texture {
	Color[] pixels; // null until set: reads as opaque white
	public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
	public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; name = ""; }
	internal void SetSize(int w, int h) { width = w; height = h; pixels = null; }
	public void SetPixels(Color[] colors) { if (colors.Length == width * height) pixels = (Color[])colors.Clone(); }
	/// <summary>
	/// Out-of-range coordinates are always clamped here, whatever wrapMode holds; Unity clamps or
	/// repeats them by the texture's wrap mode.
	/// </summary>
	public Color GetPixel(int x, int y) => pixels == null ? Color.white : pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
	/// <summary>
	/// Gives the nearest pixel with no blending, unlike Unity, which filters between the pixels
	/// around the point.
	/// </summary>
	public Color GetPixelBilinear(float u, float v) => GetPixel((int)MathF.Floor(u * width), (int)MathF.Floor(v * height));
	public void Apply() { }
}

public class RenderTexture : Texture {
	public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
	public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; name = ""; }
}

public static class GL {
	public const int QUADS = 7;
	public static void Begin(int mode) { }
	public static void End() { }
	public static void Vertex(Vector3 v) { }
	public static void TexCoord(Vector3 v) { }
	public static void Color(Color c) { }
	public static void MultMatrix(Matrix4x4 m) { }
	public static void PushMatrix() { }
	public static void PopMatrix() { }
}

public static class Graphics {
	public static void Blit(Texture source, RenderTexture dest, Material mat) { }
}

public static class QualitySettings {
	static int level;
	public static string[] names { get; } = { "Good", "Great", "Fantastic" };
	public static int GetQualityLevel() => level;
	public static void SetQualityLevel(int index) { level = Math.Clamp(index, 0, names.Length - 1); }
	public static int antiAliasing { get; set; }
	public static int vSyncCount { get; set; } = 1;
}

public static class SystemInfo {
	public static bool supportsImageEffects => true;
}

public static class Caching {
	public static bool CleanCache() => true;
}

public class AssetBundle : Object {
	public Object mainAsset { get; internal set; }
	public void Unload(bool unloadAllLoadedObjects) { mainAsset = null; }
}

public class TrackedReference {
	public static bool operator ==(TrackedReference a, TrackedReference b) => ReferenceEquals(a, b);
	public static bool operator !=(TrackedReference a, TrackedReference b) => !ReferenceEquals(a, b);
	public override bool Equals(object o) => ReferenceEquals(this, o);
	public override int GetHashCode() => base.GetHashCode();
}
