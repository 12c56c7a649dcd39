/*
 * Fades a child Image's alpha toward 1 or 0 at a fixed rate. When a fade to 0 completes, it clears
 * the UI selection and deactivates the object. It also holds a one-shot callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BackMenu : MonoBehaviour
{
    public float fadeTime;

    Image cachedImage;
    float fadeSpeed;
    float currentAlpha;
    float targetAlpha;
    bool isFading;

    public Action BackAction { get; set; }

    void Awake()
    {
        cachedImage = gameObject.GetComponentInChildren<Image>();
        currentAlpha = cachedImage.color.a;
        // For example, a fadeTime of 0.5 gives 2 alpha per second, so a full fade takes half a
        // second.
        fadeSpeed = 1f / fadeTime;
	}

    void Update()
    {
        HandleFade();
    }

    void HandleFade()
    {
        if(isFading)
        {
            currentAlpha = Mathf.MoveTowards(currentAlpha, targetAlpha, fadeSpeed * Time.deltaTime);
            SetAlpha(currentAlpha);

            // The exact comparison works because MoveTowards returns the target itself once it is
            // within one step.
            isFading = (currentAlpha != targetAlpha);
            if(!isFading && targetAlpha == 0)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
                gameObject.SetActive(false);
            }
        }
    }

    void SetAlpha(float alpha)
    {
        cachedImage.color = cachedImage.color.ReplaceA(alpha);
    }

    public void FadeIn()
    {
        // On Android TV the object is not activated here, so the fade only runs if the object is
        // already active.
        if (!GlobalVariables.isAndroidTV)
        {
            gameObject.SetActive(true);
        }
        
        targetAlpha = 1;
        isFading = true;
    }

    public void FadeOutEvent()
    {
        targetAlpha = 0;
        isFading = true;
    }
    
    public void BackActionEvent()
    {
        if (BackAction != null)
        {
            BackAction();
            // The callback is cleared after it runs, so each assignment fires at most once.
            BackAction = null;
        }
    }

    
}
