/*
 * The start: plays Unity's part for the game. It registers the scene builders and the assets,
 * loads the logo scene, runs frames and turns typed lines (stdin) into input:
 *   wait SECONDS | click PATH | tap PATH | drag PIXELS | pause | resume | show | quit
 * (PATH#N picks the Nth object at a path that several objects share).
 * PlayerPrefs live in the folder HOST_SAVE names, or ./save (delete it to start over).
 */
using System;
using System.Globalization;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    // Shop scenes: name, ParamsManager.mapShopMultiplayer, price on the city map.
    public static readonly (string name, double multiplier, double cost)[] Shops = {
        ("Shop1", 1, 0), ("Shop2", 100, 1e7), ("Shop3", 10000, 1e10) };

    public static void RegisterAll()
    {
        SceneManager.AddScene(LogoScene.Name, LogoScene.BuildLogo);
        SceneManager.AddScene(LogoScene.Loading, LogoScene.BuildLoading);
        foreach (var s in Shops)
        {
            var shop = s;
            SceneManager.AddScene(shop.name, () => ShopScene.Build(shop.name, shop.multiplier));
        }
    }
}

public static class Program
{
    const float Frame = 1f / 30f;

    public static void Main(string[] args)
    {
        var save = Environment.GetEnvironmentVariable("HOST_SAVE");
        if (string.IsNullOrEmpty(save)) save = Path.Combine(Directory.GetCurrentDirectory(), "save");
        Directory.CreateDirectory(save);
        Application.persistentDataPath = save;
        Screen.width = 1080; Screen.height = 1920;
        EngineLoop.Reset();
        GameAssets.RegisterAll();
        Scenes.RegisterAll();
        SceneManager.LoadScene(LogoScene.Name);
        Frames(2);   // the first frame loads the scene, the second starts it

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            if (!Command(line) || EngineLoop.HasQuit) break;
            Console.Out.Flush();
        }
        EngineLoop.Quit();
        Console.WriteLine("quit");
    }

    // Runs one typed line; false on quit.
    public static bool Command(string line)
    {
        int sp = line.IndexOf(' ');
        string cmd = sp < 0 ? line : line.Substring(0, sp), arg = sp < 0 ? "" : line.Substring(sp + 1).Trim();
        float n;
        switch (cmd)
        {
            case "quit": return false;
            case "show": Show(); return true;
            case "pause":    // the player switches away from the game, and back
            case "resume":
                EngineLoop.Pause(cmd == "pause");
                return true;
            case "wait":
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out n) || n < 0)
                    Console.WriteLine("wait needs seconds, e.g. wait 2.5");
                else EngineLoop.Run(n, Frame);
                return true;
            case "drag":
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out n))
                    Console.WriteLine("drag needs pixels, e.g. drag 400 (finger up) or drag -400 (down)");
                else Drag(n);
                return true;
            case "click":
            case "tap":
                var go = Find(arg);
                if (go == null) Console.WriteLine("no object at " + arg);
                else if (!go.activeInHierarchy) Console.WriteLine(arg + " is not active");
                else if (cmd == "tap") Tap(go);
                else Click(go, arg);
                return true;
        }
        Console.WriteLine("unknown command: " + line + " (wait SECONDS, click PATH, tap PATH, drag PIXELS, pause, resume, show, quit)");
        return true;
    }

    // "PATH" is the first object at that path, "PATH#N" the Nth (for objects with the same name).
    public static GameObject Find(string path)
    {
        int hash = path.LastIndexOf('#'), n;
        if (hash < 0 || !int.TryParse(path.Substring(hash + 1), out n)) return EngineLoop.FindByPath(path);
        path = path.Substring(0, hash);
        foreach (var go in EngineLoop.AllObjects())
            if (EngineLoop.PathOf(go.transform) == path && --n == 0) return go;
        return null;
    }

    static void Click(GameObject go, string path)
    {
        var b = go.GetComponent<Button>();
        if (b == null) Console.WriteLine(path + " has no Button");
        else if (!b.enabled || !b.interactable) Console.WriteLine(path + " is not interactable");
        else
        {
            // A finger presses it: it touches the screen at the button and lifts, then the button's onClick runs.
            var corners = new Vector3[4];
            ((RectTransform)go.transform).GetWorldCorners(corners);
            Vector2 p = Canvas.Of(go.transform).WorldToScreen((corners[0] + corners[2]) / 2);
            if (float.IsNaN(p.x)) { Console.WriteLine(path + " is not on the screen"); Frames(2); return; }
            Console.WriteLine("clicked " + path);
            Touch(p, Vector2.zero, TouchPhase.Began);
            Touch(p, Vector2.zero, TouchPhase.Ended);
            // As Unity's event system does, an exception in a handler is logged and play goes on.
            try { b.onClick.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
        }
        Frames(2);
    }

    static void Tap(GameObject go)
    {
        Vector2 p = Camera.main.WorldToScreenPoint(go.transform.position);
        Touch(p, Vector2.zero, TouchPhase.Began);
        Touch(p, Vector2.zero, TouchPhase.Ended);
        Frames(1);
    }

    static void Drag(float pixels)
    {
        int steps = Mathf.Clamp((int)(Mathf.Abs(pixels) / 40f), 1, 10);
        var p = new Vector2(Screen.width / 2f, Screen.height / 2f - pixels / 2f);
        var d = new Vector2(0, pixels / steps);
        Touch(p, Vector2.zero, TouchPhase.Began);
        for (int i = 0; i < steps; i++) { p += d; Touch(p, d, TouchPhase.Moved); }
        Touch(p, d, TouchPhase.Ended);
        Frames(1);
    }

    // One frame with a single finger down at that screen point (the mouse follows it, as on a phone).
    static void Touch(Vector2 pos, Vector2 delta, TouchPhase phase)
    {
        Input.SetTouches(new Touch { fingerId = 0, position = pos, deltaPosition = delta, phase = phase });
        Input.SetMouse(pos, false, false, false);
        EngineLoop.RunFrame(Frame);
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.RunFrame(Frame);
    }

    static void Show()
    {
        foreach (var go in EngineLoop.AllObjects())
        {
            if (!go.activeInHierarchy) continue;
            string text = null;
            var t = go.GetComponent<Text>();
            if (t != null && t.enabled) text = t.text;
            var tm = go.GetComponent<TextMeshPro>();
            if (tm != null && tm.enabled) text = tm.text;
            if (text != null) Console.WriteLine(EngineLoop.PathOf(go.transform) + " = " + text.Replace("\n", "\\n"));
        }
    }
}
