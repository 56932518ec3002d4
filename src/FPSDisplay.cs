/*
 * Keeps a smoothed frame time and writes the matching whole frames-per-second count into a UI
 * Text, if one is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour {
    float deltaTime = 0.0f;
    public Text TextObject;
    void Update()
    {
        // Moves the average 10% toward this frame's time, e.g. 0.020 toward 0.030 gives 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        Calc();
    }

    private void Calc()
    {
        int w = Screen.width, h = Screen.height;

        GUIStyle style = new GUIStyle();

        style.alignment = TextAnchor.UpperLeft;
        style.fontSize = h * 2 / 100;
        style.normal.textColor = new Color(0.0f, 0.0f, 0.5f, 1.0f);
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = "FPS = " + (int)fps;
        if (TextObject != null)
        {
            TextObject.text = text;
        }
    }
}
