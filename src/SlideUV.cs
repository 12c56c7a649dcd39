/*
 * Scrolls the renderer's main, secondary and bump textures every frame. Start caches the material
 * and the current offset of each texture it has. Each Update first ramps the scroll speed from the
 * time since Start, then moves each present texture by velocity times that speed. The offsets are
 * kept in fields, so the material's values are read once and overwritten after that.
 */
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class SlideUV : MonoBehaviour {

    public float minimumSpeed = 1.0f;

    public float maximumSpeed = 2.0f;

    public float acceleration = 0.5f;

    public Vector2 velocity;

    private const string MAIN = "_MainTex";
    private const string BUMP = "_BumpMap";
    private const string SECONDARY = "_SecTex";

    private float startTime;
    private float speed;

    private Texture mainTex;
    private Texture secTex;
    private Texture bumpTex;

    private Material material;

    private Vector2 mainOffset;
    private Vector2 bumpOffset;
    private Vector2 secondaryOffset;

    public void Start()
    {
        // Renderer.material gives this renderer its own material instance, so other objects that
        // share the material do not scroll.
        material = GetComponent<Renderer>().material;

        startTime = Time.time;

        if (material.HasProperty(MAIN))
        {
            mainTex = material.GetTexture(MAIN);
            mainOffset = material.GetTextureOffset(MAIN);
        }
        else
        {
            mainTex = null;
        }
        if (material.HasProperty(SECONDARY))
        {
            secTex = material.GetTexture(SECONDARY);
            secondaryOffset = material.GetTextureOffset(SECONDARY);
        }
        else
        {
            secTex = null;
        }
        if (material.HasProperty(BUMP))
        {
            bumpTex = material.GetTexture(BUMP);
            bumpOffset = material.GetTextureOffset(BUMP);
        }
        else
        {
            bumpTex = null;
        }
    }

	public void Update()
    {
        UpdateSpeed();
        MoveTexture();
    }

    void UpdateSpeed()
    {
        float time = Time.time - startTime;

        // The speed rises linearly and is held between the two bounds. With the defaults, 1 +
        // t·0.5 reaches 2 after two seconds and stays there.
        speed = Mathf.Clamp(minimumSpeed + time * acceleration, minimumSpeed, maximumSpeed);
    }

    void MoveTexture()
    {
        if (mainTex != null)
        {
            mainOffset = UpdatedOffset(mainOffset);
            material.SetTextureOffset(MAIN, mainOffset);
        }
        if (secTex != null)
        {
            secondaryOffset = UpdatedOffset(secondaryOffset);
            material.SetTextureOffset(SECONDARY, secondaryOffset);
        }
        if (bumpTex != null)
        {
            bumpOffset = UpdatedOffset(bumpOffset);
            material.SetTextureOffset(BUMP, bumpOffset);
        }
    }

    private Vector2 UpdatedOffset(Vector2 offset)
    {
        Vector2 computedOffset = offset + ((velocity * speed) * Time.deltaTime);

        // C# % keeps the sign, so an offset of 1.25 wraps to 0.25 and an offset of -1.25 wraps to
        // -0.25.
        computedOffset.x %= 1f;
        computedOffset.y %= 1f;

        return computedOffset;
    }
}
