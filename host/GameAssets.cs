/*
 * Stands in for the game's asset files: the ScriptableObjects and prefabs Unity would load from
 * Resources or hand to ParamsManager/AudioManager through the inspector. Plain values, blank art.
 * RegisterAll makes them anew and registers them; call it again after EngineLoop.Reset().
 */
using System;
using System.Collections.Generic;
using GameCore.Localization;
using UnityEngine;

/// <summary>
/// Holds the set made by the latest RegisterAll in static fields that the scene builders read. Each
/// call replaces every field with new objects, so anything built earlier still points at the older
/// set.
/// </summary>
public static class GameAssets
{
    public static WholeParams wholeParams;
    public static OpenTimeScriptableObject workshopParams;
    public static touchParamsScriptableObject touchParams;
    public static CharSetScriptableObject charSet;
    public static SellerCharackterParamsScriptableObject sellerParams;
    public static SoundSetScriptableObject soundSet;
    /// <summary>
    /// Starts as an empty list, so it is not null before RegisterAll runs. MakeBonuses swaps in a
    /// new list, which keeps a second RegisterAll from listing every bonus twice.
    /// </summary>
    public static List<BonusScriptableObject> bonuses = new List<BonusScriptableObject>();
    /// <summary>
    /// Holds one prefab per entry of Languages, in the same order.
    /// </summary>
    public static GameObject[] localizations;

    /// <summary>
    /// Each name is used as the language code and as the suffix of the "Languages/", "Country/" and
    /// "Localization_" resource keys.
    /// </summary>
    public static readonly string[] Languages = { "English", "Russian" };
    /// <summary>
    /// The cost and upgrade tables in RegisterAll need at least this many entries. The shop scene
    /// also builds this many floors and this many roach settings.
    /// </summary>
    public const int Floors = 9;


