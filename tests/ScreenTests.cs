/*
 * Drives the intro logo, team logo, intro and cutscene movie players, the cutscene skip/restart
 * decision GUI, cutscene audio and the back menu through simulated frames, then checks what they
 * draw, load and change. Each test builds its objects in code and sets inputs through Input and
 * InputManager. It then advances frames, often with a fixed 0.25 s step so timings can be traced,
 * and asserts on alpha, volume, the loaded level name or the recorded GUI draws. Shared helpers
 * build audio clips, inactive objects, children, movie players, decision screens, audio fades and
 * back menus. Tests that change static state, such as the language or the Android TV flag, restore
 * it in a finally block so later tests see the default.
 */
using System.Collections.Generic;
using InControl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Choice = CutSceneGUI.CutSceneDecision;

public class ScreenTests : SceneTest
{
    /// <summary>
    /// Makes a mono clip of seconds*100 samples at 100 Hz, so its length is the given number of
    /// seconds; Clip(10) is 1000 samples, or ten seconds.
    /// </summary>
    static AudioClip Clip(float seconds)
    {
        return AudioClip.Create("clip", (int)(seconds * 100), 1, 100, false);
    }

    /// <summary>
    /// Deactivates the new object so components added afterwards can be configured before they
    /// start, which happens when the test calls SetActive(true).
    /// </summary>
    static GameObject Inactive(string name, params System.Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.SetActive(false);
        return go;
    }

