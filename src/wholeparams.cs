/*
 * Global tuning asset reached through ParamsManager.Wholeparams. It covers debug mode, ad waiting,
 * greeting timing, first shop price, movement and animation speeds, mining speed limits and text
 * timing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WholeParams", menuName = "Baloonimals Store/WholeParams")]
public class WholeParams : ScriptableObject {

    /// <summary>
    /// When true, BonusScriptableObject.Buy grants purchase-type bonuses without going through the
    /// store.
    /// </summary>
    [Header("Режим разработчика")]
    public bool debugMode = false;

    [Header("Сколько ждать рекламу")]
    public float waitForAdsTime = 10f;

    [Header("Время до появления приветственной панели, мин")]
    public float greetingPanelAppearTimeInMinutes = 10f;

    [Header("Стоимость первого магазина")]
    public double firstShopCost = 3;

    [Header("Скорость движения механизма")]
    public float moveSpeed = 0.4f;

    [Header("Скорость анимации во время надувания")]
    public float blowingAnimSpeed = 0.6f;

    [Header("Скорость анимации во время надувания ускоренно")]
    public float blowingAnimSpeedByTouch = 1f;

    [Header("Минимальная скорость добычи")]
    public float minMiningSpeed = 0.2f;

    [Header("Максимальная скорость добычи")]
    public float maxMiningSpeed = 5f;

    [Header("Максимальная скорость анимации")]
    public float maxAnimationSpeed = 1.5f;

    [Header("Время перед появлением новой X информации")]
    public float preTouchTextFly = 0.1f;

    /// <summary>
    /// This value is in hours, the same unit CalculatePrice expects for desiredTime, which it
    /// raises to at least 1.
    /// </summary>
    [Header("Время работы упора магазина часах")]
    public float ruporTimeHours = 4.0f;

}
