/*
 * Keeps one persistent audio controller. It reads the sound and music switches from PlayerPrefs
 * and applies them to its two AudioSources and to every workshop's AudioSource. It plays one-shot
 * clips only while sounds are enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour {

    public static AudioManager instance;
    public AudioSource audioSourceSounds;
    public AudioSource audioSourceMusic;
    public SoundSetScriptableObject soundSet;
    public bool isSoundsOn=true;
    public bool isMusicOn = true;

    private void Awake() {
       
        // The first instance survives scene loads. A later copy from a newly loaded scene runs
        // Init before destroying itself, so that scene's workshop sources get the saved sound
        // setting.
        if (instance == null) {
            instance = this;
        }else if (instance != this) {

            Init();

            Destroy(gameObject);
            
        }

        DontDestroyOnLoad(gameObject);

    }

    // Use this for initialization
    void Start () {
        Init();
	}

    public void Init() {

        Debug.Log("Sound params loaded");

        // An absent key reads as 1, so both switches start on for a new player.
        isSoundsOn = PlayerPrefs.GetInt("isSoundsOn",1) == 1;
        isMusicOn = PlayerPrefs.GetInt("isMusicOn", 1) == 1;

        audioSourceSounds.enabled = isSoundsOn;
        audioSourceMusic.enabled = isMusicOn;

        List<WorkshopScript> works = new List<WorkshopScript>(FindObjectsOfType<WorkshopScript>());
        for (int i = 0; i < works.Count; ++i) {
            works[i].GetComponent<AudioSource>().enabled = isSoundsOn;
        }

    }


    public void SwitchSound() {

        isSoundsOn = !isSoundsOn;

        PlayerPrefs.SetInt("isSoundsOn",isSoundsOn? 1 : 0);

        audioSourceSounds.enabled = isSoundsOn;

        List<WorkshopScript> works = Camera.main.GetComponent<MainScript>().workshops;
        for (int i = 0; i < works.Count; ++i) {
            works[i].GetComponent<AudioSource>().enabled = isSoundsOn;
        }

    }

    public void SwitchMusic() {

        isMusicOn = !isMusicOn;

        PlayerPrefs.SetInt("isMusicOn", isMusicOn ? 1 : 0);

        audioSourceMusic.enabled = isMusicOn;

    }

    public void PlaySound(AudioClip clip) {
        // Checking enabled keeps clips silent while sounds are switched off.
        if (audioSourceSounds.enabled) {

            audioSourceSounds.PlayOneShot(clip);

        }
    }

}
