/*
 * Backs the options screen's two toggles with PlayerPrefs: MuteAudio, where 0 means sound on, and
 * ControlMethod, where 0 shows TOUCH and 1 shows FOLLOW. Each toggle flips the stored value and
 * then redraws its label from PlayerPrefs. Start fills both labels, so keys that were never set
 * read as 0 and show ON and TOUCH.
 */
using UnityEngine;
using TMPro;

public class OptionsManager : MonoBehaviour
{
    public TextMeshProUGUI labelAudio;
    public TextMeshProUGUI labelControls;

    // Start is called before the first frame update
    void Start()
    {
        UpdateAudioLabel();
        UpdateControlsLabel();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ToggleAudio()
    {
        if (PlayerPrefs.GetInt("MuteAudio") == 0)
        {
            PlayerPrefs.SetInt("MuteAudio", 1);
            // AudioListener.pause stops all audio at once, alongside the saved flag.
            AudioListener.pause = true;
        }
        else
        {
            PlayerPrefs.SetInt("MuteAudio", 0);
            AudioListener.pause = false;
        }

        UpdateAudioLabel();
    }

    void UpdateAudioLabel()
    {
        if (PlayerPrefs.GetInt("MuteAudio") == 0)
        {
            labelAudio.text = "ON";
        }
        else
        {
            labelAudio.text = "OFF";
        }
    }

    public void ToggleControls()
    {
        if (PlayerPrefs.GetInt("ControlMethod") == 0)
        {
            PlayerPrefs.SetInt("ControlMethod", 1);
        }
        else
        {
            PlayerPrefs.SetInt("ControlMethod", 0);
        }

        UpdateControlsLabel();
    }

    void UpdateControlsLabel()
    {
        if (PlayerPrefs.GetInt("ControlMethod") == 0)
        {
            labelControls.text = "TOUCH";
        }
        else
        {
            labelControls.text = "FOLLOW";
        }
    }
}
