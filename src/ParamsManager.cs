/*
 * Exposes the game's tuning assets through static accessors on a scene object, so other scripts
 * can read shared parameters without holding references.
 */
using UnityEngine;

public class ParamsManager : MonoBehaviour {

    public static ParamsManager instance;
    
    [Header("Общие параметры")]
    public WholeParams wholeparams;

    [Header("Cет скинов")]
    public CharSetScriptableObject charSet;

    [Header("Сет параметров воркшопов")]
    public OpenTimeScriptableObject allWorkshopParams;

    [Header("Сет параметры тача")]
    public touchParamsScriptableObject touchParams;

    [Header("Параметры продавца")]
    public SellerCharackterParamsScriptableObject sellerCharParams;

    [Header("Множитель цен всего")]
    public double mapShopMultiplayer =1f;

    private void Awake() {
        // Each Awake overwrites instance, so the most recently awakened manager wins. The
        // accessors fail if called before any Awake.
        instance = this;
    }

    public static CharSetScriptableObject CharSet() {
        return instance.charSet;
    }

    public static OpenTimeScriptableObject AllWorkshopParams() {
        return instance.allWorkshopParams;
    }

    public static touchParamsScriptableObject TouchParams() {
        return instance.touchParams;
    }

    public static SellerCharackterParamsScriptableObject SellerCharParams() {
        return instance.sellerCharParams;
    }

    public static WholeParams Wholeparams() {
        return instance.wholeparams;
    }

}
