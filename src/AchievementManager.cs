using UnityEngine;

public enum AchievementType
{
    NoTimeToExplain,
    ADogAWhale
}

/// <summary>
/// Progress runs from 0 to 100 and is kept in PlayerPrefs under the type's name.
/// </summary>
public class AchievementManager
{
    public static readonly AchievementManager Instance = new AchievementManager();

    public void IncreaseAchievementProgress(AchievementType type, int amount)
    {
        string key = "Achievement" + type;
        PlayerPrefs.SetInt(key, Mathf.Min(PlayerPrefs.GetInt(key) + amount, 100));
    }
}
