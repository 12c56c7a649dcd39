/*
 * Shows a Restart and a Skip button over a full-screen fade and reports which one the player
 * picks. A caller passes a callback to GetCutSceneDecision, which fades in and turns the buttons
 * on. A mouse click, or Interact on the controller-highlighted button, turns input off and starts
 * a fade-out. When the fade-out completes it calls Restart or Skip, which hide the buttons and
 * call the stored callback once. Update moves the controller highlight, and OnGUI draws the
 * buttons and reads their results.
 */
using UnityEngine;
using System;

public class CutSceneGUI : MonoBehaviour
{
    public GUIStyle buttonStyle;
    public GUIStyle japanButtonStyle;

    /// <summary>
    /// Checks the current language on every access, so a language change shows up on the next GUI
    /// pass without rebuilding anything.
    /// </summary>
    private GUIStyle ButtonStyle
    { 
        get 
        {
            Debug.Log(LocalizationManager.Language.Equals(Language.Japanese) ? "Japan" : "Default");
            return LocalizationManager.Language.Equals(Language.Japanese) ? japanButtonStyle : buttonStyle; 
        }
    }

    public Font pressedFont;
    public Font japanPressedFont;

    private GUIStyle PressedStyle
    {
        get
        {
            Debug.Log(LocalizationManager.Language.Equals(Language.Japanese) ? "Japan" : "Default");
            return LocalizationManager.Language.Equals(Language.Japanese) ? japanPressedStyle : pressedStyle;
        }
    }

    public Rect skipRect4x3;
    public Rect restartRect4x3;

    public Rect skipRect16x10;
    public Rect restartRect16x10;

    private Rect internalSkipRect;
    private Rect internalRestartRect;

    /// <summary>
    /// Built in Start as copies of buttonStyle that differ only in font, so they are null until
    /// Start has run.
    /// </summary>
    private GUIStyle pressedStyle;
    private GUIStyle japanPressedStyle;

    private String skipText;
    private String restartText;

    /// <summary>
    /// Only controls whether a press counts. It is cleared on the first accepted press, so the
    /// button still draws during the fade-out but a second press cannot start another fade.
    /// </summary>
    private bool useable;
    
    /// <summary>
    /// Controls drawing. Button tests this first, so GUI.Button is never called and nothing is
    /// drawn while it is false.
    /// </summary>
    private bool visible;
    private FullScreenColorFade fader;

    private Action<CutSceneDecision> cutSceneCallback;

    public enum CutSceneDecision
    {
        Skip,
        Restart
    }

    private enum ActivatedButton
    {
        None,
        Restart,
        Skip
    }

    /// <summary>
    /// The button the controller has highlighted. Button treats it as pressed, which is how
    /// controller input takes the same path as a mouse click.
    /// </summary>
    private ActivatedButton activatedButton;

    void Start()
    {
        visible = false;
        useable = false;
        fader = GetComponent<FullScreenColorFade>();
        skipText = LocalizationManager.GetStringResource("LoadSkip");
        restartText = LocalizationManager.GetStringResource("LoadRestart");

        // japanPressedStyle is copied from pressedStyle, so both share buttonStyle's settings and
        // differ only in font.
        pressedStyle = new GUIStyle(buttonStyle);
        pressedStyle.font = pressedFont;

        japanPressedStyle = new GUIStyle(pressedStyle);
        japanPressedStyle.font = japanPressedFont;

        CalculateRects();
    }

    /// <summary>
    /// Keeps only the latest callback; a second call before a decision replaces the first. Input is
    /// not accepted until this has been called, because useable starts false.
    /// </summary>
    public void GetCutSceneDecision(Action<CutSceneDecision> callback)
    {
        cutSceneCallback = callback;
        fader.FadeIn();
        visible = true;
        useable = true;
    }

    /// <summary>
    /// Runs only after the fade-out passed to FadeOut completes, not at the moment of the press.
    /// </summary>
    private void Callback(CutSceneDecision decision)
    {
        visible = false;

        if (cutSceneCallback != null)
        {
            // Clears the field before invoking, so the callback runs at most once per decision,
            // and a callback that calls GetCutSceneDecision again keeps its new registration.
            var currentCallback = cutSceneCallback;
            cutSceneCallback = null;
            currentCallback(decision);
        }
    }

