/*
 * Draws the floating prompt above a revive body: a label, two timer digits, a blinking
 * action-button icon and a progress bar, all children of one parent object that is moved and
 * scaled as a unit. RevivePlayer drives it through StartSign, ShowReviveTime, ShowReviveProgress,
 * StartFadeOut and Clear. FrameEvent ticks the "show" state, which blinks the button and runs the
 * spring-in scale, and the "fadeOut" state, which shrinks the sign over ten frames and then clears
 * it. GenerateText and GenerateButtonArray build the sprites that StartSign and SetActive later
 * choose from.
 */
using UnityEngine;

public class ReviveSign : PlayObject {

	Game	game;
	Gfx		gfx;

	GameObject		sprite;

	GameObject		sign;
	GameObject		nr1;
	GameObject		nr2;
	GameObject		btn;
	GameObject		bar;
	GameObject		text;

	SpriteRenderer	signRenderer;
	SpriteRenderer	nr1Renderer;
	SpriteRenderer	nr2Renderer;
	SpriteRenderer	btnRenderer;
	SpriteRenderer	barRenderer;
	SpriteRenderer	textRenderer;

	Vector3			spritePos;
	Vector3			signPos;
	Vector3			nr1Pos;
	Vector3			nr2Pos;
	Vector3			btnPos;
	Vector3			barPos;
	Vector3			barScale;
	Vector3			textPos;

	string			status;
	int				time;

	float			x;
	float			y;

	/// <summary>
	/// Springy value that DoScale turns into the sign's scale after StartSign starts it.
	/// </summary>
	Boing			sizeBoing = new Boing(0.2f, 0.6f);
	float			sizeVal;
	Vector3			signScale;

	/// <summary>
	/// Entries 0 and 1 are player 1's normal and pressed button sprites, and entries 2 and 3 are
	/// player 2's. The sign shows the rescuer's button, so dead player 1 uses entries 2 and 3.
	/// </summary>
	Sprite[]		btnSprites;
	Sprite[]		textSprites;
	Sprite[]		numberGfx;
	int[]			textWidth;

	int				btnAnim;
	int				showTime;

	RevivePlayer	revivePlayer;

	/// <summary>
	/// Per player, whether the pressed phase of the blink hides the icon instead of showing a
	/// pressed sprite.
	/// </summary>
	bool[]			hidePressed = new bool[2];

// ---------------------------------------------

	public ReviveSign(Main inMain, RevivePlayer inRevivePlayer) {
		
		main	= inMain;
		game	= main.game;
		gfx		= main.gfx;
		
		status = "idle";
		
		revivePlayer	= inRevivePlayer;
		
		sprite			= new GameObject();
		spritePos		= sprite.transform.position;
		sprite.transform.parent = gfx.levelSprite.transform;
		
		sign			= gfx.MakeGameObject("revive sign", null, 0, 0, sprite.transform, "GUI", 0);
		nr1				= gfx.MakeGameObject("revive nr1", null, 0, 0, sprite.transform, "GUI", 0);
		nr2				= gfx.MakeGameObject("revive nr2", null, 0, 0, sprite.transform, "GUI", 0);
		btn				= gfx.MakeGameObject("revive btn", null, 0, 0, sprite.transform, "GUI", 0);
		bar				= gfx.MakeGameObject("revive bar", null, 0, 0, sprite.transform, "GUI", 10);
		text			= gfx.MakeGameObject("revive text", null, 0, 0, sprite.transform, "GUI", 0);
		
		numberGfx		= gfx.GetGameGfx("BigNumbers");

		signRenderer	= sign.GetComponent<SpriteRenderer>();
		nr1Renderer		= nr1.GetComponent<SpriteRenderer>();
		nr2Renderer		= nr2.GetComponent<SpriteRenderer>();
		btnRenderer		= btn.GetComponent<SpriteRenderer>();
		barRenderer		= bar.GetComponent<SpriteRenderer>();
		textRenderer	= text.GetComponent<SpriteRenderer>();
		
		signScale		= sign.transform.localScale;
		nr1Pos			= nr1.transform.localPosition;
		nr2Pos			= nr2.transform.localPosition;
		signPos			= sign.transform.localPosition;
		btnPos			= btn.transform.localPosition;
		barPos			= bar.transform.localPosition;
		barScale		= bar.transform.localScale;
		textPos			= text.transform.localPosition;
		
		GenerateText();
		
		// Fixed local offsets of the children, relative to the parent placed in UpdatePos.
		textPos.y		= 7;
		signPos.x		= -31;
		signPos.y		= -3;
		nr1Pos.y		= 7;
		nr2Pos.y		= 7;
		btnPos.x		= -6;
		btnPos.y		= -13;
		barPos.x		= -30;
		barPos.y		= -3;
		barScale.x		= 30;
		
		signRenderer.sprite		= gfx.GetGameGfxFrame("InfoSign", 6);
		// Digit d is drawn with numberGfx[10 + d], so this entry is the digit 0.
		nr1Renderer.sprite		= numberGfx[10];
		nr2Renderer.sprite		= numberGfx[10];
		
		GenerateButtonArray();

		barRenderer.sprite		= game.hud.GetGfx("revivebar");
		bar.transform.localScale = barScale;
		
		SetActive(false);
	}

// ---------------------------------------------

