/*
 * Scene tests for display components: sprite choice by rect aspect, colour flashing and
 * recolouring, localized text and font size, aspect-fitted GUI textures, centre-relative GUI
 * rects, and material offset and scroll. Each test builds its objects in the fresh scene the
 * SceneTest base gives it, sets fields directly, runs frames through Frames, and then reads back
 * the sprite, colour, drawn rect or material values. Tests that change
 * LocalizationManager.Language put it back in a finally block, because that setting outlives the
 * test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DisplayTests : SceneTest
{
    static Sprite MakeSprite(int width)
    {
        return Sprite.Create(new Texture2D(width, 100), new Rect(0, 0, width, 100), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Builds an Image whose rect is width by 100 and gives the selector one width-by-100 sprite
    /// per entry, so each sprite's aspect is entry/100 and the rect's is width/100; after one frame
    /// the chosen sprite is read back.
    /// </summary>
    static Sprite Pick(int width, int[] widths)
    {
        GameObject go = new GameObject("Image", typeof(Image), typeof(RectTransform));
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 100);
        AspectImageSelector selector = go.AddComponent<AspectImageSelector>();
        selector.image = go.GetComponent<Image>();
        selector.transform = go.GetComponent<RectTransform>();
        selector.sprites = widths.Select(MakeSprite).ToArray();
        Frames(1);
        return selector.image.sprite;
    }

    [Fact]
    public void AspectImagePicksSpriteOfRectAspect()
    {
        // Rect 160x100 has aspect 1.6, and the 160-wide sprite matches it exactly, so that sprite
        // wins over 133 and 178.
        Assert.Equal(new Rect(0, 0, 160, 100).ToString(), Pick(160, new[] { 133, 178, 160 }).rect.ToString());
    }

    [Theory]
    [InlineData(160, new[] { 133, 178 }, 133)]
    [InlineData(100, new[] { 178, 133 }, 133)]
    [InlineData(160, new int[0], 0)]
    public void AspectImagePrefersNarrowerSpriteElseClosestAndEmptyGivesNull(int width, int[] widths, int expected)
    {
        // Rect 160 with {133, 178}: 178 is closer (18 off against 27), but 133 is expected, so a
        // narrower sprite is preferred. Rect 100 with {178, 133}: no sprite is narrower, so the
        // closest, 133, is taken. With no sprites the result is null, and ?. with ?? 0 turn that
        // into 0.
        Assert.Equal(expected, (int)(Pick(width, widths)?.rect.width ?? 0));
    }

    /// <summary>
    /// Collects every colour that onColorChanged raises over six frames of 0.25 s.
    /// </summary>
    static List<Color> Flash(float speed, params Color[] colors)
    {
        List<Color> raised = new List<Color>();
        ColorFlash flash = new GameObject("Flash").AddComponent<ColorFlash>();
        flash.colors = colors;
        flash.speed = speed;
        flash.onColorChanged.AddListener(raised.Add);
        Frames(6, 0.25f);
        return raised;
    }

    [Fact]
    public void ColorFlashBlendsEachColourIntoNextAndWraps()
    {
        Color red = new Color(1, 0, 0), green = new Color(0, 1, 0), blue = new Color(0, 0, 1);
        // With speed 2, each 0.25 s frame covers half of one blend, so the frames give halfway
        // red→green, green, halfway green→blue, blue, halfway blue→red, then red again: the last
        // colour wraps back to the first.
        Assert.Equal(new[] { new Color(0.5f, 0.5f, 0), green, new Color(0, 0.5f, 0.5f), blue, new Color(0.5f, 0, 0.5f), red }, Flash(2, red, green, blue));
    }

    [Fact]
    public void ColorFlashWithOneColourStaysOnItAndWithNoneRaisesNothing()
    {
        // A single colour blends into itself and is raised unchanged on each of the six frames,
        // while an empty array raises nothing at all.
        Assert.Equal(Enumerable.Repeat(new Color(0, 0, 0), 6), Flash(2, new Color(0, 0, 0)));
        Assert.Empty(Flash(2));
    }

    [Fact]
    public void TextColorSetterRecoloursTextByIndexPrimaryAndEdits()
    {
        Color red = new Color(1, 0, 0), green = new Color(0, 1, 0);
        TextColorSetter setter = new GameObject("Text").AddComponent<TextColorSetter>();
        Text text = setter.GetComponent<Text>();
        setter.colors = new[] { red, green };
        setter.SetColor(1);
        // Index 5 is past the two colours, and the text stays green, so an out-of-range index is
        // ignored.
        setter.SetColor(5);
        Assert.Equal(green, text.color);
        setter.colors[1] = Color.white;
        setter.ColorChanged();
        Assert.Equal(Color.white, text.color);
        setter.PrimaryColor = new Color(0, 0, 0);
        // Setting PrimaryColor leaves the text white while index 1 is current; the next steps show
        // that it changed entry 0, which is applied at once when index 0 is the current one.
        Assert.Equal(Color.white, text.color);
        setter.SetColor(0);
        Assert.Equal(new Color(0, 0, 0), text.color);
        setter.PrimaryColor = red;
        Assert.Equal(red, text.color);
    }

    [Fact]
    public void LocalizedTextFollowsLanguageAndFontSizeFitsRect()
    {
        try
        {
            GameObject go = new GameObject("Label", typeof(Text), typeof(RectTransform), typeof(FontSizeFromRectSize));
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 60);
            go.AddComponent<TextLocalizer>().localizationID = "LoadRestart";
            Text text = go.GetComponent<Text>();
            Frames(1);
            // A 100x60 rect gives font size 28 for the English text after one frame; switching to
            // Japanese changes both the text and the size to 40 with no frame in between.
            Assert.Equal(("Restart", 28), (text.text, text.fontSize));
            LocalizationManager.Language = Language.Japanese;
            Assert.Equal(("リスタート", 40), (text.text, text.fontSize));
        }
        finally
        {
            LocalizationManager.Language = Language.English;
        }
    }

    [Theory]
    [InlineData("Missing", Language.English, "UNAVAILABLE")]
    [InlineData("", Language.English, "UNAVAILABLE")]
    [InlineData("PressToSkip", Language.Japanese, "Escキーでスキップ")]
    public void LocalizationGivesUnavailableForUnknownIdAndStringOfLanguage(string id, Language language, string expected)
    {
        try
        {
            LocalizationManager.Language = language;
            // Both an unknown id and the empty id give "UNAVAILABLE" instead of throwing.
            Assert.Equal(expected, LocalizationManager.GetStringResource(id));
        }
        finally
        {
            LocalizationManager.Language = Language.English;
        }
    }

    static DrawTexture Draw(Texture2D texture)
    {
        DrawTexture draw = new GameObject("Draw").AddComponent<DrawTexture>();
        draw.texture = texture;
        // The rects act as percentages: on a 4:3 screen the texture takes 50% of each side, and on
        // a 16:10 screen it takes 100%.
        draw.texture4x3 = new Rect(0, 0, 50, 50);
        draw.texture16x10 = new Rect(0, 0, 100, 100);
        return draw;
    }

    static Rect Drawn(Texture2D texture)
    {
        return GUI.drawn.Single(d => d.texture == texture).rect;
    }

    [Fact]
    public void DrawTextureFitsAspectAndFollowsScreenChange()
    {
        Texture2D texture = new Texture2D(4, 4);
        Draw(texture);
        Frames(1);
        // At 1024x768, 50% is 512x384, centred at (1024−512)/2 = 256 and (768−384)/2 = 192.
        Assert.Equal(new Rect(256, 192, 512, 384).ToString(), Drawn(texture).ToString());
        Screen.width = 1280;
        Screen.height = 800;
        Frames(1);
        Assert.Equal(new Rect(0, 0, 1280, 800).ToString(), Drawn(texture).ToString());
    }

    [Fact]
    public void EveryDrawTextureFollowsScreenChange()
    {
        Texture2D first = new Texture2D(4, 4), second = new Texture2D(4, 4);
        Draw(first);
        Draw(second);
        Frames(1);
        Screen.width = 1280;
        Screen.height = 800;
        Frames(1);
        Assert.Equal(new Rect(0, 0, 1280, 800).ToString(), Drawn(first).ToString());
        // Both instances must redraw at the new size, not only the first one created.
        Assert.Equal(new Rect(0, 0, 1280, 800).ToString(), Drawn(second).ToString());
    }

    [Fact]
    public void GuiScaleAspectAndCentrePercentageRect()
    {
        Assert.Equal(SupportedAspect.A4x3, GUIScaleUtility.Aspect);
        // Sizes are percentages of the whole screen and offsets are percentages of half the screen
        // from its centre: 10% of 768 is 76.8, and y = 384 − 0.5·384 − 38.4 = 153.6. In the 16:10
        // case, x = 640 + 0.6·640 − 128 = 896 and y = 400 − 40 = 360.
        Assert.Equal(new Rect(0, 153.6f, 1024, 76.8f).ToString(), GUIScaleUtility.GetRectFromCenterPercentage(new Rect(0, -50, 100, 10)).ToString());
        Screen.width = 1280;
        Screen.height = 800;
        Assert.Equal(SupportedAspect.A16x10, GUIScaleUtility.Aspect);
        Assert.Equal(new Rect(896, 360, 256, 80).ToString(), GUIScaleUtility.GetRectFromCenterPercentage(new Rect(60, 0, 20, 10)).ToString());
    }

    [Fact]
    public void TextureSetupSetsTextureWrappedOffsetAndTiling()
    {
        Material material = new Material(new Shader());
        Texture2D texture = new Texture2D(4, 4);
        TextureSetup setup = new GameObject("Setup").AddComponent<TextureSetup>();
        setup.material = material;
        setup.textureName = "_MainTex";
        setup.texture = texture;
        setup.tiling = new Vector2(2, 3);
        setup.offset = new Vector2(1.25f, -0.5f);
        setup.fineOffsetY = 0.25f;
        Frames(1);
        Assert.Same(texture, material.GetTexture("_MainTex"));
        // Offset y is −0.5 + 0.25 = −0.25, and both axes wrap into [0, 1): 1.25 becomes 0.25 and
        // −0.25 becomes 0.75.
        Assert.Equal(new Vector2(0.25f, 0.75f), material.GetTextureOffset("_MainTex"));
        Assert.Equal(new Vector2(2, 3), material.GetTextureScale("_MainTex"));
    }

    [Fact]
    public void SlideUvScrollsOwnMaterialSpeedingUpToMaximum()
    {
        GameObject go = new GameObject("Slide");
        Material asset = go.AddComponent<Renderer>().sharedMaterial;
        asset.SetTexture("_MainTex", new Texture2D(4, 4));
        asset.SetTexture("_BumpMap", new Texture2D(4, 4));
        go.AddComponent<SlideUV>().velocity = new Vector2(0.5f, -1);
        // renderer.material is read before any frame, so the scroll lands on this per-renderer
        // copy; the last assert checks that the shared asset keeps a zero offset.
        Material material = go.GetComponent<Renderer>().material;
        Frames(1, 0.5f);
        // After one 0.5 s frame the offset equals velocity × 0.5.
        Assert.Equal(new Vector2(0.25f, -0.5f), material.GetTextureOffset("_MainTex"));
        Frames(3, 0.5f);
        Assert.Equal(new Vector2(0.375f, -0.75f), material.GetTextureOffset("_MainTex"));
        Frames(2, 0.5f);
        // The offset after six frames equals the one after four, so further frames leave it where
        // it was.
        Assert.Equal(new Vector2(0.375f, -0.75f), material.GetTextureOffset("_MainTex"));
        Assert.Equal(new Vector2(0.375f, -0.75f), material.GetTextureOffset("_BumpMap"));
        // _BumpMap is given the same offset as _MainTex, while _SecTex, which has no texture on
        // the material, is left at zero.
        Assert.Equal(new Vector2(0, 0), material.GetTextureOffset("_SecTex"));
        Assert.Equal(new Vector2(0, 0), asset.GetTextureOffset("_MainTex"));
    }
}
