/*
 * Runs one production workshop as a repeating cycle of prepare, blowing and finish animation
 * phases. Per-floor settings from ParamsManager and the private level set the upgrade cost
 * (exponential), the balloon payout (linear) and the cycle length (halving every 50 levels), and
 * taps multiply the timers for a while. Init must run before any parameter math, since it fills
 * the static speed settings and the per-floor bases that every formula reads. UpgradeMoney credits
 * the payout and restarts the cycle. Level, ownership and bonus multipliers persist in PlayerPrefs
 * under a caller-given prefix.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using GameCore.Localization;

public class WorkshopScript : MonoBehaviour {

    private MainScript main;
    private string nameByLang;
    
    public string workshopName = "Sample Text";
    [Header("Уровень этажа")]
    public int workshopLevel;
    [Header("Цена здания")]
    public double buildingCost = 50;
    [Header("Картинка для бонуса за деньги")]
    public Sprite bonusImageCoins;
    [Header("Картинка для бонуса за кристаллы")]
    public Sprite bonusImageDimonds;
    [HideInInspector]
    private int level;

    public Button upgradeButton;
    public Text nameText;
    public Text upgradeCostText;
    public Text baloonCostText;
    public Text timerText;
    public Text curLevelText;
    public Text gradeText;
    public Image progressBarImage;
    public Image speedyProgress;
    public Text numberOfWorkshopText;
    private Animator anim;

    [HideInInspector]
    public bool isBuyed;

    [Header("Спецэффект покупки")]
    public GameObject buildEffect;
    private ParticleSystem buildEffectObj;

    [Header("Спрайты кадров")]
    public List<Sprite> animalFrames = new List<Sprite>();
    public List<Sprite> asianSprites = new List<Sprite>();

    [HideInInspector]
    public double baloonCost = 0;
    [HideInInspector]
    public float miningSpeed;
    private int animalFrame = 0;

    [Header("Рабочий китаец")]
    public SpriteRenderer asianWorker;
    [Header("Анимируемое животное")]
    public SpriteRenderer animationAnimal;
    public SpriteRenderer rend;

    [Header("Эффект молнии")]
    public ParticleSystem speedEffect;
    private AudioSource audioSource;

    [HideInInspector]
    public Button buyButton;
    [HideInInspector]
    public Button buyButtonSprite;
    private Vector3 buyButtonPos;
    
    private float timer = 0;
    private bool isBlowing = false;
    private float prepareTime;
    private float blowingTime;
    private float blowingTimer;
    private float finishTime;
    private float perFramesTime;
    private float perFramesTimer;
    private float allProcessTime;
    private float processTimer;
    [HideInInspector]
    public bool isCanBuyBaloon = false;
    [HideInInspector]
    public int animalOrderInLayer;

    /// <summary>
    /// Tap multiplier that GetNowTouchPower scales; Update decays it back to 1 while it is above 1.
    /// </summary>
    private float touchIncremented = 1;
    private bool speedByTouch = false;
    private double touchPowerTimer = 0;

    private Text debugText;
    /// <summary>
    /// The speed settings are static, so every workshop shares the values copied by whichever Init
    /// ran last.
    /// </summary>
    private static float moveSpeed;
    private static float minMiningSpeed;
    private static float maxMiningSpeed;
    private static float maxAnimationSpeed;
    private static float blowingAnimSpeed;
    private static float blowingAnimSpeedByTouch;

    private float upgradeAlpha;
    private double baloonCost0;
    private float miningTime0;
    private double baseUpgradePrice;
    private Vector3 sampleAnimalAssPos;
    public float apt1;
    public float apt2;

    /// <summary>
    /// Reads clip lengths once, so the Prepare, Blowing and Finish clips must exist in the
    /// controller; a missing clip logs an error and counts as 0 seconds.
    /// </summary>
    private void Awake() {
        main = Camera.main.GetComponent<MainScript>();
        audioSource = GetComponent<AudioSource>();
        debugText = upgradeButton.transform.parent.Find("Text").GetComponent<Text>();
        debugText.gameObject.SetActive(false);
        RenameByLang();
        anim = GetComponentInChildren<Animator>();
        finishTime = GetAnimationLength(anim, "Finish");
        prepareTime = GetAnimationLength(anim, "Prepare");
        blowingTime = GetAnimationLength(anim, "Blowing");
        buyButtonPos = transform.Find("Build").position;
        animationAnimal.sprite = animalFrames[0];
    }

    public Vector3 SampleAnimalAssPos() {
        return sampleAnimalAssPos;
    }

    /// <summary>
    /// Builds a hidden child carrying the last animal frame, with a marker placed at the point
    /// AssFindScript returns, and keeps that marker's position relative to the sample for
    /// SampleAnimalAssPos.
    /// </summary>
    private void Start() {
        GameObject animalSample = new GameObject();
        animalSample.transform.SetParent(transform, false);
        animalSample.name = "animalSample";
        var sprRend = animalSample.AddComponent<SpriteRenderer>();
        sprRend.sprite = animalFrames[animalFrames.Count - 1];
        GameObject ass = new GameObject();
        ass.transform.SetParent(animalSample.transform, false);
        ass.name = "sampleAnimalAss";
        ass.transform.position = AssFindScript.FindAss(sprRend, sprRend.sprite);
        animalSample.SetActive(false);
        sampleAnimalAssPos = ass.transform.localPosition;
        ReCalculateParameters();
        UpgradeAllProcessTime();
        processTimer = allProcessTime;
        progressBarImage.fillAmount = 0;
        isCanBuyBaloon = false;
    }

    /// <summary>
    /// Clearing the listeners first keeps a single Upgrade handler on the button, however often
    /// this runs.
    /// </summary>
    public void ResetUpgradeButton() {
        upgradeButton.onClick.RemoveAllListeners();
        upgradeButton.onClick.AddListener(() => {
            Upgrade();
        });
    }

    public void RenameByLang() {
        nameText.text = nameByLang = Localizer.instance.GetText(workshopName);
    }

    public string GetName() {
        return nameByLang;
    }

    /// <summary>
    /// Copies global and per-floor settings, indexed by workshopLevel, then recalculates.
    /// baloonCost0 is 0.8 times the configured base times the map multiplier; with base 5 and
    /// multiplier 1 it is 4. The build effect is created only for an unbought workshop, and Buy
    /// relies on it existing.
    /// </summary>
    public void Init() {
        numberOfWorkshopText.text = (workshopLevel + 1).ToString();

        moveSpeed = ParamsManager.Wholeparams().moveSpeed;
        minMiningSpeed = ParamsManager.Wholeparams().minMiningSpeed;
        maxMiningSpeed = ParamsManager.Wholeparams().maxMiningSpeed;
        maxAnimationSpeed = ParamsManager.Wholeparams().maxAnimationSpeed;
        blowingAnimSpeed = ParamsManager.Wholeparams().blowingAnimSpeed;
        blowingAnimSpeedByTouch = ParamsManager.Wholeparams().blowingAnimSpeedByTouch;

        upgradeAlpha = ParamsManager.AllWorkshopParams().workshopParams[workshopLevel].upgradeAlpha/5f;
        baloonCost0 = 0.8f * ParamsManager.AllWorkshopParams().workshopParams[workshopLevel].baloonCost0*ParamsManager.instance.mapShopMultiplayer;
        miningTime0 = ParamsManager.AllWorkshopParams().workshopParams[workshopLevel].miningTime0;
        baseUpgradePrice = ParamsManager.AllWorkshopParams().workshopParams[workshopLevel].baseUpgradePrice * ParamsManager.instance.mapShopMultiplayer;

        gameObject.SetActive(isBuyed);
        if(!isBuyed && buildEffectObj == null) {
            buildEffectObj = Instantiate(buildEffect, GetButtonPos(), new Quaternion()).GetComponent<ParticleSystem>();
            buildEffectObj.gameObject.SetActive(false);
        }
        ReCalculateParameters();
        // For a bought workshop this runs the cycle-end routine, which also credits the current
        // balloon cost once.
        if(isBuyed) {
            UpgradeMoney();
        }
        UpgradeAllProcessTime();
        processTimer = allProcessTime;
        progressBarImage.fillAmount = 0;
    }

    /// <summary>
    /// Floor 0 keeps the inspector value of buildingCost; higher floors take the configured
    /// permanent cost times the map multiplier.
    /// </summary>
    public void CalculateBuildingCost(MainScript m, List<WorkshopScript> workshops) {
        if(workshopLevel > 0) {
            buildingCost = ParamsManager.AllWorkshopParams().workshopParams[workshopLevel].permanentCost * ParamsManager.instance.mapShopMultiplayer;
            Debug.Log("buildingCost = " + buildingCost);
        }
    }

    /// <summary>
    /// The guard keeps a second call from restarting a blowing phase already under way. The phase
    /// lasts blowingTime / miningSpeed seconds.
    /// </summary>
    public void StartBlowing() {
        if(!isBlowing) {
            isBlowing = true;
            blowingTimer = blowingTime / miningSpeed;
            perFramesTimer = perFramesTime;
        }
    }

    public void StopBlowing() {
        isBlowing = false;
        animationAnimal.sprite = animalFrames[animalFrames.Count - 1];
        anim.SetTrigger("stopBlowing");
    }

    /// <summary>
    /// Past the end of the list the index sticks at the last frame, so extra calls are harmless.
    /// </summary>
    public void ChangeAnimalFrame() {
        animalFrame++;
        animationAnimal.sprite = animalFrames[(animalFrame < animalFrames.Count) ? animalFrame : animalFrames.Count - 1];
    }

    public void ChangeAsianFrame(int frame) {
        asianWorker.sprite = asianSprites[frame];
    }
    
    /// <summary>
    /// Ends a cycle: rewinds the animal to frame 0 and credits baloonCost. The flying "+amount"
    /// text is shown only when the renderer's vertical extent overlaps the camera bounds. The
    /// timers are then reset for the next cycle.
    /// </summary>
    public void UpgradeMoney() {
        animationAnimal.sprite = animalFrames[0];
        animalFrame = 0;
        main.UpgradeMoney(baloonCost);
        if(rend.bounds.max.y > main.cameraBounds.min.y && rend.bounds.min.y < main.cameraBounds.max.y) {
            MainScript.flyingElementsManager.Create(false, main, null, 0, transform.position, null, "+" + MathHelper.DoubleToBeautyText(baloonCost), MainScript.flyingElementsManager.coinSprite, 0);
        }
        progressBarImage.fillAmount = 0;
        UpgradeAllProcessTime();
        processTimer = allProcessTime;
        Invoke("MakeBaloonCanBuy", waitTime);
    }

    /// <summary>
    /// Cycle length is the move phases at moveSpeed plus blowing at miningSpeed. For example,
    /// prepare+finish of 2 s at moveSpeed 1 and 3 s of blowing at speed 1 gives 5 s. That 3 s of
    /// blowing is split evenly across the animal frames.
    /// </summary>
    public void UpgradeAllProcessTime() {
        allProcessTime = (prepareTime + finishTime)/moveSpeed + blowingTime/miningSpeed;
        perFramesTime = (blowingTime / miningSpeed) / animalFrames.Count;
        apt1 = allProcessTime;
        apt2 = AllProcessTime(level);
    }

    /// <summary>
    /// Inverts the cycle-length formula: given a total cycle time, returns the mining speed that
    /// produces it.
    /// </summary>
    public float MinigSpeedTest(float apt) {
        return blowingTime / (apt - ((prepareTime + finishTime)/moveSpeed));
    }

    [ContextMenu("LevelUpgradeCostCompare")]
    public void LevelUpgradeCostCompare() {
        for(int i = 0; i < 100; i++) {
            int index = -1;
            double prevDif = 0;
            double curUpgradeCost = UpgradeCost(i);
            Debug.Log("Level =" + i + " UpgradeCost=" + curUpgradeCost + " E=" + MoneyPerSecondInternal(i));
            if (workshopLevel > 0) {
                for (int j = 1; j < 100; j++) {
                    double curDif = System.Math.Abs(curUpgradeCost - main.workshops[workshopLevel - 1].UpgradeCost(j - 1));
                    double nextDif = System.Math.Abs(curUpgradeCost - main.workshops[workshopLevel - 1].UpgradeCost(j + 1));
                    double curNextDif = System.Math.Abs(curUpgradeCost - main.workshops[workshopLevel - 1].UpgradeCost(j));
                    if (index == -1 || curNextDif < prevDif) {
                        index = j;
                        prevDif = curNextDif;
                    }
                }
                Debug.Log("this UpgradeCost =" + UpgradeCost(i) + " in Level " + i + " ==  prevUpgradeCost=" + main.workshops[workshopLevel - 1].UpgradeCost(index) + " in Level " + index + " E="+ main.workshops[workshopLevel - 1].MoneyPerSecondInternal(index));
            }
        }
    }

    [ContextMenu("Info")]
    public void Info() {
        Debug.Log("" + (prepareTime + finishTime) / moveSpeed);
        Debug.Log("" + AllProcessTime(0));
        Debug.Log("" + baloonCost0);
        for(int i = 0; i < 10; i++) {
            Debug.Log(i + " " + UpgradeCost(i));
        }    
    }

    /// <summary>
    /// Looks the clip up by exact name in the controller's clip list, returning the first match.
    /// </summary>
    public static float GetAnimationLength(Animator anim, string str) {
        RuntimeAnimatorController ac = anim.runtimeAnimatorController;
        for(int i = 0; i < ac.animationClips.Length; i++) {
            if(ac.animationClips[i].name == str) {
                return ac.animationClips[i].length;
            }
        }
        Debug.LogError("Cant find animation called " + str);
        return 0;
    }

    /// <summary>
    /// Marks a finished balloon as available and tells MainScript.
    /// </summary>
    public void MakeBaloonCanBuy() {
        isCanBuyBaloon = true;
        main.MakeBaloonCanBuy();
    }

    /// <summary>
    /// Clears the availability flag and hands back the fully inflated frame, the last in the list.
    /// </summary>
    public Sprite BuyBaloon() {
        isCanBuyBaloon = false;
        return animalFrames[animalFrames.Count - 1];
    }

    public bool IsCanBuyBaloon() {
        return isCanBuyBaloon;
    }

    /// <summary>
    /// baseUpgradePrice · e^(upgradeAlpha · level), floored at 1. With base 10 and upgradeAlpha 0.1
    /// (config 0.5 divided by 5), level 10 costs 10 · e ≈ 27.18.
    /// </summary>
    public double UpgradeCost(double level_) {
        double tmp = baseUpgradePrice*System.Math.Exp(upgradeAlpha * level_);
        if(tmp < 1) {
            return 1;
        } else {
            return tmp;
        }
    }

    /// <summary>
    /// Grows linearly: baloonCost0 of 4 gives 4, 8 and 12 at levels 0, 1 and 2, floored at 1.
    /// </summary>
    public double GetBaloonCost(double level_) {
        double tmp = baloonCost0 * (level_ + 1);
        if (tmp < 1) {
            return 1;
        } else {
            return tmp;
        }
    }

    /// <summary>
    /// Blowing time is the cycle time minus the move phases, kept at least 0.1 s, so the speed
    /// never exceeds 10. A 5 s cycle with 2 s of moves gives 1/3.
    /// </summary>
    public float GetMiningSpeed(double level_) {
        float blowingDuration = (AllProcessTime(level_) - (prepareTime + finishTime)/moveSpeed);
        blowingDuration = Mathf.Clamp(blowingDuration, 0.1f, blowingDuration);
        return 1.0f / blowingDuration;
    }

    /// <summary>
    /// miningTime0 halves every 50 levels, since 0.02 · 50 = 1. A base of 10 gives 5 s at level 50,
    /// and the result never drops below 1 s.
    /// </summary>
    public float AllProcessTime(double level_) {
        float tmp = miningTime0 / (float)System.Math.Pow(2,(0.02 * level_));
        if(tmp < 1) {
            tmp = 1;
        }
        return tmp;
    }

    public double MoneyPerSecondInternal(double level_) {
        return GetBaloonCost(level_) / AllProcessTime(level_);
    }

    /// <summary>
    /// Starts the new button's animator at a random whole speed from 0 to 9 for 0.2 s, so buttons
    /// spawned together drift out of phase before returning to speed 1.
    /// </summary>
    public void AddButton(GameObject buttonPrefab) {
        buyButton = Instantiate<GameObject>(buttonPrefab).GetComponent<Button>();
        buyButtonSprite = buyButton.transform.Find("CoinNText").GetComponent<Button>();
        buyButton.transform.position = GetButtonPos();
        buyButton.GetComponentInChildren<Animator>().speed = Random.Range(0, 10);
        Invoke("ReturnBuyButtonAnimSpeed", 0.2f);
    }

    public void ReturnBuyButtonAnimSpeed() {
        buyButton.GetComponentInChildren<Animator>().speed = 1;
    }

    /// <summary>
    /// A purchase needs the camera to allow buying, enough money, and the previous floor already
    /// bought, with floor 0 exempt. The cheat flag skips the money and order checks and the charge.
    /// It uses buildEffectObj from Init and destroys the button made by AddButton.
    /// </summary>
    public void Buy(bool cheat = false) {
        if (!CameraMove.instance.IsCanBuy()) {
            return;
        }
        if (((main.Money() >= buildingCost) && (workshopLevel == 0 || main.workshops[workshopLevel - 1].isBuyed)) || cheat) {
            AudioManager.instance.PlaySound(AudioManager.instance.soundSet.buyWorkshop);
            isBuyed = true;
            buildEffectObj.gameObject.SetActive(true);
            buildEffectObj.Play();
            gameObject.SetActive(true);
            Destroy(buyButton.gameObject);
            main.WorkshopBuyed();
            if (!cheat) {
                main.UpgradeMoney(-buildingCost);
            }
            ReCalculateParameters();
            UpgradeAllProcessTime();
            processTimer = allProcessTime;
            progressBarImage.fillAmount = 0;
        }
    }

    /// <summary>
    /// Sums the next times upgrades from the current level. For example, times 3 at level 5 adds
    /// the costs of levels 5, 6 and 7 before MathHelper rounds the total.
    /// </summary>
    public double CalculateUpgradeCost(int times) {
        double cost = 0;
        int tmpLevel = level;
        for (int i = 0; i < times; i++) {
            cost += UpgradeCost(tmpLevel++);
        }
        return MathHelper.BeautifyNumbers(cost);
    }

    /// <summary>
    /// Counts how many consecutive upgrades the current money covers, capped at 100 and never below
    /// 1. With 25 money and costs of 10 each, the loop adds up to 30, exits with times 3, and the
    /// decrement returns 2.
    /// </summary>
    public int MaxUpgradesCount() {
        if(main.Money() <= CalculateUpgradeCost(1)) {
            return 1;
        }
        double cost = 0;
        int tmpLevel = level;
        int times;
        for(times = 0; cost <= main.Money() && times < 100; times++) {
            cost += UpgradeCost(tmpLevel++);
        }
        return (--times > 0)? times : 1;
    }

    public Vector3 GetButtonPos() {
        return buyButtonPos;
    }

    /// <summary>
    /// A grade of 0 or less means as many as affordable. The cost is charged only if it is fully
    /// covered. After a max-mode purchase every workshop's figures are refreshed, because the money
    /// change alters their affordable counts.
    /// </summary>
    public void Upgrade() {
        int grade = MainScript.gradeSwitcher.GetGrade();
        if(grade <= 0) {
            grade = MaxUpgradesCount();
        }
        double cost = CalculateUpgradeCost(grade);
        if (main.Money() >= cost) {
            UpgradeLevel(grade);
            main.UpgradeMoney(-cost);
            main.MakeFallingMoney(Camera.main.ScreenToWorldPoint(Input.mousePosition));
            if(MainScript.gradeSwitcher.GetGrade() <= 0) { 
                main.UpdateWorkshopsParametres();
            }
        }
    }

    /// <summary>
    /// Keeps the cycle's progress fraction across the level change. With 3 of 6 s left, a new 4 s
    /// cycle resumes with 2 s left.
    /// </summary>
    public void UpgradeLevel(int upLevels) {
        AudioManager.instance.PlaySound(AudioManager.instance.soundSet.buyUpgerade);
        float bPrecent = blowingTimer / blowingTime;
        float aPrecent = processTimer / allProcessTime;
        level += upLevels;
        ReCalculateParameters();
        blowingTimer = bPrecent * blowingTime;
        processTimer = aPrecent * allProcessTime;
    }

    /// <summary>
    /// -1 marks the cached count and cost as unset.
    /// </summary>
    private float waitTime = -1;
    private double currentUpgradeCost = -1;
    private int currentMaxUpgradeCount = -1;
    /// <summary>
    /// In max mode the labels are rewritten only when the affordable count changes, so
    /// ReCalculateParameters resets the cached count to force a refresh. A fixed grade clears the
    /// cache and only recomputes the cost.
    /// </summary>
    public void RecalculateCurrentUpgradeCost() {
        if(MainScript.gradeSwitcher.GetGrade() <= 0) {
            int tmp = MaxUpgradesCount();
            if (tmp != currentMaxUpgradeCount) {
                currentMaxUpgradeCount = tmp;
                currentUpgradeCost = CalculateUpgradeCost(currentMaxUpgradeCount);
                gradeText.text = currentMaxUpgradeCount.ToString() + "x";
                upgradeCostText.text = MathHelper.DoubleToBeautyText(currentUpgradeCost);
            }
        } else {
            currentMaxUpgradeCount = -1;
            currentUpgradeCost = CalculateUpgradeCost(MainScript.gradeSwitcher.GetGrade());
        }
    }

    public double GetCurrentUpgradeCost() {
        return currentUpgradeCost;
    }

    /// <summary>
    /// The first tap starts the boost effect and sound. Each later tap adds touchPowerInc divided
    /// by the current power, shared across active touches, so gains shrink: inc 1 at power 2 adds
    /// 0.5, or 0.25 with two fingers. Every tap restarts the boost timer. The "x power" text
    /// appears at most once per preTouchTextFly interval.
    /// </summary>
    public void SpeedByTouch(Vector3 inputPos) {
        if(!speedByTouch) {
            speedByTouch = true;
            speedEffect.Play();
            if (audioSource.enabled && AudioManager.instance.isSoundsOn) {
                audioSource.Play();
            }
            touchPowerTimer = ParamsManager.TouchParams().touchPowerTime;
            
        } else {
            float tmp = ParamsManager.TouchParams().touchPowerInc / GetNowTouchPower();
            if(Input.touchCount > 0) {
                tmp /= Input.touchCount;
            }
            touchIncremented += tmp;
            touchPowerTimer = ParamsManager.TouchParams().touchPowerTime;
        }
        if (canTouchTextFly) {
            MainScript.flyingElementsManager.Create(true, main, null, 0, Camera.main.ScreenToWorldPoint(inputPos) + Vector3.up, null,
                "x" + GetNowTouchPower(), null, 0);
            Invoke("MakeCanTouchTextFly", ParamsManager.Wholeparams().preTouchTextFly);
            canTouchTextFly = false;
        }
    }

    private bool canTouchTextFly = true;
    private void MakeCanTouchTextFly() {
        canTouchTextFly = true;
    }

    /// <summary>
    /// Truncates to a whole number. touchPower 2 with a multiplier of 1.6 gives 3.
    /// </summary>
    public int GetNowTouchPower() {
        return (int)(ParamsManager.TouchParams().touchPower * touchIncremented);
    }

    /// <summary>
    /// Stops the sound and effect only if a boost is active, so repeated calls do nothing.
    /// </summary>
    public void ReturnSpeed() {
        if(speedByTouch) {
            audioSource.Stop();
            speedEffect.Stop();
            speedByTouch = false;
        }
    }

    /// <summary>
    /// Named bonus multipliers, one per type, all multiplied into the balloon cost.
    /// </summary>
    Dictionary<string, int> xCost = new Dictionary<string, int>();
    /// <summary>
    /// Starts from the base level cost, applies every stored factor, then the character level, the
    /// character upgrade and the shop increase. Factors of 2 and 3 turn a cost of 4 into 24 before
    /// the character and shop factors.
    /// </summary>
    public double UseBonusesForBaloonCost() {
        double curBaloonCost = baloonCost;
        foreach(var pair in xCost) {
            curBaloonCost *= pair.Value;
        } 
        curBaloonCost *= MainScript.charackter.baloonCostLevel.GetLevel();
        curBaloonCost *= MainScript.charackter.GetCharackterUpgrade();
        curBaloonCost *= MainScript.shopScript.GetCostIncrease();
        return curBaloonCost;
    }

    /// <summary>
    /// Order matters here. Mining speed is capped at maxMiningSpeed before the cycle time is
    /// rebuilt from it, and the balloon cost takes its bonuses before rounding for display.
    /// </summary>
    public void ReCalculateParameters() {
        currentMaxUpgradeCount = -1;
        RecalculateCurrentUpgradeCost();
        upgradeCostText.text = MathHelper.DoubleToBeautyText(currentUpgradeCost);
        miningSpeed = GetMiningSpeed(level);
        if(miningSpeed > maxMiningSpeed) {
            miningSpeed = maxMiningSpeed;
        }
        UpgradeAllProcessTime();
        baloonCost = GetBaloonCost(level);

        baloonCost = UseBonusesForBaloonCost();
        
        baloonCost = MathHelper.BeautifyNumbers(baloonCost);
        curLevelText.text = (level + 1).ToString() + " lvl";
        gradeText.text = (MainScript.gradeSwitcher.GetGrade() <= 0) ?
            (currentMaxUpgradeCount.ToString() + "x") : (MainScript.gradeSwitcher.GetGradeName());
        
        baloonCostText.text = MathHelper.DoubleToBeautyText(baloonCost);
    }

    /// <summary>
    /// Pays only whole cycles: 25 s with a 6 s cycle counts 4 balloons. An unbought workshop earns
    /// nothing.
    /// </summary>
    public double GetEarnedInTimeMoney(double time) {
        if(!isBuyed) {
            return 0;
        }
        return MathHelper.BeautifyNumbers(baloonCost * (int)(time / allProcessTime));
    }

    public Dictionary<string, int> GetXFactors() {
        return xCost;
    }

    /// <summary>
    /// Ignored while the game is paused (timeScale 0). An existing type has its multiplier
    /// replaced, not stacked.
    /// </summary>
    public void AddXFactor(int xCost_, string type) {
        if(Time.timeScale <= 0) {
            return;
        }
        if (xCost.ContainsKey(type)) {
            xCost[type] = xCost_;
        } else {
            Debug.Log("Add to " + workshopName + " Type=" + type + " xCost=" + xCost_);
            xCost.Add(type, xCost_);
        }
        ReCalculateParameters();
    }

    /// <summary>
    /// Stores a count, then indexed key/value pairs in the dictionary's enumeration order under the
    /// given prefix.
    /// </summary>
    public void SaveXFactors(string prefName) {
        PlayerPrefs.SetInt(prefName + "xCostCount", xCost.Count);
        for (int i = 0; i < xCost.Count; i++) {
            var val = xCost.ElementAt(i);
            string key = val.Key;
            int value = val.Value;
            PlayerPrefs.SetString(prefName + "xCost" + i + "Key", key);
            PlayerPrefs.SetInt(prefName + "xCost" + i + "Value", value);
        }
    }

    /// <summary>
    /// Reads back the indexed pairs, skipping types already present so in-memory values win. A
    /// missing count loads nothing.
    /// </summary>
    public void LoadXFactors(string prefName) {
        int xCostCount = PlayerPrefs.GetInt(prefName + "xCostCount", 0);
        for (int i = 0; i < xCostCount; i++) {
            string key = PlayerPrefs.GetString(prefName + "xCost" + i + "Key", string.Empty);
            int value = PlayerPrefs.GetInt(prefName + "xCost" + i + "Value", 0);

            if (!xCost.ContainsKey(key)) {
                xCost.Add(key, value);
            }
        }
    }

    /// <summary>
    /// Ownership is stored under the bare prefix and the level under "Level" plus the prefix.
    /// </summary>
    public void Save(string prefName) {
        PlayerPrefs.SetInt(prefName, isBuyed ? 1 : 0);
        PlayerPrefs.SetInt("Level" + prefName, level);
        SaveXFactors(prefName);
    }

    public bool Load(string prefName) {
        isBuyed = PlayerPrefs.GetInt(prefName) == 1;
        level = PlayerPrefs.GetInt("Level" + prefName);
        ReCalculateParameters();
        LoadXFactors(prefName);
        return isBuyed;
    }

    public int GetLevel() {
        return level;
    }

    private void Update() {
        // The multiplier falls faster the higher the current power is, and snaps to exactly 1 once
        // it is no longer above it.
        if (touchIncremented > 1) {
            touchIncremented -= Time.deltaTime * ParamsManager.TouchParams().touchPowerReInc * GetNowTouchPower();
        } else {
            touchIncremented = 1;
        }
        if (isBuyed) {
            if (isBlowing) {
                anim.speed = speedByTouch ? blowingAnimSpeedByTouch : blowingAnimSpeed;
            } else {
                anim.speed = moveSpeed;
            }
            // Phase speed is kept between minMiningSpeed and maxAnimationSpeed, then multiplied by
            // the tap power during a boost.
            anim.speed = Mathf.Clamp(anim.speed, minMiningSpeed, maxAnimationSpeed);
            anim.speed *= ((speedByTouch) ? GetNowTouchPower() : 1);


            // Taps count only while no dimming back, bonus panel, character upgrade panel or
            // world-choice child is open.
            if (main != null && !main.blackBack.activeSelf &&
                !main.bonusPanel.gameObject.activeSelf && !MainScript.charackter.upgradePanel.gameObject.activeSelf &&
                MainScript.chooseWorldCanvas.childCount == 0) {

                if(!CameraMove.IsEditorMode()) {
                    for (int j = 0; j < Input.touchCount; j++) {
                        var inputPos = Input.touches[j].position;
                        // A touch counts only when a ray from its world point hits this workshop
                        // on the Workshop layer, the touch has ended, and CameraMove allows
                        // clicks.
                        if (Physics2D.Raycast(Camera.main.ScreenToWorldPoint(inputPos), Vector3.forward, 1000, LayerMask.GetMask("Workshop")).transform == transform) {
                            if (Input.touches[j].phase == TouchPhase.Ended && CameraMove.IsCanClick()) {
                                SpeedByTouch(Input.touches[j].position);
                            }
                        }
                    }
                } else {
                    if (Input.GetKeyDown(KeyCode.Mouse0)) {
                        var inputPos = Input.mousePosition;

                        if (Physics2D.Raycast(Camera.main.ScreenToWorldPoint(inputPos), Vector3.forward, 1000, LayerMask.GetMask("Workshop")).transform == transform) {
                            SpeedByTouch(Input.mousePosition);
                        }
                    }
                }
        }

            if (touchPowerTimer > 0) {
                touchPowerTimer -= Time.deltaTime;
                // Volume follows the seconds left, so the sound drops toward silence as the boost
                // runs out.
                audioSource.volume = (float)touchPowerTimer;
                if (touchPowerTimer <= 0) {
                    ReturnSpeed();
                }
            }
            // The cycle timer runs faster by the tap power and stops at 0.
            processTimer -= Time.deltaTime * ((speedByTouch) ? GetNowTouchPower() : 1);
            if(processTimer < 0) {
                processTimer = 0;
            }
            // At the speed cap the plain bar is replaced by the speedy indicator, and the bar fill
            // stops updating.
            if(miningSpeed >= maxMiningSpeed) {
                speedyProgress.gameObject.SetActive(true);
            } else {
                speedyProgress.gameObject.SetActive(false);
                float precent = 1.0f - (processTimer / allProcessTime);
                progressBarImage.fillAmount = precent;
            }

            if (isBlowing) {
                blowingTimer -= Time.deltaTime * ((speedByTouch) ? GetNowTouchPower() : 1);
                // Blowing ends when its own timer runs out or the cycle bar is full, whichever
                // comes first.
                if(blowingTimer <= 0 || progressBarImage.fillAmount >= 1) {
                    StopBlowing();
                }
                // Each perFramesTime interval advances one animal frame, shortened by the tap
                // power during a boost.
                if(perFramesTimer > 0) {
                    perFramesTimer -= Time.deltaTime * ((speedByTouch) ? GetNowTouchPower() : 1);
                } else {
                    perFramesTimer = perFramesTime;
                    ChangeAnimalFrame();
                }
            }
        }
    }

}
