/*
 * An on-screen marker with an arrow that tracks a target point 60 units above the position given
 * to DoSign. The first DoSign call shows it with a size bounce from Boing. Each later frame,
 * DoShow places it over the target, or pins it to the left, right or top screen edge with the
 * matching arrow frame. StartFadeOut shrinks it over 20 frames and then kills it. Stored y values
 * grow downward, so every localPosition uses −y.
 */
using UnityEngine;

public class StashSign : PlayObject {
	
	private Game game;
	private Gfx gfx;
	private GameObject sign;
	private GameObject arrow;
	private Sprite[] frames;
	private SpriteRenderer signRenderer;
	private SpriteRenderer arrowRenderer;
	private Vector3 signPos;
	private Vector3 arrowPos;
	private string status;
	/// <summary>
	/// The arrow direction currently shown; the arrow sprite changes only when this differs.
	/// </summary>
	private string signStatus = "down";
	private int time;
	private float x;
	private float y;
	private float toX;
	private float toY;
	private float myRes;
	private float camWidth;
	private float camHeight;
	private float camX;
	private float camY;
	private float sizeVal;
	private Boing sizeBoing = new Boing(0.2f, 0.8f);
	private Vector3 signScale;
	
	public StashSign(Main inMain) {
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		myRes = gfx.myRes;
		camWidth = game.camWidth;
		camHeight = game.camHeight;
		status = "idle";
		frames = gfx.GetGameGfx("InfoSign");
		sign = gfx.MakeGameObject("stash sign", null, 0, 0, gfx.levelSprite.transform, "GUI", 0);
		arrow = gfx.MakeGameObject("stash arrow", null, 0, 0, gfx.levelSprite.transform, "GUI", 0);
		signRenderer = sign.GetComponent<SpriteRenderer>();
		arrowRenderer = arrow.GetComponent<SpriteRenderer>();
		signPos = sign.transform.localPosition;
		arrowPos = arrow.transform.localPosition;
		signScale = sign.transform.localScale;
		signRenderer.sprite = frames[0];
		arrowRenderer.sprite = frames[2];
		sign.SetActive(false);
		arrow.SetActive(false);
		// The game drives FrameEvent from here on; the return value reports whether the sign is
		// still alive.
		game.ActivatePlayObject(this);
	}
	
	public override void Kill() {
		game.DestroyGameObject(sign);
		game.DestroyGameObject(arrow);
		sign = null;
		arrow = null;
		frames = null;
		gfx = null;
		game = null;
		main = null;
		isOK = false;
		status = "killed";
	}
	
	public override bool FrameEvent() {
		if (status == "idle") {
			return isOK;
		}
		if (status == "show") {
			DoShow();
		} else if (status == "fadeOut") {
			DoFadeOut();
		}
		return isOK;
	}
	
	/// <summary>
	/// Updates the target every call; only the first call, in the idle state, starts the display.
	/// It returns false once the sign has been killed.
	/// </summary>
	public bool DoSign(string inStatus, float inX, float inY) {
		toX = inX;
		toY = inY - 60;
		if (status == "idle") {
			StartSign();    
			return true;
		}
		return isOK;
	}
	
	public void StartFadeOut() {
		time = 0;
		status = "fadeOut";
	}
	
	private void StartSign() {
		sizeBoing.Start(80);
		sign.SetActive(true);
		arrow.SetActive(true);
		status = "show";
		ShowDown();
	}
	
	private void DoScale() {
		// Scale is 1 when the Boing value is 0, and 0.2 when it is 80.
		sizeVal = (100 - sizeBoing.FrameEvent()) / 100;
		signScale.x = signScale.y = sizeVal;
		sign.transform.localScale = signScale;
		arrow.transform.localScale = signScale;
	}
	
	private void DoShow() {
		// camX is divided by myRes while camY is used as it is.
		camX = game.camX / myRes;
		camY = game.camY;
		DoScale();
		x = toX;
		y = toY;
		// With camX 0 and camWidth 320, x below 26 pins the sign to the left edge, x above 294 to
		// the right edge, and a target above camY − 30 to the top.
		if (x < camX + 26) {
			ShowLeft();
		} else if (x > camX + camWidth - 26) {
			ShowRight();
		} else if (y < camY - 30) {
			ShowUp();
		} else {
			ShowDown();
		}
	}
	
	private void DoFadeOut() {
		time++;
		if (time < 20) {
			// Scale falls from 0.95 at frame 1 to 0.05 at frame 19; frame 20 kills the sign.
			sizeVal = 1f - (time / 20f);
			signScale.x = signScale.y = sizeVal;
			sign.transform.localScale = signScale;
			arrow.transform.localScale = signScale;
		} else {
			Kill();
		}
	}
	
	private void ShowLeft() {
		if (signStatus != "left") {
			signStatus = "left";
			arrowRenderer.sprite = frames[3];
		}
		// Keeps the sign between 14 units below the camera top and 16 units above its bottom.
		if (y < camY + 14) {
			y = camY + 14;
		}
		if (y > camY + camHeight - 16) {
			y = camY + camHeight - 16;
		}
		signPos.x = camX + 26;
		signPos.y = -y;
		arrowPos.x = camX + 5;
		arrowPos.y = -y;
		sign.transform.localPosition = signPos;
		arrow.transform.localPosition = arrowPos;
	}

	private void ShowRight() {
		if (signStatus != "right") {
			signStatus = "right";
			arrowRenderer.sprite = frames[4];
		}
		if (y < camY + 14) {
			y = camY + 14;
		}
		if (y > camY + camHeight - 16) {
			y = camY + camHeight - 16;
		}
		signPos.x = camX + camWidth - 26;
		signPos.y = -y;
		arrowPos.x = camX + camWidth - 5;
		arrowPos.y = -y;
		sign.transform.localPosition = signPos;
		arrow.transform.localPosition = arrowPos;
	}
	
	public void Blink(bool inOn) {
		// After Kill the sign reference is null, so Blink does nothing.
		if (!sign) {
			return;
		}
		sign.SetActive(inOn);
		arrow.SetActive(inOn);	
	}
	
	private void ShowDown() {
		if (signStatus != "down") {
			signStatus = "down";
			arrowRenderer.sprite = frames[2];
		}
		if (y < camY + 14) {
			y = camY + 14;
		}
		if (y > camY + camHeight - 16) {
			y = camY + camHeight - 16;
		}
		signPos.x = x;
		signPos.y = -y;
		arrowPos.x = x;
		// The down arrow sits 9 units below the sign, pointing at the target.
		arrowPos.y = -(y + 9);
		sign.transform.localPosition = signPos;
		arrow.transform.localPosition = arrowPos;
	}
	
	private void ShowUp() {
		if (signStatus != "up") {
			signStatus = "up";
			arrowRenderer.sprite = frames[1];
		}
		// Top placement does not clamp y and always uses fixed offsets from the camera top.
		signPos.x = x;
		signPos.y = -(camY + 14);
		arrowPos.x = x;
		arrowPos.y = -(camY + 4);
		sign.transform.localPosition = signPos;
		arrow.transform.localPosition = arrowPos;
		
	}
}
