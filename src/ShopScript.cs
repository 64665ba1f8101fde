/*
 * Runs an income bonus that the player turns on by watching an ad, plus the character's animations
 * and the bonus panel. timer holds the remaining bonus seconds and is negative while the bonus is
 * off; Update counts it down each frame, and when it crosses zero it resets the panel and calls
 * main.UpdateWorkshopsParametres, which can then read the multiplier from GetCostIncrease. Init
 * must run after MainScript.instance exists, because it finds the panel's buttons and texts by
 * child name under main.ruporPanel. Load calls Init, then restores the saved timer minus the
 * seconds spent away.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = UnityEngine.Random;

public class ShopScript : MonoBehaviour
{
    Animator anim;
    Transform ruporPanel;

    [SerializeField]
    public Button openShopButton, optionsButton;
    /// <summary>
    /// These buttons are static, so all instances share them, and Init assigns them again each time
    /// it runs.
    /// </summary>
    public static Button activateButton, continueButton, closeButton;
    Text timerText, workTimeText, descText;
    [SerializeField]
    public SpriteRenderer animalRenderer;
    [SerializeField]
    public Transform table;
    [SerializeField]
    public SpriteRenderer charRenderer;

    [Header("Картинка бонуса увеличивающего доход")]
    public Sprite bonusImageCoins;
    [Header("Картинка бонуса увеличивающего доход за кристаллы")]
    public Sprite bonusImageDimonds;
    public ParticleSystem papersEffect;

    MainScript main;
    public static ShopScript instance;

    bool isEnabled;
    /// <summary>
    /// -1 means off: Update only counts while the timer is 0 or more, and IsActive needs it above
    /// 0.
    /// </summary>
    float timer = -1;
    [Header("Во сколько увеличивает бабки")]
    public int costIncrease = 2;
    [Header("Периодичность напоминания о себе, м")]
    public float helloPeriod = 1;


    private void Awake()
    {
        instance = this;
        ConnectTable();
        // The open button and the business man script stay off until MakeEnabled, which Appear
        // calls once the first workshop is bought.
        openShopButton.enabled = false;
        if (MainScript.buisnessManScript != null)
        {
            MainScript.buisnessManScript.enabled = false;
        }
        else
        {
            MainScript.buisnessManScript = FindObjectOfType<BuisnessManScript>();
            MainScript.buisnessManScript.enabled = false;
        }
        anim = GetComponentInChildren<Animator>();
        papersEffect.gameObject.SetActive(false);
    }

    public void ConnectTable()
    {
        if (table != null && animalRenderer != null)
        {
            // Only y changes: the table is moved down to the bottom edge of the animal sprite's
            // bounds, and x and z are kept.
            table.position = new Vector3(table.position.x, animalRenderer.bounds.min.y, table.position.z);
        }
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }


    public void MakeEnabled()
    {
        isEnabled = true;
        openShopButton.enabled = true;
        MainScript.buisnessManScript.enabled = true;
    }


    void Start()
    {
        StartCoroutine(ShowAdv());
    }


    public void Appear()
    {
        Debug.Log("Appear");
        if (!anim.GetBool("Appear"))
        {
            anim.SetBool("Appear", true);
        }
        if (main.workshops[0].isBuyed)
        {
            anim.SetBool("NoFly", true);
            MakeEnabled();
        }
    }


    public void Init()
    {
        main = MainScript.instance;
        Appear();
        // Clearing listeners before adding them keeps repeated Init calls, such as the one in
        // Load, from stacking duplicate handlers.
        optionsButton.onClick.RemoveAllListeners();
        optionsButton.onClick.AddListener(delegate { main.optionsPanel.gameObject.SetActive(true); });
        ruporPanel = main.ruporPanel.transform;
        activateButton = ruporPanel.Find("activate").GetComponent<Button>();
        continueButton = ruporPanel.Find("continue").GetComponent<Button>();
        closeButton = ruporPanel.Find("Close").GetComponent<Button>();
        RemapButtons();
        timerText = ruporPanel.Find("TimerText").GetComponent<Text>();
        workTimeText = ruporPanel.Find("plash").Find("workTime").GetComponent<Text>();
        descText = ruporPanel.Find("Descr").GetComponent<Text>();
        workTimeText.text = ParamsManager.Wholeparams().ruporTimeHours.ToString();
        // With costIncrease 2, the text " в 2 раза" is added to the end of the description.
        descText.text += " в " + costIncrease.ToString() + " раза";
        if (!IsActive())
        {
            timerText.text = string.Empty;
        }
    }

    public void RemapButtons()
    {
        activateButton.onClick.RemoveAllListeners();
        activateButton.onClick.AddListener(() => ActivateForADS());
        continueButton.onClick.RemoveAllListeners();
        continueButton.onClick.AddListener(() => Continue());
    }


    public void Open()
    {
        if (!CameraMove.IsCanClickButton())
            return;

        if (!MainScript.instance.workshops[0].isBuyed)
            return;

        AudioManager.instance.PlaySound(AudioManager.instance.soundSet.button);

        // While the bonus is on, the panel shows Continue and the timer; while it is off, it shows
        // Activate and the description.
        continueButton.gameObject.SetActive(IsActive());
        activateButton.gameObject.SetActive(!IsActive());

        timerText.gameObject.SetActive(IsActive());
        descText.gameObject.SetActive(!IsActive());

        ruporPanel.gameObject.SetActive(true);
    }


    public void ActivateForADS()
    {
        MainScript.instance.WaitFowAds(delegate
        {
            // The bonus starts only when the callback reports true for the ad.
            AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, delegate (bool b)
            {
                if (b)
                {
                    Activate();
                }
            });
        });

    }


    public void Activate(bool load = false)
    {
        Debug.Log("Shop bonus activated");
        if (!load)
        {
            // Hours become seconds, so 4 hours gives 14400. When load is true, the timer already
            // restored by Load is kept.
            timer = ParamsManager.Wholeparams().ruporTimeHours * 3600;
        }

        // The sound plays only after MakeEnabled has run, so an early activation during Load stays
        // silent.
        if (openShopButton.enabled)
        {
            AudioManager.instance.PlaySound(AudioManager.instance.soundSet.loadspeaker);
        }


        continueButton.gameObject.SetActive(true);
        activateButton.gameObject.SetActive(false);

        descText.gameObject.SetActive(false);
        timerText.gameObject.SetActive(true);

        main.UpdateWorkshopsParametres();
    }


    public void Continue()
    {
        if (IsActive())
        {
            AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, delegate (bool b)
              {
                  if (b)
                  {
                      Debug.Log("Continue bonus");
                      // Each successful ad adds one full period to the time left. Update disables
                      // this button once a further period would reach 24 hours.
                      timer += ParamsManager.Wholeparams().ruporTimeHours * 3600;
                  }
              });
        }
    }


    public bool IsActive()
    {
        // A timer of exactly 0 counts as off.
        return timer > 0;
    }


    public void Save(string str)
    {
        // The key is the given prefix plus "ruporTime", so Load must be called with the same
        // prefix.
        PlayerPrefs.SetFloat(str + "ruporTime", timer);
    }

    public void Load(string str, double wasted)
    {
        Init();
        timer = PlayerPrefs.GetFloat(str + "ruporTime");

        // wasted is in seconds. For example, a saved 7200 with 1800 wasted leaves 5400, and
        // Activate(true) runs. A result of 0 or less leaves the bonus off.
        timer -= (float)wasted;
        if (timer > 0)
        {
            Activate(true);
        }

        activateButton.gameObject.SetActive(!IsActive());
        continueButton.gameObject.SetActive(IsActive());
        descText.gameObject.SetActive(!IsActive());
        timerText.gameObject.SetActive(IsActive());
        charRenderer.sprite = main.GetComponent<YouCharackterScript>().GetCharacterSprite();
    }


    public int GetCostIncrease()
    {
        // The multiplier is costIncrease while the bonus runs and 1 otherwise.
        return IsActive() ? costIncrease : 1;
    }


    IEnumerator ShowAdv()
    {
        while (true)
        {
            // With helloPeriod 1, the wait is a random 60 to 120 seconds, and the greeting plays
            // only while the bonus is off.
            yield return new WaitForSeconds(Random.Range(helloPeriod, helloPeriod * 2) * 60);
            if (!IsActive())
            {
                anim.SetTrigger("Hello");
            }

        }
    }


    public void PapersPlease()
    {
        papersEffect.gameObject.SetActive(true);
        // Stopping before Play restarts the burst even if the effect is still playing.
        papersEffect.Stop();
        papersEffect.Play();
    }


    public void FlyAway()
    {
        charRenderer.sprite = main.GetComponent<YouCharackterScript>().GetCharacterSprite();
        main.CloseAllWindows();
        anim.SetTrigger("Fly");
    }

    public void ResetAllProgress()
    {
        main.ResetAllProgress();
    }


    private void Update()
    {
        anim.SetBool("Work", timer > 0);

        if (timer >= 0)
        {
            timer -= Time.deltaTime;

            // This branch runs on one frame only, because the next frame's check of timer >= 0
            // fails.
            if (timer < 0)
            {
                continueButton.gameObject.SetActive(false);
                activateButton.gameObject.SetActive(true);

                descText.gameObject.SetActive(true);
                timerText.gameObject.SetActive(false);

                timerText.text = string.Empty;

                main.UpdateWorkshopsParametres();
            }
            else
            {
                if (ruporPanel.gameObject.activeSelf)
                {
                    // The Continue limit keeps the time left under 24 hours, so the hour part
                    // alone is enough. For example, 5400 seconds shows "1:30:00".
                    TimeSpan time = TimeSpan.FromSeconds(timer);
                    string timerString = string.Format("{0}:{1:D2}:{2:D2}", time.Hours, time.Minutes, time.Seconds);
                    timerText.text = timerString;

                    if (ruporPanel.gameObject.activeSelf && continueButton.gameObject.activeSelf)
                    {
                        // With ruporTimeHours 4 and 72000 seconds left (20 hours), 20 + 4 is not
                        // below 24, so Continue is disabled.
                        continueButton.interactable = (((timer / 3600) + ParamsManager.Wholeparams().ruporTimeHours) < 24);
                    }

                }
            }
        }

    }

}
