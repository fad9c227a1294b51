/*
 * Binds three optional HUD icon buttons to game settings: a fullscreen toggle, an audio toggle and
 * a button that toggles the pause screen. Awake wires only the buttons that are assigned. Each
 * setup sets a starting texture and subscribes to press, enter and exit. The fullscreen and audio
 * icons pick their texture from the current setting, so they show the on or off state, and switch
 * to a hover variant while the pointer is over them.
 */
using UnityEngine;

public class AVButtons : MonoBehaviour
{
	public Texture2D fullscreen_on_normal;
	public Texture2D fullscreen_on_hover;
	public Texture2D fullscreen_off_normal;
	public Texture2D fullscreen_off_hover;

	public Texture2D audio_on_normal;
	public Texture2D audio_on_hover;
	public Texture2D audio_off_normal;
	public Texture2D audio_off_hover;

	public Texture2D settings_normal;
	public Texture2D settings_hover;

	public HUDIconButton fullscreenButton;
	public HUDIconButton settingsButton;
	public HUDIconButton audioButton;

    private PauseScreen _pause;
    /// <summary>
    /// The pause screen is looked up by tag on first use and then cached, so no lookup happens
    /// until the settings button is first pressed.
    /// </summary>
    private PauseScreen pause { get { return _pause ?? (_pause = Hierarchy.GetComponentWithTag<PauseScreen>()); }  }

	void Awake ()
	{
		if (fullscreenButton != null) SetupFullscreenButton();
		if (settingsButton != null) SetupSettingsButton();
		if (audioButton != null) SetupAudioButton();
	}

	void SetupFullscreenButton ()
	{
		fullscreenButton.texture = Screen.fullScreen ? fullscreen_on_normal : fullscreen_off_normal;

		fullscreenButton.onDown.Subscribe(() =>
		{
            GameSettings.ToggleFullScreen();

            // The pointer is still over the button when it is pressed, so the hover variant of the
            // state just read is shown.
            fullscreenButton.texture = Screen.fullScreen ? fullscreen_on_hover : fullscreen_off_hover;
		});

		fullscreenButton.onEnter.Subscribe(() =>
		{
			fullscreenButton.texture = Screen.fullScreen ? fullscreen_on_hover : fullscreen_off_hover;
		});

		fullscreenButton.onExit.Subscribe(() =>
		{
            fullscreenButton.texture = Screen.fullScreen ? fullscreen_on_normal : fullscreen_off_normal;
		});
	}

	void SetupSettingsButton ()
	{
		settingsButton.texture = settings_normal;

		settingsButton.onDown.Subscribe(() =>
		{
		    pause.Toggle();
		});

		settingsButton.onEnter.Subscribe(() =>
		{
			settingsButton.texture = settings_hover;
		});

		settingsButton.onExit.Subscribe(() =>
		{
			settingsButton.texture = settings_normal;
		});
		
	}
	void SetupAudioButton ()
	{
		audioButton.texture = GameSettings.audioMode == GameSettings.AudioMode.on ? audio_on_normal : audio_off_normal;

		audioButton.onDown.Subscribe(() =>
		{
		    GameSettings.ToggleAudio();

		    // ToggleAudio has already changed audioMode, so the icon shows the new mode in its
		    // hover form.
		    audioButton.texture = GameSettings.audioMode == GameSettings.AudioMode.on
		                              ? audio_on_hover
		                              : audio_off_hover;
		});

		audioButton.onEnter.Subscribe(() =>
		{
		    audioButton.texture = GameSettings.audioMode == GameSettings.AudioMode.on
		                              ? audio_on_hover
		                              : audio_off_hover;
		});

		audioButton.onExit.Subscribe(() =>
		{
		    audioButton.texture = GameSettings.audioMode == GameSettings.AudioMode.on
		                              ? audio_on_normal
		                              : audio_off_normal;
		});
	}
}
