/*
 * Hides the difficulty GUI, quality settings GUI and FPS counter at start; setting isEnabled
 * toggles all three components together.
 */
using UnityEngine;

public class TempHudHideThing : MonoBehaviour
{
	public DifficultyGUI difficultyGUI;
	public QualitySettingsGUI qualitySettingsGUI;
	public FPSCounter fps;
	private bool _isEnabled = true;

	private bool isEnabled {
		get { return _isEnabled; }
		set {
			_isEnabled = value;
			difficultyGUI.enabled = value;
			qualitySettingsGUI.enabled = value;
			fps.enabled = value;
		}
	}
	void Start()
	{
		isEnabled = false;
	}
}