	public bool Showing() {
		
		return status == "show";
	}

// ---------------------------------------------

	public void UpdateTouchButton(bool inVal) {

		// The touch action button is toggled only when the dead player is player 2, that is, when
		// player 1 is the rescuer.
		if (revivePlayer.playerNr != 2) return;
		
		main.touchButtons.SetActionActive(inVal);
	}

// ---------------------------------------------

	public void GenerateText() {

		// Entry 0 holds the "revive" label and entry 1 the "reboot" label. Their pixel widths are
		// kept so that StartSign can center the text together with the digits.
		textSprites		= new Sprite[2];
		textWidth		= new int[2];

		string	str;
		int[]	size;

		str				= main.gameText.GetString("revive");
		size			= gfx.GetTextSize(str, 0, true);
		textWidth[0]	= size[0];
		textSprites[0]	= gfx.GetTextSprite(str, 1, size, true);
		
		str				= main.gameText.GetString("reboot");
		size			= gfx.GetTextSize(str, 0, true);
		textWidth[1]	= size[0];
		textSprites[1]	= gfx.GetTextSprite(str, 1, size, true);
	}

// ---------------------------------------------

	public void ShowReviveProgress(float inVal) {
		
		if (inVal < 0) inVal = 0;
		
		// A full bar is 61 units wide. For example, 0.5 gives (int)30.5 = 30. Negative values
		// clamp to 0, and values above 1 are not clamped.
		barScale.x = (int)(61 * inVal);
		bar.transform.localScale = barScale;
	}

// ---------------------------------------------

