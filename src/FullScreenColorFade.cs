using System;
using UnityEngine;

/// <summary>
/// Covers the screen with color, its alpha going from 0 to 1 on FadeIn and back on FadeOut, each
/// over fadeTime seconds.
/// </summary>
public class FullScreenColorFade : MonoBehaviour
{
    public Color color = new Color(0, 0, 0);
    public float fadeTime = 0.5f;

    float alpha;
    float targetAlpha;
    Action fadedOut;

    public void FadeIn()
    {
        targetAlpha = 1;
    }

    public void FadeOut(Action callback)
    {
        targetAlpha = 0;
        fadedOut = callback;
    }

    void Update()
    {
        alpha = Mathf.MoveTowards(alpha, targetAlpha, Time.deltaTime / fadeTime);
        if (alpha == 0 && fadedOut != null)
        {
            // Cleared first, so the action runs once even if it fades again.
            Action callback = fadedOut;
            fadedOut = null;
            callback();
        }
    }

    void OnGUI()
    {
        Color previous = GUI.color;
        GUI.color = color.ReplaceA(alpha);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Texture2D.whiteTexture);
        GUI.color = previous;
    }
}
