// The fight scene's scoring part, added to what Fight() built: Scoring's tag, the score and comment floaters on the
// scene's FloaterPool, and the achievement pop-up (AchievementDisplay) with placeholder pictures and sound.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes {
	/// <summary>
	/// Finds Scoring by object name, since it has no tag until this runs, and the pool by its
	/// "FloaterPool" tag. It then adds score and comment floaters and the achievement pop-up.
	/// </summary>
	static partial void FightScoring() {
		Layout("ScoreFloater", 375, 190, 200, 50, "CommentFloater", 300, 240, 350, 40,
			"AchievementBackground", 300, 385, 350, 100, "AchievementLogo", 310, 395, 80, 80,
			"AchievementTitle", 400, 395, 240, 30, "AchievementName", 400, 430, 240, 40);
		// ScoreHud and Achievements find Scoring and ScoreFloaters by the tags named after them.
		var scoring = GameObject.Find("Scoring").GetComponent<Scoring>();
		// The "Scoring" tag is set here so that ScoreHud and Achievements can find the component.
		scoring.tag = "Scoring";
		var pool = GameObject.FindWithTag("FloaterPool").GetComponent<FloaterPool>();
		GameObject scoreFloater = ScoringFloater("ScoreFloater", 32), commentFloater = ScoringFloater("CommentFloater", 24);
		// Arrays can't grow, so the pool's existing entries are copied into a list, the new ones
		// appended, and the result turned back into an array. The message floater's 4 copies come
		// first, then 4 score and 3 comment copies, 11 in all.
		pool.floaters = new List<FloaterPool.FloaterInfo>(pool.floaters) {
			new FloaterPool.FloaterInfo { floater = scoreFloater, amount = 4 }, new FloaterPool.FloaterInfo { floater = commentFloater, amount = 3 } }.ToArray();
		var scores = Add<ScoreFloaters>("ScoreFloaters", "ScoreFloaters");
		(scores.scoring, scores.floater) = (scoring, scoreFloater);
		var comments = Add<CommentFloaters>("CommentFloaters");
		(comments.scoring, comments.floater) = (scoring, commentFloater);

		var display = Add<AchievementDisplay>("AchievementDisplay");
		display.background = ScoringIcon("AchievementBackground", display.transform, Texture("achievementBackground", 350, 100));
		display.logo = ScoringIcon("AchievementLogo", display.transform, null);
		display.title = ScoringIcon("AchievementTitle", display.transform, null);
		display.achievementName = ScoringIcon("AchievementName", display.transform, null);
		display.titleStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 20, Color.white);
		display.nameStyle = new TextGeneratorNew.StyleInfo(Font("Regular"), 28, Color.white);
		display.achievementMessageSound = Sound("achievementUnlocked");
		display.picture = display.gameObject.AddComponent<AchievementPicture>();
		display.picture.fallbackPicture = Texture("achievement");
		// Each Achievements.Type value gets the texture "achievement_" plus its lowercased name.
		// Any type that finds no picture falls back to the "achievement" texture.
		display.picture.picturesData = Array.ConvertAll((Achievements.Type[])Enum.GetValues(typeof(Achievements.Type)),
			t => new AchievementPicture.PictureInfo { type = t, picture = Texture("achievement_" + t.ToString().ToLower()) });
	}

	/// <summary>
	/// Builds a parentless icon with a Floater on the same object, styled Regular in white at
	/// fontSize. It returns the prefab EngineHost.MakePrefab gives back.
	/// </summary>
	static GameObject ScoringFloater(string element, int fontSize) {
		HUDIcon icon = ScoringIcon(element, null, null);
		var f = icon.gameObject.AddComponent<Floater>();
		(f.element2D, f.icon) = (element, icon);
		f.style = new TextGeneratorNew.StyleInfo(Font("Regular"), fontSize, Color.white);
		return EngineHost.MakePrefab(icon.gameObject);
	}

	/// <summary>
	/// Unlike HudIcon, the object is named element + "Icon", while the rectangle keeps the plain
	/// element name.
	/// </summary>
	static HUDIcon ScoringIcon(string element, Transform parent, Texture2D texture) {
		var icon = Object(element + "Icon", null, parent).AddComponent<HUDIcon>();
		icon.rectangleSettings.element2DName = element;
		icon._texture = texture;
		return icon;
	}
}
