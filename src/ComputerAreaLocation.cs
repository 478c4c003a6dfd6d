/*
 * Shows one selectable area on the map as a base sprite, visible only when the area is not locked,
 * with an overlay of the same image drawn above it in black at up to 0.65 alpha. Show hides the
 * overlay and zeroes its alpha, Hide shows it again at that alpha, and Fade raises the alpha by
 * 0.02 per call until it reaches 0.65.
 */
using UnityEngine;

public class ComputerAreaLocation {

	public int camX;
	public int camY;
	public int x;
	public int y;
    private Main main;
    private Gfx gfx;
	private Transform parent;
	private ComputerMap computerMap;
	private ComputerArea computerArea;
	public SpriteObject sprite;
	private SpriteObject fade;
	public string areaState;
	private float alpha = 0.65f;

    public ComputerAreaLocation(Main inMain, Transform inParent, int inX, int inY, int inCamX, int inCamY, Sprite inSprite, int inNameX, int inNameY, string inAreaState = "locked", bool inArcade = false) {
        main = inMain;
        gfx = main.gfx;
        // The arcade layout shifts every location 24 units left.
        x = inX + (inArcade ? -24 : 0);
		y = inY;
		camX = inCamX;
		camY = inCamY;
		parent = inParent;
		sprite = new SpriteObject(main, "Area", inSprite, x, y, parent, "Menu", 1, 1f, 1f, (inAreaState != "locked"));
		fade = new SpriteObject(main, "AreaFade", inSprite, x, y, parent, "Menu", 20, 1f, 1f, true);
		fade.renderer.color = new Color(0f, 0f, 0f, alpha);
		areaState = inAreaState;
	}

	public void Lock() {
		areaState = "locked";
		sprite.SetActive(false);
	}
	public void Unlock() {
		areaState = "open";
		sprite.SetActive(true);
		Show();
	}
	public void Show() {
		fade.SetActive(false);
		alpha = 0f;
	}
	public void Hide() {
		fade.SetActive(true);
		fade.SetAlpha(alpha);
	}
	public bool Fade() {
		// Mathf.Min lands exactly on 0.65, so the equality test ends the fade; starting from 0
		// this takes 33 calls.
		alpha = Mathf.Min(0.65f, alpha + 0.02f);
		fade.SetAlpha(alpha);
		if (alpha == 0.65f) {
			return true;
		}
		return false;
	}

	public void Kill() {
		sprite.Kill();
		sprite = null;
        if (fade != null) {
            fade.Kill();
            fade = null;
        }
        parent = null;
	}
}
