using UnityEngine;

public enum SupportedAspect
{
    A4x3,
    A16x10
}

/// <summary>
/// Turns rects given in percentages of the screen into pixel rects for GUI drawing.
/// </summary>
public static class GUIScaleUtility
{
    static int width;
    static int height;
    static int changedFrame = -1;

    /// <summary>
    /// Whether the screen size changed in this frame, so that every caller of Update sees it.
    /// </summary>
    public static bool ScreenChanged { get { return changedFrame == Time.frameCount; } }

    public static SupportedAspect Aspect
    {
        get
        {
            // Below the midpoint of 4:3 and 16:10, 4:3 is the nearer.
            return (float)Screen.width / Screen.height < (4f / 3 + 1.6f) / 2 ? SupportedAspect.A4x3 : SupportedAspect.A16x10;
        }
    }

    public static void Update()
    {
        if (Screen.width != width || Screen.height != height)
        {
            changedFrame = Time.frameCount;
            width = Screen.width;
            height = Screen.height;
        }
    }

    /// <summary>
    /// The centre sits rect.x and rect.y percent of half the screen away from the screen's centre,
    /// and the size is rect.width and rect.height percent of the screen. For example, (0, -50,
    /// 100, 10) is a full-width strip centred a quarter of the way down.
    /// </summary>
    public static Rect GetRectFromCenterPercentage(Rect rect)
    {
        float w = rect.width * Screen.width / 100;
        float h = rect.height * Screen.height / 100;
        return new Rect((Screen.width * (1 + rect.x / 100) - w) / 2, (Screen.height * (1 + rect.y / 100) - h) / 2, w, h);
    }

    public static Vector2 GetMousePosition()
    {
        return new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
    }
}
