/*
 * Compares this object's height with its height at Start to detect a lift and a return. On a lift
 * it instantly kills one tutorial and queues a lift tutorial. On the return it can kill the lift
 * tutorial and queue a place tutorial, then clears the lifted flag so the cycle can repeat.
 * Tutorials are resolved only at Start, and only when their objects are active then. The component
 * can remove itself after a lift or after a placement.
 */
using UnityEngine;
using System.Collections;

public class TutorialLiftStateChanger : Script {

    public bool destroyOnLift;
    public bool destroyOnPlace = true;

    public GameObject onLiftSpawnTutorial;
    public GameObject onPlaceSpawnTutorial;

    public GameObject onLiftKillTutorial;
    public GameObject onPlaceKillTutorial;

    public bool killLiftTutorialOnPlace;

    Tutorial liftTutorial;
    Tutorial placeTutorial;
    Tutorial liftKillTutorial;

    float originalHeight;
    bool hasBeenLifted;

	// Use this for initialization
	void Start () {
        hasBeenLifted = false;
        // Mathf.Approximately allows only a tiny difference, so almost any vertical movement
        // counts as a lift, and placing must restore nearly the exact starting y.
        originalHeight = GameObject.transform.position.y;
        if (onLiftSpawnTutorial != null && onLiftSpawnTutorial.activeInHierarchy)
        {
            liftTutorial = onLiftSpawnTutorial.GetComponent<Tutorial>();
        }
        if (onPlaceSpawnTutorial != null && onPlaceSpawnTutorial.activeInHierarchy)
        {
            placeTutorial = onPlaceSpawnTutorial.GetComponent<Tutorial>();
        }
        if (onLiftKillTutorial != null && onLiftKillTutorial.activeInHierarchy)
        {
            liftKillTutorial = onLiftKillTutorial.GetComponent<Tutorial>();
        }
	}

    public void Update()
    {
        // Lift needs the height to differ and place needs it to match, so both cannot fire in the
        // same frame.
        HandleLift();
        HandlePlace();
    }

    void HandleLift()
    {
        // Fires once per lift, since hasBeenLifted is cleared only when the object is placed.
        if (hasBeenLifted || Mathf.Approximately(originalHeight, GameObject.transform.position.y))
        {
            return;
        }

        hasBeenLifted = true;

        if (liftKillTutorial != null)
        {
            liftKillTutorial.InstantKill();
        }

        if (liftTutorial != null)
        {
            TutorialManager.Instance.Queue(liftTutorial);
        }

        if (destroyOnLift)
        {
            // This removes only this component, not the lifted object.
            Destroy(this);
        }
    }

    void HandlePlace()
    {
        if (!hasBeenLifted || !Mathf.Approximately(originalHeight, GameObject.transform.position.y))
        {
            return;
        }

        if (killLiftTutorialOnPlace && liftTutorial != null)
        {
            // Kill restarts the lift tutorial's lifetime, so it leaves minLifeTime seconds after
            // placement instead of at once.
            liftTutorial.Kill();
        }
        if (placeTutorial != null)
        {
            TutorialManager.Instance.Queue(placeTutorial);
        }
        hasBeenLifted = false;
        if (destroyOnPlace)
        {
            Destroy(this);
        }
    }
}
