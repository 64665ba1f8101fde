/*
 * Describes a shop bonus that grants a fixed number of crystals and an amount of money. Each is
 * delivered as a burst of flying icons that credit the player through MainScript's upgrade
 * callbacks. The bought state lives in PlayerPrefs under the caller's prefix joined with the asset
 * name; Save writes it, Load reads it and ResetSave removes it.
 */
using GameCore.Localization;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System;

[CreateAssetMenu(fileName = "AddMoneyBonusScript", menuName = "Baloonimals Store/Bonus Scripts/AddMoneyBonusScript")]
public class AddMoneyBonusScript : BonusScriptableObject
{
	[Header("Имя бонуса")]
	public string bonusName;
	[Header("Иконка")]
	public Sprite imageIcon;
	[Header("Количество получаемых кристаллов")]
	public int dimonds;
	[Header("Количество получаемых денег")]
	public double money;
	[Header("Количество летающих денежек")]
	public int count = 30;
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
		// Builds up to two lines, crystals first, and each line appears only for a positive
		// amount. A bonus with 0 crystals and 1000 money therefore yields a description that
		// begins with a line break before "+1000".
		string desc = string.Empty;
		if (dimonds > 0)
			desc += "+" + dimonds + " " + Localizer.instance.GetText("crystals");
		if (money > 0.0)
			desc = desc + "\n+" + money + " " + Localizer.instance.GetText("moneys");
		return desc;
	}

	public override void Save(MainScript main, string preStr)
	{
		// The key is the caller's prefix, the asset name and "isBuyed", so two assets of this type
		// keep separate flags.
		preStr += name;
		PlayerPrefs.SetInt(preStr + "isBuyed", IsBuyed() ? 1 : 0);
	}

	public override void Load(MainScript main, string preStr)
	{
		preStr += name;
		// A missing key reads as 0, so a bonus that was never saved loads as not bought.
		isBuyed = PlayerPrefs.GetInt(preStr + "isBuyed", 0) == 1;
	}

	public override void ResetSave(MainScript main, string preStr)
	{
		preStr += name;
		PlayerPrefs.DeleteKey(preStr + "isBuyed");
	}

	public void AddFlyingElements()
	{
	}

	protected override void Activate(MainScript main, Transform transform, string preStr)
	{
		// Crystals spawn at the world point under the screen centre and fly to the parent of the
		// crystal counter, handing dimonds to main.UpgradeDimonds.
		if (dimonds > 0)
		{
			Transform parent = MainScript.instance.dimondsText.transform.parent;
			// The crystal burst is skipped when the counter has no parent.
			if (parent != null)
				MainScript.flyingElementsManager.CreateX(count, rate, main, main.UpgradeDimonds, dimonds, Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height) / 2f), parent, string.Empty, MainScript.flyingElementsManager.dimondSprite, 10, false);
		}
		if (money > 0.0)
		{
			// Money starts from the passed transform's position instead of the screen centre and
			// flies to the money counter's parent, crediting the amount through main.UpgradeMoney.
			Transform parent = MainScript.instance.moneyText.transform.parent;
			MainScript.flyingElementsManager.CreateX(count, rate, main, main.UpgradeMoney, this.money, transform.position, parent, string.Empty, MainScript.flyingElementsManager.coinSprite, 10, false);
		}
	}
}
