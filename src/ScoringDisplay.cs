/*
 * Shows the latest awarded score and the latest comment as text that fades in, holds and fades
 * out. Each is driven by its own coroutine, which sets an alpha that OnGUI reads. DisplayScore and
 * DisplayComment take the same arguments as Scoring's award and comment events. Both do nothing in
 * tutorial mode.
 */
using EventTools;
using UnityEngine;

public class ScoringDisplay : MonoBehaviour
{
	public GUIStyleAsset scoreTitleStyle;
	public GUIStyleAsset commentStyle;

	private int lastScore = 0;
	private float scoreAlpha = 0;
	private float commentAlpha = 0;
	private string lastComment = string.Empty;
	
	public void DisplayScore(Combatant combatant, int score)
	{
		if(TutorialMode.tutorialEnabled)
			return;
		lastScore = score;

		// The coroutine is started by name so a new call can stop the running fade and restart it
		// from zero alpha.
		StopCoroutine("DoDisplayScore");
		StartCoroutine("DoDisplayScore");
	}

	private System.Collections.IEnumerator DoDisplayScore()
	{
		scoreAlpha = 0;
		var t = new Timer(0.1f);
		while(t)
		{
			scoreAlpha = t.progress;
			yield return null;
		}

		t = new Timer(2);
		while(t)
			yield return null;
		
		t = new Timer(0.5f);
		while(t)
		{
			scoreAlpha = 1 - t.progress;
			yield return null;
		}
		scoreAlpha = 0;
	}

	public void DisplayComment(Combatant combatant, string comment)
	{
		if(TutorialMode.tutorialEnabled)
			return;
		lastComment = comment;
		
		StopCoroutine("DoDisplayComment");
		StartCoroutine("DoDisplayComment");
	}
	
	private System.Collections.IEnumerator DoDisplayComment()
	{
		commentAlpha = 0;
		var t = new Timer(0.1f);
		while(t)
		{
			commentAlpha = t.progress;
			yield return null;
		}
		
		t = new Timer(2);
		while(t)
			yield return null;
		
		t = new Timer(0.5f);
		while(t)
		{
			commentAlpha = 1 - t.progress;
			yield return null;
		}
		commentAlpha = 0;
	}
	
	#region Graphics Helpers

	private void DrawBeveledText(Rect r, string txt, GUIStyle guiStyle)
	{
		// blackStyle is the same GUIStyle object as guiStyle, so the first label draws in black.
		// The second label, one pixel up and left in the original color, sits on top of it as a
		// bevel.
		GUIStyle blackStyle = guiStyle;
		Color normal = blackStyle.normal.textColor;
		blackStyle.normal.textColor = Color.black;
		GUI.Label(r, txt, guiStyle);
		r.x--;
		r.y--;
		blackStyle.normal.textColor = normal;
		GUI.Label(r, txt, guiStyle);
		guiStyle.normal.textColor = normal;
	}

	private void OnGUI()
	{
		DrawScoring();
		DrawCommentary();
	}

	private void DrawScoring()
	{
		var old		= GUI.color;
		var color	= GUI.color;
		color.a = scoreAlpha;
		GUI.color = color;

		var r				= Master2D.Rectangle("Scoring_Table", 0, 0);
		DrawBeveledText(r, "SCORE", scoreTitleStyle.guiStyle);
		// This is a copy, so setting white here leaves the asset's title style unchanged.
		var valueStyle		= new GUIStyle(scoreTitleStyle.guiStyle);
		valueStyle.normal.textColor = Color.white;

		r					= Master2D.Rectangle("Scoring_Table", 1, 0);
		DrawBeveledText(r, "+" + lastScore, valueStyle);
		
		GUI.color			= old;
	}

	private void DrawCommentary()
	{
		var old		= GUI.color;
		var color	= GUI.color;

		color.a			= commentAlpha;
		GUI.color		= color;

		// comment text
		var r			= Master2D.RectangleRow("Scoring_Table", 1);
		DrawBeveledText(r, lastComment, commentStyle.guiStyle);
		
		GUI.color		= old;
	}
	
	#endregion
}
