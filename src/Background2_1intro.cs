using UnityEngine;

/// <summary>
/// Opening of 2-1: while the players wait for the level intro, a train crosses the background
/// from right to left. Once play has started and the train is past the left edge of the view, the
/// object removes itself.
/// </summary>
public class Background2_1intro:PlayObject
{
	private Gfx gfx;
	private Game game;
	private float myRes;

	private SpriteObject train;
	private int time;

	public Background2_1intro(Main inMain)
	{
		main = inMain;

		gfx = main.gfx;
		game = main.game;
		myRes = gfx.myRes;

		Sprite[] frames = gfx.GetLevelGfx("LevelObjects/Anims/area2anim");
		train = new SpriteObject(main, "bgtrain", frames[130], 0, 0, null, "Background", 5, 1f, 1f, true);
		train.SetParent(gfx.bgSprite.transform, false);
		// Starts just past the right edge of the view.
		train.SetPos(-gfx.bgSprite.transform.localPosition.x/myRes + gfx.screenWidth/myRes + 20, 118);
		train.speedX = -2f;
	}

	public override bool FrameEvent()
	{
		time++;
		train.SetPosX(train.x + train.speedX);

		float bgX = -gfx.bgSprite.transform.localPosition.x/myRes;
		string gameStatus = game.GetClosestPlayer(200f, 200f, true).gameStatus;
		// The train keeps going during the intro; after at least 20 frames of play, once it is
		// 400 left of the view, it is removed.
		if (time > 20 && gameStatus != "waitLevelIntro" && train.x - bgX < -400) Kill();

		return isOK;
	}

	public override void Kill()
	{
		if (train != null) {
			train.Kill();
			train = null;
		}
		isOK = false;
	}
}
