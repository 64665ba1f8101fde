/*
 * Defines a bonus that multiplies the income of the listed workshops through
 * MainScript.AddWorkshopsX. A one-off bonus always applies xCost. An infinity bonus applies level
 * times xCost, then raises level and recomputes a cost that grows geometrically. Save and Load
 * keep the bought flag and, for infinity bonuses, the level. Load recomputes the cost so price and
 * level agree after a restart.
 */
using GameCore.Localization;
using Object = UnityEngine.Object;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "BonusScriptableObject", menuName = "Baloonimals Store/Bonus Scripts/XBonusScript")]
public class XBonusScript : BonusScriptableObject
{
	[Header("Начальная цена")]
	public double moneyCost0;
	[Header("Тип бонуса? (Разные для бриллиантов и монет)")]
	public string bonusType;
	[Header("Является ли бесконечным (как за монеты например)")]
	public bool infinity;
	[Header("Уровни магазинов на которые подействует акция")]
	public List<int> workshops = new List<int>();
	[Header("Улучшение скорости X")]
	private int xSpeed = 1;
	[Header("Улучшение стоимости X")]
	public int xCost = 2;
	/// <summary>
	/// Starts at 1; only infinity bonuses change or persist it.
	/// </summary>
	private int level = 1;

	protected override void Activate(MainScript main, Transform transform, string preStr)
	{
		// For an infinity bonus at level 3 with xCost 2, this applies 3 * 2 = 6; a one-off always
		// applies 2.
		main.AddWorkshopsX(workshops, infinity ? level * xCost : xCost, this.bonusType);
		if(infinity)
		{
			level++;
			RecalculateCost();
		}
		// Saved right away so a new level survives a restart.
		Save(main, preStr);
	}

	public void RecalculateCost()
	{
		if (infinity)
		{
			// Cost grows by bonusUpgradeMultiplayer per level: base 100, multiplier 2 and level 3
			// give 100 * 2^2 = 400 before rounding.
			moneyCost = moneyCost0 * Math.Pow(ParamsManager.AllWorkshopParams().bonusUpgradeMultiplayer, level - 1);
		}
		// Runs for both kinds, so a one-off bonus only has its current cost passed through
		// BeautifyNumbers.
		moneyCost = MathHelper.BeautifyNumbers(moneyCost);
	}

	public override bool IsReadyToShow(MainScript main)
	{
		// A single-workshop bonus shows only once that workshop is bought. A multi-workshop bonus
		// always shows, and one with an empty list never does.
		if((workshops.Count == 1 && main.workshops[workshops[0]].isBuyed) 
			|| (workshops.Count > 1))
		{
			return true;
		}
		return false;
	}

	public override string GetDesc()
	{
		// The "Forever" suffix is added unless the bonus type is coins.
		return Localizer.instance.GetText("xBonus") + xCost.ToString() + "X " + (this.type == Selection.coins ? String.Empty : Localizer.instance.GetText("Forever"));
	}

	public override Sprite GetImage(MainScript main)
	{
		// A list as long as main.workshops counts as all workshops and uses the shop-wide images;
		// otherwise the first listed workshop's image is used.
		if (workshops.Count == main.workshops.Count)
		{
			if(type == Selection.coins)
			{
				return MainScript.shopScript.bonusImageCoins;
			}
			else
			{
				return MainScript.shopScript.bonusImageDimonds;
			}
		}
		else
		{
			if (type == Selection.coins)
			{
				return main.workshops[workshops[0]].bonusImageCoins;
			}
			else
			{
				return main.workshops[workshops[0]].bonusImageDimonds;
			}
		}
	}

	public override string GetName(MainScript main)
	{
		// This local hides the asset's name inside this method, and each listed workshop's name is
		// appended to it.
		string name = Localizer.instance.GetText("xBonusProfit");
		if (workshops.Count == main.workshops.Count)
		{
			name += " " + Localizer.instance.GetText("xBonusAll");
		}
		else
		{
			for (int i = 0; i < workshops.Count; i++)
			{
				name += " " + main.workshops[workshops[i]].GetName();
			}
		}
		return name;
	}
	
	public override void Save(MainScript main, string preStr)
	{
		// The key joins the prefix, asset name, gradeOf, grade and the infinity flag, so changing
		// any of these makes Load read a different save.
		preStr = preStr + name + gradeOf + grade.ToString() + (infinity ? "infinity" : "notinfinity");
		PlayerPrefs.SetInt(preStr + "isBuyed", IsBuyed() ? 1 : 0);
		if (infinity)
			PlayerPrefs.SetInt(preStr + "InfinityLevel", level);
	}

	public override void Load(MainScript main, string preStr)
	{
		preStr = preStr + name + gradeOf + grade.ToString() + (infinity ? "infinity" : "notinfinity");
		isBuyed = PlayerPrefs.GetInt(preStr + "isBuyed", 0) == 1;
		// Level falls back to 1 when it was never saved.
		if (infinity)
			level = PlayerPrefs.GetInt(preStr + "InfinityLevel", 1);
		if (isBuyed)
			Debug.Log("Bonus " + GetName(main) + " is buyed");
		RecalculateCost();
	}

	public override void ResetSave(MainScript main, string preStr)
	{
		preStr = preStr + name + gradeOf + grade.ToString() + (infinity ? "infinity" : "notinfinity");
		PlayerPrefs.DeleteKey(preStr + "isBuyed");
		if (infinity)
			PlayerPrefs.DeleteKey(preStr + "InfinityLevel");
	}
}
