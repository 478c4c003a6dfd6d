/*
 * Shows a controller picture labelled with the assigned fire, action, jump and throw buttons and
 * with the fixed words pause, cover, move and duck. A settings entry and a back entry sit below
 * it. The picture and labels are created after base.Init and kept in step with the page through
 * the SetVisible and Kill overrides.
 */
using UnityEngine;

public class VisualGamePadMenu : MenuPage
{
	SpriteObject picture;
	SpriteObject[] infoText;

	public override void Init (Main inMain)
	{
		menuId = "VisualGamePadMenu";
		outlineEnabled = true;

		headlineString = inMain.gameText.GetString ("controls");

		se = new string[]{ inMain.gameText.GetString ("settings"), inMain.gameText.GetString ("back") };
		// These minimum sizes apply to the page's menu area.
		menuMinWidth = 320;
		menuMinHeight = 202;

		base.Init (inMain);

		// The picture draws at order 30, with the labels at 40 above it.
		picture = new SpriteObject (main, "GamepadVisual", null, 0, 0, content.transform, "Menu", 30 + orderOffset, 1, 1, true);

		infoText = new SpriteObject[8];
		for (int i = 0; i < 8; i++) {
			infoText[i] = new SpriteObject(main, "InfoText", null, 0, 0, content.transform, "Menu", 40 + orderOffset, 1, 1, true);
		}

		// The picture sits left of centre, and the label positions below are fixed offsets matched
		// to it.
		picture.SetPos (-121, -11);
		picture.SetSprite (Resources.Load<Sprite> ("Menu/ControlsXbox"));

		string s = mainMenu.ButtonToString (main.gamepad.GetAssignedFireButton(true, false));
		// The text size is measured first so that n[0] can right-align a button name against an
		// anchor x; e.g. a 20-wide name at anchor 113 starts at 93.
		int[] n = this.gfx.GetSmallTextSize (s, 0, true);
		infoText [0].SetSprite (this.gfx.GetSmallTextSprite (s, 0, n, true));
		infoText [0].SetPos (113 - n [0], 81);

		s = mainMenu.ButtonToString (main.gamepad.GetAssignedActionButton(true, false));
		n = this.gfx.GetSmallTextSize (s, 0, true);
		infoText [1].SetSprite (this.gfx.GetSmallTextSprite (s, 0, n, true));
		infoText [1].SetPos (121 - n [0], 23);

		s = mainMenu.ButtonToString (main.gamepad.GetAssignedJumpButton(true, false));
		n = this.gfx.GetSmallTextSize (s, 0, true);
		infoText [2].SetSprite (this.gfx.GetSmallTextSprite (s, 0, n, true));
		infoText [2].SetPos (117 - n [0], 52);

		s = mainMenu.ButtonToString (main.gamepad.GetAssignedThrowButton(true, false));
		n = this.gfx.GetSmallTextSize (s, 0, true);
		infoText [3].SetSprite (this.gfx.GetSmallTextSprite (s, 0, n, true));
		infoText [3].SetPos (110 - n [0], -6);

		// The remaining four labels are fixed words placed at fixed left-side positions.
		s = main.gameText.GetString ("pause");
		n = this.gfx.GetSmallTextSize (s, 0, true);
		infoText [4].SetSprite (this.gfx.GetSmallTextSprite (s, 0, n, true));
		infoText [4].SetPos (-28, -18);

		s = main.gameText.GetString ("cover");
		n = this.gfx.GetSmallTextSize (s, 0, true);
		infoText [5].SetSprite (this.gfx.GetSmallTextSprite (s, 0, n, true));
		infoText [5].SetPos (-117, 23);


		s = main.gameText.GetString ("move");
		n = this.gfx.GetSmallTextSize (s, 0, true);
		infoText [6].SetSprite (this.gfx.GetSmallTextSprite (s, 0, n, true));
		infoText [6].SetPos (-120, 52);

		s = main.gameText.GetString ("duck");
		n = this.gfx.GetSmallTextSize (s, 0, true);
		infoText [7].SetSprite (this.gfx.GetSmallTextSprite (s, 0, n, true));
		infoText [7].SetPos (-118, 81);


		for (int i = 0; i < selectionObjects.Length; i++) {
			// Stacks the entries upward from 137 in steps of 20; with two entries they land at 97
			// and 117.
			selectionObjects [i].SetPosY (137 + (i - se.Length) * 20);
		}

		UpdateList ();
	}

	public override void SetVisible (bool inVisible)
	{
		base.SetVisible (inVisible);

		// The null checks let this run before Init creates the sprites and after Kill clears them.
		if (picture != null)
			picture.SetVisible (inVisible);
		if (infoText != null) {
			for (int i = 0; i < infoText.Length; i++) {
				infoText [i].SetVisible (inVisible);
			}
		}
	}

	public override bool ClickStart (int player, int button)
	{
		if (InputDenied (player) || button != 0)
			return false;
		
		// Counting from the end keeps settings second-to-last and back last; settings opens
		// GamePadMenu for the pressing player.
		if (sf == se.Length - 2) {
			mainMenu.AddSubMenu (new GamePadMenu (player, 0), true);
			return true;
		} else if (sf == se.Length - 1) {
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

	public override void Kill ()
	{
		// The picture and labels are destroyed and cleared before the base page, so later
		// SetVisible calls skip them.
		if (picture != null) {
			picture.Kill ();
			picture = null;
		}
		if (infoText != null) {
			for (int i = 0; i < infoText.Length; i++) {
				infoText [i].Kill ();
			}
			infoText = null;
		}

		base.Kill ();
	}
}
