/*
 * The centre of the shop scene. It sits on the main camera beside CameraMove, YouCharackterScript,
 * TutorialScript and CalculateUpgradeTimeScript. Awake publishes the scene's parts through statics.
 * Start loads the shop's save, sets up the floors, the bonus panel, the loudspeaker, the character
 * and the customers, and opens the welcome-back panel with what the shop earned while it was closed.
 * Money, gems and the total earned live here; every change refreshes the buttons that depend on
 * them. MainScript also keeps the camera's view bounds, the balloon queue between floors and
 * customers, and the roach's schedule. The shop's progress is saved under the scene's name when
 * the player leaves. Gems and the character are shared by every shop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameCore.Localization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainScript : MonoBehaviour
{
    public static MainScript instance;
    public static FlyingElementsManager flyingElementsManager;
    public static GradeSwitcher gradeSwitcher;
    public static ShopScript shopScript;
    public static YouCharackterScript charackter;
    public static BuisnessManScript buisnessManScript;
    /// <summary>
    /// Found by name in Awake: the map's canvas and the scene's points.
    /// </summary>
    public static Transform chooseWorldCanvas, upperPoint, downPoint, waitPos, getBaloonPoint, gPoint;

    [Header("Этажи, сверху вниз")]
    public List<WorkshopScript> workshops = new List<WorkshopScript>();
    [Header("Префаб кнопки покупки этажа")]
    public GameObject buyButtonPrefab;
    [Header("Панель бонусов")]
    public BonusesScript bonusPanel;
    [Header("Затемнение под окнами")]
    public GameObject blackBack;
    [Header("Основной канвас")]
    public Canvas canvas;
    public Text moneyText;
    public Text dimondsText;
    public Button openMapBtn;
    public GameObject optionsPanel;
    [Header("Панель рупора")]
    public GameObject ruporPanel;
    [Header("Покупатели")]
    public List<CharacterScript> manPool = new List<CharacterScript>();
    [Header("Приветственная панель и окно денег (префабы с GreetingPanelSettings)")]
    public GameObject greetingPanelPrefab;
    public GameObject moneyWindowPrefab;
    [Header("Карта города (префаб с MapScript)")]
    public GameObject mapPrefab;
    [Header("Таракан")]
    public CockroachScript cockroach;
    [Header("Сколько часов магазин работает после закрытия")]
    public float workAfterClosingTimeHours = 2;
    [HideInInspector]
    public Bounds cameraBounds;

    const float allDayWorkHours = 24;

    double money;
    double dimonds;
    double allEarnedMoney;
    bool allDayWork;
    /// <summary>
    /// Balloons ready on the floors that no customer has paid for yet, and balloons paid for that
    /// a customer has not taken yet.
    /// </summary>
    int baloonsCanBuy;
    int baloonsBought;
    Camera cam;
    string preStr;

    void Awake()
    {
        instance = this;
        cam = GetComponent<Camera>();
        preStr = SceneManager.GetActiveScene().name;
        charackter = GetComponent<YouCharackterScript>();
        flyingElementsManager = FindObjectOfType<FlyingElementsManager>();
        gradeSwitcher = FindObjectOfType<GradeSwitcher>();
        shopScript = FindObjectOfType<ShopScript>();
        buisnessManScript = FindObjectOfType<BuisnessManScript>();
        chooseWorldCanvas = GameObject.Find("chooseWorldCanvas").transform;
        upperPoint = GameObject.Find("upperPoint").transform;
        downPoint = GameObject.Find("downPoint").transform;
        waitPos = GameObject.Find("waitPos").transform;
        getBaloonPoint = GameObject.Find("getBaloonPoint").transform;
        gPoint = GameObject.Find("gPoint").transform;
        cameraBounds = GetCamBounds();
    }

    void Start()
    {
        // A new shop starts with just enough for its first floor, which costs firstShopCost; the
        // other floors get their price from CalculateBuildingCost.
        workshops[0].buildingCost = ParamsManager.Wholeparams().firstShopCost * ParamsManager.instance.mapShopMultiplayer;
        money = MathHelper.StringToDouble(PlayerPrefs.GetString(preStr + "Money", workshops[0].buildingCost.ToString()));
        dimonds = MathHelper.StringToDouble(PlayerPrefs.GetString("Dimonds", "0"));
        allEarnedMoney = MathHelper.StringToDouble(PlayerPrefs.GetString(preStr + "AllEarnedMoney", "0"));
        allDayWork = PlayerPrefs.GetInt(preStr + "AllDayWork", 0) == 1;
        string leaveTime = PlayerPrefs.GetString(preStr + "LeaveTime", string.Empty);
        double wastedTime = leaveTime == string.Empty ? 0 : Math.Max(0, (DateTime.UtcNow - new DateTime(long.Parse(leaveTime))).TotalSeconds);

        for (int i = 0; i < workshops.Count; i++)
        {
            workshops[i].CalculateBuildingCost(this, workshops);
            workshops[i].Load(preStr + "Workshop" + i);
            if (!workshops[i].isBuyed)
            {
                AddBuyButton(workshops[i]);
            }
            workshops[i].ResetUpgradeButton();
        }
        // Init runs once every floor, the character and the loudspeaker are loaded, because a bought
        // floor pays its first balloon at their prices and that refreshes every floor's buttons.
        charackter.Load("Charackter");
        shopScript.Load(preStr, wastedTime);
        for (int i = 0; i < workshops.Count; i++)
        {
            workshops[i].Init();
        }

        bonusPanel.main = this;
        bonusPanel.Init(false);
        CreateCustomers();
        openMapBtn.onClick.AddListener(OpenMap);
        UpdateTexts();
        UpgradeButtons();
        CallBuisnessMan();
        MyNotificationManager.CancelAll();

        double earned = GetMoneyInTime(Math.Min(wastedTime, WorkAfterClosingHours() * 3600));
        if (wastedTime >= ParamsManager.Wholeparams().greetingPanelAppearTimeInMinutes * 60 && earned > 0)
        {
            Instantiate(greetingPanelPrefab, canvas.transform).GetComponent<GreetingPanelSettings>().Open(this, earned, wastedTime);
        }
        // Asked a second later, once the tutorial has loaded its phase and the buy buttons have settled.
        Invoke("ShowInterstitial", 1);
    }

    // The top banner and one interstitial when the shop starts, unless the tutorial still holds the player
    // (the roach's gate); a promo hides the banner and gives it back on close.
    void ShowInterstitial()
    {
        if (TutorialScript.instance.isCanRoachRun())
        {
            AdsController.Instance().ShowTopBanner();
            AdsController.Instance().ShowAd(AdsProvider.AdType.interstitial, b => { });
        }
    }

    void LateUpdate()
    {
        cameraBounds = GetCamBounds();
    }

    // Деньги и кристаллы
    public double Money()
    {
        return money;
    }

    public double Dimonds()
    {
        return dimonds;
    }

    public double AllEarnedMoney()
    {
        return allEarnedMoney;
    }

    public void UpgradeMoney(double count)
    {
        money += count;
        if (count > 0)
        {
            allEarnedMoney += count;
        }
        UpdateTexts();
        UpgradeButtons();
        TutorialScript.instance.MoneyChanged();
    }

    public void UpgradeDimonds(double count)
    {
        dimonds += count;
        UpdateTexts();
        UpgradeButtons();
    }

    void UpdateTexts()
    {
        moneyText.text = MathHelper.DoubleToBeautyText(money);
        dimondsText.text = MathHelper.DoubleToBeautyText(dimonds);
    }

    public void UpgradeButtons()
    {
        for (int i = 0; i < workshops.Count; i++)
        {
            WorkshopScript w = workshops[i];
            w.RecalculateCurrentUpgradeCost();
            w.upgradeButton.interactable = money >= w.GetCurrentUpgradeCost();
            if (!w.isBuyed)
            {
                w.buyButtonSprite.interactable = money >= w.buildingCost && (i == 0 || workshops[i - 1].isBuyed);
            }
        }
        bonusPanel.UpdateButtons();
        double cheapest = bonusPanel.GetCheapestCoinCost();
        bonusPanel.notificationPoint.SetMode(cheapest >= 0 && money >= cheapest);
    }

    // Этажи
    void AddBuyButton(WorkshopScript w)
    {
        w.AddButton(buyButtonPrefab);
        w.buyButtonSprite.GetComponentInChildren<Text>().text = MathHelper.DoubleToBeautyText(w.buildingCost);
        w.buyButton.onClick.AddListener(() => w.Buy());
        w.buyButtonSprite.onClick.AddListener(() => w.Buy());
    }

    public void UpdateWorkshopsParametres()
    {
        for (int i = 0; i < workshops.Count; i++)
        {
            workshops[i].ReCalculateParameters();
        }
        UpgradeButtons();
    }

    public void WorkshopBuyed()
    {
        CallBuisnessMan();
    }

    public int BuyedWorkshopsCount()
    {
        return workshops.FindAll(w => w.isBuyed).Count;
    }

    /// <summary>
    /// The lowest floor the player can reach: the first one not bought yet, or the last floor.
    /// </summary>
    public int GetLastWorkshopIter()
    {
        int i = workshops.FindIndex(w => !w.isBuyed);
        return i < 0 ? workshops.Count - 1 : i;
    }

    public double GetMoneyInTime(double seconds)
    {
        double sum = 0;
        for (int i = 0; i < workshops.Count; i++)
        {
            sum += workshops[i].GetEarnedInTimeMoney(seconds);
        }
        return sum;
    }

    public void AddWorkshopsX(List<int> workshopsIndexes, int x, string type)
    {
        for (int i = 0; i < workshopsIndexes.Count; i++)
        {
            workshops[workshopsIndexes[i]].AddXFactor(x, type);
        }
        Save();
    }

    public void ActivateSetAllDayWork()
    {
        allDayWork = true;
        Save();
    }

    float WorkAfterClosingHours()
    {
        return allDayWork ? allDayWorkHours : workAfterClosingTimeHours + charackter.timeAfterCloseLevel.GetLevel() - 1;
    }

    // The businessman comes to buy the shop once every floor is bought.
    void CallBuisnessMan()
    {
        if (BuyedWorkshopsCount() == workshops.Count)
        {
            buisnessManScript.enabled = true;
            buisnessManScript.Call();
        }
    }

    // Камера
    public Bounds GetCamBounds()
    {
        float height = cam.orthographicSize * 2;
        return new Bounds(transform.position, new Vector3(height * cam.aspect, height, 0));
    }

    /// <summary>
    /// Keeps the view below upperPoint and above the lowest reachable floor (above downPoint once
    /// every floor is bought). Returns false when the camera had to be moved.
    /// </summary>
    public bool CheckCamBounds()
    {
        cameraBounds = GetCamBounds();
        float maxY = upperPoint.position.y - cameraBounds.extents.y;
        float minY = downPoint.position.y + cameraBounds.extents.y;
        if (BuyedWorkshopsCount() < workshops.Count)
        {
            minY = Mathf.Max(minY, workshops[GetLastWorkshopIter()].transform.position.y);
        }
        float y = Mathf.Clamp(transform.position.y, Mathf.Min(minY, maxY), maxY);
        if (y == transform.position.y)
        {
            return true;
        }
        transform.position = new Vector3(transform.position.x, y, transform.position.z);
        cameraBounds = GetCamBounds();
        return false;
    }

    public Vector3 worldToUISpace(Vector3 worldPos)
    {
        Vector3 screenPos = cam.WorldToScreenPoint(worldPos);
        screenPos.z = canvas.transform.position.z - transform.position.z;
        return cam.ScreenToWorldPoint(screenPos);
    }

    public void MakeControlEnabled(bool enable)
    {
        GetComponent<CameraMove>().enabled = enable;
    }

    // Окна
    /// <summary>
    /// Shows or hides what belongs to the floors not bought yet (their buy buttons) while a window
    /// covers the shop.
    /// </summary>
    public void ManageClosedObjects(bool show)
    {
        for (int i = 0; i < workshops.Count; i++)
        {
            if (!workshops[i].isBuyed)
            {
                workshops[i].buyButton.gameObject.SetActive(show);
            }
        }
    }

    public void CloseAllWindows()
    {
        bonusPanel.gameObject.SetActive(false);
        if (charackter.upgradePanel.activeSelf)
        {
            charackter.Close();
        }
        ruporPanel.SetActive(false);
        optionsPanel.SetActive(false);
        canvas.GetComponentInChildren<SellingPanelScript>(true).Close();
        for (int i = chooseWorldCanvas.childCount - 1; i >= 0; i--)
        {
            Destroy(chooseWorldCanvas.GetChild(i).gameObject);
        }
        blackBack.SetActive(false);
    }

    public void OpenMoneyWindow(double moneyToGive)
    {
        Instantiate(moneyWindowPrefab, canvas.transform).GetComponent<GreetingPanelSettings>().Open(this, moneyToGive, 0);
    }

    /// <summary>
    /// Map shops stay unlocked once the shop has earned their cost in total.
    /// </summary>
    public void OpenMap()
    {
        CloseAllWindows();
        MapScript map = Instantiate(mapPrefab, chooseWorldCanvas).GetComponent<MapScript>();
        map.closeButton.onClick.AddListener(() => Destroy(map.gameObject));
        for (int i = 0; i < map.shops.Length; i++)
        {
            MapShopScript shop = map.shops[i];
            shop.closeButton = map.closeButton;
            shop.isOpened = shop.isOpened || PlayerPrefs.GetInt(shop.sceneName + "isOpened", 0) == 1;
            shop.Init();
            if (!shop.isOpened && shop.isExist && allEarnedMoney >= shop.cost)
            {
                PlayerPrefs.SetInt(shop.sceneName + "isOpened", 1);
                shop.Open();
            }
        }
        TutorialScript.instance.MapOpened();
    }

    /// <summary>
    /// Waits until an ad provider has a video ready, or waitForAdsTime at most, then runs the
    /// action, which shows the ad.
    /// </summary>
    public void WaitFowAds(Action action)
    {
        StartCoroutine(WaitFowAdsCoroutine(action));
    }

    IEnumerator WaitFowAdsCoroutine(Action action)
    {
        float timer = ParamsManager.Wholeparams().waitForAdsTime;
        while (timer > 0 && !IsAdReady())
        {
            timer -= Time.deltaTime;
            yield return null;
        }
        action();
    }

    bool IsAdReady()
    {
        foreach (AdsProvider provider in FindObjectsOfType<AdsProvider>())
        {
            if (provider.chance > 0 && provider.IsAdReady(AdsProvider.AdType.unskipablevideo))
            {
                return true;
            }
        }
        return false;
    }

    // Эффекты, таракан, покупатели
    public void MakeFallingMoney(Vector3 pos)
    {
        flyingElementsManager.CreateX(5, 0.05f, this, null, 0, pos, null, string.Empty, flyingElementsManager.coinSprite, 10);
    }

    public void RoachRunningOut(float seconds)
    {
        Invoke("ActivateRoach", seconds);
    }

    void ActivateRoach()
    {
        cockroach.gameObject.SetActive(true);
        cockroach.Activate();
    }

    /// <summary>
    /// Customers walk from the right edge of the view to the left one; the first starts at once,
    /// each one lets the next in through ActivateNextChar.
    /// </summary>
    void CreateCustomers()
    {
        for (int i = 0; i < manPool.Count; i++)
        {
            float width = manPool[i].rend.bounds.size.x;
            Vector3 startPos = new Vector3(cameraBounds.max.x + width, manPool[i].transform.position.y, manPool[i].transform.position.z);
            manPool[i].transform.position = startPos;
            manPool[i].Create(startPos, i, cameraBounds.min.x - width, 0);
        }
    }

    public bool ActivateNextChar(int id)
    {
        CharacterScript next = manPool[(id + 1) % manPool.Count];
        if (next.gameObject.activeSelf)
        {
            return false;
        }
        next.Reset();
        return true;
    }

    public void MakeBaloonCanBuy()
    {
        baloonsCanBuy = workshops.FindAll(w => w.isBuyed && w.IsCanBuyBaloon()).Count - baloonsBought;
    }

    public bool IsCanBuyBaloon()
    {
        return baloonsCanBuy > 0;
    }

    public void BuyBaloon()
    {
        baloonsCanBuy--;
        baloonsBought++;
    }

    /// <summary>
    /// Hands a paid balloon from the first floor that has one; index is that floor.
    /// </summary>
    public Sprite GetBaloon(ref int index)
    {
        index = workshops.FindIndex(w => w.isBuyed && w.IsCanBuyBaloon());
        if (index < 0)
        {
            return null;
        }
        baloonsBought--;
        return workshops[index].BuyBaloon();
    }

    // Сохранение
    public void Save()
    {
        PlayerPrefs.SetString(preStr + "Money", money.ToString());
        PlayerPrefs.SetString("Dimonds", dimonds.ToString());
        PlayerPrefs.SetString(preStr + "AllEarnedMoney", allEarnedMoney.ToString());
        PlayerPrefs.SetInt(preStr + "AllDayWork", allDayWork ? 1 : 0);
        PlayerPrefs.SetString(preStr + "LeaveTime", DateTime.UtcNow.Ticks.ToString());
        for (int i = 0; i < workshops.Count; i++)
        {
            workshops[i].Save(preStr + "Workshop" + i);
        }
        shopScript.Save(preStr);
        charackter.Save("Charackter");
        PlayerPrefs.Save();
    }

    void OnApplicationPause(bool pause)
    {
        if (pause)
        {
            Leave();
        }
        else
        {
            MyNotificationManager.CancelAll();
        }
    }

    void OnApplicationQuit()
    {
        Leave();
    }

    // The reminder comes when the closed shop stops earning.
    void Leave()
    {
        Save();
        MyNotificationManager.instance.ShowNotification(Localizer.instance.GetText("notificationTitle"), Localizer.instance.GetText("notificationText"), TimeSpan.FromHours(WorkAfterClosingHours()));
    }

    /// <summary>
    /// Runs after the shop is sold and has flown away: the floors, their levels and the coin
    /// multipliers start over with the starting money. Gems, the character, the loudspeaker, the
    /// all-day work and the bonuses marked isSaveInReset stay.
    /// </summary>
    public void ResetAllProgress()
    {
        money = workshops[0].buildingCost;
        allEarnedMoney = 0;
        bonusPanel.Init(true);
        for (int i = 0; i < workshops.Count; i++)
        {
            WorkshopScript w = workshops[i];
            foreach (BonusScriptableObject bonus in bonusPanel.bonuses)
            {
                if (bonus is XBonusScript && !bonus.isSaveInReset)
                {
                    w.GetXFactors().Remove(((XBonusScript)bonus).bonusType);
                }
            }
            if (w.isBuyed)
            {
                w.UpgradeLevel(-w.GetLevel());
                w.isBuyed = false;
                w.isCanBuyBaloon = false;
                w.Init();
                AddBuyButton(w);
            }
        }
        MakeBaloonCanBuy();
        buisnessManScript.transform.position = buisnessManScript.start;
        buisnessManScript.enabled = false;
        buisnessManScript.Dismiss();
        UpdateTexts();
        UpgradeButtons();
        CheckCamBounds();
        MakeControlEnabled(true);
        Save();
        // The first sale gives experience: the tutorial shows where to spend it.
        if (TutorialScript.instance.isUse && PlayerPrefs.GetInt("isTeachToPump", 0) == 0)
        {
            TutorialScript.instance.SetPhase(100);
            TutorialScript.instance.StartNextPhase();
        }
    }
}
