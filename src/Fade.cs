using UnityEngine;

/// <summary>
/// Full-screen fade on Main's object. FadeIn darkens the screen to black and FadeOut clears it
/// again, each over a number of frames; the optional callback runs when the fade is complete.
/// </summary>
public class Fade : MonoBehaviour
{
	// Frames used when a caller gives no time (0) or a negative one.
	private const int DefaultTime = 40;

	private Main main;
	private SpriteObject black;
	// "off" (clear), "fadeIn", "on" (black) or "fadeOut".
	private string status = "off";
	private string callback;
	private float alpha;
	private float fromAlpha;
	private float toAlpha;
	private int time;
	private int fadeTime;
	private int wait;
	private bool white;

	public void Init(Main inMain)
	{
		main = inMain;
		Gfx gfx = main.gfx;
		black = new SpriteObject(main, "Fade", gfx.blackSprite, 0, 0, main.go.transform, "Menu", 1000, gfx.screenWidth, gfx.screenHeight);
		SetAlpha(0);
	}

	/// <summary>
	/// Starts darkening the screen. Returns false, and changes nothing, while a fade to black is
	/// already running, so its callback is not replaced.
	/// </summary>
	public bool FadeIn(string inCallback = null, int inTime = 0, int inWait = 0)
	{
		if (status == "fadeIn")
			return false;
		StartFade("fadeIn", 1, inCallback, inTime, inWait);
		return true;
	}

	public void FadeOut(string inCallback = null, int inTime = 0, int inWait = 0)
	{
		StartFade("fadeOut", 0, inCallback, inTime, inWait);
	}

	/// <summary>
	/// Keeps the screen as it is for inWaitTime frames, then fades it out.
	/// </summary>
	public void WaitFadeOut(int inWaitTime, string inCallback = null, int inTime = 0)
	{
		FadeOut(inCallback, inTime, inWaitTime);
	}

	public void InstantFadeIn()
	{
		status = "on";
		callback = null;
		SetAlpha(1);
	}

	public void InstantFadeOut()
	{
		status = "off";
		callback = null;
		SetAlpha(0);
	}

	/// <summary>
	/// The fade shows white instead of black until it has cleared again.
	/// </summary>
	public void UseWhite()
	{
		white = true;
		SetAlpha(alpha);
	}

	/// <summary>
	/// Removes the fade at once; a pending callback is dropped. Main.GetFade makes a new one.
	/// </summary>
	public void Kill()
	{
		if (black != null)
		{
			black.Kill();
			black = null;
		}
		callback = null;
		main.EndFade();
	}

	private void StartFade(string inStatus, float inTo, string inCallback, int inTime, int inWait)
	{
		status = inStatus;
		callback = inCallback;
		fromAlpha = alpha;
		toAlpha = inTo;
		time = 0;
		fadeTime = inTime > 0 ? inTime : DefaultTime;
		wait = inWait > 0 ? inWait : 0;
	}

	private void Update()
	{
		if (black == null || (status != "fadeIn" && status != "fadeOut"))
			return;
		if (wait > 0)
		{
			wait--;
			return;
		}
		time++;
		SetAlpha(Mathf.Lerp(fromAlpha, toAlpha, (float)time / fadeTime));
		if (time < fadeTime)
			return;
		if (status == "fadeIn")
		{
			status = "on";
		}
		else
		{
			status = "off";
			white = false;
		}
		string tCallback = callback;
		callback = null;
		Callback(main, tCallback);
	}

	private void SetAlpha(float inAlpha)
	{
		alpha = inAlpha;
		black.renderer.color = white ? new Color(1f, 1f, 1f, alpha) : new Color(0f, 0f, 0f, alpha);
		black.SetActive(alpha > 0);
	}

	/// <summary>
	/// Runs a fade callback by name: the Game methods ResetGame and ForceResetGame; RestartGame
	/// (the pause menu's restart) reloads the level through ResetGame("reloadlevel"), since
	/// Game.RestartGame alone needs a running DevLoader; and DemoSelectStart and DevLevelListStart,
	/// which start the demo select menu and the dev level list.
	/// </summary>
	public static void Callback(Main inMain, string inCallback)
	{
		switch (inCallback)
		{
			case "ResetGame":
				inMain.game.ResetGame();
				break;
			case "ForceResetGame":
				inMain.game.ForceResetGame();
				break;
			case "RestartGame":
				inMain.game.ResetGame("reloadlevel");
				break;
			case "DemoSelectStart":
				inMain.demoSelect.StartMenu();
				break;
			case "DevLevelListStart":
				inMain.devLevelList.StartMenu();
				break;
		}
	}
}
