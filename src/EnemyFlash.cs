/*
 * A stationary enemy that fires one arcing rocket at a time. The rocket is a separate SpriteObject
 * that DoFrameEvent steps each frame until it touches a player, a moving object or ground. There
 * it explodes with flame damage and spreads fires on the tiles around the impact. rocketActive
 * blocks new shots while one is in flight and is cleared only by ExplodeRocket. Dying detonates a
 * rocket still in flight, and Kill releases the rocket sprite.
 */
using System;

using UnityEngine;

public class EnemyFlash : EnemyStill
{
	public EnemyFlash(Main inMain, int inX, int inY, int inVersion = 20, int inAlternative = 0, string inWeapon = null, int inAmmo = 0, bool inWaitDoor = false,
						int inTriggerX = 0, int inTriggerY = 0, int inAppear = 0, int inAppearX = 0, int inAppearY = 0,
						int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0,
						int inBountyHurt = 0, string inBountyId = null, bool inHealthPickup = false, bool inNoTokenDrop = false,
						int inArmor = 0, string inComment = null, int inCommentTime = 0)
		: base(inMain, inX, inY, inVersion, inAlternative, inWeapon, inAmmo, inWaitDoor, inTriggerX, inTriggerY, inAppear, inAppearX, inAppearY,
						inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, inHealthPickup, inNoTokenDrop, inArmor, false, inComment, inCommentTime)
	{
		snd.AddLevelClipsFromId("law");
		rocket = new SpriteObject(main, "rocket");
	}

	public override void DoFrameEvent()
	{
		base.DoFrameEvent();
		// The rocket runs in DoFrameEvent so it is stepped in every state, not only while
		// attacking.
		if (this.rocketActive)
		{
			this.DoRocket();
		}
	}

	protected override void DoEnemyDying()
	{
		base.DoEnemyDying();
		// A rocket still in flight explodes when its shooter dies.
		if (this.rocketActive)
		{
			this.ExplodeRocket();
		}
	}

	protected override bool CheckAttack()
	{
		if (this.player.PlayerInCover() && this.os.CheckCeaseFire(0f))
		{
			return false;
		}
		float num = Mathf.Abs(this.y - this.player.locY);
		// While outside the screen range it holds fire only at full health, so once damaged it may
		// fire from off screen.
		if (!this.os.IsActiveObjectInScreenRange(this.x, this.y, -100, 0) && this.health == this.startHealth)
		{
			return false;
		}
		if ((num < -32f && !this.lookUp) || num < -64f)
		{
			return false;
		}
		// Vertical reach is 32 px, or up to 64 px when lookDown is set.
		if ((num > 32f && !this.lookDown) || num > 64f)
		{
			return false;
		}
		if (this.CheckFromCover())
		{
			return true;
		}
		this.LookAtPlayer();
		base.SetStandardHitBox();
		// Enters the still_attack state with the flash animation, whose frames DoStillAttack
		// drives.
		this.StartValue("still_attackflash", "still_attack");
		return true;
	}

	protected override void DoStillAttack()
	{
		if (this.CheckCloseAttack())
		{
			return;
		}
		if (this.player.PlayerInCover() && this.os.CheckCeaseFire(0f))
		{
			this.StartStand(false);
			return;
		}
		// Gives up the attack after 600 frames.
		if (this.enemyTime >= 600)
		{
			this.StartStand(false);
			return;
		}
		// Shots are timed for enemyTime 35, 105, 175 and 245. A slot is skipped if the player is
		// within 40 px horizontally or a rocket is still flying.
		if (this.enemyTime % 70 == 35 && (double)Mathf.Abs(this.player.locX - this.x) > 40.0 && !this.rocketActive)
		{
			// Shot number from the timer, e.g. 175 gives 1 + 140/70 = 3. Any slot after the fourth
			// fires nothing.
			int num = 1 + (this.enemyTime - 35) / 70;
			if (num > 4)
			{
				return;
			}
			this.snd.PlayLevelGameSound("LAW", this.x - this.os.GetPlayerCenterX(), 1f);
			this.animNew = "still_attackflashfire";
			this.animCurrent = "change";
			float num2 = 7f;
			float num3 = this.x + 8.5f * (float)this.animDir;
			float num4 = this.y - 35f;
			// Later shots leave slower and from slightly shifted points: speeds 7, 5.4, 4.3 and 3.
			switch (num)
			{
			case 2:
				num2 = 5.4f;
				num3 += (float)(3 * this.animDir);
				break;
			case 3:
				num2 = 4.3f;
				num4 += 3f;
				break;
			case 4:
				num2 = 3f;
				num3 += (float)(3 * this.animDir);
				num4 += 3f;
				break;
			}
			this.os.effects.AddEffect("gunfire1", 2, num3, num4, 0f, 0f, this.animDir, null, "Effects", 0, 0, null, 0, 1f, 1f, null, null);
			// The second and third effects sit 20 px behind the muzzle, facing backwards.
			this.os.effects.AddEffect("gunfire3", 2, num3 - (float)this.animDir * 20f, num4, 0f, 0f, -this.animDir, null, "Enemies2", -1, 0, null, 0, 1f, 1f, null, null);
			this.os.effects.AddEffect("fireblow", 3, num3 - (float)this.animDir * 20f, num4, (float)(-(float)this.animDir * 2), 0f, -this.animDir, null, "Enemies2", -1, 0, null, 0, 1f, 1f, null, null);
			this.rocketActive = true;
			// triggerOn stays set for the whole flight; DoRocket updates triggerX and triggerY
			// each frame.
			this.triggerOn = true;
			this.rocket.SetActive(true);
			this.rocket.SetSprite(this.gfxArray[22]);
			this.rocketX = num3;
			this.rocketY = num4;
			this.rocketSpeedX = (float)this.animDir * num2;
			this.rocket.SetDir(this.animDir, false);
			this.rocketSpeedY = 0f;
		}
	}

