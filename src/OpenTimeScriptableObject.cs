/*
 * Per-workshop economy settings: price, upgrade difficulty, starting balloon value, starting
 * production time and first upgrade price, gathered in one asset reached through ParamsManager.
 */
using UnityEngine;

[System.Serializable]
public class wParam {
    [Header("Цена")]
    public double permanentCost;

    [Header("Показатель сложности апгрейда")]
    public float upgradeAlpha = 0.0954f;

    [Header("Начальная стоимость шарика")]
    public double baloonCost0 = 1;

    [Header("Начальное время добычи")]
    public float miningTime0 = 2f;

    [Header("Начальная цена апгрейда")]
    public double baseUpgradePrice = 3;
}

[CreateAssetMenu(fileName = "workshopParams", menuName = "Baloonimals Store/workshopParams")]
public class OpenTimeScriptableObject : ScriptableObject {



    public double bonusUpgradeMultiplayer=1000;

    /// <summary>
    /// The array holds nine entries by default, but the saved asset may hold a different count.
    /// </summary>
    public wParam[] workshopParams = new wParam[9];


}
