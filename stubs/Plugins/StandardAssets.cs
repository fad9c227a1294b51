// Stand-in for Unity's Standard Assets the scripts use: ImageEffectBase, SunShafts, BloomAndLensFlares, MouseLook.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour {
	public Shader shader;
	Material m_Material;

	protected virtual void Start() {
		// Switched off where image effects or the shader are unsupported.
		if (!SystemInfo.supportsImageEffects || !shader || !shader.isSupported)
			enabled = false;
	}

	protected Material material {
		get {
			if (m_Material == null)
				m_Material = new Material(shader);
			return m_Material;
		}
	}

	protected virtual void OnDisable() {
		if (m_Material)
			DestroyImmediate(m_Material);
	}
}

public class SunShafts : MonoBehaviour {
}

public class BloomAndLensFlares : MonoBehaviour {
}

// Turns its transform by the mouse axes, starting from the rotation last handed to SetRotation.
public class MouseLook : MonoBehaviour {
	public float sensitivityX = 15f, sensitivityY = 15f;
	float rotationX, rotationY;
	Quaternion originalRotation;

	void Start() {
		originalRotation = transform.localRotation;
	}

	void Update() {
		rotationX += Input.GetAxis("Mouse X") * sensitivityX;
		rotationY = Mathf.Clamp(rotationY + Input.GetAxis("Mouse Y") * sensitivityY, -60f, 60f);
		transform.localRotation = originalRotation * Quaternion.AngleAxis(rotationX, Vector3.up) * Quaternion.AngleAxis(-rotationY, Vector3.right);
	}

	public void SetRotation(Quaternion rotation) {
		originalRotation = rotation;
		rotationX = rotationY = 0f;
	}
}
