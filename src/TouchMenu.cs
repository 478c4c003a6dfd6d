/*
 * Lets the player drag, resize and mirror copies of the six on-screen touch buttons over a grid,
 * and change their style, opacity and click volume. Init builds the option list, grid, info text
 * and button copies. Touch callbacks track held copies per finger in touchHolds, push overlapping
 * copies apart and clamp them to the screen. Option changes write preferences at once, while
 * positions and sizes are written only by Save, which the confirm entry calls before closing.
 */
using UnityEngine;
using System.Collections.Generic;

public class TouchMenu : MenuPage
{
	/// <summary>
	/// Copies of the live touch buttons: each copy's status holds its button name, and its width
	/// field holds its size factor.
	/// </summary>
	SpriteObject[] buttons;
	/// <summary>
	/// Percentage labels, one per copy at the same index, each parented to that copy.
	/// </summary>
	SpriteObject[] scaleText;

	/// <summary>
	/// Per-finger drag record: start is the first touch point, pos the latest, and holdPos the
	/// offset from the copy's centre to the finger so the copy does not jump on grab.
	/// </summary>
	class TouchHold
	{
		public Vector2 start;
		public Vector2 pos;
		public SpriteObject hold;
		public Vector2 holdPos;

		public TouchHold (Vector2 start, SpriteObject hold, Vector2 holdPos)
		{
			this.start = start;
			pos = start;
			this.hold = hold;
			this.holdPos = holdPos;
		}
	}
	Dictionary<int, TouchHold> touchHolds = new Dictionary<int, TouchHold> ();

	TouchButtons tb;
	int gridWidth;
	int gridHeight;
	SpriteObject grid;

	SpriteObject infoText;
	/// <summary>
	/// Y in menu units of the grid's top edge; touches at or above it are not passed to the menu.
	/// </summary>
	int limitY;
	int buttonMaxWidth;

	public override void Init (Main inMain)
	{
		menuId = "TouchMenu";
		menuWidth = 2;

		if (!inMain.touchButtons.active)
			inMain.touchButtons.SetActive ();

		// Entry order fixes the cases in ClickStart and the se indices rewritten by UpdateAlpha,
		// UpdateVolume and UpdateSyle.
		se = new string[]{ inMain.gameText.GetString ("style") + ": ", inMain.gameText.GetString ("reset"), inMain.gameText.GetString ("buttonSound") + ": " + Mathf.RoundToInt (inMain.touchButtons.buttonVolume * 100f) + "%", inMain.gameText.GetString ("flip"), inMain.gameText.GetString ("opacity") + ": " + Mathf.RoundToInt (inMain.touchButtons.buttonAlpha * 100f) + "%", inMain.gameText.GetString ("confirm")  };
		switch (inMain.touchButtons.ver)
		{
		case 0:
			se [0] += inMain.gameText.GetString ("standard");
			break;
		case 1:
			se [0] += inMain.gameText.GetString ("arcadeRed");
			break;
		case 2:
			se [0] += inMain.gameText.GetString ("arcadeBlue");
			break;
		}
		base.Init (inMain);

		// Example: screenHeight 1080 with maxRes 3 gives -36.
		limitY = -gfx.screenHeight / (maxRes * 10);

		// The grid spans the full width and 60% of the height in menu pixels; e.g. 1920 by 1080 at
		// maxRes 3 gives 640 by 216.
		Texture2D tex = new Texture2D (gfx.screenWidth / maxRes, Mathf.CeilToInt (gfx.screenHeight * 0.6f / maxRes), TextureFormat.RGBA32, false);
		tex.filterMode = FilterMode.Point;
		tex.wrapMode = TextureWrapMode.Clamp;

		Color32 aLine = new Color32 (49, 91, 82, 255);
		Color32 aPoint = new Color32 (22, 59, 50, 128);
		Color32 aClear = new Color32 (0, 0, 0, 0);

		for (int x = 0; x < tex.width; x++) {
			tex.SetPixel(x, tex.height - 1, aLine);
		}
		// y counts rows down from the top, so row height - (y + 1) starts just under the top line;
		// every tenth column and row gets a half-transparent mark.
		for (int x = 0; x < tex.width; x++) {
			for (int y = 1; y < tex.height; y++) {
				tex.SetPixel(x, tex.height - (y + 1), x % 10 == 9 || y % 10 == 0 ? aPoint : aClear);
			}
		}
		tex.Apply ();

		// Pivot (0.5, 1) hangs the texture down from its top edge at limitY.
		grid = new SpriteObject (main, "TouchGrid", Sprite.Create(tex, new Rect (0, 0, tex.width, tex.height), new Vector2(0.5f, 1f), 1), 0, limitY, content.transform, "Menu", orderOffset, 1, 1, true);


		infoText = new SpriteObject (main, "TouchInfo", main.gfx.GetSmallTextSpriteSplit (inMain.gameText.GetString ("touchInfo"), 0, "center", "center", "bottom", true), 0, limitY - 2, content.transform, "Menu", orderOffset + 50, 1, 1, true);

		tb = main.touchButtons;
		buttons = new SpriteObject[6];

		buttons [0] = ReplicateButton ("joystick");
		buttons [1] = ReplicateButton ("jump");
		buttons [2] = ReplicateButton ("shoot");
		buttons [3] = ReplicateButton ("throw");
		buttons [4] = ReplicateButton ("action");
		buttons [5] = ReplicateButton ("dash");

		scaleText = new SpriteObject[buttons.Length];
		for (int i = 0; i < buttons.Length; i++) {
			// Label order 55 draws above the copies at 50.
			scaleText [i] = new SpriteObject (main, buttons [i].status + "ButtonScale", null, 0, 0,  buttons[i].GetTransform (), "Menu", 55 + orderOffset,  maxRes, maxRes, true);
			UpdateScaleText (i);
		}

		RepositionButtons ();

		UpdateList ();
	}

