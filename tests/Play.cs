using System;
using System.Collections.Generic;
using System.IO;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Starts the game as the host does, on a fresh save, and drives it as a player would.
/// Exceptions the game logs (Unity logs them and goes on) are kept in <see cref="exceptions"/>.
/// </summary>
public static class Play {

    public static readonly List<string> exceptions = new List<string>();

    static Play() {
        Application.logMessageReceived += (text, stack, type) => {
            if (type == LogType.Exception) {
                exceptions.Add(text);
            }
        };
    }

    /// <summary>A new save folder, the engine reset, the host's assets and scenes registered.</summary>
    public static void Fresh() {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Application.persistentDataPath);
        EngineLoop.Reset();
        StoreStandIn.paid = false;
        NotificationManager.Scheduled.Clear();
        exceptions.Clear();
        Screen.width = 1080;
        Screen.height = 1920;
        GameAssets.RegisterAll();
        Scenes.RegisterAll();
    }

    /// <summary>A fresh game in a shop scene, the tutorial already done unless asked for.</summary>
    public static MainScript Shop(string scene = "Shop1", bool tutorial = false) {
        Fresh();
        if (!tutorial) {
            PlayerPrefs.SetInt("TutorialPhase", 20);
            PlayerPrefs.SetInt("isTeachToPump", 1);
            PlayerPrefs.SetInt("isTeachToMap", 1);
        }
        return Load(scene);
    }

    /// <summary>Loads a scene on the current save and lets it start; the own promo it may open is closed.</summary>
    public static MainScript Load(string scene) {
        SceneManager.LoadScene(scene);
        Wait(1.5f);
        GameObject promo = Program.Find("OwnAdsProvider/AdCanvas/Vertical/Close");
        if (promo != null && promo.activeInHierarchy) {
            Click("OwnAdsProvider/AdCanvas/Vertical/Close");
        }
        return MainScript.instance;
    }

    public static void Wait(float seconds) {
        EngineLoop.Run(seconds);
    }

    public static GameObject Find(string path) {
        GameObject go = Program.Find(path);
        Assert.True(go != null, "no object at " + path);
        return go;
    }

    /// <summary>Presses a button as a player would: it must be shown and interactable.</summary>
    public static void Click(string path) {
        Button button = Find(path).GetComponent<Button>();
        Assert.True(button.gameObject.activeInHierarchy, path + " is not shown");
        Assert.True(button.interactable, path + " is not interactable");
        button.onClick.Invoke();
        Wait(0.1f);
    }

    /// <summary>A typed host command (tap, drag, ...).</summary>
    public static void Type(string line) {
        Assert.True(Program.Command(line));
    }

    public static string TextAt(string path) {
        return Find(path).GetComponent<Text>().text;
    }
}
