/*
 * Lazily looks up and caches the SkinnedCloth and SkinnedMeshRenderer on this object. The == null
 * checks use Unity's overloaded equality, so a destroyed component is fetched again.
 */
using UnityEngine;

public class ClothCorrection : MonoBehaviour
{

	SkinnedCloth _cloth;
	SkinnedCloth cloth
	{
		get
		{
			if(_cloth == null)
			{
				_cloth = GetComponent<SkinnedCloth>();
			}
			return _cloth;
		}
	}

	SkinnedMeshRenderer _skinnedMesh;
	SkinnedMeshRenderer skinnedMesh
	{
		get
		{
			if(_skinnedMesh == null)
			{
				_skinnedMesh = GetComponent<SkinnedMeshRenderer>();
			}
			return _skinnedMesh;
		}
	}

	public void SuspendSkirt()
	{

	}

}
