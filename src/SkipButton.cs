using UnityEngine;

/// <summary>
/// Skip prompt for cutscenes and briefs. While enabled, its sign shows in the bottom right corner
/// and a confirm press (player one's jump key or Return, player two's jump key, or Start on a pad)
/// skips; the owner may also pass its own skip trigger to FrameEvent.
/// </summary>
public class SkipButton
{
	private Main main;
	private SpriteObject sign;
	private bool enabled;

	public SkipButton(Main inMain)
	{
		main = inMain;
		Gfx gfx = main.gfx;
		// Screen-fixed like the Hud sprites: no parent, positions in screen pixels.
		sign = new SpriteObject(main, "SkipButton", Resources.Load<Sprite>("GUI/SkipButton"), 0, 0, null, "GUI", 100);
		sign.SetParent(null, false);
		sign.SetScale(gfx.myRes);
		sign.SetPos(gfx.screenWidth - 48 * gfx.myRes, gfx.screenHeight - 16 * gfx.myRes);
	}

	public void Enable()
	{
		enabled = true;
		sign.SetActive(true);
	}

	public void Disable()
	{
		enabled = false;
		sign.SetActive(false);
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	/// <summary>
	/// Called once a frame by the owner; true when the cutscene should be skipped.
	/// </summary>
	public bool FrameEvent(bool inSkipTrigger = false)
	{
		if (inSkipTrigger)
			return true;
		if (!enabled)
			return false;
		return Input.GetKeyDown(main.keyboard.JumpKey_p0) || Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(main.keyboard.JumpKey_p1)
			|| main.gamepad.GetButtonDown(0, GamePad.START) || main.gamepad.GetButtonDown(1, GamePad.START);
	}

	public void Kill()
	{
		sign.Kill();
		sign = null;
	}
}
