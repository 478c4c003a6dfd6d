using UnityEngine;

/// <summary>
/// Letterbox bars for cutscenes on Main's object: a black bar at the top and one at the bottom of
/// the screen. FadeIn slides them in from outside the screen and FadeOut slides them out again,
/// each over a number of frames; ShowBars and HideBars do it at once.
/// </summary>
public class BlackBars : MonoBehaviour
{
	// Bar height in art pixels, and the frames used when a caller gives no time.
	private const int BarHeight = 30;
	private const int DefaultTime = 30;

	public SpriteObject top;
	// "hidden", "fadeIn", "shown" or "fadeOut".
	public string status = "hidden";

	private Main main;
	private Gfx gfx;
	private SpriteObject bottom;
	private string callback;
	private float barHeight;
	// 0 = bars outside the screen, 1 = bars fully in.
	private float open;
	private float fromOpen;
	private float toOpen;
	private int time;
	private int fadeTime;

	public void Init(Main inMain)
	{
		main = inMain;
		gfx = main.gfx;
		barHeight = BarHeight * gfx.myRes;
		top = new SpriteObject(main, "BlackBarTop", gfx.blackSprite, 0, 0, main.go.transform, "GUI", 100, gfx.screenWidth, barHeight);
		bottom = new SpriteObject(main, "BlackBarBottom", gfx.blackSprite, 0, 0, main.go.transform, "GUI", 100, gfx.screenWidth, barHeight);
		SetOpen(0);
	}

	public void ShowBars()
	{
		status = "shown";
		callback = null;
		SetOpen(1);
	}

	public void HideBars()
	{
		status = "hidden";
		callback = null;
		SetOpen(0);
	}

	public void FadeIn(string inCallback = null, int inTime = 0)
	{
		StartFade("fadeIn", 1, inCallback, inTime);
	}

	public void FadeOut(string inCallback = null, int inTime = 0)
	{
		StartFade("fadeOut", 0, inCallback, inTime);
	}

	/// <summary>
	/// Removes the bars; Main.GetBlackbars makes new ones.
	/// </summary>
	public void Kill()
	{
		if (top != null)
		{
			top.Kill();
			top = null;
			bottom.Kill();
			bottom = null;
		}
		callback = null;
		main.EndBlackbars();
	}

	private void StartFade(string inStatus, float inTo, string inCallback, int inTime)
	{
		status = inStatus;
		callback = inCallback;
		fromOpen = open;
		toOpen = inTo;
		time = 0;
		fadeTime = inTime > 0 ? inTime : DefaultTime;
	}

	private void Update()
	{
		if (top == null || (status != "fadeIn" && status != "fadeOut"))
			return;
		time++;
		SetOpen(Mathf.Lerp(fromOpen, toOpen, (float)time / fadeTime));
		if (time < fadeTime)
			return;
		status = status == "fadeIn" ? "shown" : "hidden";
		string tCallback = callback;
		callback = null;
		Fade.Callback(main, tCallback);
	}

	private void SetOpen(float inOpen)
	{
		open = inOpen;
		top.SetPos(0, -barHeight * (1 - open));
		bottom.SetPos(0, gfx.screenHeight - barHeight * open);
		top.SetActive(open > 0);
		bottom.SetActive(open > 0);
	}
}
