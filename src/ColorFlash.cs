/*
 * Cycles through a color list, blending from each color to the next over 1/speed seconds. Each
 * frame it passes the blended color to onColorChanged. After the last color it wraps to the first;
 * for three colors the blends are 0→1, 1→2, 2→0.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColorFlash : MonoBehaviour {

    public Color[] colors;
    public float speed = 1;

    [System.Serializable]
    public class ColorEvent : UnityEvent<Color> {}
    public ColorEvent onColorChanged;

    float progress;
    int index;
    Color sourceColor;

    void Start() {
        index = 0;
        if(colors.Length > 0) {
            sourceColor = colors[index];
        }
        // Start leaves sourceColor at colors[0] and index at 1, so the first blend runs from the
        // first color to the second. With one color the index stays 0 and the color never changes.
        AdvanceColor();
    }

    void Update() {
        UpdateColor();
    }

    void UpdateColor() {
        if(colors.Length == 0) {
            return;
        }
        progress = Mathf.MoveTowards(progress, 1, speed * Time.deltaTime);
        SetColor(Color.Lerp(sourceColor, colors[index], progress));
        if(progress >= 1) {
            AdvanceColor();
            // Progress resets only after the source has advanced, so each blend starts exactly at
            // the previous target.
            progress = 0;
        }
    }

    void AdvanceColor() {
        if(colors.Length > 0) {
            sourceColor = colors[index];
            index = (index + 1) % colors.Length;
        }
    }

    void SetColor(Color color) {
        if(onColorChanged != null) {
            onColorChanged.Invoke(color);
        }
    }
}
