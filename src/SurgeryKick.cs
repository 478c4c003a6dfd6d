/*
 * Animates a player avatar hopping from one point to another over 40 frames, then hands over to
 * the real player object. Callers give it frames with SetSprites before Start, then call
 * FrameEvent every frame until it returns false; Reset stops it early. The version passed to Start
 * decides whether a player is added at the landing spot or an existing one starts its intro,
 * facing the travel direction.
 */
using UnityEngine;

public class SurgeryKick
{
	Main main;
	Game game;
	int playerNr;
	SpriteObject avatar;
	Sprite[] frames;
	float x;
	float y;
	float toX;
	float toY;
	int dir;
	int time;
	string status;
	Easing jumpEase;
	float jumpY;
	float speedX;
	float speedY;
	bool isOK;
	bool useTint;
	int tint;
	string kickVersion;

	public SurgeryKick(Main inMain, int inPlayerNr)
	{
		main = inMain;
		playerNr = inPlayerNr;
		game = main.game;

		avatar = new SpriteObject(main, "surgeryKick");
		jumpEase = new Easing(0);
	}

	public void Start(string inVersion, float inX, float inY, float inToX, float inToY)
	{
		kickVersion = inVersion;
		useTint = game.useTint;
		tint = -1;
		x = inX;
		y = inY;
		toX = inToX;
		toY = inToY;
		// Motion is split into 40 equal steps; from x 100 to 300 that is 5 per frame and dir 1,
		// while zero horizontal travel gives dir -1.
		speedX = (toX - x) / 40f;
		speedY = (toY - y) / 40f;
		dir = speedX > 0 ? 1 : -1;
		// The sprite array from SetSprites must hold at least 45 frames for indexes 43 and 44.
		avatar.SetSprite(frames[43]);
		avatar.SetPos(x, y);
		avatar.SetActive(true);
		avatar.SetDir(dir);

        if (useTint)
        {
            main.gfx.SetNormalTintColor(avatar.renderer);
        }
        else
        {
            main.gfx.SetNormalColor(avatar.renderer);
        }

		status = "jump";
		time = 0;
		// The easing value is subtracted from y as hop height and restarted toward 0 at frame 20.
		jumpEase.Start(0, 20, 20, false, false, true);
		isOK = true;
	}

	public void SetSprites(Sprite[] inFrames)
	{
		frames = inFrames;
	}

	public bool FrameEvent()
	{
		if(status == "jump")
		{
			DoJump();
		}

		return isOK;
	}

	void DoJump()
	{
		time ++;
		x += speedX;
		y += speedY;
		jumpY = jumpEase.FrameEvent();

		avatar.SetPos(x, y - jumpY);

		if(useTint)
		{
			// Tint is sampled 20 pixels above the path point and reapplied only when it changes.
			int tempTint = game.GetTint(x, y - 20);

			if(tempTint != tint)
			{
				tint = tempTint;
				game.SetTint(avatar.renderer, tint);
			}
		}

		if(time == 20)
		{			
			jumpEase.Start(20, 0, 20, false, true);
			avatar.SetSprite(frames[44]);
		}

		// Any version other than "second" or "both" just ends the animation here.
		if(time == 40)
		{
			if(kickVersion == "second")
			{
				AddPlayer();
			}
			else if(kickVersion == "both")
			{
				ShowPlayer();
			}
			
			avatar.SetSprite(null);
			avatar.SetActive(false);
			status = "idle";
			time = 0;
			isOK = false;
		}
	}

	void AddPlayer()
	{
		if(playerNr == 1)
		{
			game.AddPlayerOne(x, y);
			game.player.SetPlayerDir(dir);
		}
		else
		{
			game.AddPlayerTwo(x, y);
			game.playerB.SetPlayerDir(dir);
		}
	}

	void ShowPlayer()
	{
		if(playerNr == 1)
		{
			game.player.IntroStartPlay(true, true);
			game.player.SetPlayerDir(dir);
		}
		else
		{
			game.playerB.IntroStartPlay(true, true);
			game.playerB.SetPlayerDir(dir);
		}
	}

	public void Reset()
	{
		avatar.SetSprite(null);
		avatar.SetActive(false);
		status = "idle";
		time = 0;
		isOK = false;
	}
}
