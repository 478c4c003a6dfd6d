/*
 * Drives a stationary gunner that works as a per-frame state machine keyed on the enemyStatus
 * string, with enemyTime counting frames inside the current state. DoEnemy dispatches each frame
 * to one handler, and most handlers first check for a melee range player, then turning, then
 * attacking, and otherwise fall back to hiding or standing through StartStand. The weapon in
 * gunVersion picks the attack path: M60 bursts, a minigun that spins up and resumes a partial
 * charge through minigunLoadTime, or lobbed grenades. An optional spoken comment can delay the
 * first attack until it has been said.
 */
using UnityEngine;

// Standing Gun Enemies

public class EnemyStill : Enemy
{
	protected string standAnim;

	protected int minigunLoadTime;

	public EnemyStill(Main inMain, int inX, int inY, int inVersion = 0, int inAlternative = 0, string inWeapon = null, int inAmmo = 0, bool inWaitDoor = false,
						int inTriggerX = 0, int inTriggerY = 0, int inAppear = 0, int inAppearX = 0, int inAppearY = 0,
						int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0,
						int inBountyHurt = 0, string inBountyId = null, bool inHealthPickup = false, bool inNoTokenDrop = false,
						int inArmor = 0, bool inCoop = false, string inComment = null, int inCommentTime = 0)
	{
		SetEnemyVars(inMain, inX, inY, inVersion, inAlternative, inWeapon, inAmmo, inTriggerX, inTriggerY, false, false, inWaitDoor, inAppear, inAppearX, inAppearY,
						inAppearWidth, inAppearHeight, inAppearTime,
						inBountyHurt, inBountyId, false, inHealthPickup, inNoTokenDrop, inArmor, inCoop, inComment, inCommentTime);

		isStill = true;

		// Only versions 23, 14 and 17 have their own standing animation; every other version
		// shares the plain one.
		if (enemyVersion == 23)
		{
			standAnim = "still_stand23";
		}
		else if (enemyVersion == 14)
		{
			standAnim = "still_stand14";
		}
		else if (enemyVersion == 17) {
			standAnim = "still_stand17";
		}
		else
		{
			standAnim = "still_stand";
		}

		StartValue(standAnim, "still_stand");

		// The constructor leaves the enemy in the wait-for-player state, which SetupAppear
		// receives as the status to use once the enemy appears.
		enemyStatus = "still_waitPlayer";
		SetupAppear(enemyStatus);
	}

	public override bool CheckIfShootable()
	{
		// Frames 3 to 5 cannot be hit at all, whatever the base class would allow.
		if (frameNr >= 3 && frameNr <= 5) { return false; }

		return base.CheckIfShootable();
	}
	
	protected override void DoEnemy()
	{
		if (CheckShot()) { return; }

		enemyTime ++;
		
		// No branch below handles the generic "attack" status, so it is restarted with this
		// class's standing values before the dispatch.
		if (enemyStatus == "attack")
		{
			StartValue(standAnim, "still_stand");
		}
		if (enemyStatus =="still_stand")
		{
			DoStillStand();
		}
		else if (enemyStatus == "still_prepare")
		{
			DoPreparingAttack();
		}
		else if (enemyStatus == "still_attack")
		{
			DoStillAttack();
		}
		else if (enemyStatus == "still_aimduck")
		{
			DoStillAimDuck();
		}
		else if (enemyStatus == "still_attackminigun")
		{
			DoStillAttackMinigun();
		}
		else if (enemyStatus == "still_attackGrenadeLauncher")
		{
			DoStillAttackGrenadeLauncher();
		}
		else if (enemyStatus == "still_closeattack")
		{
			DoStillCloseAttack();
		}
		else if (enemyStatus == "still_hide")
		{
			DoStillHide();
		}
		else if (enemyStatus == "still_tostand")
		{
			DoStillToStand();
		}
		else if (enemyStatus =="still_duck")
		{
			DoStillDuck();
		}
		else if (enemyStatus == "still_turn")
		{
			DoStillTurn();
		}
		else if (enemyStatus == "still_waitPlayer")
		{
			DoWaitPlayer();
		}
		else if (enemyStatus == "still_waitattack")
		{
			DoWaitStillAttack();
		}
		else if (enemyStatus == "waithidecomment")
		{
			DoWaitHideComment();
		}
		else if (enemyStatus == "waitCommentTime")
		{
			DoWaitCommentTime();
		}
		else if (enemyStatus == "waitCommentRect")
		{
			DoWaitCommentRect();
		}
	}

