/*
 * Builds one flag button per available localization, loading each flag from Resources at
 * path/langCode, and shows the current language's flag. Clicking a flag switches the Localizer
 * language, swaps the shown flag, renames every workshop and refreshes the tutorial text.
 * SetLangImage reloads the current flag only on its first call.
 */
using UnityEngine;
using UnityEngine.UI;
using GameCore.Localization;

public class LanguageChoosePanel : MonoBehaviour
{
    public GameObject languagePrefab;
    public string path = "Country";
    public Image langImage;
    bool isCountrySet;
    Localization[] localizations;

    void Start()
    {
        localizations = Localizer.instance.GetLocalizations();
        langImage.sprite = Resources.Load<Sprite>(path + "/" + Localizer.instance.Language);

        //destroy old
        if (transform.childCount > 0)
        {
            // Old buttons are destroyed back to front. Destroy is deferred to the end of the
            // frame, so they briefly coexist with the new ones.
            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        //create new
        for (int i = 0; i < localizations.Length; i++)
        {
            GameObject langButton = Instantiate(languagePrefab, transform);
            Sprite flagSprite = Resources.Load<Sprite>(path + "/" + localizations[i].langCode);
            langButton.GetComponent<Image>().sprite = flagSprite;

            // A per-iteration copy is needed because a for loop's variable is shared by all
            // closures. Without it, every button would read localizations[Length] when clicked.
            int index = i;
            langButton.GetComponent<Button>().onClick.AddListener(() => { SetLang(localizations[index].langCode, flagSprite); });
        }
    }

    public void SetLang(string langCode, Sprite flagSprite)
    {
        Localizer.instance.SetLang(langCode);
        langImage.sprite = flagSprite;

        for(int i = 0; i < MainScript.instance.workshops.Count;i++)
        {
            MainScript.instance.workshops[i].RenameByLang();
        }

        TutorialScript.instance.ChangeLanguage();
    }

    public void SetLangImage()
    {
        // After the first call, later calls keep whatever flag SetLang set.
        if(!isCountrySet)
        {
            Debug.Log("Set lang image");
            isCountrySet = true;
            langImage.sprite = Resources.Load<Sprite>(path + "/" + Localizer.instance.Language);
        }
    }
}
