/*
 * Shows a full-screen promotion image as an interstitial ad. The image is either loaded from a PNG
 * cached under the persistent data path or downloaded through GMADownloader and then cached. Init
 * reads the settings, picks the horizontal or vertical Image from the screen aspect, and calls
 * Initialize, which uses the cached file or starts a download; ImageDownloaded stores the bytes,
 * builds the sprite and sets imageReady. ShowAd needs inited, a positive chance and imageReady,
 * and calls StartShow, which saves the audio and time settings and switches off every scene root
 * except this object and the downloader's. Close, or GoToUrl, calls StopShow, which puts all of
 * that back, brings back the banner if it was visible and reports true to the caller.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class OwnAdsProvider : AdsProvider
{
    /// <summary>
    /// Holds both images and stays inactive until an ad is shown; ImageDownloaded tunes its
    /// CanvasScaler to the image's aspect ratio.
    /// </summary>
    public Canvas adCanvas;
    public Image imgVertical;
    public Image imgHorizontal;
    /// <summary>
    /// Base URLs for the image; Initialize appends the application identifier and a market
    /// parameter directly, so each must end where the identifier can follow.
    /// </summary>
    public string verticalImageURL = string.Empty;
    public string horizontalImageURL = string.Empty;
    /// <summary>
    /// When false, a cached image on disk is used if one exists and decodes; when true, the image
    /// is always downloaded again. The UPDATEIMAGE setting can override it.
    /// </summary>
    bool updateImage = true;
    /// <summary>
    /// Whichever of imgVertical or imgHorizontal matches the orientation chosen in Init; every
    /// later sprite assignment, show and hide goes through it.
    /// </summary>
    private Image img;
    private Orientation orientation;
    string imageURL;

    System.Action<bool> onFinish;
    /// <summary>
    /// Set once a sprite exists, from either the cached file or the download; until then IsAdReady
    /// and ShowAd refuse interstitials.
    /// </summary>
    bool imageReady;
    /// <summary>
    /// Whether a banner was visible when the ad opened, so that StopShow can show it again.
    /// </summary>
    bool shouldShowBanner;
    [SerializeField]
    private string gameUrl;

    /// <summary>
    /// Scene roots captured by StartShow; states holds whether each was active, at the same index,
    /// so StopShow can restore them one to one.
    /// </summary>
    GameObject[] objects;
    /// <summary>
    /// Audio pause flag, time scale and volume saved by StartShow and restored by StopShow.
    /// </summary>
    bool audioListenerPause;
    float timeScale;
    float volume;
    List<bool> states = new List<bool>();
    private enum Orientation { vertical, horizontal}

    public override void Init()
    {
        if (adsSettings != null)
        {
            gameUrl = adsSettings.GetValue<string>("GAMEURL", gameUrl);
            updateImage = adsSettings.GetValue<bool>("UPDATEIMAGE", updateImage);
            chance = adsSettings.GetValue<float>(name + "CHANCE", chance);
        }

        adCanvas.gameObject.SetActive(false);
        imgVertical.gameObject.SetActive(false);
        imgHorizontal.gameObject.SetActive(false);

        // An aspect above 1, such as 1920/1080 ≈ 1.78, selects horizontal; a square or tall
        // screen, such as 1080/1920 = 0.5625, selects vertical.
        float aspect = (float)Screen.width / (float)Screen.height;

        if (aspect > 1)
        {
            orientation = Orientation.horizontal;
            img = imgHorizontal;
        }
        else
        {
            orientation = Orientation.vertical;
            img = imgVertical;
        }

        // inited is set as soon as the download is requested, so ShowAd still returns early until
        // the download callback sets imageReady.
        Initialize(updateImage);        inited = true;
    }

    /// <summary>
    /// The cached file is tried only when updateImage is false, and it counts only if it decodes to
    /// a texture; in every other case the completed URL is downloaded.
    /// </summary>
    void Initialize(bool updateImage)
    {
        Debug.LogError("!!!!!!!!!!!![OwnAdsProvider.Initialize] update image " + updateImage);
        imageURL = verticalImageURL;
        if ((float)Screen.width / (float)Screen.height > 1)
        {
            imageURL = horizontalImageURL;
        }

        string fname = "horizontalImage.png";
        if (orientation == Orientation.vertical)
        {
            fname = "verticalImage.png";
        }

        if (updateImage == false)
        {
            if (System.IO.File.Exists(Application.persistentDataPath + "/Data/" + fname))
            {
                Debug.LogError("!!!!!!!!!!!![OwnAdsProvider.Initialize] load local image");
                Texture2D texture = LoadTexture(Application.persistentDataPath + "/Data/" + fname);
                if (texture != null)
                {
                    img.sprite = Sprite.Create(texture, Rect.MinMaxRect(0, 0, texture.width, texture.height), Vector2.zero);
                    imageReady = true;
                    return;
                }
            }
        }

        imageURL = imageURL + Application.identifier + "&market=android";
        GMADownloader.Instance().Download(imageURL, ImageDownloaded, DownloadError);
    }

    /// <summary>
    /// Only logs; imageReady stays false, so IsAdReady keeps returning false for interstitials.
    /// </summary>
    void DownloadError(object result)
    {
        Logger.Instance().Log("[OwnAdsProvider.DownloadError]");
        WWW req = result as WWW;
        if (req == null)
        {
            return;
        }
        Logger.Instance().Log("[DownloadError] " + req.url + " failed:" + req.error);
    }

    void ImageDownloaded(object result)
    {
        Logger.Instance().Log("Image downloaded!!!!!!!!!!!");
        WWW req = result as WWW;
        if (req == null)
        {
            return;
        }

        // Same name that Initialize looks for, so a later start with updateImage false can reuse
        // this copy.
        string fname = "horizontalImage.png";
        if (orientation == Orientation.vertical)
        {
            fname = "verticalImage.png";
        }

        string write_path;
        StoreFile(req, fname, out write_path);

        imageReady = true;

        img.sprite = Sprite.Create(req.texture, Rect.MinMaxRect(0, 0, req.texture.width, req.texture.height), Vector2.zero);

        float screenAspect = (float)Screen.width / (float)Screen.height;
        float imageAR = img.sprite.textureRect.width / img.sprite.textureRect.height;

        // The scaler matches width when the image is relatively wider than the screen and height
        // otherwise; for example, a 2.0 image on a 1.78 screen gives matchWidthOrHeight 0.
        if (orientation == Orientation.horizontal)
        {
            CanvasScaler cs = adCanvas.GetComponent<CanvasScaler>();
            cs.referenceResolution = new Vector2(1920, 1080);

            if (imageAR > screenAspect)
            {
                cs.matchWidthOrHeight = 0.0f;
            }
            else
            {
                cs.matchWidthOrHeight = 1;
            }
        }
        else
        {
            CanvasScaler cs = adCanvas.GetComponent<CanvasScaler>();
            cs.referenceResolution = new Vector2(1080, 1920);

            if (imageAR > screenAspect)
            {
                cs.matchWidthOrHeight = 0.0f;
            }
            else
            {
                cs.matchWidthOrHeight = 1;
            }
        }

        // The request is released only after its bytes have been written and its texture has been
        // turned into the sprite.
        req.Dispose();
    }

    /// <summary>
    /// Returns null for a missing file or one that does not decode; otherwise the 2x2 placeholder
    /// texture is resized by LoadImage to the decoded image's dimensions.
    /// </summary>
    Texture2D LoadTexture(string path)
    {
        if (System.IO.File.Exists(path) == false)
        {
            return null;
        }

        byte[] data = System.IO.File.ReadAllBytes(path);

        Texture2D result = new Texture2D(2, 2, TextureFormat.RGB24, false);
        return result.LoadImage(data) ? result : null;
    }
    /// <summary>
    /// Writes to Data/fname under the persistent data path, creating the folder and deleting any
    /// old copy first; any exception is logged, write_path is set empty and false is returned.
    /// </summary>
    bool StoreFile(WWW www, string fname, out string write_path)
    {
        try
        {
            if (System.IO.Directory.Exists(Application.persistentDataPath + "/Data") == false)
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Data");
            }

            write_path = Application.persistentDataPath + "/Data/" + fname;
            Logger.Instance().Log("Store to " + write_path);

            if (System.IO.File.Exists(write_path))
            {
                Logger.Instance().Log("Delete file");
                System.IO.File.Delete(write_path);
            }

            Logger.Instance().Log("Write file");
            System.IO.File.WriteAllBytes(write_path, www.bytes);
            return true;
        }
        catch (Exception e)
        {
            Logger.Instance().Log("Exception: " + e.ToString());
            write_path = string.Empty;
            return false;
        }
    }

    /// <summary>
    /// Only interstitials are offered, and only when chance is positive and the image is ready.
    /// </summary>
    public override bool IsAdReady(AdType type)
    {
        if (chance <= 0)
        {
            return false;
        }

        if (type == AdType.interstitial)
        {
            return imageReady;
        }

        return false;
    }

    public override void ShowAd(AdType type, System.Action<bool> onFinish = null)
    {
        if (!inited)
        {
            Init();
            if (!inited)
            {
                return;                
            }
        }

        if (chance <= 0)
        {
            return;
        }

        if (!imageReady)
        {
            return;
        }

        if (type == AdType.interstitial)
        {
            this.onFinish = onFinish;

            try
            {
                StartShow();
            }
            catch (System.Exception e)
            {
                Logger.Instance().Log("Exception "+ e);
                return;
            }

            // Read before HideBanner; reading it afterwards would always record the banner as
            // hidden.
            shouldShowBanner = AdsController.Instance().IsBannerShowing();
            AdsController.Instance().HideBanner();

            // The canvas is switched on only after StartShow, so the scene roots are already off
            // when the ad appears.
            adCanvas.gameObject.SetActive(true);
            ShowImage();
        }
    }

    void ShowImage()
    {
        img.gameObject.SetActive(true);
    }

    public void Close()
    {
        img.gameObject.SetActive(false);
        adCanvas.gameObject.SetActive(false);
        StopShow();
    }

    /// <summary>
    /// Opens gameUrl and closes, which restores the game; no timer waits for the game's time scale,
    /// which Close may set back to zero.
    /// </summary>
    public void GoToUrl()
    {
        OpenURL();
        Close();
    }

    void OpenURL()
    {
        Application.OpenURL(gameUrl);
    }

    /// <summary>
    /// Forces full volume, unpaused audio and a time scale of 1 so the ad screen runs even while
    /// the game is paused; the old values are saved first.
    /// </summary>
    void StartShow()
    {
        volume = AudioListener.volume;
        audioListenerPause = AudioListener.pause;
        timeScale = Time.timeScale;

        AudioListener.volume = 1;
        AudioListener.pause = false;
        Time.timeScale = 1;

        objects = RootObjects();

        // Rebuilt in the same order as objects, with false for null entries, so the indices line
        // up in StopShow.
        states.Clear();

        for (int i = 0; i < objects.Length; ++i)
        {
            if (objects[i] == null)
            {
                states.Add(false);
                continue;
            }

            states.Add(objects[i].activeSelf);

            // This object and the downloader's root are left running; every other root is switched
            // off.
            if (objects[i] == gameObject)
            {
                continue;
            }

            if (objects[i] == GMADownloader.Instance().gameObject)
            {
                continue;
            }

            objects[i].SetActive(false);
        }
    }

    /// <summary>
    /// Restores the saved audio and time values first, then each root's recorded active state,
    /// skipping the same two objects that StartShow left on.
    /// </summary>
    void StopShow()
    {
        AudioListener.volume = volume;
        AudioListener.pause = audioListenerPause;
        Time.timeScale = timeScale;

        if (objects == null)
        {
            return;
        }

        for (int i = 0; i < objects.Length; ++i)
        {
            if (objects[i] == null)
            {
                continue;
            }

            if (objects[i] == gameObject)
            {
                continue;
            }

            if (objects[i] == GMADownloader.Instance().gameObject)
            {
                continue;
            }

            objects[i].SetActive(states[i]);
        }

        if (shouldShowBanner)
        {
            AdsController.Instance().ShowTopBanner();
        }

        // True is reported whether the player closed the ad or followed the link.
        if (onFinish != null)
        {
            onFinish(true);
        }
    }

    /// <summary>
    /// Collects the distinct root GameObjects of every Transform that FindObjectsOfType returns;
    /// Contains keeps each root only once.
    /// </summary>
    GameObject[] RootObjects()
    {
        List<GameObject> result = new List<GameObject>();
        Transform[] transforms = FindObjectsOfType<Transform>();
        for (int i = 0; i < transforms.Length; ++i)
        {
            GameObject go = transforms[i].root.gameObject;
            if (result.Contains(go) == false)
            {
                result.Add(go);
            }
        }
        return result.ToArray();
    }
}