	protected override void DoEnemyDying()
	{
		// The weapon's sound loop is cut at once so that it does not keep playing after death.
		StopSoundLoopInstant();
		base.DoEnemyDying();
	}

	protected override void ReturnAttack()
	{
		StartStand(true);
	}

	protected override void DoEnemyAttack()
	{
		StartStand(true);
	}

	protected virtual bool CheckHiding()
	{
		// A hide way of 0 means no cover. 3 means full hiding behind cover, drawn at cover sorting
		// order. Any other non-zero value means ducking with the smaller cover hit box.
		int hideWay = HideOK();

		if (hideWay != 0)
		{
			if (hideWay == 3)
			{
				SetStandardHitBox();
				StartValue("still_hide");
				SetSortingOrder(os.GetCoverSorting());
			}
			else
			{
				SetCoverHitBox();
				StartValue("still_duck");
			}

			return true;
		}

		return false;
	}

	protected void DoWaitCommentRect()
	{
		// The closest player to the centre of the appear rectangle is tested, not the closest to
		// the enemy.
		player = os.GetClosestPlayer(appearRect.center.x, appearRect.center.y, false);
		appearCheckPos.x = player.locX;
		appearCheckPos.y = player.locY;

		if (CheckShot())
		{
			// A shot that leaves the enemy alive triggers the comment at once instead of waiting
			// for the player to enter the rectangle.
			if (health > 0)
			{
				StartHideComment();
			}

			return;
		}

		if (appearRect.Contains(appearCheckPos))
		{
			StartHideComment();
			return;
		}
	}

	protected void StartHideComment()
	{
		// A positive commentTime delays the comment: DoWaitCommentTime counts it down one per
		// frame and calls back here when it drops below 1.
		if (commentTime > 0)
		{
			enemyStatus = "waitCommentTime";
		}
		else
		{
			// sayComment is cleared so the comment is said only once and StartStand can then allow
			// attacks.
			sayComment = false;
			// The "!" bubble is raised by the comment height for this version and alternative,
			// using the ducking height when the duck animation is current.
			voice = new Voice(main, x, y - gfx.GetCommentHeight((animCurrent == "duck" ? 1: 0), enemyVersion, enemyAlternative), "!", null, 2);
			PlayVoice(comment, true);
			enemyStatus = "waithidecomment";
		}
	}

	protected void DoWaitHideComment()
	{
		// Standing resumes when the voice finishes or when there is no voice object.
		if (voice == null || !voice.IsPlaying())
		{
			StartStand(true);
		}
	}

	protected void DoWaitCommentTime()
	{
		commentTime --;
		if (commentTime < 1)
		{
			StartHideComment();
		}
	}

	protected void StartStand(bool inAttack)
	{
		if (CheckTurn()) { return; }

		// While a comment is still pending, attacking is skipped, so the enemy goes into cover
		// first and says its comment from there.
		if (!sayComment & inAttack && CheckAttack())
		{
			return;
		}

		if (CheckHiding())
		{
			// Appear version 7 waits in cover until a player walks into the appear rectangle
			// before speaking. Other versions speak as soon as they hide.
			if (sayComment && appearVersion == 7) // Flowerpot to Plant
			{
				enemyStatus = "waitCommentRect";
				enemyTime = 0;
			}
			else if (sayComment)
			{
				StartHideComment();
			}
		}
		else
		{
			StartValue(standAnim, "still_stand");
		}
	}

	protected bool CheckCloseAttack()
	{
		float distX = Mathf.Abs((float)x - player.locX);
		float distY = Mathf.Abs((float)y - player.locY);

		// A melee kick starts when the player is under 30 px away horizontally and under 16 px
		// vertically. It also ends any running gun loop and leaves cover.
		if (distX < 30f && distY < 16f)
		{
			StopSoundLoop();
			LookAtPlayer();
			StartValue("still_closeattack");
			SetStandardHitBox();
			SetSortingOrder(0);
			return true;
		}

		return false;
	}

	private void DoStillStand()
	{
		if (CheckCloseAttack()) { return; }

		if (CheckTurn()) { return; }

		// A freshly standing enemy waits more than 50 frames before it may attack; until then it
		// keeps trying to take cover.
		if (enemyTime > 50)
		{
			if (CheckAttack())
			{
				return;
			}
		}

		CheckHiding();
	}

