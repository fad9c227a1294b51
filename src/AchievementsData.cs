/*
 * Holds the downloaded achievement list and records in GameService.loggedIn whether that download
 * succeeded; on failure the list is empty, so Find returns null.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsData : JSORM {
	public const string path = "api/achievements";
	
	public List<Achievement> results;
	
	public Achievement Find(int ID) {
		return results.Find(a => a.id == ID);
	}

	public void LoadFromWWW(WWW www) {
		if (string.IsNullOrEmpty(www.error))
		{
			Parse(www.text, true);
			GameService.loggedIn = true;
		} else {
			GameService.loggedIn = false;
			results = new List<Achievement> ();
		}
	}
}
