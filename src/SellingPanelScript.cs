/*
 * Shows a sell panel that turns total money earned into experience, and then runs the sell
 * sequence. Activate must run first: it finds MainScript, computes the base exp and resets the ad
 * flag. Sell then changes that exp, either by the crystal multiplier or by the ad bonus, and hands
 * it to the character. After that it moves the camera up, disables control and sends the shop
 * away.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

public class SellingPanelScript : MonoBehaviour
{
    [Header("Во сколько увеличивает прогресс за кристаллы")]
    public int gradeX = 2;

    [Header("Текст говорящий во сколько умножится")]
    public Text gradeXText;

    [Header("Текст о том сколько опыта получишь")]
    public Text expForSellingText;

    [Header("Стоимость X")]
    public int costForX = 10;

    [Header("Кнопка покупки за кристаллы")]
    public Button bestSellButton;

    [Header("Текст стоимости в кристаллах")]
    public Text bestCostText;
    
    [Header("Окно со специальным предложением")]
    public Transform offerForAds;

    [Header("Процентаж спец предложения")]
    public float adsPerc = 20;
    public Text adsPercText;
    
    [Range(0, 1)]
    public float grader = 0.0001f;
    /// <summary>
    /// Base experience set by Activate; Sell scales it in place before awarding it.
    /// </summary>
    private double exp = 0;
    private bool isWatchedAds = false;
    private MainScript main;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void Activate()
    {
        main = FindObjectOfType<MainScript>();
        gameObject.SetActive(true);
        gradeXText.text = GameCore.Localization.Localizer.instance.GetText("Sell") + " X" + gradeX;
        Debug.Log("AllEarnedMoney =" + main.AllEarnedMoney());
        // E.g. 1,000,000 earned times 0.0001 gives 100, passed through BeautifyNumbers and then
        // multiplied by the exp level.
        exp = MathHelper.BeautifyNumbers(main.AllEarnedMoney()*grader) * (MainScript.charackter.expLevel.GetLevel());
        expForSellingText.text = MathHelper.DoubleToBeautyText(exp);
        bestCostText.text = costForX + "";
        // Only affects the button; Sell checks the crystal count again.
        bestSellButton.interactable = main.Dimonds() >= costForX;
        offerForAds.gameObject.SetActive(false);
        // Clears the ad bonus so it doesn't carry over from an earlier opening of the panel.
        isWatchedAds = false;
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void watchAds()
    {
        MainScript.instance.WaitFowAds(() =>
        {
            AdsController.Instance().ShowAd(AdsProvider.AdType.unskipablevideo, watched =>
            {
                // Sells only when the ad callback reports true; otherwise nothing happens.
                if (watched)
                {
                    isWatchedAds = true;
                    Sell();
                }
            });
        });
    }

    public void openOfferForAds()
    {
        offerForAds.gameObject.SetActive(true);
        adsPercText.text = adsPerc + "%";
    }
    
    public void Sell(bool forDimonds = false)
    {
        // A crystal sale with too few crystals does nothing at all.
        if (!forDimonds || main.Dimonds() >= costForX)
        {
            if (forDimonds)
            {
                main.UpgradeDimonds(-costForX);
                exp *= gradeX;
            }
            else
            {
                // An ad adds a fifth, e.g. 300 becomes 360; a plain sale keeps exp unchanged.
                exp += isWatchedAds ? 0.20 * exp : 0;
            }

            Debug.Log("Your get " + exp + " exp");
            MainScript.charackter.AddExp(exp);
            Camera.main.GetComponent<CameraMove>().GoUp();
            MainScript.instance.MakeControlEnabled(false);
            MainScript.shopScript.FlyAway();

        }
    }
}