	void RepositionButtons ()
	{
		for (int i = 0; i < selectionObjects.Length; i++) {
			// Two columns: even entries 21 units from the left edge, odd ones right-aligned 21
			// from the right, with rows of two stepping 20 units up from 14 above the bottom; e.g.
			// entry 3 is in the right column, row 1.
			selectionObjects [i].SetPos (i % 2 == 0 ? -gfx.screenWidth / (2 * maxRes) + 21 : gfx.screenWidth / (2 * maxRes) - selectionObjects [i].renderer.size.x - 21, -gfx.screenHeight / (2 * maxRes) + (i / 2) * 20 + 14);
		}

		float newMax = 0;
		for (int i = 0; i < se.Length; i++) {
			if (selectionObjects [i].renderer.bounds.size.x / maxRes > newMax)
				newMax = selectionObjects [i].renderer.bounds.size.x / gfx.maxRes;
		}
		// The stored width only grows, and only when the widest entry exceeds it by more than 15.
		if (buttonMaxWidth + 15 < newMax)
			buttonMaxWidth = (int)newMax;
	}

	public SpriteObject ReplicateButton (string inVer)
	{
		// The copy takes the live button's sprite, position, scale and alpha; y is flipped against
		// screen height, and Save flips it back.
		StandardTouchButton tbParent = tb.GetButton (inVer);

		SpriteObject button = new SpriteObject (main, "Assign" + inVer + "Button", tbParent.GetSprite (), 0, 0, (Transform)null, "Menu", (int)(50 + orderOffset), 0, 0, true);
		button.status = inVer;
		button.SetParent (null, false);
		button.SetPos (tbParent.pos.x, gfx.screenHeight - tbParent.pos.y);
		// width stores the size factor alone; the displayed scale is buttonScale.x times it.
		button.width = tbParent.scale;
		button.SetScale (tb.buttonScale.x * tbParent.scale);
		button.SetAlpha (tb.buttonAlpha);

		return button;
	}

	public void UpdateScaleText (int index)
	{
		SpriteObject button = buttons [index];
		SpriteObject text = scaleText [index];

		text.SetSprite (gfx.GetSmallTextSprite (Mathf.RoundToInt (button.width * 100f) + "%", 4));
		// Dividing by the size factor cancels the copy's own factor, so every label ends at the
		// same size; the label sits centred under the button.
		text.SetScale (maxRes / button.width);
		text.SetPos (-text.renderer.bounds.size.x / 2, -button.renderer.size.y / 2);
	}

	public void UpdateScaleText (string inVer)
	{
		for (int i = 0; i < buttons.Length; i++) {
			if (buttons [i].status == inVer) {
				UpdateScaleText (i);
				return;
			}
		}
	}

	public void Save ()
	{
		Preferences pref = preferences;
		for (int i = 0; i < buttons.Length; i++) {
			string ver = buttons [i].status;

			// Positions are stored as screen fractions, with y inverted as 1 - y / height to match
			// ReplicateButton; e.g. x 480 on a 1920-wide screen stores 0.25.
			pref.SetFloat (ver + "X_p0", buttons [i].x / gfx.screenWidth);
			pref.SetFloat (ver + "Y_p0", 1 - buttons [i].y / gfx.screenHeight);
			pref.SetFloat (ver + "Scale_p0", buttons [i].width);
		}
		// Lets the live buttons pick up the new preferences.
		tb.UpdateVisual ();
	}