	public void GenerateButtonArray() {
		
		btnSprites = new Sprite[4];

		// Player 1 Action
		
		if (main.gfx.GetUsesIconography(1) == IconographyType.Keyboard) {
		
			btnSprites[0]	= gfx.GetSmallTextSprite(main.mainMenu.KeyCodeToString(main.keyboard.ActionKey_p0), 0, null, true);
			btnSprites[1]	= gfx.GetSmallTextSprite("#k□#", 0, null, true);
			
			// For keyboards the pressed sprite is hidden when its width differs from the key-name
			// sprite's width.
			hidePressed[0]	= !(btnSprites[0].rect.width == btnSprites[1].rect.width);
		}
		else if (main.gfx.GetUsesIconography(1) == IconographyType.Touch) {
		
			btnSprites[0]	= gfx.GetSmallTextSprite("#bF#", 0, null, true);
			btnSprites[1]	= gfx.GetSmallTextSprite("#bf#", 0, null, true);
			
			hidePressed[0]	= false;
		}
		else {

			// Gamepads use the same sprite for both phases, so the blink shows no visible change.
			btnSprites[0]	= gfx.GetSmallTextSprite(main.mainMenu.StringToButtonCode(main.gamepad.GetAssignedActionButton(true)), 0, null, true);
			btnSprites[1]	= gfx.GetSmallTextSprite(main.mainMenu.StringToButtonCode(main.gamepad.GetAssignedActionButton(true)), 0, null, true);
																														
			hidePressed[0]	= false;
		}

		// Player 2 Action

		gfx.SetPlayerButtonTexture(2);

		if (main.gfx.GetUsesIconography(2) == IconographyType.Keyboard) {

			btnSprites[2]	= gfx.GetSmallTextSprite(main.mainMenu.KeyCodeToString(main.keyboard.ActionKey_p1), 0, null, true);
			btnSprites[3]	= gfx.GetSmallTextSprite("#k□#", 0, null, true);

			hidePressed[1]	= !(btnSprites[2].rect.width == btnSprites[3].rect.width);
		}
		else if (main.gfx.GetUsesIconography(2) == IconographyType.Touch) {
		
			btnSprites[2]	= gfx.GetSmallTextSprite("#bF#", 0, null, true);
			btnSprites[3]	= gfx.GetSmallTextSprite("#bf#", 0, null, true);
			
			hidePressed[1]	= false;
		}
		else {

			btnSprites[2]	= gfx.GetSmallTextSprite(main.mainMenu.StringToButtonCode(main.gamepad.GetAssignedActionButton(false)), 0, null, true);
			btnSprites[3]	= gfx.GetSmallTextSprite(main.mainMenu.StringToButtonCode(main.gamepad.GetAssignedActionButton(false)), 0, null, true);

			hidePressed[1]	= false;
		}
		
		gfx.ResetButtonTexture();
	}

// ---------------------------------------------

	void SetActive(bool inVal) {
		
		sprite.SetActive(inVal);

		sign.SetActive(inVal);
		nr1.SetActive(inVal);
		nr2.SetActive(inVal);
		btn.SetActive(inVal);
		
		// Chooses the rescuer's button and centers it horizontally. The offset is applied to the
		// transform later, by UpdatePos or DoShow.
		btnRenderer.sprite	= btnSprites[revivePlayer.playerNr == 1 ? 2 : 0];
		btnPos.x			= -btnRenderer.sprite.rect.width / 2f;

		bar.SetActive(inVal);
		text.SetActive(inVal);
	}

// ---------------------------------------------

	public void Clear() {
		
		SetActive(false);
		status = "idle";
		
		UpdateTouchButton(false);
	}

// ---------------------------------------------

	public override void Kill() {

		game.DestroyGameObject(sign);
		game.DestroyGameObject(nr1);
		game.DestroyGameObject(nr2);
		game.DestroyGameObject(btn);
		game.DestroyGameObject(bar);
		game.DestroyGameObject(text);
		game.DestroyGameObject(sprite);
		
		UpdateTouchButton(false);
		
		sign		= null;
		sprite		= null;
		btnSprites	= null;
		textSprites	= null;
		
		nr1			= null;
		nr2			= null;
		btn			= null;
		
		gfx			= null;
		game		= null;
		main		= null;
		
		isOK		= false;
		// "killed" matches no branch in FrameEvent, and isOK is false, so the object is dropped.
		status		= "killed";
	}

// ---------------------------------------------
	public override bool FrameEvent() {
		
		if (status == "idle") return isOK;
		
		if (status == "show") {
			DoShow();
		}
		else if (status == "fadeOut") {
			DoFadeOut();
		}

		return isOK;
	}

// ---------------------------------------------

	public void StartFadeOut() {

		// Fading out is ignored when already fading or when the sign is not shown.
		if (status == "fadeOut") return;

		if (status == "idle") return;
		
		time = 0;
		
		status = "fadeOut";
		
		UpdateTouchButton(false);
	}

// ---------------------------------------------

