/*
 * Defines a shop bonus that turns ads off through AdsController.NoAds, with a localized name and
 * description from its asset fields. Save, Load and ResetSave replace the passed prefix with the
 * asset name. Its flag therefore always uses one key, the asset name plus "isBuyed", whatever
 * prefix the caller passes.
 */
using GameCore.Localization;
using Object = UnityEngine.Object;

using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "NoAdsBonusScript", menuName = "Baloonimals Store/Bonus Scripts/NoAdsBonusScript")]
public class NoAdsBonusScript : BonusScriptableObject
{
	[Header("Имя бонуса")]
	public string bonusName;
	[Header("Иконка")]
	public Sprite imageIcon;
	[Header("Описание")]
	public string desc;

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
		return Localizer.instance.GetText(desc);
	}

	public override void Save(MainScript main, string preStr)
	{
		// Assigns rather than appends, unlike the money bonuses, so the prefix argument has no
		// effect.
		preStr = name;
		PlayerPrefs.SetInt(preStr + "isBuyed", IsBuyed() ? 1 : 0);
	}

	public override void ResetSave(MainScript main, string preStr)
	{
		preStr = name;
		PlayerPrefs.DeleteKey(preStr + "isBuyed");
	}

	public override void Load(MainScript main, string preStr)
	{
		preStr = name;
		// Defaults to not bought when the key is absent.
		isBuyed = PlayerPrefs.GetInt(preStr + "isBuyed", 0) == 1;
	}

	protected override void Activate(MainScript main, Transform transform, string preStr)
	{
		AdsController.Instance().NoAds();
	}
}
