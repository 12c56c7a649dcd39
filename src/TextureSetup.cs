/*
 * Applies a texture, its tiling and a wrapped offset to one named property of a material.
 * ExecuteInEditMode makes Start do this in the editor as well as in play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TextureSetup : MonoBehaviour
{
    public Material material;
    public string textureName;
    public Texture2D texture;

    public Vector2 tiling;
    public Vector2 offset;

    [Range(-0.5f, 0.5f)]
    public float fineOffsetX;

    [Range(-0.5f, 0.5f)]
    public float fineOffsetY;

    void Start()
    {
        SetValues();
    }

    void SetValues()
    {
        if(material != null)
        {
            Vector2 totalOffset = this.offset + new Vector2(fineOffsetX, fineOffsetY);
            // The offset is wrapped into [0, 1); the tiling is set as given.
            material.SetTextureOffset(textureName, Range01(totalOffset));
            material.SetTextureScale(textureName, tiling);
            material.SetTexture(textureName, texture);
        }
    }

    private static Vector2 Range01(Vector2 vector)
    {
        return new Vector2(Mod(vector.x, 1), Mod(vector.y, 1));
    }

    private static float Mod(float a, float b)
    {
        float c = a % b;
        // Turns a negative remainder positive: -0.25 % 1 is -0.25, which becomes 0.75.
        return c * b < 0 ? c + b : c;
    }
}
