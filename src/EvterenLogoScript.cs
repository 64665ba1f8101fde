/*
 * Shows a policy panel on first launch and a looping sprite logo afterwards, while the loading
 * scene loads in the background. Start reads the saved "isPolicyAgree" flag and either calls
 * SkipPolicy at once or waits for it with the policy panel shown. SkipPolicy saves the flag, swaps
 * the panels, starts the sprite loop and starts the scene load. Explosion ends the loop by hiding
 * the logo and firing the animator's explosion trigger.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class EvterenLogoScript : MonoBehaviour
{
    public GameObject policyPanel;
    public GameObject stegoPanel;

    public Sprite[] sprites;

    public float delay = 0.13f;

    public Image image;
    public Image explosion;
    public AudioClip bubbleSound;

    int spriteIndex = 0;

    public Animator anim;

    AudioSource audioSource;
    Coroutine coruetine;

    [Header("Время перед загрузкой, с")]
    public float preLoadDelayMinutes = 3;
    

    public void Explosion()
    {
        audioSource.PlayOneShot(bubbleSound);
        RectTransform explosionTransform = explosion.rectTransform;
        // Only anchoredPosition is copied, taken from the logo image's first child, so the image
        // needs at least one child RectTransform.
        CopyTransform(ref explosionTransform, image.transform.GetChild(0) as RectTransform);
        image.gameObject.SetActive(false);
        // coruetine stays null until SkipPolicy starts the sprite loop.
        if (coruetine != null)
        {
            StopCoroutine(coruetine);
        }
        anim.SetTrigger("Explosion");
    }


    public void CopyTransform(ref RectTransform copyTo, RectTransform rectTransform)
    {
        copyTo.anchoredPosition = rectTransform.anchoredPosition;
    }


    IEnumerator ChangeSpriteCoruetine()
    {
        while (true)
        {
            yield return new WaitForSeconds(delay);
            if (sprites.Length > 0 && image != null)
            {
                // The index moves before the sprite is set, so with three sprites the logo shows
                // 1, 2, 0, 1 and so on, one step per delay.
                if (++spriteIndex >= sprites.Length)
                {
                    spriteIndex = 0;
                }
                image.sprite = sprites[spriteIndex];
            }
        }
    }


    IEnumerator LoadAsyncLoading()
    {
        AsyncOperation loadOperation = SceneManager.LoadSceneAsync("LoadingScene");
        // The scene keeps loading but stays inactive until the wait ends; WaitForSeconds counts
        // seconds, so the default 3 holds it for 3 seconds.
        loadOperation.allowSceneActivation = false;
        yield return new WaitForSeconds(preLoadDelayMinutes);
        loadOperation.allowSceneActivation = true;
    }

    private void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        GameAnalyticsSDK.GameAnalytics.Initialize();
    }

    public void SkipPolicy()
    {
        // Because this flag is saved, Start skips the policy panel on later launches.
        PlayerPrefs.SetInt("isPolicyAgree", 1);
        stegoPanel.SetActive(true);
        policyPanel.SetActive(false);
        coruetine = StartCoroutine(ChangeSpriteCoruetine());        
        StartCoroutine(LoadAsyncLoading());
    }

    private void Start()
    {
        if(PlayerPrefs.GetInt("isPolicyAgree",0) ==1)
        {
            SkipPolicy();
        }
        else
        {
            stegoPanel.SetActive(false);
            policyPanel.SetActive(true);
        }
    }
}
