/*
 * Turns each mask texture into a two-tone image. Every pixel that is not exactly white or black
 * becomes black, so only pure white pixels stay white.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaskBuilder : MonoBehaviour
{
	public List<Texture2D> masks = new List<Texture2D>();
	
	public void ChangeMask()
	{
		for (int i = 0; i < masks.Count; i++)
			ChangeTexture(masks[i]);
	}
	
	void ChangeTexture(Texture2D tex)
	{
		for (int x = 0; x < tex.width; x++)
		{
			for (int y = 0; y < tex.height; y++)
			{
				// The second check sees the value just written, so converted pixels remain black.
				if (tex.GetPixel(x, y) != Color.white && tex.GetPixel(x, y) != Color.black)
				{
					tex.SetPixel(x, y, Color.black);
				}
				
				if (tex.GetPixel(x, y) != Color.black)
				{
					tex.SetPixel(x, y, Color.white);
				}
			}
		}
	}
}
