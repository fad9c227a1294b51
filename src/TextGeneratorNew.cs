using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Generates text into a texture, which can then be uploaded to a GUITexture.
/// This object can be used as an alternative to Unity's built-in GUIText script. 
/// </summary>
public class TextGeneratorNew : Master2D.IResolutionListener {
	/// <summary>
	/// Shadow objects made along with a new shared camera. Render adds more when a style lists more
	/// offsets, and the pool never shrinks.
	/// </summary>
	private const int defaultDropShadowCount = 8;

	/// <summary>
	/// All generators share one tagged camera hierarchy, so every Render must set the foreground
	/// and shadows afresh before drawing.
	/// </summary>
	private GameObject cameraObject;
	
	protected Camera renderCamera;
	protected RenderTexture renderTexture;
	protected string renderText;
	protected StyleInfo renderStyle;
	
	private GUIText foreground;
	private GradientMultiplier gradient;
	
	public Rect bounds;

	/// <summary>
	/// Collection of dropshadows.
	/// The first element in the collection is the "bottom" dropshadow, meaning that it will be rendered behind the ones above it.
	/// </summary>
	private List<GUIText> dropshadows = new List<GUIText>();

	/// <summary>
	/// True until a non-null text has been rendered, and again whenever text is null. While it is
	/// true, texture yields the clear image.
	/// </summary>
	private bool clear = true;

	/// <summary>
	/// Creates a new instance of the TextGenerator, with the supplied style and text.
	/// <param name="style">Style (font, color, alignment, etc) to use when rendering the text.</param>
	/// </summary>
	public TextGeneratorNew(int w, int h, StyleInfo style) {
		renderTexture = new RenderTexture(w, h, 0, RenderTextureFormat.Default);

		renderCamera = FindCamera();

		renderStyle = style;
		// renderText starts null, so this assignment differs and triggers the first Render.
		text = string.Empty;

		Master2D.SubscribeToResolutionUpdates(this);
	}

	/// <summary>
	/// Creates a new instance of the TextGenerator, with the supplied style and text.
	/// </summary>
	/// <param name="style">Style (font, color, alignment, etc) to use when rendering the text.</param>
	/// <param name="text">Text to render. Note that the string is interpreted/drawn by Unity's GUIText rendering system.</param>
	public TextGeneratorNew(int w, int h, StyleInfo style, string text) {
		renderTexture = new RenderTexture(w, h, 0, RenderTextureFormat.Default);
		renderCamera = FindCamera();
		renderStyle = style;
		// A null text leaves renderText unchanged, so no Render runs and the clear texture stays
		// in use.
		this.text = text;

		Master2D.SubscribeToResolutionUpdates(this);
		GameSettings.onQualityChanged.Subscribe(OnQualityChanged);
	}

	/// <summary>
	/// Gets the rendered text texture.
	/// </summary>
	/// <value>The texture.</value>
	public Texture texture {
		get {
			if(clear) return Imaging.clearTexture;

			return renderTexture;
		}
	}

	/// <summary>
	/// Gets or sets the text that is rendered.
	/// </summary>
	/// <value>text to render</value>
	public string text {
		get { return renderText; }
		set {
			// Assigning an equal string never redraws. Style changes are picked up by Update
			// instead.
			if(renderText != value) {
				renderText = value;
				Render();
			}
		}
	}

	/// <summary>
	/// Gets or sets the rendering style to use when generating the text (font, color, alignment, etc)
	/// </summary>
	/// <value>source rendering style.</value>
	/* Now we don't need to re-render the text if the style changes. This is because we don't control the text caching anymore
	 * (it's all up to the GUIText object).
	 */
	public StyleInfo style {
		get { return renderStyle; }
		set {
			renderStyle = value;
		}
	}

	~TextGeneratorNew() {
		Master2D.UnsubscribeFromResolutionUpdates(this);
	}
	public void OnResolutionChanged(int oldW, int oldH) {
		Render();
	}

	public void OnQualityChanged(GameSettings.Quality quality) {
		Render();
	}

