/*
 * Renders refraction layers into a quarter-resolution texture in two passes on this object's
 * camera, for PostRefract to sample.
 */
using UnityEngine;

public class RefractionRenderer : MonoBehaviour {
   public RenderTexture texture {
      get {
         if (_texture == null) {
            // Sized once on first access: a 1920x1080 screen gives 480x270 with a 24-bit depth
            // buffer.
            _texture = new RenderTexture(Screen.width/4, Screen.height/4, 24);
         }
         return _texture;
      }
   }
   private RenderTexture _texture;
   public LayerMask refractionLayers;
   public Shader writeZ;   
   
   private LayerMask normalLayers;
   
	// Use this for initialization
	void Start () {
      normalLayers.value = ~refractionLayers.value;
   }

   public RenderTexture CalculateRefraction(){
      camera.targetTexture = texture;
      camera.backgroundColor = new Color(0.5f, 0.5f, 1f, 0f);
      camera.clearFlags = CameraClearFlags.SolidColor;
      camera.cullingMask = normalLayers.value;
      // The first pass draws all non-refraction layers with writeZ after clearing; the second pass
      // does not clear, so refraction layers render over the first pass's contents.
      camera.RenderWithShader(writeZ, "");
      camera.clearFlags = CameraClearFlags.Nothing;
      camera.cullingMask = refractionLayers.value;
      camera.Render();            
      return texture;
   }

   void OnDestroy() {
      if (_texture != null) Destroy(_texture);
   }
}