	private void DoStillHide()
	{
		if (CheckCloseAttack()) { return; }

		// A hiding enemy checks for turning and attacking once at frame 60 and then on every frame
		// after 120.
		if ((enemyTime == 60) || (enemyTime > 120))
		{
			if (CheckTurn()) { return; }
			if (CheckAttack()) { return; }
		}

		if (enemyTime == 61)
		{
			if (enemyVersion == 23)
			{
				animNew = "still_hideidle23";
			}
			else
			{
				animNew = "still_hideidle";
			}
			animCurrent = "change";
		}

		// Resetting to 59 makes the next frame count as 60 again, so the check at 60 and the idle
		// animation change at 61 repeat every cycle.
		if (enemyTime > 240)
		{
			enemyTime = 59;
		}
	}

	protected virtual bool CheckAttack()
	{
		float distY = Mathf.Abs((float)y - player.locY);

		// The enemy holds fire while the player is in cover and ceasefire applies.
		if (player.PlayerInCover() && os.CheckCeaseFire(0f))
		{
			return false;
		}
		// An off-screen enemy only shoots once it has lost health.
		if (!os.IsActiveObjectInScreenRange(x, y, -100, 0) && health == startHealth) // Don't shoot unless the player is close on screen.
		{
			return false; 
		}
		if (((distY < -32f) && (lookUp == false)) || (distY < -64f))
		{
			return false;
        }
        if (((distY > 32f) && (lookDown == false)) || (distY > 64f))
		{
			return false;
		}

		SetStandardHitBox();
        SetSortingOrder(0);

		// From duck or hide the enemy first plays the animation that takes it out of cover and
		// reports success. The actual attack is chosen on a later check after it stands up.
		if (CheckFromCover()) { return true; }

		// A sound loop that is already running counts as an attack in progress, so a new one is
		// not started.
		if (audioLoop) { return true; }

		LookAtPlayer();
		if (gunVersion == "m60")  // Aim M60
		{
			// The M60 gunner ducks to aim only if it can duck, the player is ducking and no crate
			// blocks the shot.
			if (canDuck && player.IsDucking() && NoCrateInFront())
			{
				ducking = true;
				StartValue("still_aimduck");
			}
			else
			{
				StartValue("still_stand", "still_waitattack");
			}
		}
		else // Aim Minigun / GrenadeLauncher
		{
			enemyStatus = "still_prepare";
		}
		return true;
	}

	protected bool CheckTurn()
	{
		// Turning is considered only when the player is within 20 px vertically.
		if (Mathf.Abs((float)y - player.locY) > 20f)
		{
			return false;
		}

		if (((player.locX < x) && (animDir == 1)) || ((player.locX > x ) && (animDir == -1)))
		{
			if (CheckFromCover()) { return true; }

			SetStandardHitBox();
			StartValue("still_turn");
			return true;
		}

		return false;
	}

	protected bool CheckFromCover()
	{
		if (enemyStatus == "still_duck")
		{
			StartValue("still_tostand");
			animNew = "still_duckend";
			return true;
		}

		if (enemyStatus == "still_hide")
		{
			StartValue("still_tostand");
			animNew = "still_hideend";
			return true;
		}

		return false;
	}

	private void DoStillDuck()
	{
		if (CheckCloseAttack()) { return; }

		if (enemyTime > 60)
		{
			if (CheckTurn()) { return; }
            CheckAttack();
			return;
		}
	}

	private void DoStillAimDuck()
	{
		if (CheckCloseAttack()) { return; }

		// After 16 frames of aiming while ducked, the enemy starts the ducked firing animation and
		// goes into the shared M60 attack state.
		if (enemyTime > 16)
		{
			StartValue("still_attackduck", "still_attack");
			audioLoop = true;
		}
	}

	private void DoWaitStillAttack()
	{
		if (enemyTime > 30)
		{
			LookAtPlayer();
			StartValue("still_attack");
		}
	}