	/// <summary>
	/// Reuses the camera tagged "TextGenerator" if one exists, otherwise builds it with its
	/// foreground and default shadows. Fills cameraObject, gradient, foreground and dropshadows as
	/// a side effect.
	/// </summary>
	protected Camera FindCamera() {
		Camera c = Hierarchy.GetComponentWithTag<Camera>("TextGenerator");

		/* Looks like there's no camera (and presumably no gradient processor or GUIText) 
		 * with the tag: we need to create 'em
		 */
		if(c == null) {
			cameraObject = new GameObject("TextGeneratorCamera");

			cameraObject.transform.position = Vector3.up;
			cameraObject.transform.rotation = Quaternion.identity;
			cameraObject.transform.localScale = Vector3.one;

			//Camera
			c = cameraObject.AddComponent<Camera>();
			cameraObject.AddComponent<GUILayer>();
			cameraObject.tag = "TextGenerator";
			c.cullingMask = Physical.GetLayer("TextGenerator");
			// Disabled so it draws only when Render calls renderCamera.Render explicitly.
			c.enabled = false;
			// A transparent clear leaves zero alpha wherever no glyph is drawn.
			c.clearFlags = CameraClearFlags.SolidColor;
			c.backgroundColor = Color.clear;
			c.isOrthoGraphic = true;
			cameraObject.layer = LayerMask.NameToLayer("TextGenerator");

			//Gradient Multiplier
			gradient = cameraObject.AddComponent<GradientMultiplier>();

			//Create foreground text
			foreground = CreateTextObject("foreground");

			AddDropShadows(defaultDropShadowCount);
		} else {
			//Tag found, so get existing cam and text objects.
			cameraObject = c.gameObject;
			gradient = cameraObject.GetComponent<GradientMultiplier>();
			foreground = cameraObject.transform.FindChild("foreground").GetComponent<GUIText>(); //This relies on the object NOT being renamed. Maybe we should look for the closest GUIText?

			//Check drop shadows
			foreach(Transform t in cameraObject.transform) {
				//skip foreground...
				if(t == foreground.transform) continue;

				GUIText text = t.GetComponent<GUIText>();
				// Any other child with a GUIText counts as a shadow, in child order, so shadow i
				// pairs with style.offsets[i].
				if(text) dropshadows.Add(text);
			}
		}

		return c;
	}

	/// <summary>
	/// Creates a GUIText object
	/// </summary>
	/// <returns>GUIText object.</returns>
	/// <param name="name">Object name.</param>
	private GUIText CreateTextObject(string name) {
		GameObject original = new GameObject(name);
		GUIText text;
		
		original.layer = LayerMask.NameToLayer("TextGenerator");
		original.transform.parent = cameraObject.transform;
		// SetOffsets overwrites this position before every draw.
		original.transform.position = Vector3.up + Vector3.forward * -0.1f;
		
		text = original.AddComponent<GUIText>();
		
		return text;
	}

	/// <summary>
	/// Adds drop shadows (if needed).
	/// </summary>
	private void AddDropShadows(int amount) {
		for(int i = 0; i < amount; i++) {
			//Create text object
			GUIText dropshadow = CreateTextObject("dropshadow " + dropshadows.Count);
			
			dropshadows.Add(dropshadow);

			//Process dropshadow material for correct rendering depth
			dropshadow.material.renderQueue = (foreground.material.renderQueue - 1);
		}
	}

	/// <summary>
	/// Sets the pixel offsets for the foreground and dropshadows.
	/// </summary>
	private void SetOffsets(string text, StyleInfo style, Rect r) {
		// Positions are viewport fractions of the texture for the text's top-left corner. With
		// r.width 100 on a 200 wide texture, tw is 0.5 and the centred x is 0.25.
		Vector2 offset = Vector2.zero;
		TextAlignment alignment = style.alignment;
		float tw = r.width / texture.width;
		float th = r.height / texture.height;
		
		//snap the text position to underlying pixels to reduce blur and wrapping issues
		Vector2 topLeft = new Vector2(0, 1);
		// center.y puts the top half a text height above the middle. topRight.y = th puts the
		// bottom edge at 0, which is why the lower anchors use it.
		Vector2 center = new Vector2((.5f - tw * .5f), .5f + th * .5f);
		Vector2 topRight = new Vector2(1 - tw, th);

		switch(style.anchor) {
			case TextAnchor.LowerCenter: offset = new Vector2(center.x, topRight.y); break;
			case TextAnchor.LowerLeft: offset = new Vector2(topLeft.x, topRight.y); break;
			case TextAnchor.LowerRight: offset = new Vector2(topRight.x, topRight.y); break;
			case TextAnchor.MiddleCenter: offset = center; break;
			case TextAnchor.MiddleLeft: offset = new Vector2(topLeft.x, center.y); break;
			case TextAnchor.MiddleRight: offset = new Vector2(topRight.x, center.y); break;
			case TextAnchor.UpperCenter: offset = new Vector2(center.x, topLeft.y); break;
			case TextAnchor.UpperLeft: offset = new Vector2(topLeft.x, topLeft.y); break;
			case TextAnchor.UpperRight: offset = new Vector2(topRight.x, topLeft.y); break;
		}

		foreground.alignment = alignment;
		foreground.transform.position = new Vector3(offset.x, offset.y, 0);
		for(int i = 0; i < dropshadows.Count; i++) {
			GUIText shadow = dropshadows[i];
			
			shadow.alignment = alignment;
			
			shadow.transform.position = new Vector3(offset.x, offset.y, 0);
		}
	}

