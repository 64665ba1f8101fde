/*
 * Runs a step-by-step tutorial driven by an integer phase that is saved in PlayerPrefs. Start
 * loads the saved phase, hides the upper-panel buttons, and after one second calls StartNextPhase.
 * StartNextPhase saves, increments the phase, moves a finger pointer, attaches temporary button
 * listeners and queues the localized hint text. A phase advances when MoneyChanged,
 * OnWorkshopBuyed, MapOpened, a listener or the polling in Update sees that phase's goal met.
 * Phase 101 is a side branch that returns to the phase held in wasPhase through ReturnPhase.
 */
using GameCore.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialScript : MonoBehaviour
{
    UnityAction listnerAction;
    //указатель
    [Header("Палец указатель")]
    public GameObject fingerPrefab;
    Transform finger;
    Animator fingerAnimator;
    Renderer fingerRenderer;
    [Header("Панель текста")]
    public Transform textPanel;
    Animator textPanelAnim;
    Text commentText;

    //верхняя панель
    Transform upperPanel;

    /// <summary>
    /// False until the first StartNextPhase call; Update and MoneyChanged ignore everything before
    /// then.
    /// </summary>
    bool phaseStart;

    /// <summary>
    /// Set in Awake, so the last instance to wake is the one other scripts reach.
    /// </summary>
    public static TutorialScript instance;

    /// <summary>
    /// When false, Start returns before phaseStart is set, so Update never runs a phase, and
    /// isCanRoachRun returns true.
    /// </summary>
    public bool isUse = true;

    /// <summary>
    /// -1 means not started; the first StartNextPhase increments it to 0.
    /// </summary>
    int phase = -1;

    /// <summary>
    /// Holds the one temporary listener currently attached, so the phase that added it, or phase 8,
    /// can remove it.
    /// </summary>
    UnityAction clickListener;

    public AnimationCurve cameraStartMoveCurve;
    /// <summary>
    /// Used as a per-second lerp factor: at 10 and a 0.016 s frame, the object covers about 16% of
    /// the remaining distance each frame.
    /// </summary>
    public float cameraStartMoveSpeed = 10;
    /// <summary>
    /// Found in phase 0 and used only by the phase 0 branch of Update.
    /// </summary>
    Transform startPoint;
    /// <summary>
    /// Set once workshop 1 has come into view during phase 4, after which Update stops re-showing
    /// the swipe finger.
    /// </summary>
    bool swipeFingerShown;
    /// <summary>
    /// Read by SetNewPhaseText to keep the hint panel hidden for phases without visible text.
    /// </summary>
    bool textHided;
    /// <summary>
    /// The phase before SetPhase jumped away; ReturnPhase resumes from it.
    /// </summary>
    int wasPhase;
    float moveTime;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        //Создание указателя
        finger = Instantiate(fingerPrefab, Vector3.zero, Quaternion.identity).transform;
        // The finger is created before this check, so it also exists when the tutorial is off and
        // can be hidden here.
        if (!isUse)
        {
            textPanel.gameObject.SetActive(false);
            finger.gameObject.SetActive(false);
            Debug.Log("Tutorial closed");
            return;
        }
        textPanel.gameObject.SetActive(true);
        finger.gameObject.SetActive(true);
        AdsController.Instance().HideBanner();
        Load();
        // A fresh start sends the camera up and locks controls; the phase 0 branch of Update
        // unlocks them when the pan finishes.
        if (phase == -1)
        {
            CameraMove.instance.GoUp();
            MainScript.instance.MakeControlEnabled(false);
        }
        //Поиск компонентов
        fingerAnimator = finger.GetComponent<Animator>();
        fingerRenderer = finger.GetComponentInChildren<Renderer>();
        textPanelAnim = textPanel.GetComponent<Animator>();
        fingerRenderer.sortingOrder = 0;
        commentText = textPanel.GetComponentInChildren<Text>();
        // The text stays hidden until SetNewPhaseText decides whether to show it.
        commentText.transform.parent.gameObject.SetActive(false);
        //Верхняя панель
        upperPanel = YouCharackterScript.instance.openButton.transform.parent;
        // Makes every upper-panel button transparent and inert; UpdateUpperPanel then re-enables
        // only those the current phase allows.
        for (int i = 0; i < upperPanel.childCount; i++)
        {
            var image = upperPanel.GetChild(i).GetComponent<Image>();
            upperPanel.GetChild(i).GetComponent<Button>().enabled = false;
            image.color = new Color(1, 1, 1, 0);
        }
        UpgradeWorkshopButtons();
        UpdateUpperPanel();
        finger.gameObject.SetActive(false);
        // Phase is already loaded here, so the delayed call replays the saved step plus one.
        Invoke("StartNextPhase", 1);

    }

    public void UpgradeWorkshopButtons()
    {
    }

    public void UpdateUpperPanel()
    {
        // Diamonds, bonus and shop controls appear from phase 7 and grade controls from phase 8;
        // phase 101 is above both thresholds, so it shows them all.
        MainScript.instance.dimondsText.transform.parent.gameObject.SetActive(phase >= 7);
        MainScript.instance.bonusPanel.openCoinsButton.gameObject.SetActive(phase >= 7);
        MainScript.instance.bonusPanel.openDimondsButton.gameObject.SetActive(phase >= 7);
        ShopScript.instance.openShopButton.enabled = phase >= 7;
        MainScript.gradeSwitcher.gameObject.SetActive(phase >= 8);
        for (int i = 0; i < MainScript.instance.workshops.Count; i++)
        {
            MainScript.instance.workshops[i].gradeText.transform.parent.gameObject.SetActive(phase >= 8);
        }
        for (int i = 0; i < upperPanel.childCount; i++)
        {
            var image = upperPanel.GetChild(i).GetComponent<Image>();
            // Buttons that are not allowed keep their GameObject active but get zero alpha and a
            // disabled Button component.
            bool isEnabled = upperPanel.GetChild(i).gameObject.name == "CloseBonusesButton"
                || (phase >= 6 && upperPanel.GetChild(i) == MainScript.instance.bonusPanel.openButton.transform)
                || (upperPanel.GetChild(i) == YouCharackterScript.instance.openButton.transform && (PlayerPrefs.GetInt("isTeachToPump", 0) == 1 || phase == 101))
                || ((phase == 11 || PlayerPrefs.GetInt("isTeachToMap", 0) == 1) && upperPanel.GetChild(i) == MainScript.instance.openMapBtn.transform);
            upperPanel.GetChild(i).GetComponent<Button>().enabled = isEnabled;
            NotificationPoint point = upperPanel.GetChild(i).GetComponentInChildren<NotificationPoint>();
            if (point != null)
            {
                point.GetComponent<Image>().color = new Color(1, 1, 1, isEnabled ? 1 : 0);
            }
            image.color = new Color(1, 1, 1, isEnabled ? 1 : 0);
        }
    }

    public void Load()
    {
        // Missing keys give -1, which Start treats as a first run.
        phase = PlayerPrefs.GetInt("TutorialPhase", -1);
        wasPhase = PlayerPrefs.GetInt("WasPhase", -1);
    }
    void Save()
    {
        PlayerPrefs.SetInt("TutorialPhase", phase);
        PlayerPrefs.SetInt("WasPhase", wasPhase);
    }

    public void StartNextPhase()
    {
        // Saving before the increment stores the phase being left, so after a restart Start's
        // StartNextPhase call runs the same step again, for example saved 4 loads as 4 and replays
        // phase 5.
        Save();
        phase++;
        Debug.Log("Phase " + phase);
        UpgradeWorkshopButtons();
        UpdateUpperPanel();
        phaseStart = true;
        textHided = false;
        MainScript main = GetComponent<MainScript>();
        if (phase == 0)
        {
            startPoint = GameObject.Find("firstGamePoint").transform;
        }
        else if (phase == 1)
        {
            finger.gameObject.SetActive(true);
            fingerAnimator.SetTrigger("Restart");
            // Points at the coin label of the first workshop's buy button, shifted right by half
            // the finger width; OnWorkshopBuyed advances once that workshop is bought.
            finger.position = main.workshops[0].buyButton.transform.Find("CoinNText").position + Vector3.right * fingerRenderer.bounds.size.x / 2;
        }
        ///Подсказка улучшения
        else if (phase == 2)//подсказка на покупку второго водпровода
        {
            finger.gameObject.SetActive(true);
            fingerAnimator.SetBool("Tap", true);
            // Kept hidden until phase 3 restores it; phase 2 ends when MoneyChanged sees at least
            // 20 money.
            main.workshops[0].upgradeButton.gameObject.SetActive(false);//На время скрываем кнопку
            finger.position = main.workshops[0].speedEffect.transform.position + new Vector3(0.8f, -0.25f, 0) * fingerRenderer.bounds.size.x;
        }
        else if (phase == 3)//подсказка на улучшение первого раза
        {
            finger.gameObject.SetActive(true);
            fingerAnimator.SetBool("Tap", false);
            finger.position = main.workshops[0].upgradeButton.transform.position;
            // Hides the finger after the first upgrade click and unsubscribes itself; Update ends
            // the phase once workshop 0 reaches level 5.
            clickListener = () =>
            {
                finger.gameObject.SetActive(false);
                main.workshops[0].upgradeButton.onClick.RemoveListener(clickListener);
                clickListener = null;
            };
            main.workshops[0].upgradeButton.onClick.AddListener(clickListener);
            main.workshops[0].upgradeButton.gameObject.SetActive(true);//Возвращаем кнопку
        }
        else if (phase == 4)//подсказка свайпа
        {
            // If workshop 1 is already bought, the phase is skipped by recursing straight into the
            // next one.
            if (!main.workshops[1].isBuyed)
            {
                finger.gameObject.SetActive(true);
                fingerAnimator.SetTrigger("Swipe");
                swipeFingerShown = false;
                finger.parent = transform;
                // Parented to this object so the finger moves with it while the player swipes.
                finger.position = Vector3.zero + Vector3.right * main.cameraBounds.extents.y / 4;
            }
            else
            {
                // Phases 4, 9, 11 and a taught 101 skip themselves this way, so a single call can
                // pass through several phases.
                StartNextPhase();
            }
        }
        else if (phase == 5)
        {
            // Phase 5 shows no pointer and ends when MoneyChanged sees at least 1000.
            finger.gameObject.SetActive(false);
        }
        else if (phase == 6)
        {
            finger.gameObject.SetActive(true);
            fingerAnimator.SetTrigger("Restart");
            finger.parent = main.bonusPanel.openButton.transform;
            finger.localPosition = Vector3.zero;
            // Mirrors the finger horizontally, using the y scale as the magnitude, and raises its
            // sorting order so it draws over the panel button.
            finger.localScale = new Vector3(-finger.localScale.y, finger.localScale.y, finger.localScale.z);
            fingerRenderer.sortingOrder = 3;
        }
        else if (phase == 7)
        {
            finger.gameObject.SetActive(true);
            fingerAnimator.SetBool("Tap", true);
            fingerAnimator.SetTrigger("Restart");
            finger.parent = null;
            fingerRenderer.sortingOrder = 0;
            // Restores the unmirrored scale after phase 6's flips, again using the y scale as the
            // magnitude.
            finger.localScale = new Vector3(finger.localScale.y, finger.localScale.y, finger.localScale.z);
            finger.position = ShopScript.instance.transform.position + Vector3.up * fingerRenderer.bounds.size.y / 2;
            // One listener on both the shop's activate and close buttons, so either click ends
            // phase 7; phase 8 removes it from both.
            clickListener = () =>
            {
                StartNextPhase();
            };
            ShopScript.activateButton.onClick.AddListener(clickListener);
            ShopScript.closeButton.onClick.AddListener(clickListener);
        }
        else if (phase == 8)
        {
            finger.gameObject.SetActive(false);
            if (clickListener != null)
            {
                ShopScript.activateButton.onClick.RemoveListener(clickListener);
                ShopScript.closeButton.onClick.RemoveListener(clickListener);
                clickListener = null;
            }
        }
        else if (phase == 9)
        {
            // Phase 9 keeps the finger hidden and only positions it; OnWorkshopBuyed ends the
            // phase when workshop 5 is bought.
            if (!main.workshops[5].isBuyed)
            {
                finger.gameObject.SetActive(false);
                fingerAnimator.SetBool("Tap", false);
                finger.position = main.workshops[5].transform.position + new Vector3(2, -0.5f, 0) * fingerRenderer.bounds.size.x;
            }
            else
            {
                StartNextPhase();
            }
        }
        else if (phase == 10)
        {
            // Phase 10 hides both text and finger until workshop 6 is bought.
            textHided = true;
            finger.gameObject.SetActive(false);
        }
        else if (phase == 11)
        {
            // Only the first visit shows the map hint; MapOpened sets the flag and advances.
            if (PlayerPrefs.GetInt("isTeachToMap", 0) == 0)
            {
                textHided = false;
                finger.gameObject.SetActive(true);
                fingerAnimator.SetTrigger("Restart");
                finger.parent = main.openMapBtn.transform;
                finger.localPosition = Vector3.zero;
                finger.localScale = new Vector3(-finger.localScale.y, finger.localScale.y, finger.localScale.z);
                fingerRenderer.sortingOrder = 3;
            }
            else
            {
                StartNextPhase();
            }
        }
        else if (phase == 101)//активация насоса
        {
            // Phase 101 is reached only when the phase is 100 before this call.
            if (PlayerPrefs.GetInt("isTeachToPump", 0) == 0)
            {
                textHided = false;
                finger.gameObject.SetActive(true);
                fingerAnimator.SetTrigger("Restart");
                finger.parent = YouCharackterScript.instance.openButton.transform;
                finger.localPosition = Vector3.zero;
                finger.localScale = new Vector3(-finger.localScale.y, finger.localScale.y, finger.localScale.z);
                fingerRenderer.sortingOrder = 3;
                clickListener = () =>
                {
                    Debug.Log("Teached to pump");
                    PlayerPrefs.SetInt("isTeachToPump", 1);
                    finger.parent = null;
                    fingerRenderer.sortingOrder = 0;
                    finger.localScale = new Vector3(finger.localScale.y, finger.localScale.y, finger.localScale.z);
                    YouCharackterScript.instance.openButton.onClick.RemoveListener(clickListener);
                    clickListener = null;
                    // Goes back to the phase stored in wasPhase once the character button has been
                    // clicked.
                    ReturnPhase();
                };
                YouCharackterScript.instance.openButton.onClick.AddListener(clickListener);
            }
            else
            {
                textHided = true;
                finger.gameObject.SetActive(false);
                ReturnPhase();
            }
        }
        else
        {
            // Every phase without its own branch, including those past 11, ends with no text and a
            // detached, hidden finger.
            textHided = true;
            finger.parent = null;
            finger.gameObject.SetActive(false);
        }
        string phaseStr = "tutorialPhase" + phase;
        string localizedStr = Localizer.instance.GetText(phaseStr);
        // A lookup that returns the key itself is treated as having no text, so the panel is
        // hidden instead of showing the raw key.
        if (phaseStr == localizedStr)
        {
            commentText.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            textPanelAnim.SetTrigger("NextPhase");

            // Delays the text swap by twice the length of the panel's Close clip.
            Invoke("SetNewPhaseText", WorkshopScript.GetAnimationLength(textPanelAnim, "Close") * 2);
        }
    }

    public void SetNewPhaseText()
    {
        // Guards against an Invoke left over from before the tutorial was switched off.
        if (!isUse)
        {
            return;
        }
        string phaseStr = "tutorialPhase" + phase;
        string localizedStr = Localizer.instance.GetText(phaseStr);
        // Hidden phases still get their text assigned, so ChangeLanguage and later phases work on
        // the same label.
        if (!textHided)
        {
            commentText.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            commentText.transform.parent.gameObject.SetActive(false);
        }
        commentText.text = localizedStr;
    }

    public void ChangeLanguage()
    {
        // Can be called before Start has found the text component, so both references are checked.
        if (Localizer.instance != null && commentText != null)
        {
            commentText.text = Localizer.instance.GetText("tutorialPhase" + phase);
        }
    }

    public void SetPhase(int phase_)
    {
        // Saved at once so ReturnPhase, which reloads from PlayerPrefs, sees the remembered phase.
        wasPhase = phase;
        phase = phase_;
        Save();
    }

    public int GetPhase()
    {
        return phase;
    }

    public bool isCanRoachRun()
    {
        // Allowed once the tutorial is off or has passed phase 9.
        return !isUse || phase > 9;
    }

    public void ReturnPhase()
    {
        Load();
        // Set one below the remembered phase because StartNextPhase increments: a wasPhase of 5
        // becomes 4 and then runs 5.
        phase = wasPhase - 1;
        StartNextPhase();
    }

    public void MapOpened()
    {
        if (phase == 11)
        {
            PlayerPrefs.SetInt("isTeachToMap", 1);
            StartNextPhase();
        }
    }
    //Событие смены кол-ва монет
    public void MoneyChanged()
    {
        if (!phaseStart)
        {
            return;
        }

        // Separate ifs whose phases never follow directly from one another, so a single call
        // advances at most one step.
        if (phase == 2 && MainScript.instance.Money() >= 20)
        {
            StartNextPhase();
        }
        if (phase == 5 && MainScript.instance.Money() >= 1000)
        {
            StartNextPhase();
        }
        if (phase == 8 && MainScript.instance.Money() >= 100000)
        {
            StartNextPhase();
        }
    }
    //Покупка водопровода
    public void OnWorkshopBuyed()
    {
        // Called every frame from Update, so purchases made before a phase starts still end that
        // phase at once; 9 can cascade to 10 and then 11 in one call if workshops 5 and 6 are both
        // bought.
        if (phase == 1 && MainScript.instance.workshops[0].isBuyed)
        {
            StartNextPhase();
        }
        if (phase == 4 && MainScript.instance.workshops[1].isBuyed)
        {
            StartNextPhase();
        }
        if (phase == 9 && MainScript.instance.workshops[5].isBuyed)
        {
            StartNextPhase();
        }
        if (phase == 10 && MainScript.instance.workshops[6].isBuyed)
        {
            StartNextPhase();
        }
    }

    void Update()
    {
        if (!phaseStart || !isUse)
        {
            return;
        }
        // The pan waits until shopScript reports enabled.
        if (phase == 0 && MainScript.shopScript.IsEnabled())
        {
            // The target leaves the object's x and z unchanged and puts startPoint one camera
            // extent below the object's y.
            Vector3 targetPos = new Vector3(transform.position.x, startPoint.position.y + MainScript.instance.cameraBounds.extents.y, transform.position.z);
            transform.position = Vector3.Lerp(transform.position, targetPos, cameraStartMoveSpeed * Time.deltaTime);
            // The lerp never reaches the target exactly, so the pan ends within 0.5 units.
            if (Mathf.Abs(transform.position.y - targetPos.y) < 0.5f)
            {
                MainScript.instance.MakeControlEnabled(true);
                StartNextPhase();
            }
        }
        OnWorkshopBuyed();
        if (phase == 4)
        {
            if (!swipeFingerShown)
            {
                // Workshop 1 counts as visible when its y lies within one camera extent of this
                // object's y; from then on the finger stays hidden.
                if (MainScript.instance.workshops[1].transform.position.y < transform.position.y + MainScript.instance.cameraBounds.extents.y
                    && MainScript.instance.workshops[1].transform.position.y > transform.position.y - MainScript.instance.cameraBounds.extents.y)
                {
                    finger.gameObject.SetActive(false);
                    swipeFingerShown = true;
                }
                else
                {
                    finger.gameObject.SetActive(true);
                    fingerAnimator.SetTrigger("Swipe");
                }
            }
        }
        if (phase == 3)
        {
            if (MainScript.instance.workshops[0].GetLevel() >= 5)
            {
                StartNextPhase();
            }
        }

        if (phase == 6)
        {
            if (MainScript.instance.bonusPanel.gameObject.activeSelf)//Если открыта вкладка бонусов
            {
                Transform bonusTransform = BonusesScript.instance.GetBonusPosition("coinsXCost");
                //Если существует кнопка нужного бонуса и отображается вкладка улучшений
                if (bonusTransform != null && (BonusesScript.instance.GetOpenedPanelIndex() == 1 || finger.parent != null))
                {
                    Button bonusButton = bonusTransform.GetComponentInChildren<Button>();
                    // A finger still parented to the open button means this is the first frame
                    // with the panel open: detach it, flip it back and switch to tab 1.
                    if (finger.parent != null)//Если палец привязан к родителю
                    {
                        finger.parent = null;
                        finger.localScale = new Vector3(-finger.localScale.y, finger.localScale.y, finger.localScale.z);
                        BonusesScript.instance.OpenBonusPanel(1);
                    }
                    Vector3[] corners = new Vector3[4];
                    (bonusButton.transform as RectTransform).GetWorldCorners(corners);
                    // GetWorldCorners fills the bottom-left corner first, and the finger is placed
                    // there, a quarter of its width to the right.
                    finger.position = corners[0] + new Vector3(fingerRenderer.bounds.size.x / 4, 0, 0);
                }
                else
                {
                    // Without the target bonus on the shown tab, the finger points at the second
                    // panel tab button.
                    finger.position = BonusesScript.instance.panelButtons[1].transform.position;
                }
            }
            else
            {
                // Closing the bonus panel reattaches the finger to its open button, so the next
                // opening repeats the detach step above.
                if (finger.parent == null)
                {
                    finger.parent = MainScript.instance.bonusPanel.openButton.transform;
                    finger.localPosition = Vector3.zero;
                    finger.localScale = new Vector3(-finger.localScale.y, finger.localScale.y, finger.localScale.z);
                }
            }

            // The phase ends once workshop 0 holds the coinsXCost factor, and the camera is sent
            // back up.
            if (MainScript.instance.workshops[0].GetXFactors().ContainsKey("coinsXCost"))
            {
                CameraMove.instance.GoUp();
                StartNextPhase();
            }
        }
    }
}
