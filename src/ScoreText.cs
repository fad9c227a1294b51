using UnityEngine;

public class ScoreText : MonoBehaviour {
	
	public TextGeneratorNew.StyleInfo style;
	
	private TextGeneratorNew texgen;
	
	// Use this for initialization
	void Start () {
		// The size of the GUI element
		Rect rect = Master2D.Rectangle("SCORE_TEXT");
		texgen = new TextGeneratorNew((int)rect.width,(int)rect.height,style);
		
		// Setting the text to something
		texgen.text = Time.time.ToString("F2");
	}
	
	void OnGUI () {
		// The size of the GUI element
		Rect rect = Master2D.Rectangle("SCORE_TEXT");
		
		// Set the text
		texgen.text = Time.time.ToString("F2");
		
		// The box is drawn first so the text texture lands on top of it.
		GUI.Box(rect, string.Empty);
		GUI.DrawTexture(rect, texgen.texture);
		
		//Debug to try and center the text
		rect.width = texgen.bounds.width;
		rect.height = texgen.bounds.height;
		GUI.Box(rect, string.Empty);
	}
}
