// Small builders the host's scene code uses: plain objects, UI pieces and blank placeholder art,
// standing in for what Unity's scene and prefab files would hold.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Build
{
    static Sprite blank;

    // A blank placeholder sprite (one shared asset, as a scene would reference one texture).
    public static Sprite Blank()
    {
        if (blank == null) blank = Blank("Blank");
        return blank;
    }

    // A new named blank sprite (2x2 pixels at 100 pixels per unit, pivot in the centre).
    public static Sprite Blank(string name)
    {
        var tex = new Texture2D(2, 2, TextureFormat.RGB24, false);
        var s = UnityEngine.Sprite.Create(tex, Rect.MinMaxRect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
        s.name = name;
        return s;
    }

    public static GameObject Obj(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        if (!active) go.SetActive(false);
        return go;
    }

    // A UI object: a GameObject whose transform is a RectTransform (as Unity's UI objects are).
    public static RectTransform Panel(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        if (parent != null) rt.SetParent(parent, false);
        rt.sizeDelta = new Vector2(100, 100);
        if (!active) go.SetActive(false);
        return rt;
    }

    public static Image Image(string name, Transform parent, bool active = true)
    {
        var img = Panel(name, parent, active).gameObject.AddComponent<Image>();
        img.sprite = Blank();
        return img;
    }

    public static Text Text(string name, Transform parent, string text = "")
    {
        var t = Panel(name, parent).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    // A button with an Image as its target graphic; onClick wired as a scene wires it (a persistent listener).
    public static Button Button(string name, Transform parent, UnityAction onClick = null, bool active = true)
    {
        var img = Image(name, parent, active);
        var b = img.gameObject.AddComponent<Button>();
        b.targetGraphic = img;
        if (onClick != null) b.onClick.AddPersistentListener(onClick);
        return b;
    }

    // A button with a child Text (named "Text") as its label.
    public static Button Button(string name, Transform parent, string label, UnityAction onClick = null, bool active = true)
    {
        var b = Button(name, parent, onClick, active);
        Text("Text", b.transform, label);
        return b;
    }

    public static SpriteRenderer Sprite(string name, Transform parent, Vector3 localPos = default)
    {
        var sr = Obj(name, parent).AddComponent<SpriteRenderer>();
        sr.sprite = Blank();
        sr.transform.localPosition = localPos;
        return sr;
    }
}
