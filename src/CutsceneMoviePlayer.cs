/*
 * Plays a full-screen movie and its audio at a fixed 60 fps, then loads the next level. Loading
 * happens when the video length plus one second has passed, or on Escape, on pause, or on a touch
 * double tap. Any other input shows a localized skip hint, which fades out two seconds after the
 * last input. The frame-rate, vsync and cursor settings changed in Start are restored in
 * OnDestroy.
 */
using UnityEngine;
using InControl;

public class CutsceneMoviePlayer : MonoBehaviour
{
    public string movieName;
    public float videoLength;
    public float fadeoutSpeed = 5;

    private float lastTouch;

    public Shader shader;
    public GUIStyle skiptextStyle;
    public GUIStyle japanSkipTextStyle;

    public GUIStyle SkipTextStyle
    { 
        get 
        { 
            return LocalizationManager.Language.Equals(Language.Japanese) ? japanSkipTextStyle : skiptextStyle; 
        } 
    }

    public AudioClip audioClip;
    public MovieTexture movieTexture;
    private Rect skiptextLocation;
    private Material material;
    private bool locationCalculated;
    private float textAlpha;
    private float anykeyTime;
    private float startTime;
    /// <summary>
    /// These hold the engine settings from before Start, so OnDestroy can put them back.
    /// </summary>
    private int targetFrameRateBefore;
    private int captureFramerateBefore;
    private int vsyncBefore;
    private string skiptext;
    private bool showCursor;

    void Start()
    {
        showCursor = Cursor.visible;
        Cursor.visible = false;

        GetComponent<AudioSource>().clip = audioClip;

        material = new Material(shader);
        targetFrameRateBefore = Application.targetFrameRate;
        captureFramerateBefore = Time.captureFramerate;
        vsyncBefore = QualitySettings.vSyncCount;
        // Set the framerate for video:
        Time.captureFramerate = Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;
        if (movieTexture != null)
        {
            movieTexture.Play();
        }

        GetComponent<AudioSource>().Play();

        startTime = Time.time;

        // The hint text depends on the control mode. Mouse and keyboard share one string.
        switch(ControllerHandler.Instance.ControlMode)
        {
            case ControllerHandler.ControlType.Controller:
                skiptext = LocalizationManager.GetStringResource("PressToSkipJoypad");
                break;
            case ControllerHandler.ControlType.Mouse:
            case ControllerHandler.ControlType.Keyboard:
                skiptext = LocalizationManager.GetStringResource("PressToSkip");
                break;
            case ControllerHandler.ControlType.Touch:
                skiptext = LocalizationManager.GetStringResource("PressToSkipTouch");
                break;
        }
    }

    void OnGUI()
    {
        // The label's position is measured once, from the text size, to sit 15 px from the
        // bottom-right corner. It is not updated if the screen size changes later.
        if (!locationCalculated)
        {
          Vector2 size = SkipTextStyle.CalcSize(new GUIContent(skiptext));
          skiptextLocation = new Rect(Screen.width - size.x - 15, Screen.height - size.y - 15, 20, 20);
          locationCalculated = true;
        }

        // The movie is drawn only in repaint events, letterboxed to fit the screen.
        if (Event.current.type.Equals(EventType.Repaint))
        {
            GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), movieTexture, ScaleMode.ScaleToFit);
        }

        // Applies the current hint alpha, so the label is invisible until some input sets
        // textAlpha.
        GUI.color = Extensions.ReplaceA(GUI.color, textAlpha);
        GUI.Label(skiptextLocation, skiptext, SkipTextStyle);
    }

    private bool EscapePressed
    {
        get
        {
            return Input.GetKey(KeyCode.Escape);
        }
    }

    private bool AnyKeyPressed
    {
        get
        {
            return Input.anyKey;
        }
    }

    private void Update()
    {
        var taps = false;
        if (Input.touchCount > 0)
        {
            // A double tap is a touch that begins less than 0.2 s of real time after the previous
            // touch began.
            if (Input.GetTouch(0).phase.Equals(TouchPhase.Began))
            {
                if(lastTouch>0 && Time.realtimeSinceStartup-lastTouch<0.2f)
                {
                    taps = true;
                }
                lastTouch = Time.realtimeSinceStartup;
            }
        }

        // After 2 s with no input, the alpha moves toward 0 at fadeoutSpeed per second. At 5 that
        // takes 0.2 s from full.
        if (textAlpha > 0f && Time.time - anykeyTime > 2f)
        {
            fadeSkipText();
        }

        if (Time.time - startTime > videoLength + 1 || EscapePressed || ControllerHandler.GetPause() || taps)
        {
            // Only a skip made by the player adds achievement progress. Reaching the end of the
            // video does not.
            if (EscapePressed || ControllerHandler.GetPause() || taps)
            {
                AchievementManager.Instance.IncreaseAchievementProgress(AchievementType.NoTimeToExplain, 20);
            }

            SceneManager.Instance.LoadNextLevel();
        } else {

            // Any input shows the hint at full alpha and restarts the 2 s timer.
            if (AnyKeyPressed || Input.touchCount > 0 || InputManager.ActiveDevice.AnyButton)
            {
                textAlpha = 1f;
                anykeyTime = Time.time;
            }
        }
    }

    private void fadeSkipText()
    {
        textAlpha = Mathf.MoveTowards(textAlpha, 0f, fadeoutSpeed * Time.deltaTime);
    }

    private void OnDestroy()
    {
        Application.targetFrameRate = targetFrameRateBefore;
        Time.captureFramerate = captureFramerateBefore;
        QualitySettings.vSyncCount = vsyncBefore;
        // Shows the cursor again only if it was visible before Start hid it.
        if (showCursor)
        {
            Cursor.visible = true;
        }
    }
}
