/*
 * Keeps a Text component showing the localized text for its key. The text is set in Awake and
 * again whenever Localizer raises OnChangedLanguage, and the handler is removed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameCore.Localization
{
    [RequireComponent(typeof(Text))]
    public class UILangText : MonoBehaviour 
    { 
		[SerializeField] private string key = null;

		private Text text;

		void Awake()
		{
			if (text == null)
			{
				text = GetComponent<Text>();
			}

			// Accessing Localizer.instance creates the singleton if it does not exist yet; the
			// code argument is not used by the lookup, which reads the current dictionary.
			SetLocalizedText(Localizer.instance.Language);
		}

		void Start()
		{
			Localizer.OnChangedLanguage += SetLocalizedText;
		}

		void OnDestroy()
		{
			Localizer.OnChangedLanguage -= SetLocalizedText;
		}

		void SetLocalizedText(string code)
		{
			if (!string.IsNullOrEmpty(key))
			{
				text.text = Localizer.instance.GetText(key);
			}
			else
			{
				Debug.LogWarning("Key in the UILangText component on " + gameObject.name + " is null or empty");
			}
		}
	}
}
