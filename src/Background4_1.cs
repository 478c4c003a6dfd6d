/*
 * Shows a lit zeppelin that drifts slowly across the background until it leaves view. Light and
 * screen animations are created as child objects of the zeppelin, so they move with it. FrameEvent
 * waits out the level intro first: the zeppelin animates during the intro, and starts its steady
 * run after 20 frames once the intro and pause are over. When it passes x = -240, Kill returns the
 * animations, and from then on FrameEvent returns false.
 */
using UnityEngine;
using System.Collections.Generic;

public class Background4_1:PlayObject
{
	private Gfx gfx;
	private Game game;
	private Snd snd;
	private int screenWidth;
	private int screenHeight;
	private float myRes;
	private float midX;
	private float midY;

	private string zepStatus;
	private int time;
	private SpriteObject zep;
	private List<SubAnimLoop> zepAnims;
	private int zepAnimLength;

	public Background4_1(Main inMain)
	{
		main = inMain;

		gfx = main.gfx;
		game = main.game;
		snd = main.snd;

		myRes = gfx.myRes;
		screenWidth = (int)(gfx.screenWidth / myRes);
		screenHeight = (int)(gfx.screenHeight / myRes);
		midX = -gfx.midSprite.transform.localPosition.x/myRes;
		midY = -gfx.midSprite.transform.localPosition.y/myRes;

		zepStatus = "waitintro";

		zepAnims = new List<SubAnimLoop>();

		Sprite[] frames = gfx.GetLevelGfx("LevelObjects/Anims/area4anim");
		zep = new SpriteObject(main, "zep", frames[50], 137, 220, null, "Background", 100, 1f, 1f, true);

		AddZepAnim(frames, "zeppelinlights1", 51, 6);
		AddZepAnim(frames, "zeppelinlights5", 95, 20);
		AddZepAnim(frames, "zeppelinlights3", 106, 18);
		AddZepAnim(frames, "zeppelinlights4", 140, 22);
		AddZepAnim(frames, "zeppelinlights5", 167, 16);
		AddZepAnim(frames, "zeppelinlights4", 173, 16);
		AddZepAnim(frames, "zeppelinlights3", 179, 16);
		AddZepAnim(frames, "zeppelinlights2", 192, 18);
		AddZepAnim(frames, "zeppelinscreen", 100, 51);
		AddZepAnim(frames, "zeppelinlights5", 37, 76);
		AddZepAnim(frames, "zeppelinlights4", 93, 78);
		AddZepAnim(frames, "zeppelinlights3", 163, 71);

		zepAnimLength = zepAnims.Count;

		zep.SetParent(gfx.bgSprite.transform, false);
		zep.SetPos(230, 28);
	
		isOK = true;
	}

	private void AddZepAnim(Sprite[] inFrames, string inAnim, int inX, int inY) {
		AnimValues.AnimData aData = gfx.GetAnimData(inAnim);
		// Each animation is parented to the zeppelin's transform, so the inX and inY offsets are
		// relative to it.
		SubAnimLoop sal = gfx.GetSubAnim(aData.anim, inFrames, 0, 0, "Background", 200, false, 1, 0, 200, false, false);
		sal.so.SetParent(zep.GetTransform(), false);
		sal.so.SetPos(inX, inY);
		zepAnims.Add(sal);
	}

	public override bool FrameEvent()
	{
		if (zepStatus == "run") DoZep();
		else if (zepStatus == "waitintro") {
			time++;
			string gameStatus = game.GetClosestPlayer(200f, 200f, true).gameStatus;
			// Before 20 frames have passed, or while paused, the zeppelin neither moves nor
			// animates, unless the intro is still showing.
			if (time > 20 && gameStatus != "waitLevelIntro" && gameStatus != "pause") {
				zepStatus = "run";
			}
			if (gameStatus == "waitLevelIntro") DoZep();
		}

		return isOK;
	}

	private void DoZep() {
		// From x = 230, moving 0.1 per frame reaches -240 after about 4700 frames.
		zep.SetPosX(zep.x-0.1f);
		foreach (SubAnimLoop sal in zepAnims) {
			sal.FrameEvent();
		}
		if (zep.x<-240) Kill();
	}

	public override void Kill()
	{
		// The null check means that calling Kill again only leaves isOK false.
		if (zep != null) {
			foreach (SubAnimLoop sal in zepAnims) {
				gfx.ReturnSubAnim(sal);
			}
			zepAnims.Clear();
			zepAnims = null;

			zep.Kill();
			zep = null;
		}
		isOK = false;
		
	}
}
