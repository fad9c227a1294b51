/*
 * Image effect that has the RefractionRenderer render its refraction texture, then blits the
 * source through the inherited material using it.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/PostRefract")]
public class PostRefract : ImageEffectBase {
   public RefractionRenderer rennie;
   public float power = 5.0f;
   
   // Called by the camera to apply the image effect
   void OnRenderImage (RenderTexture source, RenderTexture destination) {
      rennie.CalculateRefraction();      
      material.SetTexture("_Bump", rennie.texture);
      material.SetFloat("_Power", power);
      // One-pixel step in screen UV, for example 1/1920 on a 1920-wide screen.
      material.SetFloat("_XFrac", 1f/Screen.width);
      material.SetFloat("_YFrac", 1f/Screen.height);
      Graphics.Blit(source, destination, material);
  }
}
