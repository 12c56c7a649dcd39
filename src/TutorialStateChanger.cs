/*
 * A trigger: when a collider whose tag matches, ignoring case, enters, it queues one tutorial and
 * instantly kills another. It can then destroy its own GameObject.
 */
using UnityEngine;

public class TutorialStateChanger : Script {

	public GameObject tutorial;
    public GameObject onEnterDestroyTutorial;

	public bool destroyOnCollision = true;

	public string tagOfCollider = "Player";

	void OnTriggerEnter(Collider collider) {
		// Both tags are lowercased, so "player" matches "Player".
		if (tutorial != null && collider.tag.ToLower().Equals(tagOfCollider.ToLower())) {
			Tutorial tut = tutorial.GetComponent<Tutorial>();
			if (tut != null) {
				TutorialManager.Instance.Queue(tut);
				if (destroyOnCollision) {
					// Destroy takes effect at the end of the frame, so the kill check below still
					// runs on this call.
					Destroy(GameObject);
				}
			}
		}

        if (onEnterDestroyTutorial != null && collider.tag.ToLower().Equals(tagOfCollider.ToLower())) {
            Tutorial tut = onEnterDestroyTutorial.GetComponent<Tutorial>();
			if (tut != null) {
				tut.InstantKill();
				if (destroyOnCollision) {
                    Destroy(GameObject);
				}
			}
		}
	}
}
