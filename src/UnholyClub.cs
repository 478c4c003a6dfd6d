/*
 * Animates a club thrown across the arena. Start places it and eases x toward a target, and
 * FrameEvent advances the air phase each frame. When the club arrives, it switches to a wall
 * sprite, shakes the camera and sprays debris. The club reuses the goalie's frame array, so the
 * goalie must exist before construction, and a player hit makes the goalie cheer.
 */
using UnityEngine;

public class UnholyClub
{
	/// <summary>
	/// Indices into the goalie's frames used while the club is in the air.
	/// </summary>
	private int[] anims = {
		73,
		74,
		75,
		76
	};
	
	private Main main;
	private Gfx gfx;
	private Game game;
	private UnholySystem unholySystem;
	private UnholyGoalie unholyGoalie;
	private Sprite[] frames;

	private SpriteObject club;
	private float x;
	private float y;

	private string status;
	private int time;
	private int frameNr;
	private bool clubOn;
	private Easing easeX;
	private int dir;

	public UnholyClub(Main inMain, UnholySystem inUnholySystem)
	{
		main = inMain;
		gfx = main.gfx;
		game = main.game;
		unholySystem = inUnholySystem;
		unholyGoalie = unholySystem.unholyGoalie;
		frames = unholyGoalie.frames;

		club = new SpriteObject(main, "club");
		easeX = new Easing(0);
	}


	/// <summary>
	/// FrameEvent does nothing until this runs, because this call sets clubOn and resets the timer
	/// and the frame cycle.
	/// </summary>
	public void Start(float inX, float inY, float inToX, int inDir = 1)
	{
		x = inX;
		y = inY;
		dir = inDir;
		status = "air";
		time = 0;
		frameNr = 0;
		club.SetSprite(frames[ anims[0] ]);
		club.SetActive(true);
		club.SetPos(x, y);
		club.SetDir(inDir, false);
		easeX.Start(x, (int)inToX, 60, true, false, false);
		clubOn = true;
	}


	public void Stop()
	{
		status = "idle";
		club.SetActive(false);
	}


	public void Kill()
	{
		if (club != null) {
			club.Kill();
			club = null;
		}

		main = null;
		gfx = null;
		game = null;
		unholyGoalie = null;
		unholySystem = null;
	}


	public void FrameEvent()
	{
		// clubOn stays true after Stop, so time keeps counting, but only the air status does any
		// work.
		if (!clubOn) return;
		time++;
		if (status == "air") DoAir();
	}


	private void DoAir()
	{
		x = easeX.FrameEvent();
		club.SetPosX(x);

		if (time == 20) {
			main.snd.PlayLevelGameSound("StaffThrow", (float)dir * 0.6f);
		}

		// Every 4 frames the cycle advances over the first three entries: at time 4, 8 and 12 the
		// club shows anims[1], anims[2] and anims[0].
		if (time % 4 == 0) {
			frameNr++;
			if (frameNr >= 3) frameNr = 0;
			club.SetSprite(frames[ anims[frameNr] ]);
		}

		if (easeX.IsDone()) {
			club.SetSprite(frames[ 77 ]);
			status = "wall";
			time = 0;
			game.BounceCam(6, 15);
			DoDebris();
			return;
		}

		// The hit box runs 50 either side of x, and from 75 above y to 40 below it.
		if (game.CheckHitPlayers(x - 50, x + 50, y - 75, y + 40, dir, 2, -4, 10, true, true))
		{
			unholyGoalie.StartCheer();
		}
	}


	public void DoDebris()
	{
		// Each branch spawns 32 pieces (8 × 2 plus 4 × 4). With dir 1 they start 8 to 36 right of
		// x and move left at 2 to 8; any other dir starts them 30 left of x moving right.
		if (dir == 1) {
			for (int i = 0; i < 8; i++) {
				game.flyingObjects.StartDebris(5, x + 20 + Random.value * 16, y - 8 - Random.value * 32, -2 - (Random.value * 6), -4 + Random.value * 5);
				game.flyingObjects.StartDebris(6, x + 20 + Random.value * 16, y - 8 - Random.value * 32, -2 - (Random.value * 6), -4 + Random.value * 5);
			}

			for (int i = 0; i < 4; i++) {
				game.flyingObjects.StartDebris(14, x + 8 + Random.value * 16, y - 8 - Random.value * 32, -2 - (Random.value * 6), -4 + Random.value * 4);
				game.flyingObjects.StartDebris(14, x + 8 + Random.value * 16, y - 8 - Random.value * 32, -2 - (Random.value * 6), -4 + Random.value * 4);
				game.flyingObjects.StartDebris(15, x + 8 + Random.value * 16, y - 8 - Random.value * 32, -2 - (Random.value * 6), -4 + Random.value * 4);
				game.flyingObjects.StartDebris(6, x + 8 + Random.value * 16, y - 8 - Random.value * 32, -2 - (Random.value * 6), -4 + Random.value * 4);
			}
		}
		else {
			for (int i = 0; i < 8; i++) {
				game.flyingObjects.StartDebris(5, x - 30, y - 8 - Random.value * 32, 2 + (Random.value * 6), -4 + Random.value * 5);
				game.flyingObjects.StartDebris(6, x - 30, y - 8 - Random.value * 32, 2 + (Random.value * 6), -4 - Random.value * 5);
			}

			for (int i = 0; i < 4; i++) {
				game.flyingObjects.StartDebris(14, x - 30, y - 8 - Random.value * 32, 2 + (Random.value * 6), -4 + Random.value * 4);
				game.flyingObjects.StartDebris(14, x - 30, y - 8 - Random.value * 32, 2 + (Random.value * 6), -4 + Random.value * 4);
				game.flyingObjects.StartDebris(15, x - 30, y - 8 - Random.value * 32, 2 + (Random.value * 6), -4 + Random.value * 4);
				game.flyingObjects.StartDebris(6, x - 30, y - 8 - Random.value * 32, 2 + (Random.value * 6), -4 + Random.value * 4);
			}
		}
	}
}
