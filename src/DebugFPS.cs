/*
 * Draws a smoothed frames-per-second label along the bottom of the screen. Its font is one
 * thirtieth of the screen height, sized once at start.
 */
using UnityEngine;

public class DebugFPS : MonoBehaviour
{
    float deltaTime = 0.0f;
    Rect rect;
    public GUIStyle style;

    private void Start()
    {
        style.fontSize = Screen.height / 30;
        rect = new Rect(0, Screen.height - style.fontSize * 1.5f, Screen.width, Screen.height);
    }

    void OnGUI()
    {
        // Exponential average that moves 10% toward each new unscaled frame time, so the readout
        // ignores Time.timeScale and stays steady.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        string ss = string.Format("{0:0.} fps", 1.0f / deltaTime);
        GUI.Label(rect, ss, style);
    }
}
