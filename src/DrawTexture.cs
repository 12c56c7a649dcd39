/*
 * Draws a texture in a rect given as centre percentages for the current aspect, 4:3 or 16:10.
 */
using UnityEngine;

public class DrawTexture : MonoBehaviour
{
	public Texture2D texture;
	public Rect texture4x3;
	public Rect texture16x10;
	
	private Rect internalTextureRect;
	
	// Use this for initialization
	void Start ()
	{
		CalculateRects();
	}
	
	void OnGUI()
	{
		GUIScaleUtility.Update();
		// Rects are recomputed only when GUIScaleUtility reports a screen change after its update.
		if(GUIScaleUtility.ScreenChanged)
		{
			CalculateRects();
		}
		
		GUI.DrawTexture(internalTextureRect, texture);
	}
	
	private void CalculateRects()
	{
		switch(GUIScaleUtility.Aspect)
		{
		case SupportedAspect.A4x3:
			internalTextureRect = GUIScaleUtility.GetRectFromCenterPercentage(texture4x3);
			break;
		case SupportedAspect.A16x10:
			internalTextureRect = GUIScaleUtility.GetRectFromCenterPercentage(texture16x10);
			break;
		}
	}
}
