/*
 * Shows a background limousine carrying the rider, driving right across the midground in up to two
 * legs. On the first frame, setup picks a start from the player's position or kills the object.
 * After that the object alternates between run, which moves both sprites, and wait, which keeps
 * them hidden. The first leg ends when the player passes x 1200, then waits at 1780 for a player
 * to pass it. The object is removed once the player passes x 3000.
 */
using UnityEngine;

public class CyraLimo : PlayObject
{
	private Gfx gfx;

	private Game game;

	private Snd snd;

	private int waitX;

	private float myRes;

	private Vector2 playerPoint;

	private SpriteObject cyra;

	private SpriteObject limo;

	private Boing cyraBoing;

	private UnityEngine.Sprite[] frames;

	private string status;

	private int stageNr;

	private float x = -30f;

	private float y = 868f;

	private static string RUN = "run";

	private static string WAIT = "wait";

	public CyraLimo(Main inMain)
	{
		this.main = inMain;
		this.gfx = this.main.gfx;
		this.game = this.main.game;
		this.snd = this.main.snd;
		this.myRes = this.gfx.myRes;
		this.frames = this.gfx.GetLevelGfxFrames("Enemies/EnemyCyra", new int[]
		{
			80,
			81
		});
		this.playerPoint = new Vector2(0f, 0f);
		this.cyraBoing = new Boing(0.001f, 1f);
		this.cyraBoing.Start(100f);
		this.limo = new SpriteObject(this.main, "LimoBg", this.gfx.GetLevelGfxFrame("LevelObjects/Anims/area4anim", 161), 0, 868, null, "MidGround", 50, 1f, 1f, true);
		this.cyra = new SpriteObject(this.main, "CyraBg", this.frames[0], 170, 875, null, "MidGround", 50, 1f, 1f, true);
		this.status = "setup";
	}

	public override bool FrameEvent()
	{
		if (this.status == CyraLimo.RUN)
		{
			this.DoRun();
		}
		else if (this.status == CyraLimo.WAIT)
		{
			this.DoWait();
		}
		else if (this.status == "setup")
		{
			this.status = CyraLimo.RUN;
			float playerX = this.game.GetPlayerCenterX();
			float playerY = this.game.GetPlayerCenterY();
			// A player left of x 460 starts leg 0 at the left edge, a player farther right starts
			// leg 1 at 1780, and a player with center y at or below 800 removes the object.
			if (playerY > 800f && playerX < 460f)
			{
				this.x = -30f;
				this.y = 848f;
			}
			else if (playerY > 800f)
			{
				this.x = 1780f;
				this.y = 828f;
				this.stageNr = 1;
			}
			else
			{
				this.Kill();
			}
		}
		return this.isOK;
	}

	private void DoRun()
	{
		this.x += 2.2f;
		// One spring moves the rider and the car in opposite directions, scaled down by 40.
		float bounce = this.cyraBoing.FrameEvent() / 40f;
		this.cyra.SetPos(this.x, this.y + bounce);
		this.limo.SetPos(this.x - 170f, this.y - 7f - bounce);
		if (this.stageNr == 0 && this.game.GetPlayerCenterX() > 1200f)
		{
			this.cyra.SetActive(false);
			this.limo.SetActive(false);
			this.status = CyraLimo.WAIT;
			this.waitX = 1780;
			this.x = 1780f;
			this.y = 828f;
			this.stageNr = 1;
			return;
		}
		if (this.stageNr == 1 && this.game.GetPlayerCenterX() > 3000f)
		{
			this.Kill();
		}
	}

	private void DoWait()
	{
		if (this.game.GetClosestPlayer(this.waitX, this.y, true).locX > this.waitX && this.stageNr == 1)
		{
			this.status = CyraLimo.RUN;
			// DoRun positions the sprites before they are shown, so they appear at the updated
			// spot.
			this.DoRun();
			this.cyra.SetActive(true);
			this.limo.SetActive(true);
		}
	}

	public override void Kill()
	{
		this.isOK = false;
		if (this.cyra != null)
		{
			this.cyra.Kill();
			this.cyra = null;
		}
		if (this.limo != null)
		{
			this.limo.Kill();
			this.limo = null;
		}
		this.frames = null;
		this.cyraBoing = null;
	}
}