    /// <summary>
    /// Unlike Build.Blank, each call makes its own texture, 64 x 64 by default. The sprite rect
    /// covers the whole texture and the pivot is centred.
    /// </summary>
    public static Sprite Blank(string name, int w = 64, int h = 64)
    {
        var s = Sprite.Create(new Texture2D(w, h, TextureFormat.RGB24, false), Rect.MinMaxRect(0, 0, w, h), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    /// <summary>
    /// The name matters: bonuses are registered under "Bonuses/" plus their name, and saleStarter
    /// refers to other bonuses by name.
    /// </summary>
    static T Make<T>(string name) where T : ScriptableObject
    {
        var o = ScriptableObject.CreateInstance<T>();
        o.name = name;
        return o;
    }

    static AudioClip Clip(string name)
    {
        // 4410 mono samples at 44100 Hz make a clip 0.1 s long.
        return AudioClip.Create(name, 4410, 1, 44100, false);
    }

    /// <summary>
    /// workshopParams must be filled before MakeBonuses runs, because the coin bonus prices read
    /// each floor's baseUpgradePrice.
    /// </summary>
    public static void RegisterAll()
    {
        wholeParams = Make<WholeParams>("WholeParams");

        workshopParams = Make<OpenTimeScriptableObject>("workshopParams");
        workshopParams.bonusUpgradeMultiplayer = 10;
        // Each floor costs ~11x the one before and earns ~6x more per balloon, a little slower.
        double[] cost = { 3, 50, 600, 7e3, 8e4, 9e5, 1e7, 1.2e8, 1.5e9 }, upgrade = { 3, 40, 450, 5e3, 5.5e4, 6e5, 7e6, 8e7, 9e8 };
        workshopParams.workshopParams = new wParam[Floors];
        // Floor i first earns round(6^i) per balloon and takes 2 + i seconds. So floor 1 earns 1
        // in 2 s, floor 3 earns 36 in 4 s, and floor 9 earns 1679616 in 10 s.
        for (int i = 0; i < Floors; i++)
            workshopParams.workshopParams[i] = new wParam {
                permanentCost = cost[i], upgradeAlpha = 0.0954f, baloonCost0 = Math.Round(Math.Pow(6, i)),
                miningTime0 = 2f + i, baseUpgradePrice = upgrade[i] };

        touchParams = Make<touchParamsScriptableObject>("touchParams");

        charSet = Make<CharSetScriptableObject>("ScinCharSet");
        // There are four skins. The shop scene gives customer i the skin i % 4, so customers 4 and
        // 5 reuse skins 0 and 1.
        charSet.scins = new Sprite[4];
        for (int i = 0; i < charSet.scins.Length; i++) charSet.scins[i] = Blank("skin" + i);

        sellerParams = Make<SellerCharackterParamsScriptableObject>("SellerCharackterParams");
        sellerParams.baseCharSprite = Blank("seller");
        sellerParams.backSprite = Blank("sellerBack");
        // Outfit i costs costs[i] and gives powers[i]: 10 buys power 2, 50 buys 3 and 200 buys 5.
        int[] costs = { 10, 50, 200 }, powers = { 2, 3, 5 };
        sellerParams.upgrades = new UpgradeObj[costs.Length];
        for (int i = 0; i < costs.Length; i++)
        {
            // The true argument lets Activator call a non-public parameterless constructor.
            var u = (UpgradeObj)Activator.CreateInstance(typeof(UpgradeObj), true);
            u.cost = costs[i]; u.upgradePower = powers[i];
            u.im = Blank("outfitIcon" + i); u.charImage = Blank("outfit" + i);
            sellerParams.upgrades[i] = u;
        }

        soundSet = Make<SoundSetScriptableObject>("SoundSet");
        soundSet.button = Clip("button"); soundSet.buyWorkshop = Clip("buyWorkshop");
        soundSet.buyUpgerade = Clip("buyUpgrade"); soundSet.buyBonus = Clip("buyBonus");
        soundSet.coackroachKill = Clip("roachKill"); soundSet.acceleration = Clip("acceleration");
        soundSet.loadspeaker = Clip("loudspeaker"); soundSet.buyClothes = Clip("buyClothes");
        soundSet.flyingCoins = Clip("flyingCoins");

        MakeBonuses();
        foreach (var b in bonuses) Resources.Register("Bonuses/" + b.name, b);

        // For each language this makes a prefab whose Localization gets the language name as its
        // code and the text asset loaded as "Localization_" plus that name. It is registered
        // together with a blank flag sprite.
        localizations = new GameObject[Languages.Length];
        for (int i = 0; i < Languages.Length; i++)
        {
            var go = new GameObject(Languages[i]);
            EngineLoop.MakePrefab(go);
            var l = go.AddComponent<Localization>();
            l.langCode = Languages[i];
            l.excelLocalization = Resources.Load<TextAsset>("Localization_" + Languages[i]);
            Resources.Register("Languages/" + Languages[i], go);
            Resources.Register("Country/" + Languages[i], Blank(Languages[i]));
            localizations[i] = go;
        }
    }

    /// <summary>
    /// Sets the fields every bonus has and appends the bonus to bonuses, so the list keeps the
    /// order of the calls in MakeBonuses.
    /// </summary>
    static T Bonus<T>(string name, BonusScriptableObject.Selection type, double cost, bool oneTime, int prior = 0) where T : BonusScriptableObject
    {
        var b = Make<T>(name);
        b.type = type; b.moneyCost = cost; b.isOneTime = oneTime; b.prior = prior;
        bonuses.Add(b);
        return b;
    }

    static XBonusScript XBonus(string name, BonusScriptableObject.Selection type, double cost, string bonusType, int x, bool infinity, List<int> floors)
    {
        // A bonus that can be bought again (infinity) is not one-time, while the gem bonuses are
        // one-time. moneyCost0 starts equal to moneyCost.
        var b = Bonus<XBonusScript>(name, type, cost, !infinity);
        b.moneyCost0 = cost; b.bonusType = bonusType; b.xCost = x; b.infinity = infinity; b.workshops = floors;
        // Income bought with coins starts over when the shop is sold; gem bonuses are "forever".
        b.isSaveInReset = type != BonusScriptableObject.Selection.coins;
        return b;
    }

    static AddMoneyBonusScript Pack(string name, BonusScriptableObject.Selection type, double cost, string key, int dimonds, double money, string iap, int prior)
    {
        // Packs always get false for isOneTime. With count 10, MoneyPack's 5000 coins fly as 10
        // coins of 500 each.
        var b = Bonus<AddMoneyBonusScript>(name, type, cost, false, prior);
        b.bonusName = key; b.imageIcon = Blank(name); b.dimonds = dimonds; b.money = money; b.iapName = iap;
        // The pack flies as count coins or gems carrying a whole share each: 10 divides every pack here.
        b.count = 10;
        return b;
    }

    static void MakeBonuses()
    {
        var C = BonusScriptableObject.Selection.coins; var D = BonusScriptableObject.Selection.dimonds;
        var P = BonusScriptableObject.Selection.purchaces;
        bonuses = new List<BonusScriptableObject>();
        // Fills with 0..8 as the loop runs, so the all-floor bonuses made after the loop cover
        // every floor.
        var all = new List<int>();
        // A floor's coin price is 100 times its base upgrade price: 300 for floor 1 and 9e10 for
        // floor 9.
        for (int i = 0; i < Floors; i++)
        {
            all.Add(i);
            // Income x2 for one floor, bought again and again for coins (x2, x4, x6, ...).
            XBonus("coinsXFloor" + (i + 1), C, 100 * workshopParams.workshopParams[i].baseUpgradePrice,
                "coinsXCost", 2, true, new List<int> { i });
        }
        // A single coin bonus covers all floors at a flat price of 1e6.
        XBonus("coinsXAll", C, 1e6, "coinsXCostAll", 2, true, all);
        // Income x3 then x5 forever for every floor, for gems, one after the other.
        var g0 = XBonus("dimondsX3All", D, 100, "dimondsXCost", 3, false, all);
        var g1 = XBonus("dimondsX5All", D, 300, "dimondsXCost", 5, false, all);
        // The shared gradeOf ties the two gem bonuses into one line of grades, with x3 at grade 0
        // coming before x5 at grade 1.
        g0.gradeOf = g1.gradeOf = "dimondsX"; g0.grade = 0; g1.grade = 1;

        var t = Bonus<GiveMoneyForTimeBonusScript>("moneyFor4", D, 20, false);
        t.bonusName = "bonus_instantprofit"; t.imageIcon = Blank("moneyFor4"); t.giveMoneyTime = 4f;

        Pack("MoneyPack", D, 10, "bonus_coins", 0, 5000, "sampleIAP", 1);
        // The real-money gem packs cost 0.99, 4.99 and 9.99 for 50, 300 and 1000 gems. With count
        // 10 these fly as 5, 30 and 100 gems apiece.
        Pack("DimondsPackSmall", P, 0.99, "bonus_gems_small", 50, 0, "dimonds_small", 0);
        Pack("DimondsPackMiddle", P, 4.99, "bonus_gems_medium", 300, 0, "dimonds_middle", 1);
        Pack("DimondsPackBig", P, 9.99, "bonus_gems_large", 1000, 0, "dimonds_big", 2);

        // Three one-time purchases get prior 3, 4 and 5, after the packs' 0 to 2.
        var n = Bonus<NoAdsBonusScript>("noAds", P, 2.99, true, 3);
        n.bonusName = "bonus_noads"; n.desc = "bonus_noads_desc"; n.imageIcon = Blank("noAds"); n.iapName = "no_ads";
        var a = Bonus<AllDayScript>("allDay", P, 3.99, true, 4);
        a.bonusName = "bonus_allday"; a.desc = "bonus_allday_desc"; a.imageIcon = Blank("allDay"); a.iapName = "all_day";
        var s = Bonus<SaleBonusScriptableObject>("saleStarter", P, 7.99, true, 5);
        s.bonusName = "bonus_sale_starter"; s.desc = "bonus_sale_starter_desc"; s.imageIcon = Blank("sale"); s.iapName = "sale_starter";
        // These entries must match the names given to bonuses above: noAds, allDay and
        // DimondsPackMiddle.
        s.activatedBonuses = new[] { "noAds", "allDay", "DimondsPackMiddle" };
    }
}
