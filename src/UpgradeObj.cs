/*
 * Describes one buyable outfit and drives its slot in the outfit list. SetParams caches the slot's
 * child widgets and routes its button to a purchase callback. SetActiveMod redraws the slot as
 * bought, next to buy or locked, and bought slots also push their sprite onto the shared character
 * image.
 */
using GameCore.Localization;
using System;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class UpgradeObj
{
    [Header("Цена одежды")] public int cost;
    [Header("Иконка одежды на панели")] public Sprite im;
    [Header("Множитель апгрейда")] public int upgradePower;
    [Header("Спрайт персонажа")] public Sprite charImage;
    Button btn;
    Image icon;
    Transform closedPanel;
    Transform xPlash;
    Transform costPanel;
    Transform costInCostPanel;
    Transform buyedText;
    private UpgradeObj() { }
    public void SetParams(Transform obj, Action action)
    {
        icon = obj.Find("Icon").GetComponent<Image>();
        icon.sprite = im;
        xPlash = obj.Find("Plash");
        xPlash.GetComponentInChildren<Text>().text = upgradePower.ToString() + "x";
        closedPanel = obj.Find("closedPanel");
        btn = obj.GetComponentInChildren<Button>();
        btn.onClick.AddListener(() => { action(); });
        costPanel = obj.Find("CostPanel");
        costInCostPanel = costPanel.Find("Panel");
        costInCostPanel.GetComponentInChildren<Text>().text = cost.ToString();
        buyedText = costPanel.Find("buyedText");
    }
    public void SetActiveMod(Image charackterImage, bool isBought, bool isNext)
    {
        // Skips slots whose SetParams has not run yet.
        if (icon != null)
        {
            // Bought and next slots stay visible, but only the next one is clickable; later slots
            // show the closed panel instead.
            btn.gameObject.SetActive(isNext || isBought);
            btn.enabled = isNext;
            xPlash.gameObject.SetActive(btn.gameObject.activeSelf);
            closedPanel.gameObject.SetActive(!btn.gameObject.activeSelf);
            icon.gameObject.SetActive(btn.gameObject.activeSelf);
            costInCostPanel.gameObject.SetActive(!isBought);
            buyedText.gameObject.SetActive(isBought);
            // Outfits not yet bought show as a black silhouette.
            icon.color = isBought ? Color.white : Color.black;

            if (isBought)
            {
                // Callers walk the slots in index order, so the last bought outfit's sprite wins.
                charackterImage.sprite = charImage;
            }
        }
    }

    public delegate void Action();
}
