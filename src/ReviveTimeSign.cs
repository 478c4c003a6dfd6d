/*
 * Shows a sign on the level's GUI layer with a "revive" or "reboot" label, a two-digit count taken
 * from revivePlayer.reviveTime and an arrow pointing at the revive spot. The constructor builds
 * the child objects hidden under one root and renders both labels. StartSign shows them and sets
 * status to "show", so each FrameEvent runs DoShow. DoShow updates the digits, pops the scale in
 * and places the sign over the spot, or pins it to a screen edge when the spot is off camera.
 * StartFadeOut shrinks it; Clear hides it and sets it back to idle.
 */
using UnityEngine;

public class ReviveTimeSign : PlayObject
{
	private Game game;
	private Gfx gfx;

	private GameObject sprite;
	private GameObject sign;
	private GameObject arrow;
	private GameObject nr1, nr2;
	private SpriteRenderer signRenderer, arrowRenderer;
	private SpriteRenderer nr1Renderer, nr2Renderer;
	private Vector3 spritePos;
	private Vector3 signPos, arrowPos;
	private Vector3 nr1Pos, nr2Pos;
	private Sprite[] frames;

	/// <summary>
	/// Remembers which arrow sprite is set, so the sprite is swapped only when the side changes;
	/// "down" matches frames[2] set in the constructor.
	/// </summary>
	private string signStatus = "down";
	private string status;
	private int time;
	private float x;
	private float y;
	private float myRes;
	private float camWidth;
	private float camHeight;
	private float camX;
	private float camY;

	private float sizeVal;

	/// <summary>
	/// sizeBoing drives the pop-in scale; boing drives the vertical bob, which only ShowDown
	/// advances.
	/// </summary>
	private Boing sizeBoing = new Boing(0.2f, 0.6f);
	private float boingY;
	private Boing boing = new Boing(0.005f, 1f);
	private Vector3 signScale;

	private RevivePlayer revivePlayer;

	/// <summary>
	/// Last count drawn, so digit sprites are reassigned only when the count changes; starts at 0,
	/// matching the zero digits set in the constructor.
	/// </summary>
	private int showTime;

	private Sprite[] textGfx;
	private Sprite[] numberGfx;

	private int textWidth;
	private int[] textWidthArray;

	public ReviveTimeSign(Main inMain, RevivePlayer inRevivePlayer)
	{
		main = inMain;
		this.game = main.game;
		this.gfx = main.gfx;
		myRes = gfx.myRes;
		camWidth = game.camWidth;
		camHeight = game.camHeight;
		revivePlayer = inRevivePlayer;

		status = "idle";

		frames = gfx.GetGameGfx("InfoSign");
		sprite = new GameObject();
		spritePos = sprite.transform.position;
		sprite.transform.parent = gfx.levelSprite.transform;
		this.sign = gfx.MakeGameObject("revive sign", null, 0, 0, sprite.transform, "GUI", -10);
		this.arrow = gfx.MakeGameObject("revive arrow", null, 0, 0, sprite.transform, "GUI", -10);
		this.nr1 = gfx.MakeGameObject("revive nr1", null, 0, 0, sprite.transform, "GUI", -10);
		this.nr2 = gfx.MakeGameObject("revive nr2", null, 0, 0, sprite.transform, "GUI", -10);

		numberGfx = gfx.GetGameGfx("SmallNumbers");

		this.signRenderer = sign.GetComponent<SpriteRenderer>();
		this.arrowRenderer = arrow.GetComponent<SpriteRenderer>();
		this.nr1Renderer = nr1.GetComponent<SpriteRenderer>();
		this.nr2Renderer = nr2.GetComponent<SpriteRenderer>();

		signPos = sign.transform.localPosition;
		arrowPos = arrow.transform.localPosition;
		signScale = sign.transform.localScale;
		nr1Pos = nr1.transform.localPosition;
		nr2Pos = nr2.transform.localPosition;

		arrowRenderer.sprite = frames[2];
		nr1Renderer.sprite = numberGfx[10];
		nr2Renderer.sprite = numberGfx[10];

		// Everything stays hidden until StartSign.
		sprite.SetActive(false);
		sign.SetActive(false);
		arrow.SetActive(false);
		nr1.SetActive(false);
		nr2.SetActive(false);

		GenerateText();
	} // Constructor



