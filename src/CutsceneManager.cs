/*
 * Keeps a registry of cutscenes by name and a set of requesters holding cutscene mode; the game is
 * in a cutscene while any requester is held, and StartCutScene and EndCutScene events fire on the
 * transitions.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutsceneManager : MonoBehaviour
{
	static CutsceneManager _inst;
	public static CutsceneManager inst
	{
		get { return _inst == null ? _inst = Hierarchy.GetComponentWithTag<CutsceneManager>("CutsceneManager") : _inst; }
	}
	
	public static bool inCutscene
	{
		get { return inst.triggers.Count > 0; }
	}
	
	Dictionary<string, Cutscene> cutscenes = new Dictionary<string, Cutscene>();
	public static void Register(Cutscene cutscene)
	{
		// Dictionary.Add throws on a duplicate cutsceneName.
		inst.cutscenes.Add(cutscene.cutsceneName, cutscene);
	}
	
	public static Cutscene Find(string name)
	{
		return inst.cutscenes[name];
	}

	List<MonoBehaviour> triggers = new List<MonoBehaviour>();
	public void AddCutscene(MonoBehaviour requester)
	{
		if(!inst.triggers.Contains(requester)) {
			if(!inCutscene) GameEvents.OnGameStateEvent(GameEventType.StartCutScene);
			inst.triggers.Add(requester);
		}
	}
	
	public void RemoveCutscene(MonoBehaviour requester)
	{
		inst.triggers.Remove(requester);
		// Fires whenever the set is empty afterwards, even if requester was not held.
		if(!inCutscene) GameEvents.OnGameStateEvent(GameEventType.EndCutScene);
	}
}
