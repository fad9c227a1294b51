/*
 * Draws one textured quad as a HUD element in front of the HUDIconLayer camera whose layerID
 * matches the icon's. Property setters raise a dirty flag. The layer calls UpdatePosition before
 * rendering, and that method turns the screen rectangle (from Master2D by element name, or a
 * literal Rect), the cutoff fractions, scale, angle and depth into a world position and vertex
 * layout. Alpha and colour are written straight into the icon's own mesh vertex colours. Materials
 * come from a static cache keyed by blend type and texture. Sprite-sheet frames are chosen by
 * rewriting UVs through a TextureMapper, and the static WriteDigits helpers spread a number over a
 * row of icons by frame.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class HUDIcon : MonoBehaviour
{
	/// <summary>
	/// Applied by SetFrame at the end of Awake.
	/// </summary>
	public int startFrame;
	
	public enum Align {left,right};
	/// <summary>
	/// GetMaterial reads only the geometry and transparent values, for background and overlay
	/// sorting.
	/// </summary>
	public const int renderQueueBackground = 1000;
	public const int renderQueueGeometry = 2000;
	public const int renderQueueTransparent = 3000;
	public const int renderQueueOverlay = 4000;
	public enum BlendType{normal,add,multiply,masked};
	public enum Mirror{none,mirrorX,mirrorY,mirrorXY};
	public enum ContentStretch{stretch,fitWidthLeftAligned,fitWidthCenterAligned,fitWidthRightAligned};
	public enum Sorting{overlay,background};
	
	/// <summary>
	/// Only the HUDIconLayer with the same ID positions this icon. Every other layer moves the icon
	/// to Unity layer 0 while its own camera renders.
	/// </summary>
	public int layerID;
	/// <summary>
	/// Awake uses this instead of a cached material when it is set. It also makes the icon count as
	/// visible without a texture.
	/// </summary>
	public Material overrideMaterial;
	public Mirror mirror;
	public ContentStretch stretching;
	public Sorting sorting;
	public BlendType blending;
	public bool debug;
	
	/// <summary>
	/// Becomes true only when a non-null layer is assigned.
	/// </summary>
	public bool initalized
	{
		get;
		private set;
	}
	
	[System.Serializable]
	public class RectangleCutoff
	{
		/// <summary>
		/// These assignments go through the setters, but icon is still null here, so no dirty flag
		/// reaches any HUDIcon.
		/// </summary>
		public RectangleCutoff(float l,float r,float t,float b)
		{
			left = l;
			right = r;
			top = t;
			bottom = b;
		}
		
		/// <summary>
		/// The defaults 0,1,1,0 cover the whole cell. Left and right are horizontal fractions and
		/// bottom and top are vertical ones, all counted from the lower-left corner.
		/// </summary>
		public float _left;
		public float left
		{
			get{return _left;}
			set
			{
				if(_left != value)
				{
					_left = value;
					dirty = true;
				}
			}
		}
		public float _right = 1;
		public float right
		{
			get{return _right;}
			set
			{
				if(_right != value)
				{
					_right = value;
					dirty = true;
				}
			}
		}
		public float _top = 1;
		public float top
		{
			get{return _top;}
			set
			{
				if(_top != value)
				{
					_top = value;
					dirty = true;
				}
			}
		}
		public float _bottom;
		public float bottom
		{
			get{return _bottom;}
			set
			{
				if(_bottom != value)
				{
					_bottom = value;
					dirty = true;
				}
			}
		}
		
		[HideInInspector]
		public HUDIcon icon;
		/// <summary>
		/// Write-only. Setting it to true forwards to the owning icon, which Awake assigns; setting
		/// it to false does nothing.
		/// </summary>
		public bool dirty
		{
			set
			{
				if(icon && value) icon.dirty = true;
			}
		}
		
		/// <summary>
		/// True when any fraction leaves the full 0..1 range. UpdatePosition rewrites the UVs only
		/// in that case.
		/// </summary>
		public bool isAbnormal
		{
			get
			{
				return !(left == 0 && right == 1 && bottom == 0 && top == 1);
			}
		}
	}
	
	/// <summary>
	/// Builds fixed-function ShaderLab source as text. Normal keeps alpha blending, add uses One
	/// One with a second stage that multiplies by alpha, and multiply scales the destination
	/// colour. The sorting argument does not change the text.
	/// </summary>
	public static string GetShader(BlendType type, Sorting sorting)
	{
		string blend = "\t\tBlend SrcAlpha OneMinusSrcAlpha";
		string tex = "\t\tPass { SetTexture [_MainTex]{Combine texture * primary} }";
		
		if(type == BlendType.normal){}
		else if(type == BlendType.add)
		{
			blend = "\t\tBlend One One";
			tex = "\t\tPass { SetTexture [_MainTex]{Combine texture * primary} SetTexture [_]{Combine previous * previous alpha} }";
		}
		else if(type == BlendType.multiply)
		{
			blend = "\t\tBlend DstColor Zero ";
		}
		
		// The pieces are joined with tabs but no newlines, so the whole source ends up on one
		// line.
		return
			"Shader \"Hidden/HUDIcon\"{" +
			"\tProperties" +
			"\t{" +
			"\t\t_MainTex (\"Base (RGB)\", 2D) = \"white\" {}" +
			"\t}" +
			"\tSubshader" +
			"\t{" +
			"\t\tTags {\"IgnoreProjector\"=\"True\"  }" +
			"\t\tZWrite Off" +
			"\t\tLighting Off" +
			"\t\tColorMask RGB" +
			"\t\tCull Back"
			+blend+
			"\t\tBindChannels" +
			"\t\t{" +
			"\t\t\tBind \"Color\", color" +
			"\t\t\tBind \"Vertex\", vertex" +
			"\t\t\tBind \"TexCoord\", texcoord" +
			"\t\t}" +
			"\t\t"
			+
			tex
			+
			"\t}}";
	}
	
	private Renderer _ren;
	/// <summary>
	/// Adds a MeshRenderer the first time it is read while _ren is empty, so the first access in
	/// Awake creates it.
	/// </summary>
	private Renderer ren
	{
		get
		{
			if(!_ren)
			{
				_ren = gameObject.AddComponent<MeshRenderer>();
			}
			return _ren;
		}
	}
	
	/// <summary>
	/// Static cache shared by every icon, keyed first by blend type and then by texture.
	/// GetMaterial keeps its materials across scene loads.
	/// </summary>
	private static Dictionary<BlendType,Dictionary<Texture,Material>> matSet = new Dictionary<BlendType,Dictionary<Texture,Material>>();
	
	public Color _mainColor = Color.white;
	/// <summary>
	/// Color of attached mesh
	/// </summary>
	public Color mainColor
	{
		get{return _mainColor;}
		set
		{
			// Only RGB is compared, because alpha lives in _alpha. A change to mainColor that
			// touches only its alpha is therefore ignored.
			if(_mainColor.r != value.r || _mainColor.g != value.g || _mainColor.b != value.b)
			{
				_mainColor = value;
				// Refreshed here because ren.enabled has to follow visible.
				ren.enabled = visible;
				
				Color[] col = mesh.colors;
				for(int i=0;i<col.Length;i++)
				{
					col[i] = new Color(_mainColor.r, _mainColor.g, _mainColor.b, alpha);
				}
				mesh.colors = col;
			}
		}
	}
	
	private float _scale = 1;
	public float scale
	{
		get{return _scale;}
		set
		{
			if(_scale != value)
			{
				_scale = value;
				dirty = true;
			}
		}
	}
	
	/// <summary>
	/// Starts at -1 so that the assignment of startAlpha in Awake passes the change check and
	/// writes the vertex colours, unless startAlpha is itself -1.
	/// </summary>
	private float _alpha = -1;
	public float alpha
	{
		get
		{
			// The effective alpha is the icon's own value times the layer's: 0.5 with a layer at
			// 0.4 gives 0.2. Without a layer it is the icon's own value.
			return _alpha * (layer == null ? 1 : layer.alpha);
		}
		set
		{
			if(_alpha != value)
			{
				_alpha = value;
				UpdateAlpha();
			}
		}
	}
	
	/// <summary>
	/// Subscribed to the layer's onAlphaUpdated, so layer fades rerun it. It toggles the renderer
	/// by visible and writes the effective alpha into every vertex colour.
	/// </summary>
	private void UpdateAlpha()
	{
		ren.enabled = visible;
		
		Color[] col = mesh.colors;
		for(int i=0;i<col.Length;i++)
		{
			col[i] = new Color(mainColor.r, mainColor.g, mainColor.b, alpha);
		}
		mesh.colors = col;
	}
	
	/// <summary>
	/// -1 means no frame has been set yet, so SetFrame(0) in Awake still writes the UVs.
	/// </summary>
	private int currentFrame = -1;
	public Texture _texture;
	public Texture texture
	{
		get{return _texture;}
		set
		{
			if(_texture != value)
			{
				_texture = value;
				ren.enabled = visible;
				
				// Setting the texture to null keeps the old material, but visible turns false and
				// the renderer is disabled.
				if(_texture != null)
				{
					ren.sharedMaterial = GetMaterial(blending,sorting,_texture);
				}
				dirty = true;
			}
		}
	}
	
	public float _angle;
	public float angle
	{
		get{return _angle;}
		set
		{
			if(_angle != value)
			{
				_angle = value;
				dirty = true;
			}
		}
	}

	public float _depth;
	public float depth
	{
		get{return _depth;}
		set
		{
			// Clamped to 0..1, so 1.5 is stored as 1 and only marks the icon dirty if that differs
			// from the stored depth.
			float val = Mathf.Clamp01(value);
			if(_depth != val)
			{
				_depth = val;
				dirty = true;
			}
		}
	}

	[System.Serializable]
	public class RectangleSettings
	{
		public bool useElement2D = true;
		public string element2DName = string.Empty;
		public bool getColumn;
		public bool getRow;
		public int column;
		public int row;
		public float heightRatio = 1;
		public Rect _rect;
		
		public Rect rect
		{
			// With useElement2D, Master2D supplies the whole element, a column, a row or a single
			// cell, depending on getColumn and getRow. Otherwise _rect is used. Either way the
			// height is scaled by heightRatio, so 100 at 0.5 becomes 50.
			get
			{
				if(useElement2D)
				{
					if(!getColumn && !getRow)
					{
						Rect rect = Master2D.Rectangle(element2DName);
						rect.height *= heightRatio;
						return rect;
					}
					if(getColumn && !getRow)
					{
						Rect rect = Master2D.RectangleColumn(element2DName,column);
						rect.height *= heightRatio;
						return rect;
					}
					if(!getColumn && getRow)
					{
						Rect rect = Master2D.RectangleRow(element2DName,row);
						rect.height *= heightRatio;
						return rect;
					}
					Rect rect2 = Master2D.Rectangle(element2DName,column,row);
					rect2.height *= heightRatio;
					return rect2;
				}
				
				Rect rect3 = _rect;
				rect3.height *= heightRatio;
				return rect3;
			}
			set
			{
				// Assigning a Rect turns off element lookup until useElement2D is set again. The
				// comparison is made against _rect, not against the returned rect.
				if(_rect != value)
				{
					useElement2D = false;
					_rect = value;
					dirty = true;
				}
			}
		}
		
		[HideInInspector]
		public HUDIcon icon;
		public bool dirty
		{
			set
			{
				if(icon && value) icon.dirty = true;
			}
		}
	}
	public RectangleSettings rectangleSettings = new RectangleSettings();
	
	[HideInInspector]
	bool _dirty;
	public bool dirty
	{
		// The icon is also dirty whenever the resolved rectangle differs from lastRect. This
		// catches Master2D layout changes that no setter reports, and it queries Master2D on every
		// read.
		get{return _dirty || rectangleSettings.rect != lastRect;}
		set{_dirty = value;}
	}
	
	HUDIconLayer _layer;
	public HUDIconLayer layer
	{
		get{return _layer;}
		set
		{
			// Only a non-null layer subscribes UpdateAlpha. Assigning null just clears the
			// reference.
			if(value != null)
			{
				initalized = true;
				value.onAlphaUpdated.Subscribe(UpdateAlpha);
			}
			
			_layer = value;
		}
	}
	
	private static Mesh _quad = null;
	public static Mesh quadMesh
	{
		get
		{
			// Built once and shared: corners at ±1 in XY with normals along -Z. Vertex 0 at the
			// left top gets u=1, and SetUV keeps this corner order.
			if(_quad == null)
			{
				_quad = new Mesh();
				_quad.vertices = new Vector3[]{new Vector3(-1,1,0f),
					new Vector3(1,1,0f),
					new Vector3(1,-1,0f),
					new Vector3(-1,-1,0f)};
				_quad.colors =new Color[]{Color.white,Color.white,Color.white,Color.white};
				_quad.uv =new Vector2[]{new Vector2(1, 1),
					new Vector2(0, 1),
					new Vector2(0, 0),
					new Vector2(1, 0)};
				_quad.normals = new Vector3[]{new Vector3(0,0,-1f),new Vector3(0,0,-1f),new Vector3(0,0,-1f),new Vector3(0,0,-1f)};
				_quad.triangles = new int[]{0,2,1,0,3,2};
				
				// Kept across scene loads so the shared instance stays usable.
				DontDestroyOnLoad(_quad);
			}
			
			return _quad;
		}
	}
	
	public Rect maskRect
	{
		get
		{
			// Converts between pixels and the material's _Rectangle vector in screen fractions:
			// x=960 on a 1920-wide screen is stored as 0.5. ren.material gives this renderer its
			// own instance instead of the cached shared material.
			if(blending != BlendType.masked) throw new Exception("HUDIcon needs 'masked' blending to access HUDIcon.maskRect");
			
			Vector4 rvec = ren.material.GetVector("_Rectangle");
			rvec.x *= Screen.width;
			rvec.y *= Screen.height;
			rvec.z *= Screen.width;
			rvec.w *= Screen.height;
			return new Rect(rvec.x,rvec.y,rvec.z,rvec.w);
		}
		set
		{
			if(blending != BlendType.masked) throw new Exception("HUDIcon needs 'masked' blending to access HUDIcon.maskRect");
			
			Vector4 rectangle = new Vector4(value.x / Screen.width,value.y / Screen.height,value.width / Screen.width,value.height / Screen.height);
			ren.material.SetVector("_Rectangle",rectangle);
		}
	}
	
	public Vector2 fadeSize
	{
		get
		{
			if(blending != BlendType.masked) throw new Exception("HUDIcon needs 'masked' blending to access HUDIcon.fadeSize");
			
			Vector4 fade = ren.material.GetVector("_FadeSize");
			fade.x *= Screen.width;
			fade.y *= Screen.height;
			return new Vector2(fade.x,fade.y);
		}
		set
		{
			if(blending != BlendType.masked) throw new Exception("HUDIcon needs 'masked' blending to access HUDIcon.fadeSize");
			
			// z and w hold the size of one pixel in screen fractions.
			Vector4 fade = new Vector4(value.x / Screen.width,value.y / Screen.height,1.0f/Screen.width,1.0f/Screen.height);
			ren.material.SetVector("_FadeSize",fade);
		}
	}

	private Mesh mesh;
	private TextureMapper mapper;
	
	/// <summary>
	/// Sprite-sheet columns and rows. UpdatePosition rebuilds the mapper when these no longer match
	/// it.
	/// </summary>
	public int horizontalCount = 1;
	public int verticalCount = 1;
	public float startAlpha = 1;
	
	/// <summary>
	/// Order matters. The settings get their back-reference first so later setters can mark the
	/// icon dirty. The material is then taken from the override, else from the cache for the
	/// texture, or the renderer is disabled. The mapper must exist before SetFrame writes UVs.
	/// </summary>
	protected void Awake()
	{
		cutoffSettings.icon = this;
		rectangleSettings.icon = this;
		
		MeshFilter filter = gameObject.AddComponent<MeshFilter>();
		filter.mesh = quadMesh;
		// Reading filter.mesh gives this icon its own copy of the shared quad. OnDestroy destroys
		// that copy and leaves quadMesh intact.
		mesh = filter.mesh;
		if(overrideMaterial != null)
		{
			ren.sharedMaterial = overrideMaterial;
		}
		else if(texture != null)
		{
			ren.sharedMaterial = GetMaterial(blending,sorting,texture);
		}
		else
		{
			ren.enabled = false;
		}
		
		mapper = new TextureMapper(horizontalCount,verticalCount);
		
		gameObject.tag = "HUDIcon";
		// No layer is assigned yet, so the layer factor is 1 here.
		alpha = startAlpha;
		SetFrame(startFrame);
	}
	
	protected virtual void Start()
	{
		// The layer is assigned later, when a HUDIconLayer with a matching ID first recalculates
		// this icon.
		HUDIconLayer.Register(this);
	}
	
	protected virtual void OnDestroy()
	{
		HUDIconLayer.Unregister(this);
		if(layer != null) layer.onAlphaUpdated.Unsubscribe(UpdateAlpha);
		Destroy(mesh);
	}
	
	public struct FadeData
	{
		public float alpha;
		public float duration;
		public bool useRealTime;
		public FadeData(float to,float dur)
		{
			alpha = to;
			duration = dur;
			useRealTime = false;
		}
		public FadeData(float to,float dur,bool realTime)
		{
			alpha = to;
			duration = dur;
			useRealTime = realTime;
		}
	}
	
	public Coroutine FadeAlphaTo(float alpha,float duration)
	{
		// Stops any running fade first, so only one fade runs per icon. Stopping by name works
		// because the coroutine is started by name.
		StopCoroutine("FadeImpl");
		return StartCoroutine("FadeImpl",new FadeData(alpha,duration));
	}
	public Coroutine FadeAlphaTo(float alpha,float duration, bool useRealTime)
	{
		StopCoroutine("FadeImpl");
		return StartCoroutine("FadeImpl",new FadeData(alpha,duration,useRealTime));
	}
	
	IEnumerator FadeImpl(FadeData f)
	{
		Timer t = new Timer(f.duration,f.useRealTime);
		// Reads the icon's own alpha, without the layer factor, as the loop writes it.
		float from = _alpha;
		while(t)
		{
			alpha = Mathf.Lerp(from,f.alpha,t.progress);
			yield return null;
		}
		// Snaps to the target so the last step ends exactly on it.
		alpha = f.alpha;
	}
	
	public bool visible
	{
		// A layer at alpha 0 hides the icon too, because alpha includes the layer factor.
		get{return (texture != null || overrideMaterial != null) && alpha > 0;}
	}
	
	public static Material GetMaterial(BlendType type, Sorting sorting, Texture tex)
	{
		// On the first request for a blend type and texture, a material is created. Masked
		// blending uses the RectangleFaded shader, found by name; every other type compiles the
		// text from GetShader. Overlay sorting gets the transparent queue and background the
		// geometry queue.
		if(!matSet.ContainsKey(type)) matSet.Add(type, new Dictionary<Texture, Material>());
		Dictionary<Texture,Material> matOfType = matSet[type];
		
		if(!matOfType.ContainsKey(tex))
		{
			Material newMat;
			if(type == BlendType.masked)
			{
				newMat = new Material(Shader.Find("RectangleFaded"));
			}
			else
			{
				newMat = new Material(GetShader(type,sorting));
			}
			
			if(sorting == Sorting.overlay)
			{
				newMat.renderQueue = renderQueueTransparent;
			}
			else if(sorting == Sorting.background)
			{
				newMat.renderQueue = renderQueueGeometry;
			}
			
			newMat.mainTexture = tex;
			DontDestroyOnLoad(newMat);
			
			matOfType.Add(tex,newMat);
		}
		return matOfType[tex];
	}
	
	public RectangleCutoff cutoffSettings = new RectangleCutoff(0,1,1,0);
	
	private Rect lastRect;
	
	/// <summary>
	/// Writes a rectangle centred on the origin with half-extents x and y, rotated about Z by angle
	/// in degrees. Bounds are then recalculated so culling sees the new size.
	/// </summary>
	void RotateScaleMesh(float x,float y)
	{
		Vector3[] vertices = new Vector3[]{
			new Vector3(-x, y,0f),
			new Vector3( x, y,0f),
			new Vector3( x,-y,0f),
			new Vector3(-x,-y,0f)
		};
		
		//shortcut for speed
		if(angle != 0)
		{
			Quaternion q = Quaternion.Euler(0f,0f,angle);
			for(int i=0;i<vertices.Length;i++)
			{
				vertices[i] = q * vertices[i];
			}
		}
		
		mesh.vertices = vertices;
		mesh.RecalculateBounds();
	}
	
	public void UpdatePosition()
	{
		// Runs even when the icon is not dirty, so a changed resolution reaches the fade size.
		if(blending == BlendType.masked)
		{
			fadeSize = fadeSize;
			//Update not dirty to make sure the fadesize takes resolution changes into account
		}
		
		// Grid changes are applied before the early return below, so they take effect even on
		// hidden or clean icons.
		if(mapper.width != horizontalCount || mapper.height != verticalCount)
		{
			mapper = new TextureMapper(horizontalCount,verticalCount);
			SetUV(cutoffSettings,currentFrame);
		}
		
		if(!visible || !dirty) return;
		
		Rect r = rectangleSettings.rect;
		
		// The fit modes keep the height and take the width from the texture's aspect. A rectangle
		// 200 wide and 50 high with a 64x32 texture gives ratio 50/32 and width 100, shifted right
		// by 100 for right alignment or by 50 for centre alignment.
		if(stretching == ContentStretch.fitWidthLeftAligned || stretching == ContentStretch.fitWidthRightAligned || stretching == ContentStretch.fitWidthCenterAligned)
		{
			float ratio = r.height / texture.height;
			float newWidth = texture.width * ratio;
			if(stretching == ContentStretch.fitWidthRightAligned) r.x += r.width - newWidth;
			if(stretching == ContentStretch.fitWidthCenterAligned) r.x += (r.width - newWidth) * 0.5f;
			r.width = newWidth;
		}
		
		// Requires layer to be set. HUDIconLayer.Recalculate assigns it before calling this
		// method.
		Camera c = layer.HUDCamera;
		
		// Cutoff fractions: left and right scale the rectangle width, bottom and top its height,
		// counted from its lower edge as the uvs are. Y is flipped because rectangles count from
		// the top and ScreenToWorldPoint from the bottom. Z runs from nearClip+1.1 at depth 0 to
		// nearClip+0.1 at depth 1.
		Vector3 bl = c.ScreenToWorldPoint(new Vector3(r.x + r.width*cutoffSettings.left,Screen.height - (r.y + r.height - r.height*cutoffSettings.bottom),c.nearClipPlane + 1.1f - depth));
		Vector3 ur = c.ScreenToWorldPoint(new Vector3(r.x + r.width*cutoffSettings.right,Screen.height - (r.y + r.height - r.height*cutoffSettings.top),c.nearClipPlane + 1.1f - depth));
		
		Vector3 diff = ur - bl;
		
		// The quad sits at the midpoint and faces away from the camera. Its half-sizes are the
		// diagonal projected onto the camera's right and up, times scale.
		transform.position = (bl + ur) * 0.5f;
		transform.forward = -layer.HUDTransform.forward;
		RotateScaleMesh(Vector3.Project(diff,layer.HUDTransform.right).magnitude * 0.5f * scale,
		 Vector3.Project(diff,layer.HUDTransform.up).magnitude * 0.5f * scale);
		
		//update position is done directly before rendering the specific layer. So we can safely adjust the UV mapping to take stretching into account
		if(cutoffSettings.isAbnormal) SetUV(cutoffSettings,currentFrame);
		
		lastRect = r;
		dirty = false;
	}
	
	private float MirrorX(float x)
	{//should be inlined
		// Flips u for mirrorX and mirrorXY, so 0.25 becomes 0.75.
		return (mirror == Mirror.mirrorX || mirror == Mirror.mirrorXY) ? 1-x : x;
	}
	
	private float MirrorY(float y)
	{//should be inlined
		return (mirror == Mirror.mirrorY || mirror == Mirror.mirrorXY) ? 1-y : y;
	}
	
	/// <summary>
	/// Each corner is the frame offset plus a cutoff fraction scaled by the mapper's width or
	/// height, then mirrored. The order is right-top, left-top, left-bottom, right-bottom, matching
	/// quadMesh.
	/// </summary>
	public void SetUV(RectangleCutoff cutoffSettings, int frame)
	{
			Vector2 offset = mapper.GetOffset(frame);
			mesh.uv = new Vector2[]{
				new Vector2(MirrorX(offset.x + mapper.width * cutoffSettings.right), MirrorY(offset.y + mapper.height * cutoffSettings.top)),
				new Vector2(MirrorX(offset.x + mapper.width * cutoffSettings.left), MirrorY(offset.y + mapper.height * cutoffSettings.top)),
				new Vector2(MirrorX(offset.x + mapper.width * cutoffSettings.left), MirrorY(offset.y + mapper.height * cutoffSettings.bottom)),
				new Vector2(MirrorX(offset.x + mapper.width * cutoffSettings.right), MirrorY(offset.y + mapper.height * cutoffSettings.bottom))};
		
		currentFrame = frame;
	}
	
	public void SetFrame(int frame)
	{
		// Skips the rewrite when the frame is unchanged.
		if(frame != currentFrame)
		{
			SetUV(cutoffSettings,frame);
		}
	}
	
	public void NextFrame()
	{
		// Wraps by the cell count: frame 3 of a 2x2 grid goes to 0, and -1 goes to 0.
		SetUV(cutoffSettings,(currentFrame + 1) % (verticalCount * horizontalCount));
	}
	
	public static void WriteDigits(HUDIcon[] location, int number)
	{
		// Defaults to hiding excess digits, left aligned.
		WriteDigits(location,number,true,Align.left);
	}
	
	public static void WriteDigits(List<HUDIcon> location, int number)
	{
		WriteDigits(location,number,true,Align.left);
	}
	
	public static void WriteDigits(HUDIcon[] location, int number, bool hideExcessDigits, Align align)
	{
		// Right alignment puts position b in slot Length-1-b. Where Math.HasDigit is false and
		// hideExcessDigits is set, frame 15 is shown instead.
		if(align == Align.right)
		{
			for(int b=0;b<location.Length;b++)
			{
				int i = location.Length - 1 - b;
				
					int digit = Math.HasDigit(number,b) || !hideExcessDigits ? Math.GetDigit(number,b) : 15;
					location[i].SetFrame(digit);
			}
		}
		else
		{
			// Left alignment example: with 4 slots and digits only at positions 0 and 1,
			// digitsInFront is 2. Position 0 goes to slot 1 and position 1 to slot 0, then slots 3
			// and 2 get frame 15.
			int digitsInFront = 0;
			//count the number of digits in front
			for(int i=0;i<location.Length;i++)
			{
				if(!Math.HasDigit(number,i)) digitsInFront++;
			}
			//write the digits (number)
			for(int i=0;i<location.Length;i++)
			{
				int t = location.Length - 1 - i - digitsInFront;
				if(t < 0) break;
				int digit = Math.HasDigit(number,i) || !hideExcessDigits ? Math.GetDigit(number,i) : 15;
				location[t].SetFrame(digit);
			}
			//clear the rest
			for(int i=0;i<digitsInFront;i++)
			{
				int t = location.Length - 1 - i;
				location[t].SetFrame(15);
			}
		}
	}
	
	public static void WriteDigits(List<HUDIcon> location, int number, bool hideExcessDigits, Align align)
	{
		// Same placement as the array overload, over a List.
		if(align == Align.right)
		{
			for(int b=0;b<location.Count;b++)
			{
				int i = location.Count - 1 - b;
				
					int digit = Math.HasDigit(number,b) || !hideExcessDigits ? Math.GetDigit(number,b) : 15;
					location[i].SetFrame(digit);
			}
		}
		else
		{
			int digitsInFront = 0;
			//count the number of digits in front
			for(int i=0;i<location.Count;i++)
			{
				if(!Math.HasDigit(number,i)) digitsInFront++;
			}
			//write the digits (number)
			for(int i=0;i<location.Count;i++)
			{
				int t = location.Count - 1 - i - digitsInFront;
				if(t < 0) break;
				int digit = Math.HasDigit(number,i) || !hideExcessDigits ? Math.GetDigit(number,i) : 15;
				location[t].SetFrame(digit);
			}
			//clear the rest
			for(int i=0;i<digitsInFront;i++)
			{
				int t = location.Count - 1 - i;
				location[t].SetFrame(15);
			}
		}
	}
}
