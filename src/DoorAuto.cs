/*
 * Runs a door that shuts behind the player and reopens after a fight. DoFrameEvent steps through
 * the status string in this order: "player", "close", "wait", "toopen", "open" and "done". Each
 * handler resets time when it moves to the next step. When the player is near, the door closes and
 * the music and camera react. It stays shut until the openBounty value reads zero, no hostiles
 * remain in enemiesRect and the door is on screen. The tiles under the door are set on
 * construction and cleared once it is open. The hiddenOn and hiddenLeftOn flags track which hidden
 * areas are registered, so each is removed once.
 */
using System;
using UnityEngine;

public class DoorAuto : GeneralObject
{
	private Sprite[] frames;
	private SpriteObject sprite;
	private string status;
	private int time;
	private int version;
	private string openBounty;
	private Rect hiddenRect;
	private Rect hiddenRectLeft;
	private bool hiddenLeftOn;
	private bool hiddenOn;
	private string inVersion;
	/// <summary>
	/// Stays inactive until the door slams, and from then on DoFrameEvent advances it every frame.
	/// </summary>
	private AnimObject closeEffect;
	private bool runCloseEffect;
	private string startBounty;
	private Rect enemiesRect;

	public DoorAuto(Main inMain, int inX, int inY, int inVersion)
	{
		SetGeneralVars(inMain, inX, inY);
		version = inVersion;
		snd.AddLevelClip ("Effects/Environment/DoorSliding", "Audio/Effects/Environment/DoorSliding");
		snd.AddLevelClip ("GotYouNow", "Audio/Effects/Environment/GotYouNow");
		if (version == 1) {
			openBounty = "train2d";
			startBounty = "doorevent1";
			// Seven frames are loaded, so frame indices 0 to 6 are valid.
			frames = gfx.GetLevelGfxFrames ("LevelObjects/Anims/level_2-2", new int[] {32, 38, 39, 41, 42, 43, 44});
			closeEffect = new AnimObject (main, "area2trash7", 4168, 364, 0, 0, 0, 0, 0, 0, null, 0, null, 1, "", null, 0, 0, null);
			SetTrigger (3830, 368);
			enemiesRect = new Rect (3670, 260, 550, 140);
			hiddenRectLeft = new Rect (3648, 0, 16, 512);
		}
		// The door starts on frames[5], the same frame DoOpen ends on.
		sprite = new SpriteObject (main, "doorAuto", frames [5], inX, inY, null, "Level", 10);
		status = "player";
		// Sets two tile columns at x+16 and x+32, each three rows of 16 starting at y+16, to
		// materials 3 and 11. DoOpen later resets the same six tiles to 0.
		for (int i = 0; i < 3; i++) {
			os.SetTileMaterialFromLoc ((int)(x + 16), (int)(y + 16 + i * 16), 3);
			os.SetTileMaterialFromLoc ((int)(x + 32), (int)(y + 16 + i * 16), 11);
		}
		// A full-height strip 16 wide, starting 48 to the right of the door.
		hiddenRect = new Rect (x + 48, 0, 16, 512);
	}

	public override void Kill()
	{
		frames = null;
		if (sprite != null) {
			sprite.Kill ();
			sprite = null;
		}
		if (hiddenOn) {
			os.RemoveHiddenAreaX (hiddenRect);
			hiddenOn = false;
		}
		if (hiddenLeftOn) {
			os.RemoveHiddenAreaX (hiddenRectLeft);
			hiddenLeftOn = false;
		}
		if (closeEffect != null) {
			closeEffect.Kill ();
			closeEffect = null;
		}
	}

	public override void ActivateObject()
	{
		sprite.SetActive (true);
		// Re-adds the right strip unless the door is done. hiddenRectLeft is not re-added here, so
		// after InactivateObject it returns only through DoWaitPlayer.
		if (!hiddenOn && status != "done") {
			hiddenOn = true;
			os.AddHiddenAreaX (hiddenRect);
		}
	}

	public override void InactivateObject()
	{
		sprite.SetActive (false);
		if (hiddenOn) {
			os.RemoveHiddenAreaX (hiddenRect);
			hiddenOn = false;
		}
		if (hiddenLeftOn) {
			os.RemoveHiddenAreaX (hiddenRectLeft);
			hiddenLeftOn = false;
		}
	}

