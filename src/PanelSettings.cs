/*
 * Settings panel that shows the music and sound toggles from PlayerPrefs, treating a missing key
 * as on, and saves each toggle change as 1 or 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSettings : PanelBase
{
    public Toggle ToggleMusic;

    public Toggle ToggleSound;

    bool open_;

    protected override void OnOpen()
    {
        ToggleMusic.isOn = !PlayerPrefs.HasKey("music-on") || PlayerPrefs.GetInt("music-on") == 1;
        ToggleSound.isOn = !PlayerPrefs.HasKey("sound-on") || PlayerPrefs.GetInt("sound-on") == 1;
        open_ = true;
    }

    protected override void OnClose()
    {
        open_ = false;
    }

    public void OnToggleMusic()
    {
        // Setting isOn in OnOpen can fire this callback before open_ is set, so such calls write
        // nothing.
        if (open_)
        {
            PlayerPrefs.SetInt("music-on", ToggleMusic.isOn ? 1 : 0);
        }
    }

    public void OnToggleSound()
    {
        if (open_)
        {
            PlayerPrefs.SetInt("sound-on", ToggleSound.isOn ? 1 : 0);
        }
    }
}
