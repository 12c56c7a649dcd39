/*
 * Scene tests for the dog, the end-scene door, slope rotation and the smart-guy achievement zone,
 * driven through SleepwalkerState, WorldState, trigger messages and frames. Triggers are faked
 * with SendMessage("OnTriggerEnter"/"OnTriggerExit") carrying a collider whose tag decides who
 * entered. Audio clips are made at 100 samples per second, so a clip's length in seconds equals
 * its seconds argument. The tests then check state changes, animation clips playing, the audio
 * clip in use, PlayerPrefs keys and transform orientation.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Walker = SleepwalkerState.State;
using World = WorldState.State;

public class DogAndDoorTests : SceneTest
{
    static AudioClip Clip(string name, float seconds = 1) => AudioClip.Create(name, (int)(seconds * 100), 1, 100, false);

    static Collider Hit(string tag) => new GameObject("Body", typeof(BoxCollider)) { tag = tag }.GetComponent<Collider>();

    static void Enter(GameObject target, string tag) => target.SendMessage("OnTriggerEnter", Hit(tag));

    static DogBobCollider Catcher() => new GameObject("Dog", typeof(AudioSource), typeof(DogBobCollider)).GetComponent<DogBobCollider>();

    /// <summary>
    /// The soundWave template is itself named "Wave", so one is subtracted to count only the
    /// spawned copies.
    /// </summary>
    static int Waves() => Object.FindObjectsOfType<GameObject>().Count(g => g.name == "Wave") - 1;

    static GameObject Child(string name, GameObject parent, params System.Type[] types)
    {
        var child = new GameObject(name, types);
        child.transform.parent = parent.transform;
        return child;
    }

    [Fact]
    public void DogKillsWalkingSleepwalker()
    {
        SleepwalkerState.SetState(Walker.Walking);
        var dog = Catcher();
        dog.wakeUpBobSounds = new[] { Clip("Wake") };
        string fired = "";
        dog.PlayBobAnimation += (s, e) => fired += "Bob " + SleepwalkerState.CurrentState;
        dog.PlayDogAnimation += (s, e) => fired += " Dog " + e.AniToPlay;
        // The collider belongs to an untagged child of a "Sleepwalker"-tagged parent, and the kill
        // still happens.
        var foot = Child("Foot", new GameObject("Bob") { tag = "Sleepwalker" }, typeof(BoxCollider));
        dog.gameObject.SendMessage("OnTriggerEnter", foot.GetComponent<Collider>());
        // The Bob handler reads the state during the event, so the sleepwalker is already Dead
        // when PlayBobAnimation fires, and Barking follows it.
        Assert.Equal("Bob Dead Dog Barking", fired);
        Assert.True(dog.Audio.isPlaying && dog.Audio.clip.name == "Wake");
        Assert.Equal(0, PlayerPrefs.GetInt("AchievementADogAWhale"));
        AchievementUnlocker.UpdateADogAWhaleAchievement(ADogAWhaleAchievementType.Whale);
        // The dog half alone leaves the achievement at 0; only after the whale half is it 100.
        Assert.Equal(100, PlayerPrefs.GetInt("AchievementADogAWhale"));
    }

    [Theory]
    [InlineData(Walker.Spawning)]
    [InlineData(Walker.Idle)]
    [InlineData(Walker.Falling)]
    [InlineData(Walker.FallingToDeath)]
    [InlineData(Walker.Dead)]
    [InlineData(Walker.WaitingForTrain)]
    [InlineData(Walker.Walking)]
    public void DogIgnoresOthersAndListedStates(Walker state)
    {
        SleepwalkerState.SetState(state);
        var dog = Catcher();
        // Walking is paired with a "Player" tag and every other state with "Sleepwalker", so each
        // case misses exactly one condition of the kill.
        Enter(dog.gameObject, state == Walker.Walking ? "Player" : "Sleepwalker");
        Assert.Equal(state, SleepwalkerState.CurrentState);
        Assert.False(PlayerPrefs.HasKey("ADogAWhaleDog") || dog.Audio.isPlaying);
    }

    [Fact]
    public void DogAnimationFollowsEvents()
    {
        var dog = new GameObject("Dog");
        // The Animation sits at Dog/Model/Controller/Dog-animated.
        var animation = Child("Dog-animated", Child("Controller", Child("Model", dog)), typeof(Animation)).GetComponent<Animation>();
        foreach (string clip in new[] { "DogIdle", "DogWalk", "DogBark" })
        {
            animation.AddClip(new AnimationClip(), clip);
        }
        dog.AddComponent<DogAnimation>().runSpeedFactor = 2;
        var catcher = Catcher();
        catcher.transform.parent = dog.transform;
        catcher.wakeUpBobSounds = new[] { Clip("Wake") };
        Frames(1);
        // runSpeedFactor 2 has set DogWalk's speed after the first frame.
        Assert.Equal(2, animation["DogWalk"].speed);
        WorldState.SetState(World.Playing);
        Assert.True(animation.IsPlaying("DogWalk"));
        SleepwalkerState.SetState(Walker.Walking);
        Enter(catcher.gameObject, "Sleepwalker");
        Assert.True(animation.IsPlaying("DogBark"));
        WorldState.SetState(World.PrePlay);
        Assert.True(animation.IsPlaying("DogIdle"));
    }

    [Fact]
    public void DogBarksSpawnOneWaveAtRandomIntervals()
    {
        var dog = new GameObject("Dog").AddComponent<DogBark>();
        dog.transform.position = new Vector3(1, 2, 3);
        dog.transform.rotation = Quaternion.Euler(0, 90, 0);
        dog.soundWave = new GameObject("Wave");
        dog.maxInterval = 2;
        // 400 frames of 0.05 s cover 20 s; counts[i] is the number of spawned waves after frame i,
        // with counts[0] = 0 prepended.
        var counts = Enumerable.Range(0, 400).Select(_ => { Frames(1, 0.05f); return Waves(); }).Prepend(0).ToList();
        int[] barks = Enumerable.Range(1, 400).Where(i => counts[i] > counts[i - 1]).Prepend(1).ToArray();
        // Every frame in which the count rose is listed in barks, after a leading 1 for the start;
        // the total equals the number of such frames, so no frame spawned two waves.
        Assert.Equal(barks.Length - 1, counts[400]);
        int[] gaps = barks.Zip(barks.Skip(1), (x, y) => y - x).ToArray();
        // Gaps of 10 to 41 frames are 0.5 to 2.05 s; maxInterval 2 is 40 frames.
        Assert.All(gaps, g => Assert.InRange(g, 10, 41));
        // More than three distinct gaps show that the intervals vary rather than repeat one value.
        Assert.True(gaps.Distinct().Count() > 3);
        Transform copy = Object.FindObjectsOfType<Transform>().Last();
        // The newest transform is the latest copy, which takes the dog's position and facing.
        Assert.True(copy.name == "Wave" && copy.position == dog.transform.position && copy.forward == dog.transform.forward);
    }

    [Fact]
    public void DogGrowlsWithoutRepeatsAndFallsOnce()
    {
        var ground = new GameObject("Ground", typeof(BoxCollider));
        ground.transform.position = Vector3.down * 2;
        var dog = new GameObject("Dog", typeof(AudioSource));
        var animation = Child("Model", dog, typeof(Animation)).GetComponent<Animation>();
        animation.AddClip(new AnimationClip(), "DogFall");
        var sound = dog.AddComponent<DogIdleAndFallSound>();
        sound.groarSounds = new[] { Clip("A", 0.5f), Clip("B", 0.5f), Clip("C", 0.5f) };
        sound.fallSound = Clip("F", 0.5f);
        sound.delayBetweenGroars = 1;
        string growls = "";
        for (int i = 0; i < 60; i++)
        {
            // For the first 41 frames the sleepwalker walks, and then it is Dead for the rest.
            SleepwalkerState.SetState(i < 41 ? Walker.Walking : Walker.Dead);
            bool was = sound.Audio.isPlaying;
            Frames(1, 0.25f);
            // A clip name is recorded only on the frame where the audio goes from silent to
            // playing, so each growl is counted once.
            growls += !was && sound.Audio.isPlaying ? sound.Audio.clip.name : "";
        }
        Assert.Equal(8, growls.Length);
        Assert.Equal(3, growls.Distinct().Count());
        // Eight growls use all three clips, and no clip follows itself.
        Assert.DoesNotContain(growls.Zip(growls.Skip(1)), p => p.First == p.Second);
        SleepwalkerState.SetState(Walker.Walking);
        ground.GetComponent<BoxCollider>().enabled = false;
        Frames(1, 0.25f);
        // With the ground collider disabled, one frame starts DogFall together with the fall
        // sound.
        Assert.True(animation.IsPlaying("DogFall") && sound.Audio.isPlaying && sound.Audio.clip.name == "F");
        Frames(12, 0.25f);
        // After 3 s more the fall clip has ended and is still the clip in use, so neither a growl
        // nor a second fall replaced it.
        Assert.False(sound.Audio.isPlaying || sound.Audio.clip.name != "F");
    }

    [Fact]
    public void NoRepeatRandomNeverRepeats()
    {
        var random = new NoRepeatRandom(3);
        int[] draws = Enumerable.Range(0, 300).Select(_ => random.NextRandom).ToArray();
        Assert.DoesNotContain(draws.Zip(draws.Skip(1)), p => p.First == p.Second);
        Assert.Equal(new[] { 0, 1, 2 }, draws.Distinct().OrderBy(i => i));
        // With one choice there is nothing else to pick, and 0 is returned.
        Assert.Equal(0, new NoRepeatRandom(1).NextRandom);
    }

    [Fact]
    public void DogBarksWhenSilentAndMayGrowl()
    {
        var dog = new GameObject("Dog", typeof(AudioSource));
        var model = Child("Model", dog);
        // The handler sits on the child Model but plays through the parent's AudioSource.
        var handler = model.AddComponent<DogSoundHandler>();
        handler.dogBarkSound = Clip("Bark");
        handler.dogGurrBarkSounds = new[] { Clip("Gurr") };
        var audio = dog.GetComponent<AudioSource>();
        Frames(1);
        model.SendMessage("PlayBarkSound");
        Assert.True(audio.isPlaying && audio.clip.name == "Bark");
        audio.clip = Clip("Other");
        model.SendMessage("PlayBarkSound");
        // The audio is still playing Bark, so the second call leaves the swapped clip in place.
        Assert.Equal("Other", audio.clip.name);
        // The audio is stopped before each of 40 tries; the gurr clip is accepted between 10 and
        // 30 times, so it plays on only some calls.
        Assert.InRange(Enumerable.Range(0, 40).Count(_ =>
        {
            audio.Stop();
            model.SendMessage("PlayGurrBarkSound");
            return audio.isPlaying && audio.clip.name == "Gurr";
        }), 10, 30);
    }

    static AudioSource Music(string clip)
    {
        var music = new GameObject("Music", typeof(AudioSource)).GetComponent<AudioSource>();
        // A 100 s clip keeps this music playing through every frame the door tests run.
        music.clip = Clip(clip, 100);
        music.Play();
        return music;
    }

    static EndSceneDoorOpener Door(out Animation animation)
    {
        WorldState.SetState(World.Playing);
        var door = new GameObject("Door", typeof(AudioSource));
        // Door > Model (BoxCollider) > DoorModel (Animation, Renderer), with Model-closed and
        // Solid as siblings of Model.
        animation = Child("DoorModel", Child("Model", door, typeof(BoxCollider)), typeof(Animation), typeof(Renderer)).GetComponent<Animation>();
        animation.AddClip(new AnimationClip(), "DoorOpen");
        Child("Model-closed", door, typeof(Renderer));
        Child("Solid", door);
        door.GetComponent<AudioSource>().clip = Clip("DoorSound");
        var opener = door.AddComponent<EndSceneDoorOpener>();
        opener.bedMusic = Clip("BedMusic", 100);
        // A source is kept from fading when its clip name is in this list, here "Keep".
        opener.soundsNotToFade = new[] { "Keep" };
        door.AddComponent<EndSceneDoorAnimationHandler>();
        return opener;
    }

    [Fact]
    public void SleepwalkerOpensDoorThenBedMusicPlays()
    {
        var door = Door(out Animation animation);
        AudioSource other = Music("Other"), kept = Music("Keep");
        Frames(1);
        Enter(door.gameObject, "Sleepwalker");
        Assert.Equal(World.Outro, WorldState.CurrentState);
        // DoorOpen plays at speed 0.1.
        Assert.True(animation.IsPlaying("DoorOpen") && animation["DoorOpen"].speed == 0.1f);
        Assert.True(door.Audio.isPlaying && door.Audio.clip.name == "DoorSound");
        Frames(111);
        Assert.Equal("BedMusic", door.Audio.clip.name);
        // After 111 frames the bed music has taken over the door's source while other music is
        // about half faded.
        Assert.InRange(other.volume, 0.4f, 0.6f);
        Frames(60);
        Assert.False(other.enabled);
        // After 60 more frames the faded source is disabled; the kept source and the door's own
        // audio are still at full volume.
        Assert.True(kept.enabled && kept.volume == 1 && door.Audio.isPlaying && door.Audio.volume == 1);
    }

    [Fact]
    public void DoorOpensOnceAfterSleepwalkerOnly()
    {
        var door = Door(out _);
        Frames(1);
        // A "Player" entry neither starts the outro nor plays the door sound.
        Enter(door.gameObject, "Player");
        Assert.False(WorldState.CurrentState == World.Outro || door.Audio.isPlaying);
        Enter(door.gameObject, "Sleepwalker");
        Frames(30);
        WorldState.SetState(World.Playing);
        // The world is set back to Playing and the sleepwalker enters a second time, 30 frames
        // after the first entry.
        Enter(door.gameObject, "Sleepwalker");
        Assert.Equal(World.Outro, WorldState.CurrentState);
        Assert.Equal("DoorSound", door.Audio.clip.name);
        Frames(31);
        // The bed music is in use 61 frames after the first entry.
        Assert.Equal("BedMusic", door.Audio.clip.name);
    }

    static GameObject Entity(float x)
    {
        var entity = new GameObject("Entity");
        entity.transform.position = new Vector3(x, 0, 0);
        Child("Controller", entity);
        Child("Model", entity);
        var rotate = entity.AddComponent<SlopeModelRotate>();
        // The names tell SlopeModelRotate which children to find under the entity.
        rotate.controllerName = "Controller";
        rotate.modelName = "Model";
        Frames(1);
        return entity;
    }

    static Collider Slope(float angle)
    {
        var slope = new GameObject("Slope", typeof(BoxCollider), typeof(SlopeGravity)) { tag = "Slope" };
        slope.transform.rotation = Quaternion.Euler(0, 0, angle);
        var gravity = slope.GetComponent<SlopeGravity>();
        gravity.start = Child("Start", slope).transform;
        // Start and end sit 5 units left and right of the slope's centre, so the slope spans x
        // from −5 to 5.
        gravity.start.position = Vector3.right * -5;
        gravity.end = Child("End", slope).transform;
        gravity.end.position = Vector3.right * 5;
        return slope.GetComponent<Collider>();
    }

    static Vector3 Up(float angle) => Quaternion.Euler(0, 0, angle) * Vector3.up;

    [Fact]
    public void ControllerTurnsToSlopeAndBack()
    {
        var entity = Entity(0);
        Collider a = Slope(30), b = Slope(-20);
        Transform controller = entity.transform.Find("Controller");
        // a is entered twice and b once.
        foreach (Collider slope in new[] { a, a, b })
        {
            entity.SendMessage("OnTriggerEnter", slope);
        }
        Frames(1);
        // Both slopes are entered, and the controller follows a, the first one.
        Assert.Equal(Up(30), controller.up);
        entity.SendMessage("OnTriggerExit", a);
        Frames(1);
        // A single exit from a, though it was entered twice, switches to b, so the duplicate entry
        // was not counted.
        Assert.Equal(Up(-20), controller.up);
        entity.SendMessage("OnTriggerExit", b);
        // With no slope left the controller is upright at once, with no frame in between.
        Assert.Equal(Vector3.up, controller.up);
    }

    [Theory]
    [InlineData(-3, 20)]
    [InlineData(3, 20)]
    [InlineData(-9, 0)]
    public void SlopeRotationBlendsNearEnds(float x, float angle)
    {
        var entity = Entity(x);
        entity.SendMessage("OnTriggerEnter", Slope(40));
        Frames(1);
        // On the 40° slope an entity 3 units from the centre, 2 from an end, gets half the angle,
        // 20°; at x = −9, past the start, it gets none.
        Assert.Equal(Up(angle), entity.transform.Find("Controller").up);
    }

    [Fact]
    public void SleepwalkerDisablesSmartGuy()
    {
        AchievementUnlocker.smartGuyDisabled = false;
        var zone = new GameObject("Zone", typeof(SmartGuyAchievementDisabler));
        Enter(zone, "Player");
        // A "Player" entry leaves the flag unset; only a "Sleepwalker" entry sets it.
        Assert.False(AchievementUnlocker.smartGuyDisabled);
        Enter(zone, "Sleepwalker");
        Assert.True(AchievementUnlocker.smartGuyDisabled);
    }
}