	/// <summary>
	/// Sets text object settings.
	/// </summary>
	private void UpdateFont(GUIText t, Font font) {
		// The material is copied only when the font changes, so each object owns its material and
		// colouring it leaves the font's shared material alone. The old copy is destroyed so it
		// does not leak. A shadow's copy is queued just before the foreground's, as in
		// AddDropShadows.
		if(t.font != font) {
			t.font = font;

			if(t.material != null) {
				GameObject.Destroy(t.material); //In editor-mode, use GameObject.DestroyImmediate instead
			}
			t.material = new Material(font.material);
			if(t != foreground) t.material.renderQueue = (foreground.material.renderQueue - 1);
		}
	}

	private void SetTextSettings(string text, StyleInfo style) {
		UpdateFont(foreground, style.font);

		foreground.material.color = style.color;
		foreground.fontSize = style.fontSize;
		foreground.text = text;
		foreground.alignment = style.alignment;

		foreground.lineSpacing = style.lineSpacing;

		for(int i = 0; i < dropshadows.Count; i++) {
			GUIText shadow = dropshadows[i];

			shadow.fontSize = style.fontSize;
			shadow.text = text;
			UpdateFont(shadow, style.font); shadow.lineSpacing = style.lineSpacing;
			shadow.alignment = style.alignment;
			
			// Shadow i uses offsets[i]. Pooled shadows beyond the offsets are hidden rather than
			// destroyed.
			if(i < style.offsets.Length) {
				shadow.pixelOffset = style.offsets[i];
				shadow.material.color = style.shadowColor;

				shadow.enabled = true;
			} else {
				//disable if more dropshadows exist than actually get used
				shadow.enabled = false;
			}
		}
	}

	protected void Render() {
		//Ignore null text.
		string text = this.text;
		// Must be set before texture is read below, since texture returns the clear image while
		// clear is true. An empty string still renders.
		clear = text == null;
		if(clear) return;

		// GetSize indexes dropshadows by offsets, so the pool must be grown first.
		if(style.offsets.Length > dropshadows.Count) {
			AddDropShadows(style.offsets.Length - dropshadows.Count);
		}

		// With overflow true the text is left unwrapped.
		if(texture.width > 0 && !style.overflow) {
			WordWrap(ref text, texture.width, texture.height, style);
		}

		// WordWrap measures by writing trial strings into the shared text objects, so the final
		// text is set only afterwards.
		SetTextSettings(text, style);
		Rect r = GetSize(text, style);

		// Last measured bounds, kept public for callers.
		bounds = r;
		SetOffsets(text, style, r);

		// Reassigned on each render because the camera is shared with other generators.
		renderCamera.targetTexture = renderTexture;
		renderCamera.Render();

		if(style.gradientBottom != Color.white || style.gradientTop != Color.white) { //No point in multiplying by white!
			gradient.top = style.gradientTop;
			gradient.bottom = style.gradientBottom;
			// Source and destination are the same texture, so the gradient is applied in place.
			gradient.OnRenderImage(renderCamera.targetTexture, renderCamera.targetTexture);
		}
	}

	/// <summary>
	/// Measures the text and all active shadows together. Overwrites the shared text objects'
	/// settings, and expects dropshadows to hold at least offsets.Length entries.
	/// </summary>
	public Rect GetSize(string text, StyleInfo style) {
		SetTextSettings(text, style);
		Rect r = foreground.GetScreenRect(renderCamera);
		for(int i = 0; i < style.offsets.Length; i++) {
			r = Math.Merge(r, dropshadows[i].GetScreenRect(renderCamera));
		}
		
		//For poorly spaced and offset text, width and height cal also be negative. Clamp these to zero.
		if(r.x < 0) {
			r.width += r.x; //|-15|, 10 = 10, 10-15  = -5, 10-(15-10) = 5
			r.x = 0f;
		}
		if(r.y < 0) {
			r.height += r.y; //|-15|, 10 = 10, 10-15  = -5, 10-(15-10) = 5
			r.y = 0f;
		}
		
		return r;
	}

