/*
 * Toggles sound and music together from one button and shows the soundOn indicator whenever
 * AudioManager reports sounds on.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioButtonScript : MonoBehaviour
{
    public GameObject soundOn;
    void Start()
    {
        soundOn.SetActive(AudioManager.instance.isSoundsOn);
    }
    public void SwitchSound()
    {
        AudioManager.instance.SwitchSound();
        AudioManager.instance.SwitchMusic();
        soundOn.SetActive(AudioManager.instance.isSoundsOn);
    }
}
