/*
 * Fills a welcome-back panel with offline earnings and pays them out in one of four ways: plain on
 * close, multiplied after an ad, after two ads, or for diamonds. Open resets the claimed flag and
 * writes every label, previewing each multiplied amount. Each payout sets isGetMoney before
 * paying, so Close does not pay the base amount again. The ad and diamond paths close the panel
 * through EventsForAnimator.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class GreetingPanelSettings : MonoBehaviour
{
    public Button adsButton;
    public Button adsButton2;
    public Button dimondsButton;
    public Button closeButton;
    public Text moneyText;
    public Text wastedTimeText;


    public int gradeForAds = 2;
    public Text gradeForAdsText;
    public int gradeForAds2;
    public Text gradeForAdsText2;
    public int gradeForDimonds = 3; 
    public Text gradeForDimondsText;
    public int dimondsCost = 10;
    public Text dimondsCostText;
    double money = 0.0;
    MainScript main;
    /// <summary>
    /// True once any payout has started; Close pays the base amount only while it is false.
    /// </summary>
    bool isGetMoney;

    public void Open(MainScript main_, double money_, double wastedTime)
    {
        isGetMoney = false;
        main = main_;
        money = money_;
        this.gameObject.SetActive(true);
        moneyText.text = MathHelper.DoubleToBeautyText(money);
        System.TimeSpan time = System.TimeSpan.FromSeconds(wastedTime);
        if (wastedTimeText != null)
        {
            wastedTimeText.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }
        dimondsCostText.text = dimondsCost.ToString();
        dimondsButton.interactable = main.Dimonds() >= dimondsCost;
        gradeForAdsText.text = gradeForAds.ToString() + "x";
        if (adsButton2 != null)
        {
            gradeForAdsText2.text = gradeForAds2.ToString() + "x";
        }
        gradeForDimondsText.text = gradeForDimonds.ToString() + "x";
        var moneyTextAds = adsButton.transform.Find("moneyText").GetComponent<Text>();
        // Previews the ad reward: 1500 offline with gradeForAds 2 shows 3000.
        moneyTextAds.text = MathHelper.DoubleToBeautyText(money * gradeForAds);
        moneyTextAds.GetComponent<ContentSizeFitterControl>().Fit();

        if (adsButton2 != null)
        {
            var moneyTextAds2 = adsButton2.transform.Find("moneyText").GetComponent<Text>();
            moneyTextAds2.text = MathHelper.DoubleToBeautyText(money * gradeForAds2);
            moneyTextAds2.GetComponent<ContentSizeFitterControl>().Fit();
        }

        var moneyTextDimonds = dimondsButton.transform.Find("moneyText").GetComponent<Text>();
        moneyTextDimonds.text = MathHelper.DoubleToBeautyText(money * gradeForDimonds);
        moneyTextDimonds.GetComponent<ContentSizeFitterControl>().Fit();
    }

    public void Close()
    {
        // Closing without choosing still pays the unmultiplied amount once.
        if(!isGetMoney)
        {
            GetMoney();
        }
        this.gameObject.SetActive(false);
    }
    public static void GiveMoney(MainScript main, Vector3 pos, double moneyToGive)
    {
        // Ten coins fly from pos to the money counter, carrying the amount to UpgradeMoney.
        MainScript.flyingElementsManager.CreateX(10, 0.05f, main, main.UpgradeMoney, moneyToGive, pos, main.moneyText.transform, "+" + MathHelper.DoubleToBeautyText(moneyToGive), MainScript.flyingElementsManager.coinSprite, 10, false);
    }
    public void GetMoney()
    {
        isGetMoney = true;
        GiveMoney(main, transform.position, money);
    }
    public void UseAds()
    {
        // The ad is shown only after WaitFowAds runs this delegate; money is multiplied and paid
        // only when the ad reports success.
        MainScript.instance.WaitFowAds(delegate 
        {
            Debug.Log("UseAds");
            AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, delegate (bool watched)
            {
                Debug.Log("Showing ads");
                if (watched)
                {
                    Debug.Log("Ads is shown successfully");
                    {
                        isGetMoney = true;
                        money *= gradeForAds;
                        Debug.Log("money to give  = " + money);
                        GetMoney();
                        
                        GetComponent<EventsForAnimator>().Close();
                    }
                }
            });     
        });
    }

    public void UseAds2()
    {
        AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, delegate (bool watched)
        {
            if (watched)
            {       
                // After one successful ad, waits 0.2 s and runs UseAds, which shows its own ad
                // before paying money * gradeForAds; money is scaled so that the two pay gradeForAds2.
                money = money * gradeForAds2 / gradeForAds;
                Invoke("UseAds", 0.2f);
            }
         });
    }
    public void UseDimonds()
    {
        // The diamond balance is checked again here because it can change while the panel is open.
        if(main.Dimonds() >= dimondsCost)
        {

            Debug.Log("Use dimonds");
            isGetMoney = true;
            money *= gradeForDimonds;
            main.UpgradeDimonds(-dimondsCost);
            // Coins start at the diamond button rather than at the panel centre.
            MainScript.flyingElementsManager.CreateX(10, 0.05f, main, main.UpgradeMoney, money, dimondsButton.transform.position, main.moneyText.transform, "+" + MathHelper.DoubleToBeautyText(money), MainScript.flyingElementsManager.coinSprite, 10, false);
            GetComponent<EventsForAnimator>().Close();
        }
    }
    private void Update()
    {
        // Keeps the diamond button in step with the balance every frame.
        dimondsButton.interactable = main.Dimonds() >= dimondsCost;
    }
}
