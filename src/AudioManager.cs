using UnityEngine;

/// <summary>
/// The saved sound settings; both are on unless saved off.
/// </summary>
public static class AudioManager
{
    public static bool MusicOn
    {
        get { return PlayerPrefs.GetInt("Audio.Music", 1) == 1; }
    }

    public static bool SFXOn
    {
        get { return PlayerPrefs.GetInt("Audio.SFX", 1) == 1; }
    }
}
