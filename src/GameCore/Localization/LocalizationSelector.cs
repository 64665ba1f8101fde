/*
 * Component holding a private Dropdown reference and no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameCore.Localization
{
    public class LocalizationSelector : MonoBehaviour 
    {
		private Dropdown dropdown;
    }
}
