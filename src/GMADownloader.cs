/*
 * Fetches addresses through WWW in coroutines on its own scene root, which OwnAdsProvider keeps
 * running while a promotion covers the game. Instance makes that root the first time it is asked
 * for when the scene has none. Download hands the finished WWW to onDone, or to onError when it
 * reports an error.
 */
using System.Collections;
using UnityEngine;

public class GMADownloader : MonoBehaviour
{
    static GMADownloader instance;

    public static GMADownloader Instance()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<GMADownloader>();
        }
        if (instance == null)
        {
            instance = new GameObject("GMADownloader").AddComponent<GMADownloader>();
        }
        return instance;
    }

    public void Download(string url, System.Action<object> onDone, System.Action<object> onError)
    {
        StartCoroutine(DownloadCoroutine(url, onDone, onError));
    }

    IEnumerator DownloadCoroutine(string url, System.Action<object> onDone, System.Action<object> onError)
    {
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            yield return null;
        }

        if (string.IsNullOrEmpty(www.error))
        {
            onDone(www);
        }
        else
        {
            onError(www);
        }
    }
}
