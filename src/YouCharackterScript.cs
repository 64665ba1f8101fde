/*
 * Runs the character upgrade screen: it owns the experience pool, the three stat Params and the
 * outfit purchase state, and it shows or hides the panel. Start wires each Param and outfit slot,
 * Param.Upgrade spends experience through GetExp, and SetActivateMode keeps every stat button and
 * the open-button notification dot in step with current experience. The displayed experience
 * trails the real value and is counted up by a coroutine when the panel opens. Everything is saved
 * to PlayerPrefs under a prefix the caller supplies.
 */
using Assets.SimpleAndroidNotifications;
using GameCore.Localization;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class YouCharackterScript : MonoBehaviour
{
    [Header("Фон персонажа")]
    public Image charackterBackImage;
    [Header("Изображение персонажа")]
    public Image charackterImage;
    [Header("Стоимость товара")]
    public Param baloonCostLevel;
    [Header("Целеустремленность")]
    public Param expLevel;
    [Header("Время работы магазина")]
    public Param timeAfterCloseLevel;
    [Header("Опыт")]
    public double exp = 10;
    public Text expText;
    [Header("Панель характеристик")]
    public GameObject upgradePanel;
    [Header("Список костюмов")]
    public Transform[] clothesUpgrades;
    /// <summary>
    /// Number of outfits bought so far, which is also the index of the next outfit for sale.
    /// </summary>
    private int buyedUpgradesCount = 0;
    private MainScript main;
    public Button openButton, closeButton;
    public float updateExpDelay = 0.01f;
    public int numberOfAddExpTicks = 20;
    public static YouCharackterScript instance;
    /// <summary>
    /// Value currently on screen; it trails exp until UpdateExpTextCoruetine catches it up.
    /// </summary>
    private double shownExp;
    private Coroutine addExpCoruetine;
    [Header("Добавление бриллиантов за уровень")]
    public int addDimondsNumber = 2;


    private void Awake()
    {
        instance = this;
        // MainScript must sit on the same GameObject.
        main = GetComponent<MainScript>();
        expText.text = MathHelper.DoubleToBeautyText(exp);
    }

    void Start()
    {
        expLevel.Create(this, main, addDimondsNumber, false);
        baloonCostLevel.Create(this, main, addDimondsNumber, false);
        timeAfterCloseLevel.Create(this, main, addDimondsNumber, true);

        // clothesUpgrades needs at least as many slots as there are outfit entries, or the
        // indexing throws.
        for (int i = 0; i < ParamsManager.SellerCharParams().upgrades.Length; i++)
        {
            ParamsManager.SellerCharParams().upgrades[i].SetParams(clothesUpgrades[i], BuyUpgrade);
        }

        UpdateUpgrades();

    }

    public void SwitchButtons(bool open = false)
    {
        if (open)
        {
            // Aligns the two buttons' rects through CopyRectTransform before switching which one
            // is shown.
            CopyRectTransform.CopyRectTo(closeButton.transform as RectTransform, openButton.transform as RectTransform);
        }
        else
        {
            CopyRectTransform.CopyRectTo(openButton.transform as RectTransform, closeButton.transform as RectTransform);
        }

        closeButton.gameObject.SetActive(open);
        openButton.gameObject.SetActive(!open);
    }

    [ContextMenu("FetchParams")]
    public void FetchParams()
    {
        expLevel.Prepare();
        baloonCostLevel.Prepare();
        timeAfterCloseLevel.Prepare();
    }

    public void Activate()
    {
        main.CloseAllWindows();
        upgradePanel.SetActive(true);

        SwitchButtons(true);

        SetAll();

        MainScript.instance.ManageClosedObjects(false);

        // Stopping the old counter first keeps two coroutines from raising shownExp at the same
        // time.
        if (addExpCoruetine != null) StopCoroutine(addExpCoruetine);
        
        if (shownExp != exp) addExpCoruetine = StartCoroutine(UpdateExpTextCoruetine());

    }

    public void Close()
    {
        SwitchButtons(false);
        upgradePanel.SetActive(false);
        GetComponent<MainScript>().UpdateWorkshopsParametres();

        MainScript.instance.ManageClosedObjects(true);
    }

    public void SetAll()
    {
        expLevel.Set(main);
        baloonCostLevel.Set(main);
        timeAfterCloseLevel.Set(main);
    }

    public void SaveAll(string preStr)
    {
        // These key prefixes must match LoadAll exactly; changing one leaves earlier saves unread.
        expLevel.Save(preStr + "miningSpeedLevel");
        baloonCostLevel.Save(preStr + "baloonCostLevel");
        timeAfterCloseLevel.Save(preStr + "timeAfterCloseLevel");
    }

    public void LoadAll(string preStr)
    {
        expLevel.Load(preStr + "miningSpeedLevel");
        baloonCostLevel.Load(preStr + "baloonCostLevel");
        timeAfterCloseLevel.Load(preStr + "timeAfterCloseLevel");
    }

    public bool SetActivateMode()
    {
        bool canUpgrade = false;

        // Separate ifs rather than a short-circuit, so all three buttons get refreshed.
        if (expLevel.ActivateUpgrade(exp))
        {
            canUpgrade = true;
        }
        if (baloonCostLevel.ActivateUpgrade(exp))
        {
            canUpgrade = true;
        }
        if (timeAfterCloseLevel.ActivateUpgrade(exp))
        {
            canUpgrade = true;
        }

        openButton.GetComponentInChildren<NotificationPoint>(true).SetMode(canUpgrade);

        return canUpgrade;
    }

    public void AddExp(double exp_)
    {
        // The text is not refreshed here; the count-up on the next Activate shows the gain.
        exp += exp_;

        SetActivateMode();
    }
    // вернет 1 если можно получить и 0, если нет
    public int GetExp(double number)
    {
        if (exp > 0) // бизнесмен не может за свою переплату получить отрицательное количество опыта
        {
            exp -= number; // Забираем у бизнесмена опыт

            // Example: exp 5 and a cost of 8 leave -3, which is clamped to 0, and the call still
            // returns 1.
            if (exp <= 0)
            {
                exp = 0;
            }

            expText.text = MathHelper.DoubleToBeautyText(exp);
            return 1;
        }
        else
        {
            SetActivateMode();
            return 0;
        }
    }

    public void UpdateUpgrades()
    {
        charackterBackImage.sprite = ParamsManager.SellerCharParams().backSprite;
        charackterImage.sprite = ParamsManager.SellerCharParams().baseCharSprite;
        // Items below index buyedUpgradesCount count as bought and that index marks the one for
        // sale; the base sprite is set first so bought outfits can override it.
        for (int i = 0; i < ParamsManager.SellerCharParams().upgrades.Length; i++)
        {
            ParamsManager.SellerCharParams().upgrades[i].SetActiveMod(charackterImage, i < buyedUpgradesCount, i == buyedUpgradesCount);
        }
        main.UpdateWorkshopsParametres();
    }

    public int GetCharackterUpgrade()
    {
        // Example: with 2 outfits bought this returns upgrades[1].upgradePower, and with none it
        // returns 1.
        return buyedUpgradesCount - 1 < 0 ? 1 : ParamsManager.SellerCharParams().upgrades[buyedUpgradesCount - 1].upgradePower;
    }

    public void BuyUpgrade()
    {
        var script = GetComponent<MainScript>();

        // Prices the outfit at index buyedUpgradesCount, the only slot that UpdateUpgrades leaves
        // clickable.
        if (ParamsManager.SellerCharParams().upgrades[buyedUpgradesCount].cost <= script.Dimonds())
        {
            AudioManager.instance.PlaySound(AudioManager.instance.soundSet.buyClothes);
            script.UpgradeDimonds(-ParamsManager.SellerCharParams().upgrades[buyedUpgradesCount].cost);
            if (buyedUpgradesCount < ParamsManager.SellerCharParams().upgrades.Length)
            {
                buyedUpgradesCount++;
            }
            UpdateUpgrades();
        }
    }

    public Sprite GetCharacterSprite()
    {
        return charackterImage.sprite;
    }

    public void Load(string preStr)
    {
        // Read before UpdateUpgrades so the outfit slots and character sprite reflect saved
        // purchases.
        buyedUpgradesCount = PlayerPrefs.GetInt(preStr + "BuyedUpgradesCount");
        UpdateUpgrades();
        exp = MathHelper.StringToDouble(PlayerPrefs.GetString(preStr + "Exp"));
        shownExp = MathHelper.StringToDouble(PlayerPrefs.GetString(preStr + "shownExp"));
        expText.text = MathHelper.DoubleToBeautyText(shownExp);
        LoadAll(preStr);
        SetAll();
        SetActivateMode();
        Debug.Log("Charackter loaded");
    }

    public void Save(string preStr)
    {
        SaveAll(preStr);
        // Doubles go through strings because PlayerPrefs stores only int, float and string values.
        PlayerPrefs.SetString(preStr + "Exp", exp.ToString());
        PlayerPrefs.SetString(preStr + "shownExp", shownExp.ToString());
        PlayerPrefs.SetInt(preStr + "BuyedUpgradesCount", buyedUpgradesCount);
    }

    public IEnumerator UpdateExpTextCoruetine()
    {
        // Step size: exp 1000, shownExp 0 and 20 ticks give 50 per tick; gaps under 20 still move
        // by at least 1.
        double addExpPerTime = Math.Truncate((exp - shownExp) / numberOfAddExpTicks);
        addExpPerTime = Math.Max(addExpPerTime, 1);

        // expText needs an Animator with an "Effect" trigger.
        Animator expAnimator = expText.GetComponent<Animator>();
        
        while (shownExp < exp)
        {
            expAnimator.SetTrigger("Effect");
            shownExp += addExpPerTime;
            
            expText.text = MathHelper.DoubleToBeautyText(shownExp);
            yield return new WaitForSeconds(updateExpDelay);
        }

        // Snaps to the exact value, removing any overshoot from the last step.
        shownExp = exp;
        expText.text = MathHelper.DoubleToBeautyText(shownExp);
    }
    
}
