/*
 * Draws a weapon's damage curve as a strip on one shared sprite. It takes w samples of the
 * weapon's power function, draws a 10-by-10 colored cell for each and labels the cells where the
 * value changes. ClearFormula blanks the sprite.
 */
using UnityEngine;

public class RenderDamage {

	static SpriteObject sprite;

	public static void RenderFormula(Main inMain, Transform inParent, int offset, string inVer)
	{
		int w = 40;
		// Shotgun-type weapons sample 20 inputs and others 40, so the strip is 200 or 400 pixels
		// wide.
		if (inVer == "shotgun" || inVer == "autoshotgun" || inVer == "sawedoff") w = 20;

		GameValues.StatFunction function = inMain.gameValues.GetPlayerWeaponPowerFunction(inVer);


		if (sprite == null)
		{
			sprite = new SpriteObject(inMain, "DamageRenderer", null, 0, 0, inParent, "Level", 1, 1, 1, true);
		}

		Texture2D damageTexture = new Texture2D(w * 10, 10, TextureFormat.RGBA32, false);
		Color col;
		Color[] pixels = new Color[100];
		int[] values = new int[w];
		float high = 0f;
		for (int i = 0; i < w; i++)
		{
			values[i] = function(i);
			if (values[i] > high) high = values[i];
		}
		for (int i = 0; i < w; i++)
		{
			// Cell color runs from red to green by value over the highest sample; 15 out of a high
			// of 30 gives the midpoint.
			col = Color.Lerp(Color.red, Color.green, (values[i] / high));
			col.a = 0.7f;
			pixels = new Color[100];
			for (int y = pixels.Length, p = 0; p < y; p++)
			{
				pixels[p] = col;
			}
			damageTexture.SetPixels(i * 10, 0, 10, 10, pixels);
		}
		int oldValue = -1;
		for (int i = 0; i < w; i++)
		{
			if (values[i] != oldValue)
			{
				// Labels go at y offset 0 on even samples and 4 on odd ones.
				inMain.gfx.AddSmallText(damageTexture, values[i].ToString(), i * 10, (i % 2 == 0) ? 0 : 4);
			}
			oldValue = values[i];
		}
		damageTexture.filterMode = FilterMode.Point;
		damageTexture.wrapMode = TextureWrapMode.Clamp;
		damageTexture.Apply();

		sprite.SetPosX(offset);
		sprite.SetSprite(Sprite.Create(damageTexture, new Rect(0f, 0f, damageTexture.width, damageTexture.height), new Vector2(0f, 2f), 1));
	}

	public static void ClearFormula()
	{
		if (sprite != null)
		{
			sprite.SetSprite(null);
		}
	}


}
