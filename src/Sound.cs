using UnityEngine;

/// <summary>
/// On "GameSound". The sound and music choices are static, so they hold in every scene; they start on,
/// and Menu.LoadSettings applies the saved ones.
/// </summary>
public class Sound : MonoBehaviour
{
    private static bool soundOn = true, musicOn = true;

    [SerializeField] private AudioSource music;

    private void Awake()
    {
        music.mute = !musicOn;
    }

    public static bool IsOn() { return soundOn; }

    public bool IsMusicOn() { return musicOn; }

    public void SoundOn()
    {
        soundOn = true;
        PlayerPrefs.SetInt("Sound", 1);
    }

    public void SoundOff()
    {
        soundOn = false;
        PlayerPrefs.SetInt("Sound", -1);
    }

    public void MusicOnOff()
    {
        musicOn = !musicOn;
        PlayerPrefs.SetInt("Music", musicOn ? 1 : -1);
        music.mute = !musicOn;
    }
}
