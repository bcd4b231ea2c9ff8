using UnityEngine;

/// <summary>
/// There is no audio device here, so what would play is printed. The music name is kept across
/// scenes, and the mute flags are stored in PlayerPrefs.
/// </summary>
public static class SoundManager
{
    // The music that plays now (while unmuted), or null after StopMusic.
    public static string CurrentMusic { get; private set; }

    public static void PlayMusic(string name)
    {
        // Music loops, so starting the one already playing changes nothing.
        if (name == CurrentMusic)
            return;
        CurrentMusic = name;
        if (!GetMusicMuted())
            Debug.Log("Music: " + name);
    }

    public static void StopMusic()
    {
        CurrentMusic = null;
    }

    public static void PlaySound(string name)
    {
        if (!GetSoundMuted())
            Debug.Log("Sound: " + name);
    }

    public static void PlaySoundUI(string name)
    {
        PlaySound(name);
    }

    public static bool GetMusicMuted()
    {
        return PlayerPrefs.GetInt("musicMuted", 0) == 1;
    }

    public static void SetMusicMuted(bool muted)
    {
        PlayerPrefs.SetInt("musicMuted", muted ? 1 : 0);
        PlayerPrefs.Save();
        // Unmuting resumes the current music.
        if (!muted && CurrentMusic != null)
            Debug.Log("Music: " + CurrentMusic);
    }

    public static bool GetSoundMuted()
    {
        return PlayerPrefs.GetInt("soundMuted", 0) == 1;
    }

    public static void SetSoundMuted(bool muted)
    {
        PlayerPrefs.SetInt("soundMuted", muted ? 1 : 0);
        PlayerPrefs.Save();
    }
}