	public override void DoFrameEvent()
	{
		if (status == "player") {
			DoWaitPlayer ();
		} else if (status == "close") {
			DoClose ();
		} else if (status == "wait") {
			DoWaitOpenBounty ();
		} else if (status == "open") {
			DoOpen ();
		} else if (status == "toopen") {
			DoToOpen ();
		}
		if (closeEffect != null && runCloseEffect) {
			closeEffect.DoFrameEvent ();
		}
	}

	private void DoWaitPlayer()
	{
		// Triggers when the closest player is within 100 units horizontally, measured on either
		// side.
		if (Mathf.Abs (x - os.GetClosestPlayer (x, y).locX) < 100) {
			status = "close";
			time = 0;
			snd.PlayLevelGameSound ("GotYouNow", x - os.GetPlayerCenterX ());
			os.AddHiddenAreaX (hiddenRectLeft);
			hiddenLeftOn = true;
		}
	}

	private void DoWaitOpenBounty()
	{
		// Only an exact zero opens the door.
		if (os.GetBountyHurt (openBounty) == 0) {
			status = "toopen";
			time = 0;
		}
	}

	private void DoToOpen()
	{
		// The counter does not move while hostiles remain in enemiesRect or the door is off
		// screen. The door therefore opens after 31 frames in which both conditions hold, not
		// necessarily consecutive ones.
		if (os.GetActiveHostilesinRect (enemiesRect) > 0) {
			return;
		}
		if (!os.IsInsideScreen (x, y)) {
			return;
		}
		time++;
		if (time > 30) {
			status = "open";
			time = 0;
			snd.PlayLevelGameSound ("Effects/Environment/DoorSliding", x - os.GetPlayerCenterX ());
			sprite.SetSprite (frames [4]);
		}
	}

	private void DoClose()
	{
		time++;
		// The slam plays frames 3, 2 and 0 at ticks 20, 25 and 30. At tick 30 the music, camera
		// bounce and close effect start. Frame 6 at tick 34 and frame 0 at tick 40 give the door a
		// short rebound.
		if (time == 20) {
			sprite.SetSprite (frames [3]);
		}
		if (time == 25) {
			sprite.SetSprite (frames [2]);
		}
		if (time == 30) {
			sprite.SetSprite (frames [0]);
			main.snd.StartEpicMusic (true);
			os.BounceCam (0, 5);
			closeEffect.ActivateObject ();
			runCloseEffect = true;
		}
		if (time == 34) {
			sprite.SetSprite (frames [6]);
		}
		if (time == 40) {
			sprite.SetSprite (frames [0]);
		}
		if (time == 150) {
			// The clip length in seconds times 60 converts it to frames, and 150 of those frames
			// have passed since the clip began in DoWaitPlayer. For example, a 4 s clip gives 240
			// - 150 = 90 frames of portrait.
			os.hud.ShowPortrait (2, "8", (int)(snd.levelClips ["GotYouNow"].length * 60f) - 150);
		}
		if (time == 180) {
			os.SetBountyHurt (startBounty, 0);
			status = "wait";
			time = 0;
		}
	}

	private void DoOpen()
	{
		time++;
		// Shows one frame every 8 ticks, with i = time / 8. Ticks 1, 9, 17 and so on up to 41 show
		// frames 0 to 5, and at frame 5 the door finishes.
		if (time % 8 == 1) {
			int i = time / 8;
			sprite.SetSprite (frames [i]);
			if (i >= 5) {
				status = "done";
				Player ptarget = os.GetRandomPlayer ();
				// The line is played only if the randomly picked player is in play. Nothing
				// retries with the other player.
				if (ptarget.InPlay (false, true)) {
					snd.PlayPlayerLevelClip (ptarget, "special", false, true, true, "AfterShootOut1");
				}
				if (hiddenOn) {
					os.RemoveHiddenAreaX (hiddenRect);
					hiddenOn = false;
				}
				if (hiddenLeftOn) {
					os.RemoveHiddenAreaX (hiddenRectLeft);
					hiddenLeftOn = false;
				}
				snd.GotoLevelMusic ();
				for (int j = 0; j < 3; j++) {
					os.SetTileMaterialFromLoc ((int)(x + 16), (int)(y + 16 + j * 16), 0);
					os.SetTileMaterialFromLoc ((int)(x + 32), (int)(y + 16 + j * 16), 0);
				}
			}
		}
	}
}
