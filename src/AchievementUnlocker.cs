using UnityEngine;

public enum ADogAWhaleAchievementType
{
    Dog,
    Whale
}

public static class AchievementUnlocker
{
    /// <summary>
    /// Set once the sleepwalker reaches a SmartGuyAchievementDisabler; SmartGuy is then lost.
    /// </summary>
    public static bool smartGuyDisabled;

    /// <summary>
    /// ADogAWhale completes once both the dog and the whale are recorded, in any order and across
    /// sessions.
    /// </summary>
    public static void UpdateADogAWhaleAchievement(ADogAWhaleAchievementType type)
    {
        PlayerPrefs.SetInt("ADogAWhale" + type, 1);
        if (PlayerPrefs.HasKey("ADogAWhale" + ADogAWhaleAchievementType.Dog) && PlayerPrefs.HasKey("ADogAWhale" + ADogAWhaleAchievementType.Whale))
        {
            AchievementManager.Instance.IncreaseAchievementProgress(AchievementType.ADogAWhale, 100);
        }
    }

    public static void DisableSmartGuyAchievement()
    {
        smartGuyDisabled = true;
    }
}
