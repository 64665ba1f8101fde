/*
 * Defines a shop bonus that pays the money the game would earn over giveMoneyTime hours. The
 * payout flies as coins from the passed transform to the object named "PanelMoney". Its bought
 * flag sits in PlayerPrefs under the caller's prefix, the asset name and "isBuyed".
 */
using GameCore.Localization;
using Object = UnityEngine.Object;

using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "GiveMoneyForTimeBonusScript", menuName = "Baloonimals Store/Bonus Scripts/GiveMoneyForTimeBonusScript")]
public class GiveMoneyForTimeBonusScript : BonusScriptableObject
{
	[Header("Имя бонуса")]
	public string bonusName;
	[Header("Иконка")]
	public Sprite imageIcon;
	[Header("Время за которое денег дать, ч")]
	public float giveMoneyTime = 10f;
	[Header("Количество летающих денежек")]
	public int count = 10;
	[Header("Частота вылета денег")]
	public float rate = 0.01f;

	public override Sprite GetImage(MainScript main)
	{
		return imageIcon;
	}

	public override string GetName(MainScript main)
	{
		return Localizer.instance.GetText(bonusName);
	}

	public override string GetDesc()
	{
		// Shows the localized label, then the hour count, for example 10 followed by the localized
		// "hour" with the default setting.
		return Localizer.instance.GetText("shop_ads_crystals_instantprofit") + "\n" + giveMoneyTime + " " + Localizer.instance.GetText("hour");
	}

	public override void Save(MainScript main, string preStr)
	{
		preStr += name;
		PlayerPrefs.SetInt(preStr + "isBuyed", IsBuyed() ? 1 : 0);
	}

	public override void Load(MainScript main, string preStr)
	{
		preStr += name;
		// Missing keys load as not bought.
		isBuyed = PlayerPrefs.GetInt(preStr + "isBuyed", 0) == 1;
	}

	public override void ResetSave(MainScript main, string preStr)
	{
		preStr += name;
		PlayerPrefs.DeleteKey(preStr + "isBuyed");
	}

	protected override void Activate(MainScript main, Transform transform, string preStr)
	{
		// Hours become seconds for GetMoneyInTime: the default 10 h asks for 36000 s of income.
		double money = main.GetMoneyInTime(giveMoneyTime * 3600f);
		// Looked up by name on each activation, so an object with that name must exist in the
		// scene.
		Transform moneyPanel = GameObject.Find("PanelMoney").transform;
		MainScript.flyingElementsManager.CreateX(count, rate, main, main.UpgradeMoney, money, transform.position, moneyPanel, string.Empty, MainScript.flyingElementsManager.coinSprite, 10, true);
	}
}
