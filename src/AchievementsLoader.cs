/*
 * Downloads the achievement list as an initializer step; achievements stays null and finished
 * stays false until the response has been parsed.
 */
using UnityEngine;
using System.Collections;

public class AchievementsLoader : Initializer {
	private bool _finished;
	override public bool finished { get { return _finished; } }
	public AchievementsData achievements { get; set; }
	
	override public IEnumerator Initialize() {
		WWW www;
		www = new WWW(Paths.ToPlatformURI(AchievementsData.path));
		yield return www;
		achievements = new AchievementsData();

		achievements.LoadFromWWW(www);
		_finished = true;
	}
}
