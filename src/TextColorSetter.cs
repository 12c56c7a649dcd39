/*
 * Switches a UI Text between colors from an array by index. It remembers the last index applied so
 * that the color can be reapplied after the array changes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextColorSetter : MonoBehaviour 
{
    public Color[] colors;

    public Color PrimaryColor
    {
        get { return colors[0]; }
        set
        {
            if (colors[0] != value)
            {
                colors[0] = value;
                // Only text already showing the first color is updated.
                if (index == 0)
                {
                    SetColor(index);
                }
            }
        }
    }

    private Text cachedText;
    private int index;

    void Awake()
    {
        cachedText = GetComponent<Text>();
    }

    public void SetColor(int index)
    {
        if (colors == null)
        {
            Debug.LogWarning("Color array not set");
            return;
        }

        if (cachedText == null)
        {
            Debug.LogWarning("Could not find text");
            return;
        }

        // An index outside the array is ignored, and the previous color and index remain.
        if (index >= 0 && index < colors.Length)
        {
            cachedText.color = colors[index];
            this.index = index;
        }
    }

    public Color GetColor()
    {
        return cachedText.color;
    }

    public void ColorChanged()
    {
        SetColor(index);
    }
}
