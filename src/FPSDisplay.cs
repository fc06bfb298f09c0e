/*
 * Shows frame time and frame rate in a Text component each frame, built from a dictionary of
 * labelled lines of which only "Fps" is filled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class FPSDisplay : SceneSingleton<FPSDisplay>
{
    Text textUI;
    float deltaTime = 0.0f;
    Dictionary<string, string> strings;


    void Awake()
    {
        instance = this;

        textUI = GetComponent<Text>();

        strings = new Dictionary<string, string>();
        strings.Add("Fps", string.Empty);
    }

    void Update()
    {
        // This is exponential smoothing: with 0.020 s kept and a 0.030 s frame, the average
        // becomes 0.021 s, shown as 21.0 ms (48 fps).
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;

        strings["Fps"] = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);

        string result = string.Empty;

        foreach (var item in strings)
        {
            result += item.Key + ": " + item.Value + "\n";
        }

        textUI.text = result;
    }
}
