using UnityEngine;

/// <summary>
/// Moves this object from targets[0] through the other targets in order, at speed units per
/// second.
/// </summary>
public class CutsceneHandler : MonoBehaviour
{
    public Transform[] targets;
    public float speed = 1;
    public Transform previousTarget;

    int next = 1;

    void Start()
    {
        previousTarget = targets[0];
        transform.position = previousTarget.position;
    }

    void Update()
    {
        if (next < targets.Length)
        {
            Vector3 target = targets[next].position;
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            // MoveTowards returns the target itself once it is within one step.
            if (transform.position == target)
            {
                previousTarget = targets[next];
                next++;
            }
        }
    }
}