    static GameObject Child(string name, GameObject parent, params System.Type[] types)
    {
        GameObject go = new GameObject(name, types);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// Presses the mouse at (x, y) for one frame and releases it for one frame, so a component sees
    /// one press followed by one release.
    /// </summary>
    static void Click(float x, float y)
    {
        Input.mousePosition = new Vector3(x, y, 0);
        Input.SetMouseButton(true);
        Frames(1);
        Input.SetMouseButton(false);
        Frames(1);
    }

    [Fact]
    public void LogoFadesInStaysFadesOutThenLoadsSplashScreenOnce()
    {
        GameObject go = new GameObject("Logo", typeof(CanvasGroup));
        CanvasGroupSplashScreen splash = go.AddComponent<CanvasGroupSplashScreen>();
        splash.canvasGroup = go.GetComponent<CanvasGroup>();
        splash.interpolationIn = Interpolation.EaseIn;
        splash.interpolationOut = Interpolation.EaseOut;
        splash.fadeInDuration = splash.stayDuration = splash.fadeOutDuration = 1;
        // The logo survives the level load, which lets the last four frames show that it does not
        // load the level a second time.
        Object.DontDestroyOnLoad(go);
        // Each frame is 0.25 s and each phase lasts one second. At 0.5 s the EaseIn fade-in gives
        // alpha 0.25, at 2 s alpha is 1, and at 2.5 s the EaseOut fade-out gives 0.75.
        Frames(2, 0.25f);
        Assert.Equal(0.25f, splash.canvasGroup.alpha);
        Frames(6, 0.25f);
        Assert.Equal(1f, splash.canvasGroup.alpha);
        Frames(2, 0.25f);
        Assert.Equal(0.75f, splash.canvasGroup.alpha);
        // At 2.75 s nothing is loaded yet; the load happens on the frame that reaches 3 s, when
        // fade-in, stay and fade-out have all ended.
        Frames(1, 0.25f);
        Assert.Equal("", Application.loadedLevelName);
        Frames(1, 0.25f);
        Assert.Equal("SplashScreen", Application.loadedLevelName);
        // After one more second timeSinceLevelLoad reads 1, which proves SplashScreen was loaded
        // only once.
        Frames(4, 0.25f);
        Assert.Equal(1f, Time.timeSinceLevelLoad);
    }

    [Fact]
    public void TeamLogoPlaysModelThenFadesEveryLight()
    {
        // The logo starts inactive so TeamLogo's timings are set before it runs.
        GameObject logo = Inactive("Logo");
        GameObject model = Child("Model", logo, typeof(Animation), typeof(Light));
        model.GetComponent<Animation>().AddClip(new AnimationClip(), "Logo");
        Light inner = Child("Lamp", model, typeof(Light)).GetComponent<Light>();
        inner.intensity = 4;
        TeamLogo team = logo.AddComponent<TeamLogo>();
        team.waitAnimation = 1;
        team.waitFade = 2;
        team.fadeTime = 2;
        logo.SetActive(true);
        // With 0.5 s frames the animation is not yet playing at 0.5 s and is playing at 1 s, which
        // matches waitAnimation.
        Frames(1, 0.5f);
        Assert.False(model.GetComponent<Animation>().IsPlaying("Logo"));
        Frames(1, 0.5f);
        Assert.True(model.GetComponent<Animation>().IsPlaying("Logo"));
        // At 3 s the lights are halfway through the two-second fade. The model's light, left at
        // its default, reads 0.5 and the lamp set to 4 reads 2, so each light is scaled from its
        // own starting value.
        Frames(4, 0.5f);
        Assert.Equal(new[] { 0.5f, 2f }, new[] { model.GetComponent<Light>().intensity, inner.intensity });
        // By 5 s the fade is over and both lights are at 0.
        Frames(4, 0.5f);
        Assert.Equal(new[] { 0f, 0f }, new[] { model.GetComponent<Light>().intensity, inner.intensity });
    }

    /// <summary>
    /// dynamic lets one helper fill the same-named fields on either player component. Passing movie
    /// as false leaves movieTexture null, and the returned texture is the one the player holds.
    /// </summary>
    static MovieTexture Movie<T>(float videoLength, bool movie = true) where T : MonoBehaviour
    {
        dynamic player = new GameObject("Movie", typeof(AudioSource)).AddComponent<T>();
        player.movieTexture = movie ? new MovieTexture() : null;
        player.audioClip = Clip(10);
        player.videoLength = videoLength;
        return player.movieTexture;
    }

    [Fact]
    public void IntroMoviePlaysAtSixtyFpsThenLoadsControllerScreenAndRestoresSettings()
    {
        MovieTexture movie = Movie<SplashScreen>(2);
        Frames(1);
        Assert.True(movie.isPlaying && Object.FindObjectOfType<AudioSource>().isPlaying);
        // While the movie plays, capture rate and target rate are set to 60 and vSync is off; the
        // movie is drawn 1024 wide.
        Assert.Equal(new[] { 60, 60, 0 }, new[] { Time.captureFramerate, Application.targetFrameRate, QualitySettings.vSyncCount });
        Assert.Contains(GUI.drawn, d => d.texture == movie && d.rect.width == 1024);
        // After 180 frames in total nothing is loaded. Two frames later ControllerScreen is
        // loaded, and the three settings are back to 0, -1 and 1.
        Frames(179);
        Assert.Equal("", Application.loadedLevelName);
        Frames(2);
        Assert.Equal("ControllerScreen", Application.loadedLevelName);
        Assert.Equal(new[] { 0, -1, 1 }, new[] { Time.captureFramerate, Application.targetFrameRate, QualitySettings.vSyncCount });
    }

    [Theory]
    [InlineData(0, "Menu")]
    [InlineData(1, "ControllerScreen")]
    [InlineData(2, "ControllerScreen")]
    [InlineData(3, "ControllerScreen")]
    [InlineData(4, "ControllerScreen")]
    public void IntroWithoutMovieLoadsMenuAndSkipInputLoadsControllerScreen(int input, string level)
    {
        // Case 0 has no movie and goes straight to Menu. Cases 1 to 4 keep a movie of length 60,
        // so only Escape, Space, Menu or Back can load ControllerScreen within one frame.
        Movie<SplashScreen>(60, input != 0);
        Input.SetKey(KeyCode.Escape, input == 1);
        Input.SetKey(KeyCode.Space, input == 2);
        InputManager.ActiveDevice.Menu.WasPressed = input == 3;
        InputManager.ActiveDevice.Back.WasPressed = input == 4;
        Frames(1);
        Assert.Equal(level, Application.loadedLevelName);
    }

    [Fact]
    public void CutsceneShowsHintThatFadesThenLoadsNextLevelAndRestoresSettings()
    {
        // With this level list, Level1 is the level loaded after the cutscene.
        PlayerLoop.levels = new[] { "Cutscene", "Level1" };
        MovieTexture movie = Movie<CutsceneMoviePlayer>(2);
        // With Space held on the first frame, the hint uses the Escape wording. The cursor stays
        // hidden while the movie plays.
        Input.SetKey(KeyCode.Space, true);
        Frames(1);
        Input.SetKey(KeyCode.Space, false);
        Assert.True(movie.isPlaying);
        Assert.False(Cursor.visible);
        Assert.Contains(GUI.drawn, d => d.text == "Press Escape to skip" && d.color.a == 1);
        // After 151 frames the hint has faded to alpha 0, while the movie is still drawn fully
        // opaque and no level has loaded.
        Frames(150);
        Assert.Contains(GUI.drawn, d => d.text == "Press Escape to skip" && d.color.a == 0);
        Assert.Contains(GUI.drawn, d => d.texture == movie && d.color.a == 1);
        Assert.Equal("", Application.loadedLevelName);
        // Played to the end without a skip, the achievement counter stays 0, and the cursor and
        // frame settings are restored.
        Frames(40);
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.True(Cursor.visible);
        Assert.Equal(new[] { 0, -1, 1, 0 }, new[] { Time.captureFramerate, Application.targetFrameRate, QualitySettings.vSyncCount, PlayerPrefs.GetInt("AchievementNoTimeToExplain") });
    }

    [Theory]
    [InlineData(0, "Double tap to skip")]
    [InlineData(1, "Press Start to skip")]
    [InlineData(2, "Press Escape to skip")]
    public void CutsceneHintIsWordedForControlMode(int mode, string hint)
    {
        Movie<CutsceneMoviePlayer>(10);
        // Mode 0 is a touch, mode 1 is any controller button and mode 2 is the mouse; each picks
        // its own wording of the skip hint.
        Input.touches = mode == 0 ? new[] { new Touch { phase = TouchPhase.Began } } : new Touch[0];
        InputManager.ActiveDevice.AnyButton = mode == 1;
        Input.SetMouseButton(mode == 2);
        Frames(1);
        Assert.Contains(GUI.drawn, d => d.text == hint && d.color.a == 1);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(1)]
    [InlineData(2)]
    public void CutsceneSkipByEscapePauseOrDoubleTapCountsTowardsNoTimeToExplain(int input)
    {
        PlayerLoop.levels = new[] { "Cutscene", "Level1" };
        Movie<CutsceneMoviePlayer>(10);
        // In case 2 this opening touch is the first tap and the touch 31 frames later is the
        // second, so the double tap loads Level1 one frame after Escape or Menu would. In every
        // case one skip leaves the counter at 20.
        Input.touches = new[] { new Touch { phase = TouchPhase.Began } };
        Frames(1);
        Input.touches = new Touch[0];
        Frames(30);
        Assert.Equal("", Application.loadedLevelName);
        Input.SetKey(KeyCode.Escape, input == 0);
        InputManager.ActiveDevice.Menu.WasPressed = input == 1;
        Input.touches = input == 2 ? new[] { new Touch { phase = TouchPhase.Began } } : new Touch[0];
        Frames(1);
        Assert.Equal(input == 2 ? "" : "Level1", Application.loadedLevelName);
        Frames(1);
        Assert.Equal("Level1", Application.loadedLevelName);
        Assert.Equal(20, PlayerPrefs.GetInt("AchievementNoTimeToExplain"));
    }

    /// <summary>
    /// Builds a decision screen with Skip at x -50 and Restart at x 50 in the 4x3 layout. It lets
    /// the screen start for one frame, asks for a decision that appends to choices, then waits 40
    /// frames so the buttons are showing.
    /// </summary>
    static CutSceneGUI Decision(List<Choice> choices, Font pressed = null)
    {
        GameObject go = new GameObject("Decision", typeof(FullScreenColorFade));
        CutSceneGUI gui = go.AddComponent<CutSceneGUI>();
        gui.skipRect4x3 = new Rect(-50, 0, 20, 10);
        gui.restartRect4x3 = new Rect(50, 0, 20, 10);
        gui.japanPressedFont = pressed;
        Frames(1);
        gui.GetCutSceneDecision(choices.Add);
        Frames(40);
        return gui;
    }

    [Fact]
    public void CutsceneDecisionReportsClickedButtonOnceAfterFadeOut()
    {
        List<Choice> choices = new List<Choice>();
        Decision(choices);
        Assert.Contains(GUI.drawn, d => d.text == "Skip");
        Assert.Contains(GUI.drawn, d => d.text == "Restart");
        // A full-screen white texture at alpha 1 is drawn while the buttons are showing.
        Assert.Contains(GUI.drawn, d => d.texture == Texture2D.whiteTexture && d.color.a == 1);
        // Both buttons are clicked before the fade-out ends. Only the first click, Skip, is
        // reported, and only after 30 more frames.
        Click(256, 384);
        Click(768, 384);
        Assert.Empty(choices);
        Frames(30);
        Assert.Equal(new[] { Choice.Skip }, choices);
        Assert.DoesNotContain(GUI.drawn, d => d.text == "Skip");
        // Once a choice is reported the buttons are gone, so a later click adds nothing.
        Click(256, 384);
        Frames(30);
        Assert.Single(choices);
    }

    [Theory]
    [InlineData("D", Choice.Restart)]
    [InlineData("U", Choice.Restart)]
    [InlineData("DU", Choice.Skip)]
    [InlineData("DUD", Choice.Restart)]
    public void CutsceneDecisionStickSelectsAndInteractChooses(string moves, Choice expected)
    {
        List<Choice> choices = new List<Choice>();
        Decision(choices);
        // Each move holds the stick for two frames and releases it for one. The data show every
        // move switches between the two buttons, starting from Skip: D or U gives Restart, DU goes
        // back to Skip, and DUD ends on Restart.
        foreach (char move in moves)
        {
            InputManager.ActiveDevice.LeftStickY = move == 'U' ? 1 : -1;
            Frames(2);
            InputManager.ActiveDevice.LeftStickY = 0;
            Frames(1);
        }
        InputManager.ActiveDevice.Action1.WasPressed = true;
        Frames(40);
        Assert.Equal(new[] { expected }, choices);
    }

    [Fact]
    public void CutsceneDecisionClickOutsideOrWhileHiddenChoosesNothing()
    {
        List<Choice> choices = new List<Choice>();
        GameObject go = new GameObject("Decision", typeof(FullScreenColorFade));
        go.AddComponent<CutSceneGUI>().skipRect4x3 = new Rect(-50, 0, 20, 10);
        // A click before any decision is requested draws nothing. A later click at (10, 10),
        // outside both rects, chooses nothing in 60 frames and leaves Skip drawn.
        Click(256, 384);
        Assert.DoesNotContain(GUI.drawn, d => d.text == "Skip");
        go.GetComponent<CutSceneGUI>().GetCutSceneDecision(choices.Add);
        Click(10, 10);
        Frames(60);
        Assert.Empty(choices);
        Assert.Contains(GUI.drawn, d => d.text == "Skip");
    }

    [Fact]
    public void CutsceneDecisionUsesJapaneseTextAndStyles()
    {
        try
        {
            // The language is static, so finally sets it back to English even if an assertion
            // fails.
            LocalizationManager.Language = Language.Japanese;
            CutSceneGUI gui = Decision(new List<Choice>(), new Font());
            // Holding the mouse on Skip draws it in the pressed font, while Restart keeps the
            // Japanese button style.
            Input.mousePosition = new Vector3(256, 384, 0);
            Input.SetMouseButton(true);
            Frames(1);
            Assert.Contains(GUI.drawn, d => d.text == "リスタート" && d.style == gui.japanButtonStyle);
            Assert.Contains(GUI.drawn, d => d.text == "スキップ" && d.style.font == gui.japanPressedFont);
        }
        finally
        {
            LocalizationManager.Language = Language.English;
        }
    }

    static CutsceneAudio Audio(float startTime, string relativeTo = "")
    {
        // The object starts inactive so the fade settings are in place before CutsceneAudio
        // starts. The source's 0.8 volume is the level it fades up to.
        GameObject go = Inactive("Audio", typeof(AudioSource));
        go.GetComponent<AudioSource>().clip = Clip(10);
        go.GetComponent<AudioSource>().volume = 0.8f;
        CutsceneAudio audio = go.AddComponent<CutsceneAudio>();
        audio.startTime = startTime;
        audio.endTime = 3;
        audio.fadeinTime = audio.fadeoutTime = 1;
        audio.startTimerelativeTo = relativeTo;
        go.SetActive(true);
        return audio;
    }

    [Fact]
    public void CutsceneAudioStartsFadesInThenFadesOutAndStops()
    {
        AudioSource source = Audio(1).Audio;
        // With 0.25 s frames and startTime 1, the source is silent at 0 at 0.75 s and playing at 1
        // s. Its volume is 0.2 at 1.25 s (a quarter of 0.8), 0.8 at 2 s, and 0.4 at 3.5 s, halfway
        // through the fade-out. It is stopped at 0 by 4 s.
        Frames(3, 0.25f);
        Assert.False(source.isPlaying);
        Assert.Equal(0f, source.volume);
        Frames(1, 0.25f);
        Assert.True(source.isPlaying);
        Frames(1, 0.25f);
        Assert.Equal(0.2f, source.volume, 5);
        Frames(3, 0.25f);
        Assert.Equal(0.8f, source.volume, 5);
        Frames(6, 0.25f);
        Assert.Equal(0.4f, source.volume, 5);
        Assert.True(source.isPlaying);
        Frames(2, 0.25f);
        Assert.False(source.isPlaying);
        Assert.Equal(0f, source.volume);
    }

    [Fact]
    public void CutsceneAudioWaitsForHandlerToReachNamedTarget()
    {
        GameObject handler = new GameObject("Handler");
        // Target B sits at x 1. startTimerelativeTo names B, so the 0.5 s start does not count
        // from activation: playback begins between 1.25 s and 1.5 s.
        handler.AddComponent<CutsceneHandler>().targets = new[] { new GameObject("A").transform, new GameObject("B").transform };
        handler.GetComponent<CutsceneHandler>().targets[1].position = new Vector3(1, 0, 0);
        AudioSource source = Audio(0.5f, "B").Audio;
        Frames(5, 0.25f);
        Assert.False(source.isPlaying);
        Frames(1, 0.25f);
        Assert.True(source.isPlaying);
    }

    /// <summary>
    /// The menu starts inactive, with a transparent child image and a 0.5 s fade.
    /// </summary>
    static BackMenu Menu(out Image image)
    {
        GameObject menu = Inactive("Back");
        image = Child("Image", menu, typeof(Image)).GetComponent<Image>();
        image.color = new Color(1, 1, 1, 0);
        BackMenu back = menu.AddComponent<BackMenu>();
        back.fadeTime = 0.5f;
        return back;
    }

    [Fact]
    public void BackMenuFadesInFadesOutClearsSelectionAndRunsBackActionOnce()
    {
        BackMenu back = Menu(out Image image);
        EventSystem events = new GameObject("Events").AddComponent<EventSystem>();
        events.SetSelectedGameObject(image.gameObject);
        // FadeIn activates the menu at once; with 0.25 s frames, alpha is 0.5 and then 1.
        back.FadeIn();
        Assert.True(back.gameObject.activeSelf);
        Frames(1, 0.25f);
        Assert.Equal(0.5f, image.color.a);
        Frames(1, 0.25f);
        Assert.Equal(1f, image.color.a);
        // FadeOutEvent keeps the menu active until the fade ends at 0.5 s. It then deactivates the
        // menu and clears the EventSystem selection.
        back.FadeOutEvent();
        Frames(1, 0.25f);
        Assert.True(back.gameObject.activeSelf);
        Frames(1, 0.25f);
        Assert.Equal(0f, image.color.a);
        Assert.False(back.gameObject.activeSelf);
        Assert.Null(events.currentSelectedGameObject);
        int runs = 0;
        back.BackAction = () => runs++;
        // A second BackActionEvent does not run the action again.
        back.BackActionEvent();
        back.BackActionEvent();
        Assert.Equal(1, runs);
    }

    [Fact]
    public void BackMenuFadeInOnAndroidTvLeavesObjectInactive()
    {
        try
        {
            // The Android TV flag is static and is reset in finally. While it is set, FadeIn
            // leaves the menu inactive and transparent.
            GlobalVariables.isAndroidTV = true;
            BackMenu back = Menu(out Image image);
            back.FadeIn();
            Frames(2, 0.25f);
            Assert.False(back.gameObject.activeSelf);
            Assert.Equal(0f, image.color.a);
        }
        finally
        {
            GlobalVariables.isAndroidTV = false;
        }
    }
}
