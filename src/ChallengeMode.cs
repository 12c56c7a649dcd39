/*
 * Reports whether challenge mode is on by reading the shared GlobalVariables flag.
 */
using UnityEngine;

public class ChallengeMode : MonoBehaviour
{
    public bool CheckEnabled()
    {
        return GlobalVariables.isChallengeMode;
    }
}
