/*
 * Picks, once at start, the sprite whose width-to-height ratio best fits this object's rect and
 * puts it on the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class AspectImageSelector : MonoBehaviour
{
    public Image image;
    public RectTransform transform;
    public Sprite[] sprites;

    void Start() {
        Vector2 size = transform.rect.GetSize();
        float aspect = size.x/size.y;
        image.sprite = GetBestForAspect(aspect, sprites);
    }

    /// <summary>
    /// Before any sprite within tolerance is seen, every sprite competes on absolute ratio
    /// difference; after one is seen, only those within tolerance compete. The result depends on
    /// order: for target 1.5, a 1.78 sprite first becomes best (diff 0.28), then 1.33 wins (diff
    /// 0.17). The method returns null for an empty array.
    /// </summary>
    static Sprite GetBestForAspect(float aspect, Sprite[] sprites) {
        bool foundMatchOrBigger = false;
        float closest = float.PositiveInfinity;
        Sprite currentBest = null;

        for (int i = 0; i < sprites.Length; i++) {
            Vector2 size = sprites[i].rect.GetSize();
            float spriteAspect = size.x/size.y;
            bool match = spriteAspect <= aspect+0.01f; // Just to assure that it still counts as if it's the same aspect
            if((!foundMatchOrBigger || match)) {
                if(match) foundMatchOrBigger = true;

                float dif = Mathf.Abs(spriteAspect - aspect);
                if(dif < closest) {
                    closest = dif;
                    currentBest = sprites[i];
                }
            }
        }

        return currentBest;
    }
}
