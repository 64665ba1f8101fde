/*
 * Stands in for the logo scene and the loading scene files: the objects Unity would load for them,
 * with the fields and button handlers the scenes would set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds the logo scene and the loading scene, which Scenes.RegisterAll registers under the two
/// names below.
/// </summary>
public static class LogoScene
{
    public const string Name = "Logo", Loading = "LoadingScene";

    // The camera, event system and a screen-space canvas every 2D scene here starts with.
    public static Transform Basics()
    {
        var cam = Build.Obj("Main Camera");
        cam.tag = "MainCamera";
        var c = cam.AddComponent<Camera>();
        // An orthographic size of 5 shows 10 units of height. Placing the camera at z -10 keeps
        // content at z 0 in front of it.
        c.orthographic = true; c.orthographicSize = 5;
        cam.transform.position = new Vector3(0, 0, -10);
        cam.AddComponent<AudioListener>();
        Build.Obj("EventSystem").AddComponent<EventSystem>();
        // Sized to Screen, which Main sets to 1080 x 1920 before the first scene loads.
        var canvas = Build.Panel("Canvas", null);
        canvas.gameObject.AddComponent<Canvas>();
        canvas.gameObject.AddComponent<CanvasScaler>();
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
        return canvas;
    }

    public static void BuildLogo()
    {
        var canvas = Basics();
        var go = Build.Obj("EvterenLogo");
        go.AddComponent<AudioSource>();
        var logo = go.AddComponent<EvterenLogoScript>();

        // The policy panel shows first, and its Accept button calls SkipPolicy. The logo panel
        // starts inactive.
        var policy = Build.Image("PolicyPanel", canvas);
        Build.Text("PolicyText", policy.transform, "Please read and accept our privacy policy to play.");
        Build.Button("AgreeButton", policy.transform, "Accept", logo.SkipPolicy);

        var stego = Build.Image("LogoPanel", canvas, false);
        var anim = stego.gameObject.AddComponent<Animator>();
        // Idle loops until the Explosion trigger fires. Explode then plays for 0.5 s and hands
        // over to Done, which loops from then on.
        var ctrl = new RuntimeAnimatorController { name = "Logo" };
        ctrl.AddState("Idle", length: 1f, loop: true);
        ctrl.AddState("Explode", length: 0.5f, next: "Done");
        ctrl.AddState("Done", length: 1f, loop: true);
        ctrl.AddTransition("Idle", "Explosion", "Explode");
        anim.runtimeAnimatorController = ctrl;

        // Pressing the bubble pops it (the logo's explosion).
        var image = Build.Button("Logo", stego.transform, logo.Explosion).GetComponent<Image>();
        Build.Panel("Bubble", image.transform);
        Build.Text("Studio", stego.transform, "Evteren");

        logo.policyPanel = policy.gameObject;
        logo.stegoPanel = stego.gameObject;
        logo.image = image;
        logo.explosion = Build.Image("Explosion", stego.transform);
        // The first sprite is the shared blank one; the other two are made new here.
        logo.sprites = new[] { Build.Blank(), GameAssets.Blank("Logo1"), GameAssets.Blank("Logo2") };
        logo.anim = anim;
        // A 0.1 s mono clip: 4410 samples at 44100 Hz.
        logo.bubbleSound = AudioClip.Create("bubble", 4410, 1, 44100, false);
    }

    public static void BuildLoading()
    {
        // The loading scene holds only a label and LoadingSceneScript on its own object.
        var canvas = Basics();
        Build.Text("LoadingText", canvas, "Loading...");
        Build.Obj("Loader").AddComponent<LoadingSceneScript>();
    }
}
