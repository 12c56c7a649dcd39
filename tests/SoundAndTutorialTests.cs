/*
 * Exercises the 2D sound handler, random and self-removing sounds, and the tutorial manager with
 * its tutorials and trigger components, by advancing frames and reading volumes, textures, draws
 * and queue state. Every test gets a camera tagged MainCamera from the constructor. Manager resets
 * the static sleepwalker, subtitle and joystick state, then builds a manager whose bubble prefab
 * is a plain object with a Renderer child. Tutorials queued on the manager spawn that bubble, play
 * their clip and show a subtitle, and Bubble and BubbleModel find the spawned bubble. Triggers and
 * lift changers feed the same queue.
 */
using System.Linq;
using InControl;
using UnityEngine;
using Xunit;
using Walker = SleepwalkerState.State;
using World = WorldState.State;

public class SoundAndTutorialTests : SceneTest
{
    public SoundAndTutorialTests()
    {
        new GameObject("Camera", typeof(Camera)) { tag = "MainCamera" };
    }

    /// <summary>
    /// Subtitle text the intro tutorial shows when not in controller mode.
    /// </summary>
    const string Intro = "Lead the sleepwalker safely to the door.";

    /// <summary>
    /// Mono clip of seconds*100 samples at 100 Hz, so its length is the given number of seconds.
    /// </summary>
    static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 100), 1, 100, false);

    /// <summary>
    /// Puts the source 10 units ahead at the given x. At x 0 it is in front of the default camera
    /// at the origin; at x 100 it is far to the side.
    /// </summary>
    static AudioSource Source(string name, float x, float volume = 1)
    {
        var source = new GameObject(name, typeof(AudioSource)).GetComponent<AudioSource>();
        source.transform.position = new Vector3(x, 0, 10);
        source.volume = volume;
        return source;
    }

    [Fact]
    public void SourcesFadeByScreenPosition()
    {
        // On-screen Fire drops from 0.8 to 0.4 and off-screen Far drops to 0. SetAudioVolume then
        // gives Far a base of 0.5 and the two swap places, so Far rises to 0.5 and Fire falls to
        // 0. Feet, a child of Sleepwalker, is off-screen but only reduced from 1 to 0.3. Door
        // keeps 0.7, and the filter ends up disabled.
        AudioSource on = Source("Fire", 0, 0.8f), off = Source("Far", 100), reduced = Source("Feet", 100), full = Source("Door", 100, 0.7f);
        reduced.transform.parent = new GameObject("Sleepwalker").transform;
        var filter = new GameObject("Filter", typeof(AudioLowPassFilter)).GetComponent<AudioLowPassFilter>();
        new GameObject("Handler", typeof(SoundHandler2D));
        Frames(15);
        Assert.Equal(0.4f, on.volume, 3);
        Assert.Equal(0, off.volume);
        SoundHandler2D.SetAudioVolume(off, 0.5f);
        off.transform.position = on.transform.position;
        on.transform.position = reduced.transform.position;
        Frames(30);
        Assert.Equal(0.5f, off.volume, 3);
        Assert.Equal(0, on.volume, 3);
        Assert.Equal(0.3f, reduced.volume, 3);
        Assert.Equal(0.7f, full.volume);
        Assert.False(filter.enabled);
    }

    [Fact]
    public void PlayRandomPlaysUnlessPlaying()
    {
        var sound = new GameObject("Sound", typeof(AudioSource)).AddComponent<SoundScript>();
        sound.audioClips = new[] { Clip("A"), Clip("B") };
        Frames(1);
        // Stopping before each call lets every call play. Over 20 calls both clips come up, and
        // the last one is the clip left playing. While that clip plays, PlayRandom returns null.
        var played = Enumerable.Range(0, 20).Select(_ => { sound.Audio.Stop(); return sound.PlayRandom(); }).ToList();
        Assert.Equal(2, played.Distinct().Count());
        Assert.True(sound.Audio.isPlaying && sound.Audio.clip == played[19]);
        Assert.Null(sound.PlayRandom());
    }

    [Fact]
    public void DoneSoundRemovesItself()
    {
        var audio = Source("Sound", 0);
        audio.clip = Clip("A", 0.5f);
        audio.Play();
        var sound = audio.gameObject;
        sound.AddComponent<DestroyWhenDonePlaying>();
        var silent = new GameObject("Silent", typeof(DestroyWhenDonePlaying));
        // The object with nothing playing is destroyed within 20 frames, while the half-second
        // sound keeps its component. After 40 frames the component has removed itself, but the
        // object remains.
        Frames(20);
        Assert.True(silent == null && sound.GetComponent<DestroyWhenDonePlaying>() != null);
        Frames(20);
        Assert.True(sound != null && sound.GetComponent<DestroyWhenDonePlaying>() == null);
    }

    static TutorialManager Manager()
    {
        // Resets static state from earlier tests: subtitles hidden, the sleepwalker Walking and
        // the virtual joystick off.
        SubtitleManager.HideSubtitles();
        SleepwalkerState.SetState(Walker.Walking);
        ControllerHandler.useVirtualJoystick = false;
        // The held mouse button selects mouse control unless a test presses a controller button.
        Input.SetMouseButton(true);
        new GameObject("Subtitles", typeof(SubtitleManager));
        var bubble = new GameObject("Bubble");
        // The prefab needs a Renderer child because tests read the spawned bubble's texture and
        // enabled flag through it.
        new GameObject("Model", typeof(Renderer)).transform.parent = bubble.transform;
        var manager = new GameObject("Tutorials", typeof(AudioSource)).AddComponent<TutorialManager>();
        manager.bubblePrefab = bubble;
        return manager;
    }

    static Tutorial Tutorial(string sound = "Sound")
    {
        var tutorial = new GameObject("Tutorial").AddComponent<Tutorial>();
        tutorial.followTarget = new GameObject("Target");
        tutorial.followTarget.transform.position = new Vector3(2, 0, 10);
        tutorial.subtitleName = "TutorialIntro";
        tutorial.touchTexture = new Texture2D(1, 1);
        tutorial.soundClip = Clip(sound);
        return tutorial;
    }

    /// <summary>
    /// The prefab template is itself a scene object named Bubble, so one match is skipped to reach
    /// the spawned bubble.
    /// </summary>
    static GameObject Bubble() => Object.FindObjectsOfType<GameObject>().Where(g => g.name == "Bubble").Skip(1).FirstOrDefault();

    static Renderer BubbleModel() => Bubble().GetComponentInChildren<Renderer>();

    [Fact]
    public void IntroTutorialShowsThenSetsState()
    {
        var manager = Manager();
        var intro = Tutorial();
        intro.changeStateWhenDone = true;
        intro.stateWhenDone = World.Playing;
        var lamp = new GameObject("Lamp", typeof(Renderer)).GetComponent<Renderer>();
        intro.highlightTargets = new[] { lamp.gameObject };
        intro.highlightDuration = 0;
        manager.introTutorial = intro.gameObject;
        Frames(1);
        // StartPreplay moves the world to PrePlay and the sleepwalker to Spawning before the intro
        // tutorial starts.
        TutorialManager.StartPreplay();
        Assert.True(WorldState.CurrentState == World.PrePlay && SleepwalkerState.CurrentState == Walker.Spawning);
        manager.StartIntroTutorial();
        // After 16 frames the bubble sits at half scale on the follow target and shows the touch
        // texture, and the manager is playing the tutorial clip. The subtitle appears within 30
        // more frames.
        Frames(16);
        var bubble = Bubble();
        Assert.Equal(Vector3.one * 0.5f, bubble.transform.localScale);
        Assert.Equal(intro.followTarget.transform.position, bubble.transform.position);
        Assert.Same(intro.touchTexture, BubbleModel().material.GetTexture("_MainTex"));
        Assert.True(manager.Audio.isPlaying && manager.Audio.clip == intro.soundClip);
        Frames(30);
        Assert.Contains(GUI.drawn, d => d.text == Intro);
        // After 200 more frames the bubble is destroyed, the queue is empty, nothing is drawn and
        // stateWhenDone has been applied. The lamp, with highlightDuration 0, is left white.
        Frames(200);
        Assert.True(bubble == null && !manager.HasTutorials);
        Assert.Empty(GUI.drawn);
        Assert.Equal(World.Playing, WorldState.CurrentState);
        Assert.Equal(Color.white, lamp.material.color);
    }

    [Theory]
    [InlineData(true, "Pad", "Press Start to skip")]
    [InlineData(false, "Mouse", Intro)]
    public void TutorialFollowsControlMode(bool controller, string sound, string subtitle)
    {
        var manager = Manager();
        // A controller button selects the Pad texture, the Pad clip and the PressToSkipJoypad
        // subtitle. Otherwise the held mouse selects the mouse texture and clip and the intro
        // text.
        InputManager.ActiveDevice.AnyButton = controller;
        var tutorial = Tutorial();
        tutorial.controllerTexture = new Texture2D(1, 1);
        tutorial.controllerSoundClip = Clip("Pad");
        tutorial.controllerSubtitleName = "PressToSkipJoypad";
        tutorial.mouseTexture = new Texture2D(1, 1);
        tutorial.mouseSoundClip = Clip("Mouse");
        Frames(1);
        manager.Queue(tutorial);
        Frames(40);
        Assert.Same(controller ? tutorial.controllerTexture : tutorial.mouseTexture, BubbleModel().material.GetTexture("_MainTex"));
        Assert.Equal(sound, manager.Audio.clip.name);
        Assert.Contains(GUI.drawn, d => d.text == subtitle);
    }

    [Fact]
    public void TutorialFlickersAndHides()
    {
        var manager = Manager();
        var tutorial = Tutorial();
        var lamp = new GameObject("Lamp", typeof(Renderer));
        var material = lamp.GetComponent<Renderer>().material;
        material.color = new Color(0.2f, 0.4f, 0.6f);
        tutorial.highlightTargets = new[] { lamp };
        tutorial.hideWhenInTheseStates = new[] { Walker.Falling };
        tutorial.minLifeTime = 10;
        Frames(1);
        manager.Queue(tutorial);
        // Over the first 120 frames the lamp's red channel takes only two values: 0.2, its own
        // value, and 1.2, that value plus one. After 120 more frames the original colour is back.
        var reds = Enumerable.Range(0, 120).Select(_ => { Frames(1); return material.color.r; }).ToList();
        Assert.Equal(new[] { 0.2f, 1.2f }, reds.Distinct().OrderBy(r => r));
        Frames(120);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f), material.color);
        // Falling hides the bubble's renderer and returning to Walking shows it again; minLifeTime
        // 10 keeps the tutorial alive in the meantime.
        SleepwalkerState.SetState(Walker.Falling);
        Frames(1);
        Assert.False(BubbleModel().enabled);
        SleepwalkerState.SetState(Walker.Walking);
        Frames(1);
        Assert.True(BubbleModel().enabled);
    }

    [Fact]
    public void TriggerQueuesAndKillsTutorials()
    {
        var manager = Manager();
        Tutorial shown = Tutorial(), next = Tutorial("Next");
        // With autoKill false, shown stays on the queue through 300 frames.
        shown.autoKill = false;
        var changer = new GameObject("Trigger").AddComponent<TutorialStateChanger>();
        changer.tutorial = next.gameObject;
        changer.onEnterDestroyTutorial = shown.gameObject;
        Frames(1);
        manager.Queue(shown);
        Frames(300);
        // A collider without the PLAYER tag changes nothing. The tagged collider destroys the
        // changer, kills shown and brings next to the front, and next's clip plays.
        changer.gameObject.SendMessage("OnTriggerEnter", new GameObject("Box", typeof(BoxCollider)).GetComponent<Collider>());
        Frames(30);
        Assert.True(changer != null && manager.Peek() == shown);
        changer.gameObject.SendMessage("OnTriggerEnter", new GameObject("Bob", typeof(BoxCollider)) { tag = "PLAYER" }.GetComponent<Collider>());
        Frames(20);
        Assert.True(changer == null && manager.Peek() == next);
        Assert.True(manager.Audio.isPlaying && manager.Audio.clip.name == "Next");
        // StopAndSkipAll empties the queue and stops the audio at once.
        manager.StopAndSkipAll();
        Assert.False(manager.HasTutorials || manager.Audio.isPlaying);
    }

    [Fact]
    public void LiftAndPlaceQueueTutorialsOnce()
    {
        var manager = Manager();
        Tutorial lift = Tutorial(), place = Tutorial();
        var box = new GameObject("Box");
        var changer = box.AddComponent<TutorialLiftStateChanger>();
        changer.onLiftSpawnTutorial = lift.gameObject;
        changer.onPlaceSpawnTutorial = place.gameObject;
        changer.destroyOnPlace = false;
        Frames(1);
        // The disabled manager does not consume its queue, so Dequeue returns what lifting the box
        // to y 1 and placing it back at 0 queued, one tutorial each.
        manager.enabled = false;
        box.transform.position = Vector3.up;
        Frames(2);
        Assert.Same(lift, manager.Dequeue());
        box.transform.position = Vector3.zero;
        Frames(2);
        Assert.Same(place, manager.Dequeue());
        Assert.False(manager.HasTutorials);
        // While tutorialsEnabled is false, Queue drops the tutorial, and enabling tutorials again
        // does not bring it back.
        manager.tutorialsEnabled = false;
        manager.Queue(place);
        manager.tutorialsEnabled = true;
        Assert.False(manager.HasTutorials);
    }
}
