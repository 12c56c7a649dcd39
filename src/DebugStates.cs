using UnityEngine;

/// <summary>
/// Update has an empty body, so the component does no per-frame work.
/// </summary>
public class DebugStates : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		
	}
}