	protected virtual void DoStillAttack()
	{
		if (CheckCloseAttack()) { return; }

		// Frames 1 to 25 are the burst. Shots come on frames 1, 9, 17 and 25, and every second
		// shot drifts upward by -0.3. The ducking offset of 8 lowers the muzzle.
		if (enemyTime < 26)
		{
			if (enemyTime == 1)
			{
				loopSource = snd.StartEnemyLoop("EnemyM60Loop", (x - os.GetPlayerCenterX()), "level");
				audioLoop = true;
				loopEndSound =  "EnemyM60End";
			}
			if ((enemyTime % 8) == 1)
			{
				float bulletY = 0f;

				bulletVer ++;
				if (bulletVer == 2)
				{
					bulletVer = 0;
					bulletY = -0.3f;
				}

				float gfxY = 0;
				if (ducking) { gfxY = 8; }
				os.AddEnemyBullet(1, (x + 26 * animDir), y - 29 + gfxY, 10 * animDir, bulletY, animDir, 1004, gameValues.GetEnemyWeaponPower("m60"), false, 1, true);
				os.effects.AddEffect("gunfire2", 2, (x + 22 * animDir),  y - 28 + gfxY, 0, 0, animDir);
				os.flyingObjects.StartShell(2, x + 6 * animDir, y - 28 + gfxY, -(1.5f + Random.value * 1f) * animDir, -(1.5f + Random.value * 2f) + speedY * 0.5f); // Hull:2 Rifle: 4 or 5
			}

			// On frames 15 and 23 the burst is cut short by jumping to frame 25 if the player has
			// reached cover under ceasefire. The end-of-burst step below then runs in the same
			// frame.
			if (enemyTime > 10 && (enemyTime % 8) > 6 && player.PlayerInCover() && os.CheckCeaseFire(0f)) { enemyTime = 25; }

			if (enemyTime == 25)
			{
				if (ducking)
				{
					animNew = "stillgetup";
				}
				else
				{
					animNew = "still_stand";
				}

				PlayEnemyEndLoop();
			}
		}
		else if (enemyTime >= 70)
		{
			// Frames 26 to 69 are recovery. At 70 the enemy stands again without attacking
			// straight away.
			ReturnSoundLoop();
			ducking = false;
			StartStand(false);
		}
	}

	protected virtual void DoPreparingAttack()
	{
		if (CheckCloseAttack()) { return; }

		if (gunVersion == "minigun")
		{
			if (enemyTime < 10)
			{
				return;
			}

			// The spin-up clip starts at minigunLoadTime / 55 seconds, so an interrupted charge
			// resumes part way. For example, a saved load of 40 starts the clip at about 0.73 s
			// and sets enemyTime to 25, the cap.
			if (loopSource == null) { loopSource = snd.GetEnemyAudioSource(); }
			loopSource.clip = snd.levelClips["EnemyMinigunStart"];
			loopSource.time = minigunLoadTime / 55f;
			loopSource.Play();
			loopEndSound =  "";

			StartValue("still_attackminigun");
			enemyTime = Mathf.Min(minigunLoadTime, 25);
			audioLoop = true;
		}
		else if (gunVersion == "grenadelauncher")
		{
			// The grenade launcher waits 40 frames in the prepare state and then starts its own
			// attack state at frame 0.
			if (enemyTime < 40)
			{
				return;
			}

			enemyStatus = "still_attackGrenadeLauncher";
			enemyTime = 0;
		}
	}

