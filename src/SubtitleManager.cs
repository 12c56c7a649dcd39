using UnityEngine;

/// <summary>
/// Draws the one subtitle shown at a time. The rects are in percentages, as
/// GUIScaleUtility.GetRectFromCenterPercentage takes them.
/// </summary>
public class SubtitleManager : MonoBehaviour
{
    public Rect topRect = new Rect(0, -80, 90, 15);
    public Rect centerRect = new Rect(0, 0, 90, 15);

    static string text;
    static bool center;

    public static void ShowTopSubtitle(string subtitle)
    {
        text = subtitle;
        center = false;
    }

    public static void ShowCenterSubtitle(string subtitle)
    {
        text = subtitle;
        center = true;
    }

    public static void HideSubtitles()
    {
        text = null;
    }

    void OnGUI()
    {
        if (!string.IsNullOrEmpty(text))
        {
            GUI.Label(GUIScaleUtility.GetRectFromCenterPercentage(center ? centerRect : topRect), text);
        }
    }
}