	/// <summary>
	/// Word Wraps the text that's direct from a text file to the supplied maximum width.
	/// </summary>
	private int WordWrap(ref string text, float width, float height, StyleInfo info) {
		// Width that one space adds: ". ." at 30 with "." at 10 gives 10.
		float dotWidth = GetSize(".", info).width, spaceWidth = GetSize(". .", info).width - dotWidth * 2;
		// Splitting on ' ' only keeps newlines inside words. Empty entries from repeated spaces
		// are skipped, so runs of spaces collapse to one.
		string[] words = text.Split(' ');
		float lineWidth = width;
		string textNew = string.Empty;
		int lineCount = 1;
		
		for(int i = 0; i < words.Length; i++) {
			string word = words[i];

			if(word == string.Empty) continue;

			char c;
			string
				wordBuilder = string.Empty,
				lineBuilder = string.Empty;
			
			foreach(char t in word) {
				c = t;
				
				// Explicit newlines count toward maxLines. Once that is exceeded, the word is cut
				// to the segments gathered so far and the rest of the text is dropped.
				if(c == '\n') {
					lineCount++;
					
					//Separate from the lines already collected
					if(lineBuilder != string.Empty) {
						lineBuilder += '\n';
					}
					lineBuilder += wordBuilder;
					
					//break loop if textbox will overflow
					if(lineCount > info.maxLines) {
						//Add the rest of the word to the next line 
						word = lineBuilder;
						break;
					}
					
					//Finalise wordBuilder width-reducing the width of the word that came before it
					float wordBuilderWidth = 0;
					if(wordBuilder != string.Empty) { //check it's actually a word
						//Calculate the width of the string
						wordBuilderWidth = GetSize(wordBuilder, info).width;
					}
					wordBuilder = string.Empty;
					
					//Update the lineWidth available
					lineWidth = width - wordBuilderWidth;
				} else {
					wordBuilder += c;
				}
			}
			//End word autowrap
			
			//break loop if textbox will overflow
			if(lineCount > info.maxLines) {
				textNew += word;
				break;
			}
			
			float wordWidth = GetSize(word, info).width; //the natural width of the current word
			// True once anything sits on the line, so a word wider than the whole width on an
			// empty line is kept unbroken.
			bool lineWidthAlreadyReducedByTheScreenEdge = lineWidth < width;
			
			if(wordWidth > lineWidth && lineWidthAlreadyReducedByTheScreenEdge) {
				//The new word wont fit on this line, and has been reduced be an accessive amount of widths
				if(lineCount < info.maxLines) {
					// At maxLines the word and everything after it are dropped.
					lineCount++;
					textNew += '\n';		
					
					// The new line starts with the moved word's width already used.
					lineWidth = width - wordWidth;
				} else {
					//textbox size reached. Don't add new word.
					break;
				}
			} else {
				//The next word fits in this line: concatinate
				lineWidth -= wordWidth;
			}
			
			lineWidth -= spaceWidth; //Calculation of spaces that lie between words - not appreciated by GUIStyle.CalcSize (Unity)
			
			// Every kept word gets a trailing space, including the last.
			textNew += word + " ";
		}

		text = textNew;
		// Render ignores this count.
		return Mathf.Min(lineCount, info.maxLines);
	}
	
	/// <summary>
	/// The owner must call this regularly. It redraws whenever style.changed is set.
	/// </summary>
	public void Update() {
		if(style.changed) {
			Render();
		}
	}

	/// <summary>
	/// A class containing information on how text should be rendered by a TextGenerator.
	/// </summary>
	[Serializable]
	public class StyleInfo {
		/// <summary>
		/// The font to use.
		/// Make sure a default Unity font is not used, as they do not generate standalone material files.
		/// </summary>
		public Font _font;

		/// <summary>
		/// Font size to use.
		/// Recommended size for highest quality is between 32 and 64.
		/// </summary>
		public int _fontSize;

		/// <summary>
		/// Color to use for the foreground text.
		/// </summary>
		public Color _color;

		/// <summary>
		/// Color to use for dropshadow text (if the text style has any)
		/// </summary>
		public Color _shadowColor;

		/// <summary>
		/// Color applied to the bottom of the text.
		/// </summary>
		public Color _gradientBottom;

		/// <summary>
		/// Color applied to the top of the text.
		/// </summary>
		public Color _gradientTop;

		/// <summary>
		/// Pixel offsets (relative to foreground) for all drop shadows.
		/// </summary>
		public Vector2[] _offsets;