	private void DoStillAttackMinigun()
	{
		if (CheckCloseAttack()) { return; }

		// The pan follows the horizontal offset from the player divided by 250 and is clamped to
		// ±0.6, so an offset of 200 px gives 0.6.
		if (loopSource) { loopSource.panStereo = LimitVal(((x - os.GetPlayerCenterX()) / 250f), -0.6f, 0.6f); }

		// Charge
		if (enemyTime < 55)
		{
			// Charge progress is saved every frame so that a melee interruption can resume the
			// spin-up later.
			minigunLoadTime = enemyTime;
		}
		else if (enemyTime == 55)
		{
			animNew = "still_fireminigun";
			animCurrent = "change";
			if (loopSource)
			{
				loopSource.clip = snd.levelClips["EnemyMinigunLoop"];
				loopSource.loop = true;
				loopSource.Play();
				loopEndSound =  "EnemyMinigunStop";
			}
		}

		// Attack
		if ((enemyTime >= 55) && (enemyTime < 235))
		{
			bulletVer ++;

			if ((enemyTime % 3) == 0)
			{
				float bulletY;
				switch (bulletVer)
				{
					case 1:
						bulletY = 0.3f;
					break;
					case 2:
						bulletY = 0.4f;
					break;
					case 3:
						bulletY = 0.2f;
					break;
					case 4:
						bulletY = 0.5f;
					break;
					default:
						bulletVer = 0;
						bulletY = -0.1f;
					break;
				}
                os.AddEnemyBullet(7 + bulletVer, x + 32 * animDir, y - 18f, 16 * animDir, bulletY, animDir, 1008, gameValues.GetEnemyWeaponPower("minigun"), true, 1, true);
			}

			if ((enemyTime % 8) == 1)
			{
				// Every eighth frame an extra bullet is fired at double speed, with a random
				// vertical spread that also moves its start point and the muzzle flash.
				float bulletY = -1f + os.GetRandomNumber() * 2f;
                os.AddEnemyBullet(12, x + 32 * animDir, y - 18f + (bulletY * 4f), 32 * animDir, bulletY, animDir, 1008, gameValues.GetEnemyWeaponPower("minigun"), true, 1, true);
				os.effects.AddEffect("gunfire2", 2, x + 25 * animDir,  y - 18f - bulletY, 0, 0, animDir); // Hull:? Rifle: 7
			}

			if ((enemyTime % 4) == 0)
			{
				os.flyingObjects.StartShell(2, x + 6 * animDir, y - 10f, (1f + Random.value * 2f) * animDir, Random.value * 2f); // Hull:1 Rifle: 4 or 5
			}
		}

		// Stop
		if (enemyTime == 235)
		{
			minigunLoadTime = 0;
			StopSoundLoopInstant();
			animNew = "still_stopminigun";
			animCurrent = "change";
		}

		if (enemyTime >= 300)
		{
			StartStand(false);
		}
	}

	private void DoStillAttackGrenadeLauncher()
	{
		if (CheckCloseAttack()) { return; }

		if (enemyTime == 21)
		{
			animNew = "still_attackGrenadeLauncher";
			animCurrent = "change";
		}

		// The grenade is fired at frame 45. bulletVer wraps from 2 to 0, so every second grenade
		// lobs on a steeper arc (-3.0 instead of -1.6 vertical speed).
		if (enemyTime == 45)
		{
			snd.PlayLevelGameSound("Thumper", (x - os.GetPlayerCenterX()));
			float bulletY = 0f;

			bulletVer ++;
			if (bulletVer % 3 == 2)
			{
				bulletVer = 0;
				bulletY = -1.4f;
			}

			os.AddEnemyBullet(3, x + 20 * animDir, y - 28f + 4f, 5 * animDir, bulletY - 1.6f, animDir, 1010, gameValues.GetEnemyWeaponPower("grenadelauncher"), false, 0, true);
			os.effects.AddEffect("gunfire1", 2, (x + 20 * animDir),  y - 28f + 4f, 0, 0, animDir);

			// For alternative "23", the steep shot rewinds the state to frame 9. The animation
			// restarts at 21 and a follow-up grenade is fired at 45.
			if ((bulletVer % 2) == 0 && enemyAlternative == "23")
			{
				enemyTime = 9;
			}
		}

		if (enemyTime >= 70)
		{
			StartStand(false);
		}
	}

	private void DoStillCloseAttack()
	{
		LookAtPlayer();
		
		// The kick lands on frame 34 only if CheckPunchOK allows it. The state ends at 44, when
		// the enemy may attack again.
		if (enemyTime == 34)
		{
			if (CheckPunchOK())
            {
                os.DoBeHurt(new Hurt.Melee("kick", x, y - 20f));
                os.effects.AddEffect("smoke2", 4, (player.locX - 16), (player.locY - 24), 0, 0, 1);
				if (enemyVersion == 20)
				{
					snd.PlayLevelGameSound("ChainWhip", (x - os.GetPlayerCenterX()));
				}
			}
		}

		if (enemyTime >= 44)
		{
			StartStand(true);
		}
	}

	private void DoStillTurn()
	{
		if (CheckCloseAttack()) { return; }

		// The facing flips halfway through the 24-frame turn.
		if (enemyTime == 12)
		{
			SetDir(-animDir);
		}

		if (enemyTime >= 24)
		{
			StartStand(true);
		}
	}

	private void DoStillToStand()
	{
		if (CheckCloseAttack()) { return; }

		if (enemyTime >= 20)
		{
			StartStand(true);
		}
	}

	private void DoWaitPlayer()
	{
		// The enemy faces the player for its first 10 frames and then decides between attacking,
		// hiding and standing.
		LookAtPlayer();

		if (enemyTime > 10)
		{
			StartStand(true);
		}
	}
}
