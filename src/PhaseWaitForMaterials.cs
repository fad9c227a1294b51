/*
 * Rebuilds the procedural materials found on the renderers of the listed objects, including
 * inactive children, and completes the phase once none of them is still processing. Initialize,
 * called from the base OnStart, collects the materials and starts their rebuild. OnActivate then
 * polls FinishedBuildingTextures once per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PhaseWaitForMaterials : LevelPhase
{
	public List<GameObject> gameObjects;
	LinkedList<ProceduralMaterial> building = new LinkedList<ProceduralMaterial>();

	public override void Initialize()
	{
		FindAndBuildProceduralTextures();
	}

	public override void OnActivate()
	{
		base.OnActivate();

		StartCoroutine("WaitWhileMattiesBuilding");
	}

	IEnumerator WaitWhileMattiesBuilding()
	{
		bool busy = true;
		while (busy)
		{
			busy = !FinishedBuildingTextures();
			yield return null;
		}
		completed = true;
	}

	void FindAndBuildProceduralTextures()
	{
		var textureQuery = from o in gameObjects
											 from rennie in o.GetComponentsInChildren<Renderer>(true)
											 from material in rennie.sharedMaterials
											 select material;

		foreach (Material material in textureQuery)
		{
			if (material is ProceduralMaterial)
			{
				ProceduralMaterial proceduralMaterial = (ProceduralMaterial)material;
				// A material that is already processing is not restarted, but it is still tracked,
				// so the phase also waits for it.
				if (!proceduralMaterial.isProcessing)
				{
					proceduralMaterial.RebuildTextures();
				}
				building.AddLast(proceduralMaterial);
			}
		}
	}

	/// <summary>
	/// Finished materials are removed from the front of the list until one still processing is
	/// found; the materials after it are checked on a later call. An empty list returns true, so
	/// with no procedural materials the phase completes after one frame.
	/// </summary>
	public bool FinishedBuildingTextures()
	{
		var next = building.First;
		while (next != null)
		{
			LinkedListNode<ProceduralMaterial> node = next;
			next = next.Next;

			ProceduralMaterial proceduralMaterial = node.Value;
			if (!proceduralMaterial.isProcessing)
			{
				// Woo hoo. Done processing.
				building.Remove(node);
			}
			else
			{
				// Still processing. Back to pool. 
				return false;
			}
		}
		// Not busy!
		return true;
	}
}
