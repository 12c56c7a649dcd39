/*
 * Builds a small level in code, runs it one frame at a time, and succeeds once the door's audio
 * source has switched to the bed music clip. Main wires a tutorial manager whose intro tutorial
 * sets the world state to Playing when done, a door carrying the opener and animation handler, and
 * a sleepwalker tagged Sleepwalker. One loop step runs before the preplay and the intro tutorial
 * start. Each Playing frame the sleepwalker walks right, and it triggers the door once on reaching
 * it. After each step, changed values are printed, and exit code 1 means twenty seconds passed
 * without the bed music.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Plays the host's part: builds a small level from the game's components, as a scene file would,
/// and runs it frame by frame at 60 fps, printing what changes.
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        // Camera.main only returns a camera carrying this tag.
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 1, -10);
        new GameObject("EventSystem", typeof(EventSystem));
        new GameObject("Subtitles", typeof(SubtitleManager));

        GameObject bubble = new GameObject("Bubble");
        new GameObject("Model", typeof(Renderer)).transform.parent = bubble.transform;
        GameObject target = new GameObject("Target");
        target.transform.position = new Vector3(-3, 0, 0);
        GameObject intro = new GameObject("IntroTutorial");
        Tutorial tutorial = intro.AddComponent<Tutorial>();
        tutorial.followTarget = target;
        tutorial.subtitleName = "TutorialIntro";
        tutorial.touchTexture = new Texture2D(1, 1);
        // 44100 samples at 44100 Hz makes a clip one second long.
        tutorial.soundClip = AudioClip.Create("TutorialSound", 44100, 1, 44100, false);
        tutorial.changeStateWhenDone = true;
        tutorial.stateWhenDone = WorldState.State.Playing;
        GameObject tutorials = new GameObject("Tutorials", typeof(AudioSource));
        TutorialManager manager = tutorials.AddComponent<TutorialManager>();
        manager.bubblePrefab = bubble;
        manager.introTutorial = intro;

        GameObject door = new GameObject("Door");
        GameObject model = new GameObject("Model", typeof(BoxCollider));
        model.transform.parent = door.transform;
        // The door hierarchy is Model, which has a BoxCollider and holds DoorModel with an
        // Animation that has a DoorOpen clip, plus the siblings Model-closed and Solid.
        GameObject doorModel = new GameObject("DoorModel", typeof(Animation), typeof(Renderer));
        doorModel.transform.parent = model.transform;
        Animation doorAnimation = doorModel.GetComponent<Animation>();
        doorAnimation.AddClip(new AnimationClip(), "DoorOpen");
        new GameObject("Model-closed", typeof(Renderer)).transform.parent = door.transform;
        new GameObject("Solid").transform.parent = door.transform;
        AudioSource doorAudio = door.AddComponent<AudioSource>();
        doorAudio.clip = AudioClip.Create("DoorSound", 44100, 1, 44100, false);
        // 441000 samples at 44100 Hz makes a ten-second clip.
        door.AddComponent<EndSceneDoorOpener>().bedMusic = AudioClip.Create("BedMusic", 441000, 1, 44100, false);
        door.AddComponent<EndSceneDoorAnimationHandler>();
        door.transform.position = new Vector3(5, 0, 0);

        GameObject sleepwalker = new GameObject("Sleepwalker", typeof(BoxCollider));
        // Collider.tag reads this tag, so the collider sent to the door carries Sleepwalker.
        sleepwalker.tag = "Sleepwalker";

        PlayerLoop.Step();
        TutorialManager.StartPreplay();
        manager.StartIntroTutorial();

        string subtitle = null, world = null, walker = null, animation = null, clip = null;
        bool entered = false;
        // 60 * 20 frames is twenty seconds at 60 fps; a detected success returns early.
        for (int frame = 0; frame < 60 * 20; frame++)
        {
            if (WorldState.CurrentState == WorldState.State.Playing)
            {
                SleepwalkerState.SetState(SleepwalkerState.State.Walking);
                // At 3/60 units a frame, the sleepwalker starts at x 0 and reaches the door at x 5
                // after about 100 Playing frames.
                sleepwalker.transform.position += new Vector3(3f / 60, 0, 0);
                // entered limits the trigger message to one send, because the position stays past
                // the door afterwards.
                if (!entered && sleepwalker.transform.position.x >= door.transform.position.x)
                {
                    entered = true;
                    // SendMessage calls OnTriggerEnter on every MonoBehaviour of the door that
                    // defines it.
                    door.SendMessage("OnTriggerEnter", sleepwalker.GetComponent<Collider>());
                }
            }
            PlayerLoop.Step();

            // The subtitle is taken as the first drawn item with text, or null when none had text.
            Report("subtitle", ref subtitle, GUI.drawn.Select(d => d.text).FirstOrDefault(t => t != null));
            Report("world", ref world, WorldState.CurrentState.ToString());
            Report("sleepwalker", ref walker, SleepwalkerState.CurrentState.ToString());
            Report("door animation", ref animation, doorAnimation.IsPlaying("DoorOpen") ? "DoorOpen" : null);
            Report("door audio", ref clip, doorAudio.clip.name);
            // Seeing the bed music clip on the door's source ends Main with exit code 0.
            if (clip == "BedMusic")
            {
                return;
            }
        }
        Console.WriteLine("The door did not open.");
        Environment.Exit(1);
    }

    /// <summary>
    /// Prints only when the value differs from the last one printed, with the time to two decimals
    /// in a six-wide column, and then stores it through last; null prints as none, so 1.5 seconds
    /// gives "  1.50s world: Playing".
    /// </summary>
    static void Report(string what, ref string last, string now)
    {
        if (now != last)
        {
            Console.WriteLine(string.Format("{0,6:0.00}s {1}: {2}", Time.time, what, now ?? "none"));
            last = now;
        }
    }
}