	public void ResetKeys ()
	{
		Preferences pref = preferences;
		for (int i = 0; i < buttons.Length; i++) {
			string ver = buttons [i].status;

			pref.DeleteKey (ver + "X_p0");
			pref.DeleteKey (ver + "Y_p0");
			pref.DeleteKey (ver + "Scale_p0");
		}
		tb.UpdateVisual ();

		// Sets opacity to 60%, click volume to 50% and style to standard, each of which also
		// writes its preference.
		UpdateAlpha (0.6f);
		UpdateVolume (0.5f);
		UpdateSyle(0);
	}

	public override bool UseFade ()
	{
		return true;
	}

	public override bool ClickStart (int player, int button)
	{
		if (InputDenied (player) || button != 0)
			return false;

		switch (sf) {
		case 0:
			UpdateSyle ((tb.ver + 1));
			return true;
		case 1:
			ResetKeys ();
			// Reopens the page so the copies are rebuilt from the reset preferences.
			Replace (new TouchMenu ());
			return true;
		case 2:
			// Steps up by 10%; past 100% UpdateVolume wraps it to 0. The sound then plays at the
			// new level.
			UpdateVolume ((tb.buttonVolume + 0.1f));
			main.snd.PlayMenuSound ("ButtonDown1", tb.buttonVolume);
			break;
		case 3:
			// Mirrors each copy horizontally; e.g. x 100 on a 1920-wide screen becomes 1820.
			for (int i = 0; i < buttons.Length; i++) {
				buttons [i].SetPosX (gfx.screenWidth - buttons [i].x);
			}
			return true;
		case 4:
			UpdateAlpha (tb.buttonAlpha + 0.1f);
			return true;
		case 5:
			Save ();
			Resume ();
			return true;
		default:
			ClickBack (player);
			return true;
		}
		return false;
	}

	public override bool ClickBack (int player)
	{
		if (InputDenied (player))
			return false;

		Resume ();
		return true;
	}

	public override bool TouchBegin (Touch touch)
	{
		int index = -1;
		float nearest = float.MaxValue;
		Vector2 holdPos = Vector2.zero;

		for (int i = 0; i < buttons.Length; i++) {
			// A copy is hit when the touch is within half its rendered width of its centre, and
			// the nearest such copy is grabbed.
			float newNearest = Vector2.Distance (new Vector2 (buttons [i].x, -buttons [i].y), touch.position);
			if (newNearest < nearest) {
				if (newNearest < buttons [i].renderer.bounds.size.x / 2) {
					nearest = newNearest;
					index = i;
					holdPos = new Vector2 (touch.position.x - buttons[i].x, -touch.position.y - buttons[i].y);
				}
			}
		}
		if (index >= 0) {
			touchHolds.Add (touch.fingerId, new TouchHold (touch.position, buttons [index], holdPos));
			return false;
		} else {
			// Touches that miss every copy reach the base menu only below limitY.
			if (touch.position.y >= limitY)
				return false;
		}

		return base.TouchBegin (touch);
	}

	public override bool TouchMove (Touch touch)
	{
		if (!touchHolds.ContainsKey (touch.fingerId))
			return base.TouchMove (touch);

		// Keeps the grab offset, then resolves overlaps before clamping, so the dragged copy ends
		// up inside the screen.
		touchHolds [touch.fingerId].hold.SetPos (touch.position.x - touchHolds [touch.fingerId].holdPos.x, -touch.position.y - touchHolds [touch.fingerId].holdPos.y);
		touchHolds [touch.fingerId].pos = touch.position;

		CollisionUpdate ();
		KeepInBounds (touchHolds [touch.fingerId].hold);

		return false;
	}


	public override bool TouchEnd (Touch touch)
	{
		if (!touchHolds.ContainsKey (touch.fingerId))
			return base.TouchEnd (touch);

		TouchHold th = touchHolds [touch.fingerId];
		// A release within 5% of tb.cm of the start counts as a tap and raises the size factor by
		// 0.1; at 1.3 or above it wraps to 0.7.
		if (Vector2.Distance (th.start, touch.position) < tb.cm * 0.05f) {
			th.hold.width = th.hold.width >= 1.3f ? 0.7f : th.hold.width + 0.1f;
			th.hold.SetScale (tb.buttonScale.x * th.hold.width);
			UpdateScaleText (th.hold.status);

			CollisionUpdate ();
			KeepInBounds (th.hold);
		}
		touchHolds.Remove (touch.fingerId);

		return false;
	}

	public override bool TouchCancel (Touch touch)
	{
		// Drops the drag record; the copy stays where it was last moved.
		touchHolds.Remove (touch.fingerId);
		return base.TouchCancel(touch);
	}



	public void CollisionUpdate ()
	{
		// Five passes over all 15 pairs of the six copies, since one push can move a copy into a
		// third.
		for (int i = 0; i < 5; i++) {
			for (int j = 0; j < buttons.Length - 1; j++) {
				for (int z = j + 1; z < buttons.Length; z++) {
					ButtonInteract (buttons [j], buttons [z]);
				}
			}
		}
	}

