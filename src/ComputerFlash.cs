using UnityEngine;

/// <summary>
/// This is a flash images that is popped up over the screen
/// </summary>
public class ComputerFlash {
	Main main;
	Gfx gfx;
	Snd snd;
	SpriteObject sprite;
	SpriteRenderer sr;
	Texture2D tex;
	Color color;
	bool isOK;
	/// <summary>
	/// Constructor
	/// </summary>
	/// <param name="inMain">In main.</param>
	public ComputerFlash (Main inMain, ComputerMap inComputerMap) {
		main = inMain;
		gfx = main.gfx;
		snd = main.snd;
		
		// create our texture
		tex = new Texture2D(320, 169, TextureFormat.RGBA32, false, false);
		// Fill every pixel with one solid orange (255, 133, 43 over 255), so the whole 320 by 169
		// texture reads as a single flat flash.
		tex.SetPixels(gfx.GetClearPixels(tex.width, tex.height, new Color(255f / 255f, 133f / 255f, 43f / 255f)));
		tex.Apply();

		// make our sprite object
		sprite = new SpriteObject(main, "ComputerFlash", null, 0, 0, inComputerMap.screen.transform, "Menu", 49);
		sr = sprite.renderer;
		
		// make our sprite
		sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0f, 1f), 1);
	}

	/// <summary>
	/// start the flash
	/// </summary>
	public void Start (float alpha = 0.66f) {
		sprite.SetAlpha(alpha);
		sprite.SetActive(true);
		isOK = true;
	}
	
	/// <summary>
	/// Frames the event.
	/// </summary>
	public bool FrameEvent () {
		// Only the first frame after Start hides the sprite, so a flash lasts one frame and
		// returns true once.
		if (isOK == false) {
			return false;
		}

		// turn off our sprite
		sprite.SetActive(false);
		
		isOK = false;
		return true;
	}

	public void Stop () {
		isOK = false;
		sprite.SetActive(false);
	}
	
	/// <summary>
	/// Kill this instance.
	/// </summary>
	public void Kill () {
		tex = null;
		
		// kill our sprite
		sprite.Kill();
		sprite = null;
		sr = null;
	}
}
