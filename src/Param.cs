/*
 * Models one upgradable character stat and drives its UI panel. Prepare caches the child widgets
 * by name, Create wires the upgrade button and does the first render, and each click spends the
 * shared character's experience through Upgrade. Two counters work together: upgradeCount sets
 * both price and effect, while upgrader fills the progress bar until it reaches the current
 * level's step count, which raises the level and pays out gems. Experience is read from the static
 * YouCharackterScript.instance, so Create must run before any affordability check.
 */
using GameCore.Localization;
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Param
{
    private bool timeAfterClose;
    public string name;
    private int level = 1;
    public string description;
    [Header("Число апгрейдов до уровня")] public int baseSubdivNumber = 4;
    /// <summary>
    /// Total purchases ever made; it is never reset, so it keeps raising both the cost and GetLevel
    /// across level-ups.
    /// </summary>
    [HideInInspector] public int upgradeCount;
    public float upgradeMultiplayer = 1.15f;
    public double baseUpgradeCharackterCost = 1;

    [Range(0, 1)] public float influence = 0.2f;

    [Header("Чтобы фетчить")] public Transform panel;

    /// <summary>
    /// Steps filled toward the next level, reset to 0 on each level-up.
    /// </summary>
    private int upgrader;
    [Header("Автозаполняемые штуки")] public Button upgradeButton;
    public Image progressBar;
    public Text nameText;
    public Text progressText;
    public Text addCrystalText;
    public Text levelText;
    public Text descriptionText;
    public Text upgradeCostText;

    public void Prepare()
    {
        // Child names must match the panel hierarchy exactly; a missing child makes Find return
        // null and the GetComponent call after it throws.
        nameText = panel.Find("Name").GetComponent<Text>();
        levelText = panel.Find("Level").GetComponent<Text>();
        descriptionText = panel.Find("Desc").GetComponent<Text>();
        progressBar = panel.Find("ProgressBar").Find("Progress").GetComponent<Image>();
        progressText = panel.Find("ProgressBar").Find("Text").GetComponent<Text>();
        addCrystalText = panel.Find("ProgressBar").Find("Crystal").GetComponentInChildren<Text>();
        upgradeButton = panel.Find("Button").GetComponent<Button>();
        upgradeCostText = upgradeButton.GetComponentInChildren<Text>();
    }
    // Установка новых значений
    public void Create(YouCharackterScript char_, MainScript main, int dimondsNumber, bool timeAfterClose_)
    {
        timeAfterClose = timeAfterClose_;
        // Set before ActivateUpgrade, because IsCanUpgrade reads experience from this static
        // instance.
        YouCharackterScript.instance = char_;
        addCrystalText.text = "+" + dimondsNumber.ToString();
        // Clearing first keeps repeated Create calls from stacking listeners, which would upgrade
        // several times per click.
        upgradeButton.onClick.RemoveAllListeners();
        upgradeButton.onClick.AddListener(() => { Upgrade(main, dimondsNumber); });
        ActivateUpgrade(YouCharackterScript.instance.exp);
        UpgradeProgressBar();
        Set(main);
    }
    public float GetLevel()
    {
        // Example: influence 0.2 after 5 purchases gives 1 + 5 × 0.2 = 2.0.
        return 1 + upgradeCount * influence;
    }
    public bool ActivateUpgrade(double exp_)
    {
        upgradeButton.interactable = IsCanUpgrade();
        return upgradeButton.interactable;
    }
    // Сохранения/Загрузки
    public void Save(string keyPrefix)
    {
        PlayerPrefs.SetInt(keyPrefix + "Level", level);
        PlayerPrefs.SetInt(keyPrefix + "Upgrader", upgrader);
        PlayerPrefs.SetInt(keyPrefix + "upgradeCount", upgradeCount);
    }
    public void Load(string keyPrefix)
    {
        level = PlayerPrefs.GetInt(keyPrefix + "Level", 1);
        upgrader = PlayerPrefs.GetInt(keyPrefix + "Upgrader");
        upgradeCount = PlayerPrefs.GetInt(keyPrefix + "upgradeCount");
    }
    // Установка начальных значений
    public void Set(MainScript main)
    {
        nameText.text = Localizer.instance.GetText(name);
        descriptionText.text = Localizer.instance.GetText(description);
        levelText.text = Localizer.instance.GetText("Level") +" "+ level.ToString();
        upgradeCostText.text = MathHelper.DoubleToBeautyText(UpgradeCharackterCost());
        UpgradeProgressBar();
    }
    // Прогрессбар обновления
    public void UpgradeProgressBar()
    {
        // The float casts avoid integer division; with 2 of 4 steps done the bar fills to 0.5.
        float progress = (float)upgrader / (float)ProgressSubdivNumber(level);
        progressBar.fillAmount = progress;

        if (!timeAfterClose)
        {
            // Shows only the bonus above the base 1 as a percent, so a GetLevel of 2.0 prints "100.00%".
            progressText.text = ((GetLevel() - 1) * 100).ToString("0.00") + "%";
        }
        else
        {
            progressText.text = (MainScript.instance.workAfterClosingTimeHours + GetLevel() - 1).ToString("0.00") + " " + Localizer.instance.GetText("hour");
        }
    }

    // Можно ли улучшить
    public bool IsCanUpgrade()
    {
        return YouCharackterScript.instance.exp >= UpgradeCharackterCost();
    }

    // Улучшения можно считать только при условии: достаточно опыта и нажали на кнопку (настоящий !)
    public void Upgrade(MainScript main, int dimondsNumber)
    {
        // The price is read before upgradeCount grows, so the click pays the current price rather
        // than the next one.
        var cost = UpgradeCharackterCost();

        if (IsCanUpgrade())
        {
            upgrader++;
            upgradeCount++;

            main.UpdateWorkshopsParametres();

            // Compared against the step count of the level being finished; at level 1 with 4
            // steps, the fourth click levels up.
            if (upgrader >= ProgressSubdivNumber(level))
            {
                level++;
                MainScript.flyingElementsManager.CreateX(dimondsNumber, 0.05f, main, main.UpgradeDimonds, dimondsNumber, upgradeButton.transform.position, main.dimondsText.transform,  "+" + dimondsNumber, MainScript.flyingElementsManager.dimondSprite,10,false);

                upgrader = 0;
            }

            YouCharackterScript.instance.GetExp(cost);
            Set(main);
        }

        // Runs even after a refused click, so every stat button and the notification dot match the
        // current experience.
        YouCharackterScript.instance.SetActivateMode();
    }
    // Количество подуровней апа
    public int ProgressSubdivNumber(int level_)
    {
        // Truncated to int: a base of 4 and a multiplier of 1.15 give 4 steps at levels 1 and 2
        // and 5 steps at level 3.
        return (int)(baseSubdivNumber * (Math.Pow(upgradeMultiplayer, level_ - 1)));
    }
    // Цена улучшения
    public double UpgradeCharackterCost()
    {
        // Before BeautifyNumbers, two purchases with base cost 1 and map multiplier 1 give 1.15² =
        // 1.3225.
        return MathHelper.BeautifyNumbers(ParamsManager.instance.mapShopMultiplayer * baseUpgradeCharackterCost * Math.Pow(upgradeMultiplayer, upgradeCount));
    }
}
