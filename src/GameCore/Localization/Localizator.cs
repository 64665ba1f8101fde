/*
 * At start, sets each label to the localized text for the name at the same index; any extra
 * entries in the longer list are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace GameCore.Localization
{
	public class Localizator : MonoBehaviour
	{
		public List<Text> lables;
		public List<string> names;

		void Start()
		{
			for (int i = 0; i < lables.Count && i < names.Count; i++)
			{
				lables[i].text = Localizer.instance.GetText(names[i]);
			}
		}

	}

}
