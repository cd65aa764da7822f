/*
 * Holds a single instance with two audio sources, the first for music and the second for effects.
 * The on/off settings are read from PlayerPrefs, where a missing key means on. Kill clips are
 * chosen by a kill count.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {

    public AudioClip[] killingSounds;

    private AudioSource musicPlayer_;
    private AudioSource soundPlayer_;
    private bool musicOn_;
    private bool soundOn_;

    private static SoundManager inst_;
    public static SoundManager Inst {
        get { return inst_;  }
    }

    void Awake()
    {
        var arr = GetComponents<AudioSource>();
        musicPlayer_ = arr[0];
        soundPlayer_ = arr[1];

        inst_ = this;

        musicOn_ = !PlayerPrefs.HasKey("music-on") || PlayerPrefs.GetInt("music-on") == 1;
        soundOn_ = !PlayerPrefs.HasKey("sound-on") || PlayerPrefs.GetInt("sound-on") == 1;

        musicPlayer_.enabled = musicOn_;
    }

    public void PlayKill(Actor actor, int killed)
    {
        if (!soundOn_)
        {
            return;
        }

        // Kill counts start at 1, and counts past the array reuse the last clip: with 3 clips the
        // fifth kill plays index 2. A null entry within range plays nothing.
        int i = killed - 1;

        if (i < killingSounds.Length)
        {
            if (killingSounds[i] != null)
            {
                soundPlayer_.PlayOneShot(killingSounds[i]);
            }
        }
        else
        {
            soundPlayer_.PlayOneShot(killingSounds[killingSounds.Length - 1]);
        }
        
    }
}
