/*
 * Fills a UI Text from the localization manager by ID, and again whenever the language changes. An
 * optional font-size component then refits the text.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextLocalizer : MonoBehaviour
{
    public string localizationID;
    private Text cachedText;
    private FontSizeFromRectSize fontSizeFromRectSize;

    void Awake()
    {
        fontSizeFromRectSize = GetComponent<FontSizeFromRectSize>();
    }
    
    void Start()
    {
        cachedText = GetComponent<Text>();
        // Subscribed here and removed in OnDestroy, so a destroyed object is no longer called when
        // the language changes.
        LocalizationManager.OnLanguageChanged += LanguageChanged;
        UpdateText();
    }

    private void LanguageChanged(int obj)
    {
        UpdateText();
    }

    public void UpdateText()
    {
        if (cachedText == null)
        {
            Debug.LogWarning("Missing Text Component");
            return;
        }

        cachedText.text = LocalizationManager.GetStringResource(localizationID);

        if (fontSizeFromRectSize != null)
        {
            fontSizeFromRectSize.PerformUpdate();
        }
    }

    void OnDestroy()
    {
        LocalizationManager.OnLanguageChanged -= LanguageChanged;
    }
}