	public void StartSign() {
		
		x				= revivePlayer.x;
		// The sign floats 60 pixels above the body, and the spring scale runs with 80.
		y				= revivePlayer.y - 60;
		
		sizeBoing.Start(80);

		SetActive(true);
		
		status			= "show";
		
		UpdateTouchButton(true);
		
		if (revivePlayer.deadPlayer.character == Character.MowMan) {
			// Centers the label plus 16 pixels for the digits. For example, a label 40 wide gives
			// textPos.x = -28, nr1 at 14 and nr2 at 21.
			textPos.x		= -((textWidth[1] + 16) / 2);
			nr1Pos.x		= textPos.x + textWidth[1] + 2;
			nr2Pos.x		= nr1Pos.x + 7;
			textRenderer.sprite		= textSprites[1];
		}
		else {
			textPos.x		= -((textWidth[0] + 16) / 2);
			nr1Pos.x		= textPos.x + textWidth[0] + 2;
			nr2Pos.x		= nr1Pos.x + 7;
			textRenderer.sprite		= textSprites[0];
		}
		
		// Shows the remaining whole seconds as two digits. For example, 1259 frames gives 20,
		// drawn as 2 and 0.
		int		val = Mathf.FloorToInt(revivePlayer.reviveTime / 60f);
		if (val < 0) val = 0;
		
		nr1Renderer.sprite = numberGfx[10 + Mathf.FloorToInt(val / 10)];
		nr2Renderer.sprite = numberGfx[10 + (val % 10)];
		
		UpdatePos();
	}

// ---------------------------------------------

	public void ShowReviveTime() {
		
		int		val = Mathf.FloorToInt(revivePlayer.reviveTime / 60f);
		if (val < 0) val = 0;
		
		// Sprites change only when the second changes.
		if (val != showTime) {
			
			showTime = val;
			nr1Renderer.sprite = numberGfx[10 + Mathf.FloorToInt(showTime / 10)];
			nr2Renderer.sprite = numberGfx[10 + (showTime % 10)];
		}
	}

// ---------------------------------------------

	void DoScale() {

		// A spring value of 0 gives full scale 1, and a value of 20 gives 0.8.
		sizeVal				= (100 - sizeBoing.FrameEvent()) / 100;

		signScale.x			= signScale.y = sizeVal;

		ScaleSign();
	}

// ---------------------------------------------

	void ScaleSign() {

		sprite.transform.localScale = signScale;
	}

// ---------------------------------------------

	void DoShow() {

		btnAnim++;
		
		// Blink cycle: the pressed or hidden phase at 10, the normal sprite at 20, then the count
		// restarts at 1. After the first pass the phases switch every 9 and 10 frames.
		if (btnAnim == 10) {
			
			if (hidePressed[revivePlayer.playerNr == 1 ? 1 : 0]) 	btnRenderer.sprite = null;
			else btnRenderer.sprite = btnSprites[revivePlayer.playerNr == 1 ? 3 : 1];
		}
		else if (btnAnim == 20) {
					
			btnRenderer.sprite	= btnSprites[revivePlayer.playerNr == 1 ? 2 : 0];

			btnPos.x			= -btnRenderer.sprite.rect.width / 2f;
			btn.transform.localPosition = btnPos;

			btnAnim				= 1;
		}
		
		DoScale();
	}

// ---------------------------------------------

	void DoFadeOut() {
		
		time++;
		
		// Frames 1 to 9 shrink the sign from 0.9 to 0.1, and frame 10 clears it.
		if (time < 10) {
			sizeVal				= 1-(time/10f);
			signScale.x = signScale.y = sizeVal;

			ScaleSign();
		}	
		else
		{
			Clear();
		}
	}

// ---------------------------------------------

	void UpdatePos() {

		// Game y grows downward, so it is negated for the scene, and both coordinates snap to
		// whole pixels.
		spritePos.x			= (int)x;
		spritePos.y			= (int)(-y);
		sprite.transform.localPosition = spritePos;

		sign.transform.localPosition = signPos;
		nr1.transform.localPosition = nr1Pos;
		nr2.transform.localPosition = nr2Pos;
		btn.transform.localPosition = btnPos;
		bar.transform.localPosition = barPos;
		text.transform.localPosition = textPos;
	}

// ---------------------------------------------

}
