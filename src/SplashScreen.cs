/*
 * Plays a splash movie with its sound, then moves on to the controller screen. Start saves the
 * frame-rate, capture and vsync settings, forces 60 fps with vsync off, and starts the movie and
 * audio. OnGUI draws the movie across the screen, and Update leaves when time runs out or input
 * arrives. OnDestroy puts the saved settings back.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour 
{
    public Shader shader;
    public MovieTexture movieTexture;
    public AudioClip audioClip;
    public float videoLength;

    private int targetFrameRateBefore;
    private int captureFramerateBefore;
    private int vsyncBefore;
    private float startTime;
   
    void Start()
    {
        GetComponent<AudioSource>().clip = audioClip;

        // store framerate and vsync settings before changing them
        targetFrameRateBefore = Application.targetFrameRate;
        captureFramerateBefore = Time.captureFramerate;
        vsyncBefore = QualitySettings.vSyncCount;
        
        // disable framerate clamps (so that the video plays back smoothly)
        Time.captureFramerate = Application.targetFrameRate = 60;
        QualitySettings.vSyncCount = 0;

        if (movieTexture != null)
        {
            movieTexture.Play();
        }
        else
        {
            // Without a movie, the menu is loaded straight away.
            SceneManager.Instance.LoadMenu();
        }
        GetComponent<AudioSource>().Play();
        startTime = Time.time;
    }

    void OnGUI()
    {
        if(Event.current.type == EventType.Repaint)
        {
            GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height), movieTexture, ScaleMode.ScaleToFit);
        }
    }
    
    bool SkipKeyPressed
    {
        get
        {
            return (Input.GetKey(KeyCode.Escape) || Input.GetKey(KeyCode.Space));
        }
    } 

    void Update()
    {
        // Leaves one second after the given video length, or at once on Escape, Space, or the
        // controller's pause or back input.
        if ((Time.time - startTime > videoLength + 1f) || SkipKeyPressed || ControllerHandler.GetPause() || ControllerHandler.GetBack())
        {
            SceneManager.Instance.LoadControllerScreen();
        }
    }

    void OnDestroy()
    {
        // restore previous framerate and vsync settings
        Application.targetFrameRate = targetFrameRateBefore;
        Time.captureFramerate = captureFramerateBefore;
        QualitySettings.vSyncCount = vsyncBefore;
    }
}
