/*
 * Keeps audio and quality settings in static fields, saves them through EncryptedPrefs and applies
 * them immediately. The static constructor loads both when the class is first used. Muting adds a
 * zero volume modifier, keyed by a hidden persistent GameSettings component, to the SFX, music and
 * interface channels; unmuting removes it. Fullscreen toggling switches between a fixed 950x500
 * window and a fullscreen resolution read on the first toggle.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour
{
    private static UnityEngine.Resolution[] resolutions;
    private static UnityEngine.Resolution nativeResolution;
    private static UnityEngine.Resolution fullScreenResolution;
    private static UnityEngine.Resolution maxResolution;
    private static UnityEngine.Resolution windowedResolution;

    /// <summary>
    /// This component exists only as the key for the channel volume modifiers. It is created on
    /// demand and kept across scene loads.
    /// </summary>
    private static GameSettings _instance;

    public static EventInfo<Quality> onQualityChanged = new EventInfo<Quality>();

    public static AudioMode audioMode = AudioMode.on;
    public static Quality quality = Quality.Fantastic;

    static GameSettings()
    {
        // Static field initializers run before this body, so onQualityChanged already exists when
        // Load invokes it.
        Load();
    }

    private static GameSettings instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject settingsObject = new GameObject("GameSettings");
                _instance = settingsObject.AddComponent<GameSettings>();
                DontDestroyOnLoad(settingsObject);
            }
            return _instance;
        }
    }

    public static bool isStandalone
    {
        get
        {
            return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer;
        }
    }

    public static void Load()
    {
        // The stored ints are cast back to the enums. A missing entry defaults to on and
        // Fantastic.
        audioMode = (AudioMode)EncryptedPrefs.GetInt("_audio", (int)AudioMode.on);
        ApplyAudio();
        
        quality = (Quality)EncryptedPrefs.GetInt("_quality", (int)Quality.Fantastic);
        ApplyQualitySettings();
    }

    private static void GetResolutions()
    {
        resolutions = Screen.resolutions;
        // This needs at least one listed resolution; the last entry is taken as both the native
        // and the maximum resolution.
        nativeResolution = resolutions[resolutions.Length - 1];
        maxResolution = nativeResolution;

        windowedResolution = new Resolution();
        windowedResolution.width = 950;
        windowedResolution.height = 500;

        System.Text.StringBuilder resolutionLog = new System.Text.StringBuilder("Resolutions acquired:\n");
        for (int j = 0; j < resolutions.Length; j++)
        {
            Resolution resolution = resolutions[j];
            resolutionLog.Append("Resolution[").Append(j).Append("] = (").Append(resolution.width).Append("x").Append(resolution.height).Append(")\n");
            // The last entry equals maxResolution and always passes this test, so
            // fullScreenResolution ends up as that entry. For example, with 1280x720 then
            // 1920x1080 listed, 1920x1080 is kept.
            if (resolution.width <= maxResolution.width && resolution.height <= maxResolution.height)
                fullScreenResolution = resolution;
        }

        resolutionLog.Append("FullScreen Resolution = (").Append(fullScreenResolution.width).Append("x").Append(fullScreenResolution.height).Append(")");

        Debug.Log(resolutionLog.ToString());

    }

    public static void ToggleFullScreen()
    {
        if (resolutions == null) GetResolutions();
        // The direction depends on the current mode: fullscreen goes to the fixed window size, and
        // windowed goes to fullScreenResolution.
        if (Screen.fullScreen)
            Screen.SetResolution(windowedResolution.width, windowedResolution.height, false);
        else
            Screen.SetResolution(fullScreenResolution.width, fullScreenResolution.height, true);

		Playtomic.Log.CustomMetric("ToggleFullScreen", "GameSettings");
    }

    public static AudioMode ToggleAudio()
    {
        SetAudio(Arrays.CycleEnum(audioMode, 1));
        // SetAudio has already saved and applied the new mode, so the returned value is the one
        // now in effect.
        return audioMode;
    }

    public static void SetAudio(AudioMode target)
    {
        audioMode = target;
        EncryptedPrefs.Set("_audio", ((int) audioMode).ToString());
        ApplyAudio();
    }

    private static void ApplyAudio()
    {
        Channel sfxChannel = Channel.GetChannel(Channel.Identifier.SFX);
        Channel musicChannel = Channel.GetChannel(Channel.Identifier.MUSIC);
        Channel interfaceChannel = Channel.GetChannel(Channel.Identifier.INTERFACE);

        switch (audioMode)
        {
            case AudioMode.on:
                // Modifiers are keyed by the same instance in both branches, so removing one
                // undoes the earlier add.
                sfxChannel.RemoveVolumeModifier(instance);
                musicChannel.RemoveVolumeModifier(instance);
                interfaceChannel.RemoveVolumeModifier(instance);
                break;
            case AudioMode.off:
                sfxChannel.AddVolumeModifier(instance, 0);
                musicChannel.AddVolumeModifier(instance, 0);
                interfaceChannel.AddVolumeModifier(instance, 0);
                break;
        }
    }

    /// <summary>
    /// Saved prefs store these numeric values, so renumbering them would change how saved settings
    /// are read.
    /// </summary>
    public enum AudioMode { off = 0, on = 1 }
    
    public enum Quality { Good = 0, Great = 1, Fantastic = 2 }

    public static void SetQualitySetting(Quality quality)
    {
        GameSettings.quality = quality;
        EncryptedPrefs.Set("_quality", ((int)quality).ToString());
        ApplyQualitySettings();
    }

    private static void ApplyQualitySettings()
    {
        // The enum value is used directly as the quality level index: Good, Great and Fantastic
        // map to levels 0, 1 and 2.
        QualitySettings.SetQualityLevel((int)quality);
        
        // Listeners are notified on every apply, including the startup call from Load.
        onQualityChanged.Invoke(quality);
    }
}