    private void OnGUI()
    {
        GUIScaleUtility.Update();

        // Recalculated on every GUI pass rather than only when the screen changes, so the rects
        // always match the current aspect.
        CalculateRects();

        // Both buttons are evaluated in every pass. Each accepted press clears useable, so in
        // practice one press yields one fade-out.
        if(Button(internalRestartRect, restartText, ActivatedButton.Restart))
        {
            useable = false;
            fader.FadeOut(Restart);
        }

        if(Button(internalSkipRect, skipText, ActivatedButton.Skip))
        {
            useable = false;
            fader.FadeOut(Skip);
        }

        // Without a controller, the keyboard focus and the highlight are reset on every pass, so a
        // highlight left over from earlier cannot draw as pressed or be triggered.
        if(!ControllerHandler.Instance.ControllerEnabled)
        {
            GUI.SetNextControlName(String.Empty);
            GUI.FocusControl(String.Empty);
            activatedButton = ActivatedButton.None;
        }
    }

    /// <summary>
    /// Latches after one highlight move, so holding the stick moves the highlight once. The stick
    /// must return to the dead zone between −0.4 and 0.4 to clear it.
    /// </summary>
    bool movingInMenu;

    private void Update()
    {
        UpdateController();
    }

    private void UpdateController()
    {
        // A value below −0.4 always selects Restart, whatever was highlighted. A value above 0.4
        // selects Skip from Restart or Skip, and Restart when nothing is highlighted.
        if (ControllerHandler.Instance.JoyVertical < -.4f)
        {
            if (!movingInMenu)
            {
                movingInMenu = true;

                switch (activatedButton)
                {
                    case ActivatedButton.Skip:
                        activatedButton = ActivatedButton.Restart;
                        break;
                    default:
                        activatedButton = ActivatedButton.Restart;
                        break;
                }
            }
        }
        else if (ControllerHandler.Instance.JoyVertical > .4f)
        {
            if (!movingInMenu)
            {
                movingInMenu = true;
                switch (activatedButton)
                {
                    case ActivatedButton.Restart:
                        activatedButton =ActivatedButton.Skip;
                        break;
                    case ActivatedButton.Skip:
                        activatedButton = ActivatedButton.Skip;
                        break;
                    default:
                        activatedButton = ActivatedButton.Restart;
                        break;
                }
            }
        }
        else
        {
            movingInMenu = false;
        }
    }

    private void Restart()
    {
        Callback(CutSceneDecision.Restart);
    }

    private void Skip()
    {
        Callback(CutSceneDecision.Skip);
    }

    private bool Button(Rect rectangle, string text, ActivatedButton controllerButton)
    {
        // Pressed means the left mouse button is held inside the rect, or the controller highlight
        // is on this button. This choice also picks the pressed style.
        var pressed = (Input.GetMouseButton(0) && rectangle.Contains(GUIScaleUtility.GetMousePosition())) || activatedButton == controllerButton;

        // Returns true for a GUI click, or for a controller Interact while the button is pressed,
        // but only when the buttons are both visible and useable.
        return visible && (GUI.Button(rectangle, text, pressed ? PressedStyle : ButtonStyle) || (pressed && ControllerHandler.Instance.Interact)) && useable;
    }

    /// <summary>
    /// Maps the inspector rects for the current aspect to screen space. Any other aspect leaves the
    /// previous rects unchanged.
    /// </summary>
    private void CalculateRects()
    {
        switch (GUIScaleUtility.Aspect)
        {
            case SupportedAspect.A4x3:
                internalSkipRect = GUIScaleUtility.GetRectFromCenterPercentage(skipRect4x3);
                internalRestartRect = GUIScaleUtility.GetRectFromCenterPercentage(restartRect4x3);
                break;
            case SupportedAspect.A16x10:
                internalSkipRect = GUIScaleUtility.GetRectFromCenterPercentage(skipRect16x10);
                internalRestartRect = GUIScaleUtility.GetRectFromCenterPercentage(restartRect16x10);
                break;
        }
    }
}
