using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Rotates the slope model interacts with slopes to be placed on them
/// </summary>
public class SlopeModelRotate : Script {
    /// <summary>
    /// Both names are looked up once in Start with FindChild, so they must match direct children.
    /// </summary>
    public string controllerName;   // name of the child object that the controller script is attached to
    public string modelName;        // name of the child object that is to be rotated towards the slopes

    public float entityHeight;

    /* Slope Information */
    private LinkedList<SlopeInformation> slopes;
    /// <summary>
    /// This is the model's current world rotation. Slope rotations are applied on top of it.
    /// </summary>
    private Quaternion slopeRotation { get { return model.rotation; } }

    private Transform controller;  
    private Transform model;        // transform component of the model's gameobject (not to be confused with 'Transform')

    /*
     * Start - called before the first frame of this game object
     */
    private void Start()
    {
        slopes = new LinkedList<SlopeInformation>();

        // set the controller & model transform variables by searching for the child objects
        // based on the provided names for those gameobjects
        controller = transform.FindChild(controllerName);
        model = transform.FindChild(modelName);
    }

    /*
     * Update - called once per frame
     */
    private void Update()
    {
        HandleSlopeGravity();
    }

    /// <summary>
    /// Of all slopes being touched, the one chosen is the one whose t is nearest 0.5, meaning the
    /// entity is closest to its middle.
    /// </summary>
    private void HandleSlopeGravity()
    {
        float t = 0.0f;
        float distance;
        float closestT = 0.0f;
        // If the list is empty, closestSlope stays null and the rotation is left unchanged.
        float smallestDistance = Mathf.Infinity;
        SlopeInformation closestSlope = null;

        foreach (SlopeInformation slope in slopes)
        {
            t = GetT(slope);
            distance = Mathf.Abs(t - 0.5f);

            if (distance < smallestDistance)
            {
                smallestDistance = distance;
                closestT = t;
                closestSlope = slope;
            }
        }

        if (closestSlope != null)
        {
            SetSlopeGravity(closestT, closestSlope);
        }
    }

    private float GetT(SlopeInformation slope)
    {
        return GetT(slope.StartPosition, slope.EndPosition);
    }

    private float GetT(Vector3 start, Vector3 end)
    {
        // This rotation lines the start-to-end direction up with world x, so progress along the
        // slope can be read from x alone.
        Quaternion rotMatrix = Quaternion.LookRotation(Vector3.right) * Quaternion.Inverse(Quaternion.LookRotation((end - start).normalized)); // rotate everything so that x is "up"
        float startX = (rotMatrix * start).x;
        // t is 0 at the start, 1 at the end, and outside that range past either end. For example,
        // start x 2, end x 6, and position x 3 give 0.25. Start and end must differ.
        return ((rotMatrix * Transform.position).x - startX) / ((rotMatrix * end).x - startX);
    }

    private void SetSlopeGravity(float t, SlopeInformation slope)
    {
        t = Mathf.Clamp01(t);
        // Between 0 and 0.4 the rotation blends into the slope, from 0.4 to 0.6 it matches the
        // slope fully, and from 0.6 to 1 it blends back out. At t 0.2 the blend is halfway in.
        if (t < 0.4f)
        {
            float lerp = t / 0.4f;
            controller.rotation = Quaternion.Slerp(model.rotation, slope.Rotation * slopeRotation, lerp);
        }
        else if (t > 0.6f)
        {
            float lerp = (t - 0.6f) / 0.4f;
            controller.rotation = Quaternion.Slerp(slope.Rotation * slopeRotation, model.rotation, lerp);
        }
        else
        {
            controller.rotation = slope.Rotation * slopeRotation;
        }
    }

    /* Collision Checks */
    private void OnTriggerEnter(Collider collider)
    {
        if (collider.tag == "Slope")
        {
            // Every collider tagged Slope must carry a SlopeGravity, or this throws.
            slopes.AddLast(collider.GetComponent<SlopeGravity>().GetSlopeInformation(entityHeight));
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.tag == "Slope")
        {
            SlopeInformation information = collider.GetComponent<SlopeGravity>().GetSlopeInformation(entityHeight);
            // Removal goes by ID, not by reference, because GetSlopeInformation may return a new
            // object.
            RemoveSlope(information.ID);
            if (slopes.Count < 1)
            {
                // Once no slope is left, the controller snaps back to its parent's orientation.
                controller.localRotation = Quaternion.identity;
            }
        }
    }

    private void RemoveSlope (int id)
    {
        // Next is saved before any removal, so every entry with a matching ID is removed,
        // including duplicates from repeated trigger enters.
        LinkedListNode<SlopeInformation> current = slopes.First; 
        LinkedListNode<SlopeInformation> next = null;        

        while(current != null) {
            next = current.Next;

            if (current.Value.ID == id) {
                slopes.Remove(current);
            }

            current = next;
        }
    }
}