	public void ButtonInteract (SpriteObject a, SpriteObject b)
	{
		// Overlap is the mean of the two rendered widths minus the centre distance; e.g. widths 40
		// and 40 at distance 30 give 10, so each copy moves 5 away from the other.
		float interact = (a.renderer.bounds.size.x + b.renderer.bounds.size.x) / 2 - Vector2.Distance (new Vector2 (a.x, a.y), new Vector2 (b.x, b.y));
		if (interact > 0) {
			Vector2 dir = new Vector2 (a.x - b.x, a.y - b.y);
			// Copies with identical centres get a zero direction and are not separated.
			dir = dir.normalized;
			dir *= interact * 0.5f;

			a.SetPos (a.x + dir.x, a.y + dir.y);
			b.SetPos (b.x - dir.x, b.y - dir.y);

			KeepInBounds (a);
			KeepInBounds (b);
		}
	}

	public void UpdateAlpha (float value)
	{
		// Works in whole percents plus 110, modulo 110, so values run from 0 to 100% and 110%
		// wraps to 0; e.g. 0.6 gives 170 % 110 = 60, which is 0.6.
		tb.buttonAlpha = (110 + Mathf.RoundToInt (value * 100)) % 110 / 100f;

		for (int i = 0; i < buttons.Length; i++) {
			buttons [i].SetAlpha (tb.buttonAlpha);
		}

		preferences.SetFloat ("touchButtonAlpha", tb.buttonAlpha);
		se [4] = main.gameText.GetString ("opacity") + ": " + Mathf.RoundToInt (tb.buttonAlpha * 100) + "%";
		UpdateSelection (4);
	}

	public void UpdateVolume (float value)
	{
		tb.buttonVolume = (110 + Mathf.RoundToInt (value * 100)) % 110 / 100f;

		preferences.SetFloat ("touchButtonVolume", tb.buttonVolume);
		se [2] = main.gameText.GetString ("buttonSound") + ": " + Mathf.RoundToInt (tb.buttonVolume * 100) + "%";
		UpdateSelection (2);
	}

	public void UpdateSyle (int value)
	{
		// Wraps the style into 0 to 2; e.g. 2 + 1 gives 6 % 3 = 0.
		tb.SetVer ((3 + value) % 3);

		preferences.SetInt ("touchButtonVer", tb.ver);
		se [0] = main.gameText.GetString ("style") + ": ";
		switch (tb.ver) {
		case 0:
			se [0] += main.gameText.GetString ("standard");
			break;
		case 1:
			se [0] += main.gameText.GetString ("arcadeRed");
			break;
		case 2:
			se [0] += main.gameText.GetString ("arcadeBlue");
			break;
		}
		for (int i = 0; i < buttons.Length; i++) {
			// Copies take the new style's sprites, looked up by their stored names.
			buttons [i].SetSprite (tb.GetButton (buttons [i].status).GetSprite ());
		}

		UpdateSelection (0);
	}

	public void KeepInBounds (SpriteObject button)
	{
		float halfSize = button.renderer.bounds.size.x / 2;
		// Keeps the whole copy on screen horizontally, and vertically between 40% of screen height
		// and the far edge, each bound inset by half the rendered width.
		button.SetPos (Mathf.Clamp (button.x, halfSize, gfx.screenWidth - halfSize), Mathf.Clamp (button.y, gfx.screenHeight * 0.4f + halfSize, gfx.screenHeight - halfSize));
	}

	public override void Kill ()
	{
		// The copies were detached from any parent, so they and their labels are destroyed here
		// before the base page.
		if (buttons != null) {
			for (int i = 0; i < buttons.Length; i++) {
				buttons [i].Kill ();
			}
			buttons = null;
		}
		if (scaleText != null) {
			for (int i = 0; i < scaleText.Length; i++) {
				scaleText [i].Kill ();
			}
			scaleText = null;
		}
		if (grid != null) {
			grid.Kill ();
			grid = null;
		}
		if (infoText != null) {
			infoText.Kill ();
			infoText = null;
		}

		base.Kill ();
	}

	protected override void UpdateSelection (int inIndex)
	{
		base.UpdateSelection (inIndex);
		RepositionButtons ();

		// Re-pins the rebuilt entry's x because a changed label width shifts the right-column
		// alignment, then moves the selection skull if this entry has focus.
		selectionObjects [inIndex].SetPosX (inIndex % 2 == 0 ? -gfx.screenWidth / (2 * maxRes) + 21 : gfx.screenWidth / (2 * maxRes) - selectionObjects [inIndex].renderer.size.x - 21);

		if (ShowSelection () && sf == inIndex) {
			mainMenu.SetSkullPosition ((int)selectionObjects [sf].x - 8, (int)selectionObjects [sf].y - 3, content.transform);
		}
	}
}
