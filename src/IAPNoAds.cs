/*
 * Keeps a static no-ads flag. NoAds sets it, calls AdsController's NoAds and hides the optional
 * restore button, which Start also hides.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class IAPNoAds : MonoBehaviour
{
    public GameObject restoreButton;
    public static bool noAds = false;

    // Use this for initialization
    void Start()
    {
        if (restoreButton != null)
            restoreButton.SetActive(false);
    }

    public void NoAds()
    {
        noAds = true;
        AdsController.Instance().NoAds();

        if (restoreButton != null)
            restoreButton.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
