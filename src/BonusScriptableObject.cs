/*
 * Base asset for a purchasable bonus paid with coins, gems or an in-app purchase. Buy checks and
 * takes payment, then calls Activated, which runs the subclass effect, records one-time purchases,
 * reloads and refreshes the bonus panel. Init loads saved state and scales coin prices by the city
 * multiplier. For purchase bonuses, Init also registers an IAP whose callback leads to Activated.
 * Subclasses supply the effect, display data and persistence by overriding the virtual members.
 */
using UnityEngine;

public class BonusScriptableObject: ScriptableObject {

    [Header("Приоритет")]
    public int prior = 0;

    [Header("Стоимость")]
    public double moneyCost;

    IAP iap;

    [Header("Какая градация по счёту")]
    public int grade;

    protected bool isBuyed = false;

    [Header("Тип бонуса")]
    public Selection type = Selection.coins;

    public enum Selection {
        /// <summary>
        /// GetPurchacheType returns these numeric values.
        /// </summary>
        coins = 1,
        dimonds = 2,
        purchaces = 3,
    }

    [Header("Имя инапа")]
    public string iapName = "sampleIAP";

    [Space(20)]
    [Header("Одноразовый или нет")]
    public bool isOneTime = true;

    [Space(20)]
    [Header("Входит ли в бонусы открываемые один за другим")]
    public string gradeOf = string.Empty;

    [Space(20)]
    [Header("Сохранять ли после отката")]
    public bool isSaveInReset = true;

    [Header("Нужно ли умножать цену на курс города")]
    public bool useShopMultiplayer = true; 

    protected virtual void Activate(MainScript main, Transform transform, string preStr) {

    }

    public virtual bool IsReadyToShow(MainScript main) {
        return true;
    }

    public void Activated(MainScript main, Transform transform, string preStr) {

        Activate(main, transform, preStr);

        // One-time bonuses are marked bought and saved before Init reloads them, so Load sees the
        // purchase.
        if (isOneTime) {
            
            isBuyed = true;

            Save(main, preStr);
        }

        Init(main, preStr,false);
        
        main.bonusPanel.ReopenBonusPanel();
        // The buying effect appears at the world position under the pointer, even when the
        // purchase came from a store callback.
        main.bonusPanel.ShowBuyingEffect(Camera.main.ScreenToWorldPoint(Input.mousePosition));

    }

    public virtual string GetName(MainScript main) {
        return "имя";
    }

    public virtual string GetDesc() {
        return string.Empty;
    }

    public virtual Sprite GetImage(MainScript main) {
        return null;
    }

    public void Init(MainScript main, string preStr, bool isReset) {

        // A reset clears saved state only for bonuses that are not kept across resets.
        if (isReset && !isSaveInReset) {
            ResetSave(main, preStr);
        }

        Load(main,preStr);

        // The multiplier applies only to coin bonuses with useShopMultiplayer. It works on
        // whatever moneyCost holds when Init is called.
        moneyCost = MathHelper.BeautifyNumbers( moneyCost * (useShopMultiplayer && type == Selection.coins ? ParamsManager.instance.mapShopMultiplayer : 1.0)) ;

        if (type == Selection.purchaces) { 
             // An IAP is created only when the controller has none under this iapName. Otherwise
             // iap keeps whatever this object already held.
             if (!IAPController.Instance().CheckForIAPNAme(iapName) ) {       

                    iap = Instantiate(IAPController.Instance().iapPrefab,IAPController.Instance().transform).GetComponent<IAP>();

                    iap.iapName = iapName;
                    iap.name = iapName;
                    iap.nonconsumable = isOneTime;

                    if (this is SaleBonusScriptableObject) {
                        // Sale bonuses are excluded from purchase restoration.
                        iap.isRestore = false;
                    }

                    // Clearing listeners first leaves a single purchase callback on the new IAP.
                    iap.onPurchased.RemoveAllListeners();
                    iap.onPurchased.AddListener(() => {

                        if (this.isOneTime) {
                            this.isBuyed = true;
                        }

                            BonusesScript bp = main.bonusPanel;

                        if (bp.gameObject.activeSelf) {
                            BonusesScript.instance.Open(bp.GetOpenedPanelIndex() );
                        }

                        Activated(main, null, preStr);

                    

                    });

                    IAPController.Instance().AddIap(iap);


            }


        }


    }

    public bool IsBuyed() {
        return isBuyed;
    }

    public virtual void Save(MainScript main, string preStr) {

    }

    public virtual void Load(MainScript main, string preStr) {

    }

    public virtual void ResetSave(MainScript main, string preStr) {

    }

    public IAP GetIAP() {
        return iap;
    }

    public void Buy(BonusesScript bonusesScript, Transform transform, string preStr, bool free = false) {

        bool isPaid = false;

        MainScript main = Camera.main.GetComponent<MainScript>();

        Debug.Log("TryToBuy Bonus type " + type + " name " + GetName(main) );

        if (isBuyed && isOneTime) {
            Debug.Log("Already buyed");
            return;
        } 

        if (!free) {

                // In debug mode, purchase bonuses are granted without contacting the store.
                if (ParamsManager.Wholeparams().debugMode && type == Selection.purchaces) {
                    isPaid = true;
                }
                else {
                   
                    // Coins and gems are spent only when the balance covers moneyCost. Gem prices
                    // are truncated to int when deducted.
                    if (type == Selection.coins && main.Money() >= moneyCost) {

                    Debug.Log("Money type: coins");

                    main.UpgradeMoney(-moneyCost);
                    isPaid = true;
                }

                    if (type == Selection.dimonds && main.Dimonds() >= moneyCost) {

                    Debug.Log("Money type: dimonds");

                    main.UpgradeDimonds((int)(-moneyCost));
                    isPaid = true;
                }

                // A store purchase leaves isPaid false, because activation happens later in the
                // onPurchased listener that Init set up.
                if (type == Selection.purchaces) {

                    Debug.Log("Money type: ИНАП");

                    if (iap != null) {
                       iap.Buy();
                    }
                    else {
                        Debug.LogError("Bonus iap == null");
                    }
                }
                }


            


        }
        else {
            // Free grants skip every payment check, though an already bought one-time bonus was
            // rejected above.
            isPaid = true;
        }

        if (isPaid) {

            Debug.Log("Покупка совершена " + GetName(main));

            Activated(main, transform, preStr);
        }

    }

    public int GetPurchacheType() {
        return (int)this.type;
    }

}
