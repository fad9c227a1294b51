/*
 * Talks to the platform's score and achievement endpoints. Each request sends the JSON payload,
 * its HMAC-SHA256 signature made with apiKey and written as lowercase hex, and the API version as
 * form fields. UpdateAchievement filters out finished or just-completed achievements before
 * posting. On a completion response, the returned score is raised through onAchievementUnlocked
 * only if its signature matches one computed locally.
 */
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class RequestAuth {
	/// <summary>
	/// Two lowercase hex digits per byte, so a 32-byte SHA-256 hash gives 64 characters; e.g. bytes
	/// 0x0A, 0xFF give "0aff".
	/// </summary>
	public static string ByteToString(byte[] buff)
	{
		string sbinary = "";
		for (int i = 0; i < buff.Length; i++)
			sbinary += buff[i].ToString("x2"); // hex format
		return sbinary;
	}

	/// <summary>
	/// Key and data are ASCII-encoded, so non-ASCII characters become '?' before hashing.
	/// </summary>
	public static string GetSignature(string data, string key) {
		ASCIIEncoding encdr = new ASCIIEncoding();
		byte[] keyBytes = encdr.GetBytes(key);
		
		HMACSHA256 hmac = new HMACSHA256(keyBytes);

		byte[] textBytes = encdr.GetBytes(data);

		byte[] hashBytes = hmac.ComputeHash(textBytes);

		return ByteToString(hashBytes);
	}
}

public class GameService {
	/// <summary>
	/// Raised with the achievement and the score the server granted for it.
	/// </summary>
	public static EventInfo<Achievement, int> onAchievementUnlocked = new EventInfo<Achievement, int>();
	public static string apiKey = "YOUR_API_KEY";
	private static string apiVersion = "1.0";
	private static string pathAchievements = "api/achievements";
	private static string pathScores = "api/scores";

	/// <summary>
	/// Set by AchievementsData after its download, and checked before each achievement and score
	/// call in Achievements.
	/// </summary>
	public static bool loggedIn { get; set; }

	public static void AddScore(DifficultyGUI.Mode mode, int score) {
		Coroutines.Run(SendScore(mode, score));
	}

	/// <summary>
	/// Returns true when a request was started, not when it succeeded; the outcome is handled later
	/// in SendAchievement.
	/// </summary>
	public static bool UpdateAchievement(Achievement achievement) {
		// The achievement is already done and not repeatable
		if (achievement.progress == achievement.max_progress && achievement.repeatable == 0)
			return false;

		// The achievement is repeatable but has been completed in the current session -> do not repeat it immediately.
		if (achievement.repeatable == 1 && achievement.completedThisSession)
			return false;
		
		Coroutines.Run(SendAchievement(achievement));
		
		return true;
	}

	private static IEnumerator SendScore(DifficultyGUI.Mode mode, int score) {
		string uri = Paths.ToPlatformURI(pathScores);

		// Built by hand: the mode is sent as its enum number and character is always 0.
		string jsonString = "{ \"score\": " + score + ", \"gamemode\": " + (int) mode + ", \"character\": 0 }";
		string signature = RequestAuth.GetSignature(jsonString, apiKey);

		WWWForm form = new WWWForm();
		form.AddField("data", jsonString);
		form.AddField("signature", signature);
		form.AddField("version", apiVersion);
		
		WWW request = new WWW(uri, form);
		yield return request;

		Debug.Log ("Response: "+request.text);

		// Only the log message depends on the decoded status.
		if (string.IsNullOrEmpty(request.error))
		{
			// request successfull
			Hashtable json = (Hashtable) JSON.JsonDecode(request.text);
			string status = (string)json["status"];
			if (status == "OK") {
				Debug.Log("Posted score to leaderboard");
			}
		} else {
			// request failed
			Debug.Log("Error: " + request.error);
		}
	}
	private static IEnumerator SendAchievement(Achievement achievement) {
		string uri = Paths.ToPlatformURI(pathAchievements);
		
		// Each call reports one unit of progress for this id.
		string jsonString = "{ \"achievement_id\": \"" + achievement.id + "\", \"amount\": 1 }";
		string signature = RequestAuth.GetSignature(jsonString, apiKey);
		
		WWWForm form = new WWWForm();
		form.AddField("data", jsonString);
		form.AddField("signature", signature);
		form.AddField("version", apiVersion);
		
		WWW request = new WWW(uri, form);
		yield return request;
		
		Debug.Log ("Response: "+request.text);
		
		if (string.IsNullOrEmpty(request.error))
		{
			// request successfull
			Hashtable json = (Hashtable) JSON.JsonDecode(request.text);
			
			string status = (string)json["status"];
			string complete = (string)json["complete"];
			
			if (status == "OK") {
				// Progress is copied back only for non-repeatable achievements; the decoder gives
				// numbers as boxed floats, hence the double cast.
				if (achievement.repeatable == 0)
					achievement.progress = (int)(float)json["progress"];

				// Any non-empty complete value counts; completedThisSession then stops a
				// repeatable achievement from being sent again in this session.
				if (!string.IsNullOrEmpty(complete)) {
					achievement.completedThisSession = true;
					int score = (int)(float)json["score"];
					string scoreSignature = (string) json["signature"];
					// The server's signature must equal the HMAC of the score's decimal text with
					// the same key; on a mismatch no event is raised, but completedThisSession
					// stays set.
					string checkSignature = RequestAuth.GetSignature(score.ToString(), apiKey);
					if (scoreSignature == checkSignature)
						onAchievementUnlocked.Invoke(achievement, score);
				}
			}
		} else {
			// request failed
			Debug.Log("Error: " + request.error);
		}
	}
}
