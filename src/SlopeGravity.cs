using UnityEngine;

public class SlopeInformation
{
    public int ID { get; set; }
    public Vector3 StartPosition { get; set; }
    public Vector3 EndPosition { get; set; }
    public Quaternion Rotation { get; set; }
}

/// <summary>
/// A slope from start to end. SlopeModelRotate reads it when an entity touches it.
/// </summary>
public class SlopeGravity : MonoBehaviour
{
    public Transform start;
    public Transform end;

    /// <summary>
    /// The end points are raised by entityHeight. The ID is the same on every call.
    /// </summary>
    public SlopeInformation GetSlopeInformation(float entityHeight)
    {
        return new SlopeInformation
        {
            ID = GetInstanceID(),
            StartPosition = start.position + Vector3.up * entityHeight,
            EndPosition = end.position + Vector3.up * entityHeight,
            Rotation = transform.rotation
        };
    }
}