	private void DoRocket()
	{
		// Collision is tested before moving, so the rocket explodes at the last position it
		// reached.
		if (this.os.CheckPointCollidePlayers(this.rocketX, this.rocketY, true, true) || this.os.GetMoveObjectType(this.rocketX, this.rocketY) != null || this.os.IsLocGround((int)this.rocketX, (int)this.rocketY, false))
		{
			this.ExplodeRocket();
			return;
		}
		// Gravity of 0.05 per frame; after about 17 frames speedY exceeds 0.8 and the sprite
		// switches to the falling frame.
		this.rocketSpeedY += 0.05f;
		if ((double)this.rocketSpeedY > 0.8)
		{
			this.rocket.SetSprite(this.gfxArray[23]);
		}
		this.rocketX += this.rocketSpeedX;
		this.rocketY += this.rocketSpeedY;
		this.triggerX = (int)this.rocketX;
		this.triggerY = (int)this.player.locY;
		this.rocket.SetPos(this.rocketX, this.rocketY);
	}

	private void ExplodeRocket()
	{
		// Guarded by rocketActive, so later calls (for example from DoEnemyDying) do nothing.
		if (this.rocketActive)
		{
			this.triggerOn = false;
			this.rocketActive = false;
			this.rocket.SetActive(false);
			this.StartFire(this.rocketX, this.rocketY);
			this.os.StartBigExplosion(this.rocketX, this.rocketY, 2, 0f, 0f, "Effects", true, 0, 0, 1f, true);
			this.os.DoBeHurt(new Hurt.Flame(10, this.rocketX, this.rocketY, Hurt.Target.everyone, Hurt.Source.hostile));
			for (int i = 0; i < 10; i++)
			{
				float num = UnityEngine.Random.Range(-30f, 30f);
				this.os.effects.AddEffect("flame", 3, this.rocketX + num, this.rocketY + UnityEngine.Random.Range(-30f, 0f), Mathf.Sign(num) * UnityEngine.Random.value, 1f, 1, null, "Effects", 0, 0, null, 0, 1f, 1f, null, null);
			}
		}
	}

	public void StartFire(float inX, float inY)
	{
		// Converts the impact point to tile coordinates; a wall tile at impact sets inWallFirst
		// for every fire.
		int inX2 = (int)(inX / this.tileSize);
		int num = (int)(inY / this.tileSize);
		bool inWallFirst = false;
		if (this.os.IsWall(this.os.GetTileMaterial(inX2, num), true, false, false))
		{
			inWallFirst = true;
		}
		// For each of three columns, it scans down up to 5 rows from the impact row. It places one
		// fire on the first ground tile that has no ground above it, then stops scanning that
		// column.
		for (int i = -1; i < 2; i++)
		{
			for (int j = 0; j < 5; j++)
			{
				if (this.os.IsGround(this.os.GetTileMaterial(inX2 + i, num + j), false) && !this.os.IsGround(this.os.GetTileMaterial(inX2 + i, num + j - 1), false))
				{
					int inWallDir = 0;
					// Wall side 1 marks a left edge (the leftmost column, or a left neighbour that
					// is empty or covered). 2 marks the same on the right, and 0 is a middle tile
					// with flat ground on both sides.
					if (i == -1 || !this.os.IsGround(this.os.GetTileMaterial(inX2 + i - 1, num + j), false) || this.os.IsGround(this.os.GetTileMaterial(inX2 + i - 1, num + j - 1), false))
					{
						inWallDir = 1;
					}
					else if (i == 1 || !this.os.IsGround(this.os.GetTileMaterial(inX2 + i + 1, num + j), false) || this.os.IsGround(this.os.GetTileMaterial(inX2 + i + 1, num + j - 1), false))
					{
						inWallDir = 2;
					}
					// The outer columns pass 8 and the centre column passes 0 in the argument
					// after the source.
					this.os.effects.GetFire(((float)inX2 + (float)i - 0.5f) * this.tileSize, (float)(num + j) * this.tileSize, Hurt.Source.hostile, Mathf.Abs(i) * 8, ((float)inX2 + (float)i + 0.5f) * this.tileSize, inWallFirst, 240, inWallDir, false);
					break;
				}
			}
		}
	}

	public override void Kill()
	{
		// The rocket sprite is released and the field nulled, so nothing may use it after Kill.
		this.rocket.Kill();
		this.rocket = null;
		base.Kill();
	}

	/// <summary>
	/// True from firing until ExplodeRocket; it gates both firing and DoRocket.
	/// </summary>
	private bool rocketActive;

	private float rocketX;

	private float rocketY;

	private float rocketSpeedX;

	/// <summary>
	/// Starts at 0 on each shot and grows under DoRocket's gravity.
	/// </summary>
	private float rocketSpeedY;

	private SpriteObject rocket;
}
