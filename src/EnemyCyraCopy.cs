/*
 * A hostile clone that runs as a string-keyed state machine, stepped once per frame by FrameEvent.
 * Each state handler reads a shared time counter that SetAnimAndStatus resets to zero. Start
 * either places the clone at once and plays its "telin" animation, or, given a duration, hides it
 * and waits duration*20 frames before calling Start again. While idle or shooting it kicks a
 * nearby player at most once every two seconds, and other code can call ReadyToShoot and
 * StartShoot to fire volleys. Hits tint the sprite for 8 frames, and at zero health the clone
 * turns to debris.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyCyraCopy : Hurtable
{
	private EnemyCyra cyra;
	/// <summary>
	/// Starting as "dead" makes FrameEvent and IsActive report inactive until Start runs.
	/// </summary>
	private string status = "dead";
	public SpriteObject sprite;
	private Sprite[] frames;
	/// <summary>
	/// Each animation array holds pairs of frame index and frame duration, so entry 2n is a frame
	/// and entry 2n+1 its length.
	/// </summary>
	private Dictionary<string, int[]> anims;
	private string animVer;
	private int[] animArray;
	private int animLength, animTime, animFrame, animFrameNr;
	private bool animate;
	private int duration;
	private int bulletVer, time;
	private int startHealth = 40;
	private float lastKick;
	private Player player;
	private int hitInt;

	public EnemyCyraCopy(Main inMain, EnemyCyra inCyra, Dictionary<string, int[]> inAnims, Sprite[] inFrames)
	{
		SetGeneralVars(inMain, 0, 0);
		isHostile = true;
		SetHitSize(16, 16, 40, 0);
		cyra = inCyra;
		anims = inAnims;
		sprite = new SpriteObject(main, "cyraCopy");
		frames = inFrames;
	}

	public override bool FrameEvent()
	{
		if (status == "dead")
			return false;
		time++;
		player = os.GetClosestPlayer(sprite.x, sprite.y);
		if (animate == true)
			UpdateAnim();
		if (hitInt > 0)
		{
			hitInt--;
			if (hitInt == 0)
				gfx.SetNormalColor(sprite.renderer);
		}
		if (CheckShot())
			return true;
		if (status == "idle" || status == "shoot")
		{
			// The kick needs the player within 30 units on both axes and Time.time more than 2
			// seconds past the last kick.
			if (CheckCloseAttack() == true && player.InPlay(false, true) == true && Time.time > lastKick + 2f)
			{
				lastKick = Time.time;
				SetAnimAndStatus("closeattack", "closeattack");
				return true;
			}
		}
		if (status == "idle")
			DoIdle();
		else if (status == "shoot")
			DoShoot();
		else if (status == "turn")
			DoTurn();
		else if (status == "telin")
			DoTelIn();
		else if (status == "telout")
			DoTelOut();
		else if (status == "closeattack")
			DoCloseAttack();
		else if (status == "waitTelin")
			DoWaitTelIn();
		return true;
	}

	public bool ReadyToShoot()
	{
		if (status == "idle" || status == "turn")
			return true;
		return false;
	}

	public void StartShoot()
	{
		SetAnimAndStatus("shoot", "shoot");
	}

	/// <summary>
	/// Health may go below zero; any hit counts as landed and returns true.
	/// </summary>
	protected override bool DoGetHurt(string inVer, int inVal = 0, int tDir = 0)
	{
		// returns true if sucessfully hit
		health -= inVal;
		if (health <= 0)
		{
			gfx.SetNormalColor(sprite.renderer);
			SetDead();
		}
		else
		{
			hitInt = 8;
			gfx.SetHitColor(sprite.renderer);
		}
		return true;
	}

	private void SetDead()
	{
		SetCanBeHurt(false);
		sprite.SetActive(false);
		status = "dead";
		os.flyingObjects.StartDebrisExplosion(8, sprite.x - 20, sprite.x + 20, sprite.y - 40, sprite.y, 1);
	}

	public void Start(float inX, float inY, int inDuration = 0)
	{
		duration = inDuration;
		health = startHealth;
		if (duration > 0)
		{
			sprite.x = inX;
			sprite.y = inY;
			// The negative time is the delay: a duration of 3 gives -60, and after 60 increments
			// time reaches 0, so DoWaitTelIn calls Start.
			time = -duration * 20;
			status = "waitTelin";
			animate = false;
			InCover = true;
			// Only the logical position is parked far away, so the sprite keeps the target spot,
			// which DoWaitTelIn passes back to Start.
			x = -1000f;
			y = -1000f;
			return;
		}
		SetCanBeHurt(true);
		InCover = false;
		x = inX;
		y = inY;
		Sprite[] array = cyra.frames;
		sprite.Start(inX, inY, 0, 0, 0, "Enemies2", 10, 0, 0, 4);
		sprite.SetSprite(array[0]);
		if (os.GetClosestPlayer(inX, inY).locX > inX)
			sprite.SetDir(1);
		else
			sprite.SetDir(-1);
		SetAnimAndStatus("telin", "telin");
		animate = true;
	}

	private void DoWaitTelIn()
	{
		if (time >= 0)
			Start(sprite.x, sprite.y);
	}

	private void DoTelIn()
	{
		if (time >= 44)
			SetAnimAndStatus("idle", "idle");
	}

	private void DoIdle()
	{
		// Facing is checked once every 20 frames, at time 19, 39 and so on.
		if (time % 20 == 19)
		{
			if ((sprite.direction == 1 && player.locX < x) || (sprite.direction == -1 && player.locX > x))
			{
				SetAnimAndStatus("turn", "turn");
			}
		}
	}

	private void DoTurn()
	{
		// The sprite flips halfway, at frame 5, and shooting starts at frame 10.
		if (time == 5)
			sprite.SetDir(-sprite.direction);
		if (time >= 10)
			SetAnimAndStatus("shoot", "shoot");
	}

	private void DoShoot()
	{
		// A volley is three shots at frames 20, 30 and 40, then the clone returns to idle at frame
		// 80.
		if (time == 20 || time == 40)
			DoDualPistolShoot(1);
		else if (time == 30)
			DoDualPistolShoot(2);
		if (time == 20)
			SetAnim("shoot");
		else if (time == 40)
			SetAnim("returnaim");
		else if (time >= 80)
			SetAnimAndStatus("idle", "idle");
	}

	protected void DoDualPistolShoot(int inVer)
	{
		float tLocY = sprite.direction * 12;
		float tLocZ = 0;
		bulletVer++;
		// Every second bullet gets a tLocZ of 0.6 and the rest get 0.
		if (bulletVer == 2)
		{
			bulletVer = 0;
			tLocZ = 0.6f;
		}
		os.AddEnemyBullet(18, sprite.x + 29 * sprite.direction, sprite.y - 31.5f, tLocY, tLocZ, sprite.direction, 1000, main.gameValues.GetEnemyWeaponPower("dualpistol"), true, 3);
		os.effects.AddEffect("blasterfire2", 3, sprite.x + 32 * sprite.direction, sprite.y - 31, 0, 0, sprite.direction);
		main.snd.PlayLevelGameSound("Blaster", sprite.x - os.GetPlayerCenterX());
	}

	protected bool CheckCloseAttack()
	{
		float tDist = Mathf.Abs(sprite.x - player.locX);
		if (Mathf.Abs(sprite.y - player.locY) > 30f)
			return false;
		if (tDist > 30f)
			return false;
		return true;
	}

	private void DoCloseAttack()
	{
		if (time == 1)
			LookAtPlayer();
		// The hop rises 15 units over 15 frames and eases back down over the next 15.
		if (time <= 15)
			sprite.SetPosY(os.EaseOut(time, y, y - 15, 15));
		else
			sprite.SetPosY(os.EaseIn(time - 15, y - 15, y, 15));
		// Damage can land on any frame from 9 to 25 while the player stays in range.
		if (time > 8 && time < 26 && CheckCloseAttack() == true && player.InPlay(true, false) == true)
		{
			player.SetHit(sprite.direction, 5f, -2f, 20, false, Hurt.Source.hostile);
			os.AddLandEffect((int)player.locX, (int)player.locY - 15, sprite.direction, false);
			snd.PlayPunch();
		}
		if (time >= 30)
		{
			sprite.SetPosY(y);
			SetAnimAndStatus("idle", "idle");
			// SetAnimAndStatus resets time to 0, so setting 30 makes DoIdle's first facing check
			// come at 39, nine frames later.
			time = 30;
		}
	}

	private void DoTelOut()
	{
		if (time >= 145)
			SetAnimAndStatus("telin", "telin");
	}

	private void SetAnimAndStatus(string inAnim, string inStatus)
	{
		status = inStatus;
		SetAnim(inAnim);
		time = 0;
	}

	private void SetAnim(string inVer, bool restartAnim = false)
	{
		animVer = inVer;
		animArray = anims[inVer];
		// animLength counts frame and duration pairs, not array entries.
		animLength = animArray.Length / 2;
		animTime = animArray[1];
		animFrame = 0;
		animFrameNr = animArray[animFrame];
		sprite.SetSprite(frames[animFrameNr]);
	}

	public virtual void UpdateAnim()
	{
		animTime--;
		if (animTime <= 0)
		{
			animFrame++;
			if (animFrame >= animLength)
				animFrame = 0;
			else if (animFrame == animLength - 1)
			{
				int tFrame = animArray[animFrame * 2];
				// A last frame value of 900 switches the animation to "idle" without changing
				// status.
				if (tFrame > 899)
				{
					if (tFrame == 900)
					{
						SetAnim("idle");
						return;
					}
				}
			}
			animTime = animArray[animFrame * 2 + 1];
			// A duration of 1000 becomes 100000, which holds the frame in place.
			if (animTime == 1000)
				animTime = 100000;
			animFrameNr = animArray[animFrame * 2];
			// A frame index of -1 hides the sprite.
			if (animFrameNr == -1)
				sprite.SetSprite(null);
			else
				sprite.SetSprite(frames[animFrameNr]);
		}
	}

	public bool IsActive()
	{
		if (status == "dead")
			return false;
		return true;
	}

	protected virtual void LookAtPlayer()
	{
		if (x > player.locX)
			sprite.SetDir(-1);
		else
			sprite.SetDir(1);
	}

	public void ClearLastCopy()
	{
		sprite.SetActive(false);
		status = "dead";
		SetCanBeHurt(false);
	}

	public override void Kill()
	{
		if (sprite != null)
		{
			// After Kill the sprite field is null, so FrameEvent or Start must not run on this
			// clone again.
			sprite.Kill();
			sprite = null;
		}
		animate = false;
	}
}
