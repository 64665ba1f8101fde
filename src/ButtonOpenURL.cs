/*
 * Opens the configured URL when OpenURL is called. If onlyForLanguage is non-empty, the object
 * turns itself off at start unless the system language's enum name equals it.
 */
using UnityEngine;

public class ButtonOpenURL : MonoBehaviour
{
    public string url;
    public string onlyForLanguage = string.Empty;
    
    void Start()
    {
        if(onlyForLanguage != string.Empty)
        {
            if(Application.systemLanguage.ToString() != onlyForLanguage)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void OpenURL()
    {
        Application.OpenURL(url);
    }
}
