/*
 * Flashes a start sign in the top right corner while there is no second player. InitLevel shows it
 * and registers it with the game, and FrameEvent then blinks it on an 81-frame cycle until Kill
 * hides it.
 */
using UnityEngine;

public class P2StartSign : PlayObject {
	private Game game;
	private Gfx gfx;
	private int myRes;
	private GameObject sign;
	private int time;
	public bool isOn;
	private string status = "idle";
		
	public P2StartSign(Main inMain) {
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		myRes = gfx.myRes;

		sign = gfx.MakeGameObject("P2Start", "GUI/StartP2", gfx.screenWidth - 76 * myRes, myRes * 4, null, "GUI", 0);
		sign.transform.localScale = gfx.myResVector;
		sign.SetActive(false);
		isOK = false;
	}
	public void InitLevel() {
		sign.SetActive(false);
		status = "idle";
		if (!game.playerOnB) {
			sign.SetActive(true);
			status = "show";
			isOn = true;
			game.ActivatePlayObject(this);
			isOK = true;
			time = 0;
		}
	}
	public override bool FrameEvent() {
		if (!isOK) return false;
		
		time++;
		// After the first cycle the sign is hidden for frames 0 to 29 and shown from 30 to 80.
		if (time == 30) sign.SetActive(true);
		else if (time > 80) {
			sign.SetActive(false);
			time = 0;
		}
		return isOK;
	}
	public override void Kill() {
		if (status == "idle") return;
		sign.SetActive(false);
		status = "idle";
		isOn = false;
		isOK = false;
	}
}