	/// <summary>
	/// Renders both labels once: index 0 is "revive" and index 1 is "reboot". The pixel widths are
	/// kept so the digits can be placed after the text.
	/// </summary>
	public void GenerateText()
	{
		textGfx = new Sprite[2];
		textWidthArray = new int[2];

		// "Revive"
		string t = main.gameText.GetString("revive");
		int[] size = gfx.GetSmallTextSize(t, 0, true);

		textGfx[0] = gfx.GetSmallTextSprite(t, 1, size, true);
		textWidthArray[0] = size[0];

		// "Reboot"

		t = main.gameText.GetString("reboot");
		size = gfx.GetSmallTextSize(t, 0, true);

		textGfx[1] = gfx.GetSmallTextSprite(t, 1, size, true);
		textWidthArray[1] = size[0];


	} // GenerateText


	public void Clear()
	{
		this.sprite.SetActive(false);
		this.sign.SetActive(false);
		this.arrow.SetActive(false);
		this.nr1.SetActive(false);
		this.nr2.SetActive(false);
		status = "idle";
	} // Clear

	/// <summary>
	/// The "killed" status matches no branch in FrameEvent, which then just returns the cleared
	/// isOK.
	/// </summary>
	public override void Kill()
	{
		this.game.DestroyGameObject(sign);
		this.game.DestroyGameObject(arrow);
		this.game.DestroyGameObject(nr1);
		this.game.DestroyGameObject(nr2);
		this.game.DestroyGameObject(sprite);
		this.sign = null;
		this.arrow = null;
		this.frames = null;
		this.sprite = null;
		this.textGfx = null;
		this.nr1 = null;
		this.nr2 = null;
		this.gfx = null;
		this.game = null;
		this.main = null;
		this.isOK = false;
		status = "killed";
	} // Kill


	public override bool FrameEvent()
	{
		if (status == "idle")
		{
			return isOK;
		}
		else if (status == "show")
		{
			DoShow();
		}
		else if (status == "fadeOut")
		{
			DoFadeOut();
		}

		return isOK;
	} // FrameEvent

	public void StartFadeOut()
	{
		time = 0;
		status = "fadeOut";
	} // StartFadeOut


	public void StartSign()
	{
		// Set text
		signRenderer.sprite = textGfx[(revivePlayer.deadPlayer.character == Character.MowMan ? 1 : 0)];
		// MowMan gets the second label, every other character the first.
		textWidth = textWidthArray[(revivePlayer.deadPlayer.character  == Character.MowMan ? 1 : 0)];

		sizeBoing.Start(80);
		sprite.SetActive(true);
		sign.SetActive(true);
		arrow.SetActive(true);
		nr1.SetActive(true);
		nr2.SetActive(true);
		status = "show";
		boing.Start(24);

		// Places the sign at once, using the x and y that DoShow last stored.
		ShowDown();
	} // StartSign

	private void DoScale()
	{
		// Shrinks the scale by the boing value read as a percent; for example, a value of 20 gives
		// a scale of 0.8.
		sizeVal = (100 - sizeBoing.FrameEvent()) / 100;
		signScale.x = signScale.y = sizeVal;
		ScaleSign();
	} //DoScale

	private void ScaleSign()
	{
		this.sprite.transform.localScale = signScale;
	} // ScaleSign

	private void DoShow()
	{
		// Set numbers
		int val = Mathf.FloorToInt(revivePlayer.reviveTime / 60f);
		if (val < 0) val = 0;
		if (val != showTime)
		{
			showTime = val;
			// Digits sit at numberGfx index 10 plus the digit; for example, 23 uses 12 and 3 uses
			// 13.
			nr1Renderer.sprite = numberGfx[10 + (int)Mathf.Floor(showTime / 10)];
			nr2Renderer.sprite = numberGfx[10 + showTime % 10];
		}

		// camX is divided by myRes, while camY is used as it stands.
		camX = game.camX / myRes;
		camY = game.camY;

		DoScale();
		x = (int)revivePlayer.x;
		y = revivePlayer.y - 30;
		// Side edges take priority: a spot within 26 of the left or right camera edge pins the
		// sign there. Only after that is a spot more than 30 above the camera shown as "up". For
		// example, camX 100 and x 120 gives left.
		if (x < camX + 26)
		{
			ShowLeft();
			return;
		}
		else if (x > camX + (camWidth - 26))
		{
			ShowRight();
			return;
		}
		else if (y < camY - 30)
		{
			ShowUp();
			return;
		}
		else
		{
			ShowDown();
		}
	}

