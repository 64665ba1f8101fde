/*
 * Builds and refreshes a shop panel of bonus offers. Init first destroys and clears the IAP
 * controller's registered items, then loads every BonusScriptableObject from Resources and
 * initialises each one for the active scene. It then builds panel 0, sorts the master list by cost
 * and initialises the IAP controller. OpenBonusPanel rebuilds the container's children from a
 * filtered, deduplicated and sorted list, and keeps sortedBonuses and createdButtons aligned index
 * by index. UpdateButtons and GetBonusPosition both depend on that alignment. Enabling or
 * disabling the object swaps the open and close buttons and tells MainScript which objects to
 * manage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BonusesScript : MonoBehaviour
{

	public Button openButton;
    public Button closeButton;
    public NotificationPoint notificationPoint;

    public Button openCoinsButton;
    public Button openDimondsButton;

    public Transform bonusesContainer;
    public GameObject promoPrefab;
    public GameObject promoPlaceHolder;
    public GameObject promoSalePrefab;
    [Header("Референсный размер для картинки с бонусом")]
    public Vector2 referenceSize = new Vector2(368f, 368f);

    public List<BonusScriptableObject> bonuses = new List<BonusScriptableObject>();
    public Sprite plankOrange;
    public Sprite plankGreen;
    public Sprite plankPurple;

    public Image[] panelButtons;
    public Color inactiveColor;

    /// <summary>
    /// Index of the panel being shown. 0 is the mixed overview; any other value is compared with
    /// the numeric value of a bonus's Selection type.
    /// </summary>
    private int openedPanel = 0;

    public MainScript main;

    [Header("coins=1, dimonds=2, purchaces=3")]
    public Sprite[] moneySprites;

    [Header("Эффект покупки")]
    public ParticleSystem buyingEffect;

    public MapPosScript posScript;

    /// <summary>
    /// Assigned in Awake, so the most recently awakened component wins.
    /// </summary>
    public static BonusesScript instance;

    /// <summary>
    /// Stays -1 when the last panel build found no coin bonus ready to show. The scan checks
    /// readiness but not IsBuyed, so bought coin bonuses still count.
    /// </summary>
    private double cheapestCoinCost = -1;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // Swaps the assigned reference for a scene copy, so ShowBuyingEffect moves and replays
        // that copy rather than the asset.
        buyingEffect = Instantiate(buyingEffect);
        buyingEffect.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns -1 until OpenBonusPanel has seen at least one coin bonus that is ready to show.
    /// </summary>
    public double GetCheapestCoinCost()
    {
        return cheapestCoinCost;
    }

    public void Init(bool isReset)
    {

        // Walks backwards while destroying each registered IAP's GameObject, then empties the list
        // so the bonuses below start from an empty registry.
        for (int i = IAPController.Instance().iaps.Count - 1; i >= 0; i--)
            Destroy(IAPController.Instance().iaps[i].gameObject);
        IAPController.Instance().iaps.Clear();

        // An empty path loads every BonusScriptableObject found directly under any Resources
        // folder.
        bonuses = new List<BonusScriptableObject>(Resources.LoadAll<BonusScriptableObject>(""));
        Debug.Log("Loaded bonuses count = " + bonuses.Count);
        for (int i = 0; i < bonuses.Count; i++)
            bonuses[i].Init(main, SceneManager.GetActiveScene().name, isReset);
        // This first build runs on the unsorted list, so ties in the overview's cheapest-coin pick
        // fall to load order.
        OpenBonusPanel(0);
        // Later rebuilds walk bonuses in ascending moneyCost. List.Sort is not stable, so bonuses
        // with equal costs have no fixed order.
        bonuses.Sort(delegate (BonusScriptableObject a, BonusScriptableObject b)
        {
            return a.moneyCost.CompareTo(b.moneyCost);
        });
        // IAPController.Init returns early once it has run, so only its first call builds the
        // store configuration.
        IAPController.Instance().Init();
    }

    public void SelectType(int type)
    {
        OpenBonusPanel(type);
    }

    public int GetOpenedPanelIndex()
    {
        return openedPanel;
    }

    /// <summary>
    /// Collects active Images in root's hierarchy, root included, whose GameObject name contains
    /// the given text. The match is case-sensitive and ordinal.
    /// </summary>
    public List<Image> GetImagesByName(GameObject root, string name)
    {
        Image[] iconChilds = root.GetComponentsInChildren<Image>();
        List<Image> iconsResult = new List<Image>();
        for (int i = 0; i < iconChilds.Length; i++)
        {
            if (iconChilds[i].name.Contains(name))
                iconsResult.Add(iconChilds[i]);
        }
        return iconsResult;
    }

    public void ReopenBonusPanel()
    {
        OpenBonusPanel(openedPanel);
    }

    /// <summary>
    /// true shows the close button and hides the open button. The default false does the opposite.
    /// </summary>
    public void SwitchButtons(bool open = false)
    {
        closeButton.gameObject.SetActive(open);
        openButton.gameObject.SetActive(!open);
    }

    void OnDisable()
    {
        SwitchButtons();
        // Paired with OnEnable, which passes false to MainScript's ManageClosedObjects, while
        // closing passes true.
        MainScript.instance.ManageClosedObjects(true);
    }

    void OnEnable()
    {
        SwitchButtons(true);
        MainScript.instance.ManageClosedObjects(false);
    }

    /// <summary>
    /// Other windows close first. Activation runs OnEnable and swaps the buttons, and only then is
    /// the requested panel built.
    /// </summary>
    public void Open(int type)
    {
        main.CloseAllWindows();
        gameObject.SetActive(true);
        SelectType(type);
    }

    public void ShowBuyingEffect(Vector3 pos)
    {
        AudioManager.instance.PlaySound(AudioManager.instance.soundSet.buyBonus);
        // Keeps x and y and sets z to the main camera's z plus 10. Stop followed by Play restarts
        // an effect that is still running.
        buyingEffect.transform.position = new Vector3(pos.x, pos.y, Camera.main.transform.position.z + 10f);
        buyingEffect.gameObject.SetActive(true);
        buyingEffect.Stop();
        buyingEffect.Play();
    }

    /// <summary>
    /// Returns the container child at the same index as the first XBonusScript whose bonusType
    /// matches, or null if there is none. This relies on cards being created in sortedBonuses
    /// order.
    /// </summary>
    public Transform GetBonusPosition(string bonusType)
    {
        for (int i = 0; i < sortedBonuses.Count; i++)
        {
            if (sortedBonuses[i] as XBonusScript != null &&
                (sortedBonuses[i] as XBonusScript).bonusType == bonusType)
                return bonusesContainer.GetChild(i);
        }
        return null;
    }

    public void OpenBonusPanel(int type = 0)
    {
        Debug.Log("Open bonus type " + type);
        // The scroll position resets only when switching to a different panel. Reopening the same
        // panel keeps the player's place.
        if (openedPanel != type)
            posScript.SetPosToZero();
        openedPanel = type;
        // Button index i stands for panel type i. The selected button turns white and gets its
        // Animator's Opened flag set.
        for (int i = 0; i < panelButtons.Length; i++)
        {
            if (type != i)
            {
                panelButtons[i].color = inactiveColor;
                panelButtons[i].GetComponent<Animator>().SetBool("Opened", false);
            }
            else
            {
                panelButtons[i].color = Color.white;
                panelButtons[i].GetComponent<Animator>().SetBool("Opened", true);
            }
        }

        // Removes every earlier card, including the trailing placeholder.
        for (int i = 0; i < bonusesContainer.childCount; i++)
            Destroy(bonusesContainer.GetChild(i).gameObject);

        cheapestCoinCost = -1;

        sortedBonuses = new List<BonusScriptableObject>();
        createdButtons = new List<Button>();

        Debug.Log("create sorted bonuses");
        // A candidate must be unbought and ready to show. Typed panels take only matching types.
        // The overview takes only the bonuses named moneyFor4 or DimondsPackMiddle and any sale
        // bonus.
        for (int i = 0; i < bonuses.Count; i++)
        {
            if ((bonuses[i].type == BonusScriptableObject.Selection.coins) && bonuses[i].IsReadyToShow(main))
            {
                if (cheapestCoinCost == -1 || cheapestCoinCost > bonuses[i].moneyCost)
                {
                    cheapestCoinCost = bonuses[i].moneyCost;
                }
            }
            if (!bonuses[i].IsBuyed() && bonuses[i].IsReadyToShow(main))
            {
                if (type > 0)
                {
                    if (type == (int) bonuses[i].type)
                        sortedBonuses.Add(bonuses[i]);
                }
                else
                if ((bonuses[i].name == "moneyFor4") ||
                    (bonuses[i].name == "DimondsPackMiddle") ||
                    (bonuses[i] is SaleBonusScriptableObject))
                {
                    sortedBonuses.Add(bonuses[i]);
                }
            }
        }

        // The overview also appends the cheapest unbought, ready coin bonus. The strict < keeps
        // the first one found, so costs 50, 20, 20 pick index 1.
        if (type == 0)
        {
            int cheapestIndex = -1;
            double cheapestCost = 0;
            for (int i = 0; i < bonuses.Count; i++)
                if (bonuses[i].type == BonusScriptableObject.Selection.coins
                    && !bonuses[i].IsBuyed()
                    && bonuses[i].IsReadyToShow(main))
                {
                    if (bonuses[i].moneyCost < cheapestCost || cheapestIndex == -1)
                    {
                        cheapestIndex = i;
                        cheapestCost = bonuses[i].moneyCost;
                    }
                }
            if (cheapestIndex != -1)
                sortedBonuses.Add(bonuses[cheapestIndex]);
        }

        // Returning here skips the placeholder and UpdateButtons, which leaves the container empty
        // and createdButtons empty.
        if (sortedBonuses.Count == 0)
            return;

        // Within a chain sharing one gradeOf, any unbought entry whose grade is higher than
        // another's is removed. The scan restarts after each removal because indexes shift, and
        // stops after a pass that removes nothing. Grades 1, 2, 3 lose 2 and then 3. Equal grades
        // are all kept.
        bool hasToBreak = false;
        do
        {
            hasToBreak = false;
            for (int i = 0; i < sortedBonuses.Count; i++)
            {
                if (!sortedBonuses[i].IsBuyed() && sortedBonuses[i].gradeOf != string.Empty)
                {
                    for (int j = 0; j < sortedBonuses.Count; j++)
                    {
                        if (i != j && !sortedBonuses[j].IsBuyed())
                            if (sortedBonuses[i].gradeOf == sortedBonuses[j].gradeOf && sortedBonuses[i].grade < sortedBonuses[j].grade)
                            {
                                sortedBonuses.RemoveAt(j);
                                hasToBreak = true;
                                break;
                            }
                    }
                    if (hasToBreak)
                        break;
                }
            }
        }
        while (hasToBreak);


        // openedPanel equals type at this point. The overview puts sale bonuses first, then sorts
        // by type order. Other panels sort by prior and then by moneyCost, both ascending.
        if (openedPanel == 0)
            sortedBonuses.Sort(delegate (BonusScriptableObject a, BonusScriptableObject b)
            {
                if ((a as SaleBonusScriptableObject) != null)
                    return (b as SaleBonusScriptableObject) != null ? 0 : -1;
                if ((b as SaleBonusScriptableObject) != null)
                    return 1;
                return a.type.CompareTo(b.type);
            });
        else
            sortedBonuses.Sort(delegate (BonusScriptableObject a, BonusScriptableObject b)
            {
                if (a.prior == b.prior)
                {
                    return a.moneyCost.CompareTo(b.moneyCost);
                }
                else
                if (a.prior < b.prior)
                    return -1;
                else
                    return 1;
            });
        RectTransform firstChild = null;
        for (int i = 0; i < sortedBonuses.Count; i++)
        {
            Transform newObj;
            bool isSalePromo = (sortedBonuses[i] as SaleBonusScriptableObject) != null;

            // The sale prefab must contain Icon and BuyButton directly under its root. The normal
            // prefab needs Back, TextPanel/Name, Discription and BuyButton, plus ImagePanel/Icon.
            // If a name is missing, Find returns null and the next call throws.
            newObj = Instantiate(isSalePromo?promoSalePrefab:promoPrefab, bonusesContainer).transform;
            if (i == 0)
                firstChild = newObj as RectTransform;
            Text costText = null;
            Button btn = null;
            if (!isSalePromo)
            {
                Image backImage = newObj.Find("Back").GetComponent<Image>();
                // Only coins, dimonds and purchaces change the plank. Any other type keeps the
                // prefab's sprite.
                if (sortedBonuses[i].type == BonusScriptableObject.Selection.coins)
                {
                    backImage.sprite = plankOrange;
                }
                if (sortedBonuses[i].type == BonusScriptableObject.Selection.dimonds)
                {
                    backImage.sprite = plankGreen;
                }
                if (sortedBonuses[i].type == BonusScriptableObject.Selection.purchaces)
                {
                    backImage.sprite = plankPurple;
                }
                var textPanel = newObj.Find("TextPanel");
                var imagePanel = newObj.Find("ImagePanel");
                Image iconOfBonus = imagePanel.Find("Icon").GetComponent<Image>();
                iconOfBonus.sprite = sortedBonuses[i].GetImage(main);
                // The anchor height can only shrink. With a prefab anchorMax.y of 0.9, a 368x184
                // sprite gives 0.5 and is set to 0.5, while a 400-pixel-high sprite gives about
                // 1.09 and is clamped to 0.9.
                var newSize = iconOfBonus.sprite.rect.size / referenceSize;
                iconOfBonus.rectTransform.anchorMax =
                    new Vector2(1, Mathf.Clamp(newSize.y, 0f, iconOfBonus.rectTransform.anchorMax.y));

                textPanel.Find("Name").GetComponent<Text>().text = sortedBonuses[i].GetName(main);
                textPanel.Find("Discription").GetComponent<Text>().text = sortedBonuses[i].GetDesc();
                btn = textPanel.Find("BuyButton").GetComponent<Button>();
            }
            else
            {
                Image iconOfBonus = newObj.Find("Icon").GetComponent<Image>();
                iconOfBonus.sprite = sortedBonuses[i].GetImage(main);                    
                // ставим кнопку
                btn = newObj.Find("BuyButton").GetComponent<Button>();
            }
            costText = btn.transform.Find("Text").GetComponent<Text>();
            // Copying i gives each listener its own index; a lambda capturing i itself would see
            // its final value. The listener reads sortedBonuses when clicked, and that list is
            // replaced together with these cards on every rebuild.
            int idx = i;
            btn.onClick.AddListener(() => sortedBonuses[idx].Buy(this, btn.transform, SceneManager.GetActiveScene().name, false));
            
            // GetPurchacheType must return a value from 1 to moneySprites.Length.
            btn.transform.Find("Image").GetComponent<Image>().sprite = moneySprites[sortedBonuses[i].GetPurchacheType() - 1];
            costText.text = MathHelper.DoubleToBeautyText(sortedBonuses[i].moneyCost);

            // For store-backed bonuses, the store's localized price looked up by iapid replaces
            // the cost text. While the store is not ready, the text is cleared and the label is
            // handed to the IAP as lblPrice. Outside debug mode the button is also disabled.
            if (sortedBonuses[i].GetIAP() != null)
            {
                IAP iap = sortedBonuses[i].GetIAP();
                if (!IAPController.Instance().Ready())
                {
                    costText.text = string.Empty;
                    if (!ParamsManager.Wholeparams().debugMode)
                        btn.interactable = false;
                    iap.lblPrice = costText;
                }
                else
                {
                    btn.interactable = true;
                    costText.text = IAPController.Instance().GetPrice(iap.iapid);
                }
            }
            createdButtons.Add(btn);
        }
        // The placeholder goes after all cards and is not added to createdButtons, so child i
        // still matches sortedBonuses[i].
        Instantiate(promoPlaceHolder, bonusesContainer);

        UpdateButtons();
    }

    /// <summary>
    /// These two lists stay aligned: createdButtons[i] is the buy button for sortedBonuses[i].
    /// OpenBonusPanel replaces both on every build.
    /// </summary>
    private List<BonusScriptableObject> sortedBonuses = new List<BonusScriptableObject>();
    private List<Button> createdButtons = new List<Button>();

    /// <summary>
    /// A coin or dimond button is enabled only when the balance covers the cost; Money 100 against
    /// a cost of 100 is enabled. Buttons of other types keep the state set in OpenBonusPanel.
    /// </summary>
    public void UpdateButtons()
    {
        for (int i = 0; i < createdButtons.Count; i++)
        {
            if (sortedBonuses[i].type == BonusScriptableObject.Selection.coins)
            {
                createdButtons[i].interactable = main.Money() >= sortedBonuses[i].moneyCost;
            }
            if (sortedBonuses[i].type == BonusScriptableObject.Selection.dimonds)
            {
                createdButtons[i].interactable = main.Dimonds() >= sortedBonuses[i].moneyCost;
            }
        }
    }
}
