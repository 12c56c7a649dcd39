using UnityEngine;

public enum Interpolation
{
    Linear,
    EaseIn,
    EaseOut
}

public static class Interpolate
{
    /// <summary>
    /// t is clamped to 0..1 first. EaseIn is t squared; EaseOut mirrors it.
    /// </summary>
    public static float Get(float t, Interpolation type)
    {
        t = Mathf.Clamp01(t);
        switch (type)
        {
            case Interpolation.EaseIn:
                return t * t;
            case Interpolation.EaseOut:
                return t * (2 - t);
        }
        return t;
    }

    public static float Get(float from, float to, float t, Interpolation type)
    {
        return Mathf.Lerp(from, to, Get(t, type));
    }
}
