/*
 * Base of the ad networks. AdsController hands each provider the shared AdsSettings and calls Init;
 * a provider reads its overrides from the settings, and its chance there under its object's name
 * followed by CHANCE (e.g. OwnAdsProviderCHANCE). Providers without banners keep the empty
 * HideBanner, and IsInitialized reports inited unless overridden.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public abstract class AdsProvider : MonoBehaviour
{
    public enum AdType { interstitial, skipablevideo, unskipablevideo, banner }

    [HideInInspector]
    public AdsSettings adsSettings;

    [Header("Вес при выборе сети, 0 - не показывать")]
    public float chance = 1;

    protected bool inited;

    public abstract void Init();

    public abstract void ShowAd(AdType type, System.Action<bool> onFinish = null);

    public abstract bool IsAdReady(AdType type);

    public virtual bool IsInitialized()
    {
        return inited;
    }

    public virtual void HideBanner()
    {
    }
}

/// <summary>
/// KEY=VALUE lines, e.g. UPDATEIMAGE=false; lines without '=' are skipped and the text after the
/// first '=' is the value, so URLs may hold more of them.
/// </summary>
public class AdsSettings
{
    Dictionary<string, string> values = new Dictionary<string, string>();

    public AdsSettings(string text)
    {
        foreach (string line in text.Split('\r', '\n'))
        {
            int i = line.IndexOf('=');
            if (i > 0)
            {
                values[line.Substring(0, i).Trim()] = line.Substring(i + 1).Trim();
            }
        }
    }

    public T GetValue<T>(string key, T defaultValue)
    {
        string value;
        if (!values.TryGetValue(key, out value))
        {
            return defaultValue;
        }
        return (T)System.Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
    }
}
