/*
 * Process-wide flags, false until some code sets them.
 */
using UnityEngine;

public static class GlobalVariables
{
    public static bool isAndroidTV;
    public static bool isChallengeMode;
}
