/*
 * Drives one purchasable item. When enabled, it waits for IAPController to be ready, shows the
 * price and enables the Button on the label's parent. Buy passes this component to the controller.
 * Buyed stores non-consumable purchases in PlayerPrefs and fires onPurchased, and Start replays
 * that event for stored ones.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class IAP : MonoBehaviour {
    public string iapName;

    [HideInInspector]
    public int iapid;

    public Text lblPrice;

    public UnityEvent onPurchased;

    [HideInInspector]
    public bool avaliable = false;

    public bool nonconsumable = false;

    public bool isRestore = true;

    // Use this for initialization
    void Start() {
        if (nonconsumable && isRestore) {
            Debug.LogError("IAP" + iapName + "Buyed");
            // Uses the same key Buyed writes; iapName "NoAds" gives "IAPNoAdsBuyed".
            if (PlayerPrefs.GetInt("IAP" + iapName + "Buyed", 0) == 1) {
                if (onPurchased != null) {
                    onPurchased.Invoke();
                }
            }
        }
    }

    public virtual void Buyed() {
        if (nonconsumable) {
            // Consumables are never stored, so Start never replays them.
            PlayerPrefs.SetInt("IAP" + iapName + "Buyed", 1);
        }

        if (onPurchased != null) {
            onPurchased.Invoke();
        }
    }

    IEnumerator GetPrice() {
        if (lblPrice == null) yield break;

        // Polls once per frame with no timeout.
        while (!IAPController.Instance().Ready()) {
            yield return null;
        }

        // Checked again because the label may be destroyed while waiting.
        if (lblPrice != null) {
            lblPrice.text = IAPController.Instance().GetPrice(iapid);

            if (lblPrice.transform.parent != null) {
                Button btn = lblPrice.transform.parent.GetComponent<Button>();
                if (btn != null) {
                    btn.enabled = true;
                }
            }
        }
    }

    void OnEnable() {
        if (lblPrice != null) {
            StartCoroutine(GetPrice());
        }
    }

    public void Buy() {
        IAPController.Instance().InitiatePurchase(this);
    }
}