		/// <summary>
		/// Alignment to use for text.
		/// </summary>
		public TextAlignment _alignment;

		/// <summary>
		/// Returns the anchoring point for the text. See TextAnchor for options.
		/// </summary>
		/// <value>The anchor.</value>
		public TextAnchor _anchor;

		/// <summary>
		/// Line Spacing multiplier
		/// </summary>
		public float _lineSpacing;
		/// <summary>
		/// Serialized field names are Unity's save keys, so renaming one loses values stored in
		/// existing assets. overflow true disables wrapping, and maxLines caps the wrapped lines.
		/// </summary>
		public bool _overlflow;
		public int _maxLines;

		/// <summary>
		/// Passing no offsets gives an empty params array, not null, so offsets.Length is safe.
		/// Alignment is never set by any constructor and stays TextAlignment.Left. Through the
		/// longest overload the defaults are line spacing 1, no overflow and 10 lines.
		/// </summary>
		public StyleInfo() : this(null, 16, TextAnchor.MiddleCenter, Color.white, Color.black, Color.white, Color.white) {}
		public StyleInfo(Font font, int fontSize, Color color) : this(font, fontSize, TextAnchor.MiddleCenter, color, Color.black, Color.white, Color.white) {}
		public StyleInfo(Font font, int fontSize, TextAnchor anchor, Color color) : this(font, fontSize, anchor, color, Color.black, Color.white, Color.white) {}
		public StyleInfo(Font font, int fontSize, TextAnchor anchor, Color color, Color shadowColor, params Vector2[] offsets) : this(font, fontSize, anchor, color, shadowColor, Color.white, Color.white, offsets) {}
		public StyleInfo(Font font, int fontSize, TextAnchor anchor, Color color, Color shadowColor, Color gradientBottom, Color gradientTop, params Vector2[] offsets)
			: this(font, fontSize, anchor, color, shadowColor, gradientBottom, gradientTop, 1, false, 10, offsets) { }

		public StyleInfo(Font font, int fontSize, TextAnchor anchor, Color color, Color shadowColor, Color gradientBottom, Color gradientTop, float lineSpacing, bool overflow, int maxLines, params Vector2[] offsets) {
			this.font = font;
			this.fontSize = fontSize;
			this.color = color;
			this.shadowColor = shadowColor;
			this.gradientBottom = gradientBottom;
			this.gradientTop = gradientTop;
			this.offsets = offsets;
			this.anchor = anchor;
			this.lineSpacing = lineSpacing;
			this.overflow = overflow;
			this.maxLines = maxLines;
			
			// Marks a new style dirty so the next Update renders it.
			changed = true;
		}

		public Font font {
			get { return _font; }
			set {
				_font = value;
				changed = true;
			}
		}

		public int fontSize {
			get { return _fontSize; }
			set {
				_fontSize = value;
				changed = true;
			}
		}

		public Color color {
			get { return _color; }
			set {
				_color = value;
				changed = true;
			}
		}

		public Color shadowColor {
			get { return _shadowColor; }
			set {
				_shadowColor = value;
				changed = true;
			}
		}

		public Color gradientBottom {
			get { return _gradientBottom; }
			set {
				_gradientBottom = value;
				changed = true;
			}
		}

		public Color gradientTop {
			get { return _gradientTop; }
			set {
				_gradientTop = value;
				changed = true;
			}
		}

		public Vector2[] offsets {
			get { return _offsets; }
			set {
				_offsets = value;
				changed = true;
			}
		}

		public TextAlignment alignment {
			get { return _alignment; }
			set {
				_alignment = value;
				changed = true;
			}
		}

		public TextAnchor anchor {
			get { return _anchor; }
			set {
				_anchor = value;
				changed = true;
			}
		}

		public float lineSpacing {
			get { return _lineSpacing; }
			set {
				_lineSpacing = value;
				changed = true;
			}
		}

		public bool overflow {
			get { return _overlflow; }
			set {
				_overlflow = value;
				changed = true;
			}
		}

		public int maxLines {
			get { return _maxLines; }
			set {
				_maxLines = value;
				changed = true;
			}
		}

		/// <summary>
		/// Set by every setter. Update re-renders while it is true.
		/// </summary>
		internal bool changed { get; set; }

		public override string ToString() {
			return string.Format("[StyleInfo: font={0}, fontSize={1}, color={2}, shadowColor={3}, gradientBottom={4}, gradientTop={5}, offsets={6}, alignment={7}]", 
			                     font, fontSize, color, shadowColor, gradientBottom, gradientTop, offsets, anchor);
		}
	}
}
