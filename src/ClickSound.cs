/*
 * At start, hooks the Button on this object so every click plays the shared button sound through
 * AudioManager.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ClickSound : MonoBehaviour
{
    Button btn;

    private void Start()
    {
        btn = GetComponent<Button>();
        btn.onClick.AddListener(PlaySound);
    }

    void PlaySound()
    {
        AudioManager.instance.PlaySound(AudioManager.instance.soundSet.button);
    }
}
