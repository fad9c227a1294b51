/*
 * Reads which character each entry's progress unlocks and works out which ones are still locked.
 * Until a download succeeds, a fixed default set of five names is locked, and UnlockAll empties
 * that set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UnlockData : JSORM {
	public string dwarf;
	public string unlocks;

	public int progress;
	public int max_progress;
}

public class UnlocksData : JSORM {
	public const string path = "api/unlocked";
	public List<UnlockData> results;
	
	private HashSet<string> _locked = new HashSet<string>(new string[] { "oin", "bombur", "ori", "kili", "dwalin" });
	public HashSet<string> locked { get { return _locked; } }
	
	/// <summary>
	/// Returns, in list order, each dwarf whose entry unlocks the given name; duplicate entries
	/// give duplicate names.
	/// </summary>
	public string[] MasterWhoToUnlock(string dwarf) {
		List<string> whoToUnlock = new List<string> ();
		foreach (UnlockData d in results)
			if (d.unlocks == dwarf)
				whoToUnlock.Add(d.dwarf);
		return whoToUnlock.ToArray ();
	}
	
	public void LoadFromWWW(WWW www) {
		bool failed = true;
		if (string.IsNullOrEmpty(www.error))
		{
			var unlocked = new HashSet<string> ();
			var locked = new HashSet<string> ();

			try {
				Parse(www.text, false);

				foreach (var unlockData in results)
				{
					// A name stays locked only if it has an entry below max and none at max; e.g.
					// entries 2/5 and 5/5 for one name leave it unlocked, and progress above max
					// adds to neither set.
					if (unlockData.progress < unlockData.max_progress)
						locked.Add(unlockData.unlocks);
					if (unlockData.progress == unlockData.max_progress)
						unlocked.Add(unlockData.unlocks);
				}

				foreach (var dwarf in unlocked) {
					if (locked.Contains(dwarf))
						locked.Remove(dwarf);
				}
				// Replaced only once the results have been read, so an exception keeps the previous
				// set.
				_locked = locked;
				failed = false;
			}catch(Exception e){
				DoNothing(e);}
		}

		// After a failed download or parse, results is empty, so MasterWhoToUnlock returns an
		// empty array.
		if (failed)
			results = new List<UnlockData>();
	}
	private void DoNothing (Exception e) {
	}

	public void UnlockAll() {
		_locked.Clear();
	}
}
