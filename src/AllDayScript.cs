/*
 * Defines a shop bonus whose effect is a call to MainScript.ActivateSetAllDayWork. Its name, icon
 * and description come from its asset fields. Its bought flag is kept in PlayerPrefs under the
 * caller's prefix plus the asset name plus "isBuyed".
 */
using System;
using GameCore.Localization;
using Object = UnityEngine.Object;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "AllDayScript", menuName = "Baloonimals Store/Bonus Scripts/AllDayScript")]
public class AllDayScript : BonusScriptableObject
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
		preStr += name;
		// nameof(isBuyed) is the literal "isBuyed", so these keys take the same form as the
		// string-built keys of the other bonuses.
		PlayerPrefs.SetInt(preStr + nameof (isBuyed), this.IsBuyed() ? 1 : 0);
	}

	public override void ResetSave(MainScript main, string preStr)
	{
		preStr += name;
		PlayerPrefs.DeleteKey(preStr + nameof (isBuyed));
	}

	public override void Load(MainScript main, string preStr)
	{
		preStr += name;
		// Defaults to not bought when nothing was saved.
		isBuyed = PlayerPrefs.GetInt(preStr + nameof(isBuyed), 0) == 1;
	}

	protected override void Activate(MainScript main, Transform transform, string preStr)
	{
		main.ActivateSetAllDayWork();
	}
}
