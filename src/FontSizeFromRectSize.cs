using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sizes the Text's font so its text fits the rect on one line, taking a character as half the
/// font size wide.
/// </summary>
public class FontSizeFromRectSize : MonoBehaviour
{
    public void PerformUpdate()
    {
        Text text = GetComponent<Text>();
        Rect rect = GetComponent<RectTransform>().rect;
        text.fontSize = (int)Mathf.Min(rect.height, 2 * rect.width / text.text.Length);
    }
}