	private void DoFadeOut()
	{
		time++;
		// Frames 1 to 9 scale from 0.9 down to 0.1; at frame 10, Clear hides the sign and returns
		// it to idle.
		if (time < 10)
		{
			sizeVal = 1f - (time / 10f);
			signScale.x = signScale.y = sizeVal;
			ScaleSign();
		}
		else
		{
			Clear();
		}
	} // DoFadeOut

	private void ShowLeft()
	{
		if (signStatus != "left")
		{
			signStatus = "left";
			arrowRenderer.sprite = frames[3];
		}

		// Uses the last bob value and clamps the height to between camY+14 and camY+camHeight-16,
		// so the sign stays on screen.
		float signY = y + boingY / 10;
		if (signY < camY + 14)
		{
			signY = camY + 14;
		}
		if (signY > (camY + camHeight - 16))
		{
			signY = (camY + camHeight - 16);
		}

		spritePos.x = camX;
		// Game y is stored negated in the Unity position.
		spritePos.y = -signY;

		signPos.x = 12;
		signPos.y = 3;

		// The digits follow the text with a 2-pixel gap and sit 6 pixels apart.
		nr1Pos.x = signPos.x + textWidth + 2;
		nr1Pos.y = 3;
		nr2Pos.x = nr1Pos.x + 6;
		nr2Pos.y = 3;
		arrowPos.x = 5;
		arrowPos.y = 0;

		UpdatePos();
	} // ShowLeft

	private void ShowRight()
	{
		if (signStatus != "right")
		{
			signStatus = "right";
			arrowRenderer.sprite = frames[4];
		}

		float signY = y + boingY / 10;
		if (signY < camY + 14)
		{
			signY = camY + 14;
		}
		if (signY > (camY + camHeight - 16))
		{
			signY = (camY + camHeight - 16);
		}

		spritePos.x = (camX + camWidth);
		spritePos.y = -signY;

		// Right-aligns the text so it ends just before the digits at -25 and -19, left of the
		// arrow.
		signPos.x = -27 - textWidth;
		signPos.y = 3;

		nr1Pos.x = -25;
		nr1Pos.y = 3;
		nr2Pos.x = -19;
		nr2Pos.y = 3;
		arrowPos.x = -5;
		arrowPos.y = 0;

		UpdatePos();
	} // ShowRight

	private void ShowDown()
	{
		if (signStatus != "down")
		{
			signStatus = "down";
			arrowRenderer.sprite = frames[2];
		}

		// Only this layout advances the bob, so edge layouts reuse its last value.
		boingY = boing.FrameEvent();
		float signY = y + boingY / 10;
		if (signY < camY + 14)
		{
			signY = camY + 14;
		}
		if (signY > (camY + camHeight - 16))
		{
			signY = (camY + camHeight - 16);
		}

		spritePos.x = ((int)x);
		spritePos.y = -signY;

		// Centres the text plus 14 pixels of digits on x; for example, a width of 30 gives -22,
		// with digits at 10 and 16.
		signPos.x = -(int)((textWidth + 14) / 2);

		nr1Pos.x = signPos.x + textWidth + 2;
		nr2Pos.x = nr1Pos.x + 6;
		signPos.y = 3;
		nr1Pos.y = nr2Pos.y = 3;
		arrowPos.x = 0;
		arrowPos.y = -12;

		UpdatePos();

	} // ShowDown

	private void UpdatePos()
	{
		this.sprite.transform.localPosition = spritePos;
		this.sign.transform.localPosition = signPos;
		this.arrow.transform.localPosition = arrowPos;
		this.nr1.transform.localPosition = nr1Pos;
		this.nr2.transform.localPosition = nr2Pos;
	} // UpdatePos

	/// <summary>
	/// Puts the arrow above the text and the text below it, with no clamping.
	/// </summary>
	private void ShowUp()
	{
		if (signStatus != "up")
		{
			signStatus = "up";
			arrowRenderer.sprite = frames[1];
		}

		float signY = y + boingY / 10;
		spritePos.x = ((int)x);
		spritePos.y = -signY;

		signPos.x = -(int)((textWidth + 14) / 2);
		signPos.y = -11;

		nr1Pos.x = signPos.x + textWidth + 2;
		nr2Pos.x = nr1Pos.x + 6;
		nr1Pos.y = nr2Pos.y = -11;
		arrowPos.x = 0;
		arrowPos.y = -4;

		UpdatePos();
	} // ShowUp
} // ReviveTimeSign
