using UnityEngine;

public class SmartGuyAchievementDisabler : MonoBehaviour
{
    /* Check for the collision with the sleepwalker */
    private string sleepWalkerTag = "Sleepwalker";
    
    /// <summary>
    /// Any trigger contact by a collider tagged Sleepwalker disables that achievement.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.tag == sleepWalkerTag)
        {
            AchievementUnlocker.DisableSmartGuyAchievement();
        }
    }
}
