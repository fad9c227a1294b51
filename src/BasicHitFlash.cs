/*
 * Flashes a renderer's materials by ramping the w component of their _FresCol vector up over
 * fadeInTime and back down over fadeOutTime. Glow restarts the flash, stopping a running one
 * first.
 */
using UnityEngine;
using System.Collections;

public class BasicHitFlash : MonoBehaviour
{

	public Renderer renderer;
	Material[] materials;

	public float fadeInTime = 0.1f;
	public float fadeOutTime = 0.3f;

	protected virtual void Start()
	{
		SetupMaterials();
		SetGlowAlpha(0);
	}

	void SetupMaterials()
	{
		// Renderer.materials returns per-renderer instances, so the flash leaves shared material
		// assets untouched.
		materials = renderer.materials;
	}

	public Coroutine Glow()
	{
		StopCoroutine("DoGlow");
		SetGlowAlpha(0);

		return StartCoroutine("DoGlow");
	}

	IEnumerator DoGlow()
	{
		// Waits one frame before fading in.
		yield return null;
		SetGlowAlpha(0);
		Timer timer = new Timer(fadeInTime);
		while(timer)
		{
			SetGlowAlpha(timer.progress);
			yield return null;
		}

		timer = new Timer(fadeOutTime);
		while(timer)
		{
			SetGlowAlpha(1 - timer.progress);
			yield return null;
		}

		SetGlowAlpha(0);
	}

	void SetGlowAlpha(float alpha)
	{
		for(int i = 0; i < materials.Length; i++)
		{
			Material m = materials[i];
			if(m.HasProperty("_FresCol"))
			{
				Vector4 vec4 = materials[i].GetVector("_FresCol");
				vec4.w = alpha;
				m.SetVector("_FresCol", vec4);
			}
		}
	}

}
