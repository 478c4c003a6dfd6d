/*
 * Holds the behaviour shared by enemies built on Hurtable. SetEnemyVars builds a key from the
 * version and alternative numbers, and that key selects the sprites, gender, HP and bounty score;
 * it also sets up pickups, tint and an optional delayed appearance. DoFrameEvent branches on the
 * status string each frame: play runs CheckShot and DoPlay, and dying, disintegrated,
 * laserdisintegrated and appear have their own handlers; any other status goes to DoFrame.
 * Animations are flat arrays of frame/duration pairs kept in gfx and stepped by UpdateAnim. Damage
 * flows through DoGetHurt into ReactFromHurt or StartDying, and StartDying claims the kill once.
 * Kill releases the sprite, the healthbar and the main, os and gfx references, so it has to be the
 * last call.
 */
using UnityEngine;

public class EnemyBase : Hurtable
{
	public SpriteObject enemy;
	public Sprite[] frames;

	protected int enemyVersion;
	protected string enemyAlternative;

	protected Player player;
	protected int time;

	public string status;
	protected string playStatus;

	protected int startHealth;
	protected int hitInt;
	protected int healthbarTime;

	protected string killedByThrowable;
	protected int killedByDir;

	public bool isActive;

	protected int healthBarOffset;
	public EnemyHealthbar enemyHealthbar;

	protected string animVer;
	protected int[] animArray;
	protected int animLength;
	protected int animTime;
	protected int animFrame;
	protected int animFrameNr;

	protected float toX;
	protected float toY;
	protected float speedX;
	protected float speedY;

	protected int dir = 1;
	protected bool animate = true;

	protected bool dontDie;

	protected int gender;
	protected ScoreType pickupScore;
	protected int pickupAmmo;
	protected string pickupWeapon;
	protected bool healthPickup;
	public bool noTokenDrop;

	public bool killClaimed;
	public bool scoreClaimed;
	
	protected int killValue = 1;

	protected bool waitDoor;

	protected int appearVersion;
	protected Rect appearRect;
	protected int appearTime;
	protected Vector2 appearCheckPos;
	protected string appearStatus;
	protected int bountyHurt;
	protected string bountyId;

	protected int bzzVer;
	protected int bzzLength;
	protected int bzzTime;

	protected bool healthMultiplier;

	protected bool useTint;
	protected int tint;

	protected bool sayComment;
	protected string comment;
	protected int commentTime;

	protected static string PLAY = "play";

	/// <summary>
	/// Subclasses call this to initialise an enemy. Version 26 with alternative 2 gives the key
	/// "26_2", and inSpecialNamedEnemy replaces the key outright. Frames then load from
	/// "Enemies/Enemy26_2", and the same key looks up gender, HP and bounty.
	/// </summary>
	protected void SetEnemyVars(Main inMain, int inX, int inY, int inEnemyVersion, int inAlternative = 0, int inHealthbarVer = 0, bool inWaitDoor = false, 
	                            int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null,
	                            string inWeapon = null, int inAmmo = 0, string inBountyName = null, bool inHealthPickup = false, bool inNoTokenDrop = false,
	                            string inComment = null, int inCommentTime = 0, string inSpecialNamedEnemy = null)
	{
		enemyVersion = inEnemyVersion;
		isHostile = true;
		enemyAlternative = enemyVersion.ToString();
		if(inAlternative > 0) enemyAlternative += "_" + inAlternative;
		if(inSpecialNamedEnemy != null) enemyAlternative = inSpecialNamedEnemy;
		SetGeneralVars(inMain, inX, inY);

		frames = gfx.GetLevelGfx("Enemies/Enemy" + enemyAlternative);

		enemy = new SpriteObject(main, enemyAlternative);
		enemy.SetLayer("Enemies2");
		enemy.SetPos(x, y);
		enemy.SetActive(false);

		enemyHealthbar = new EnemyHealthbar(main, inHealthbarVer, 0);

		gender = gfx.GetEnemyGender(enemyAlternative);
		health = os.gameValues.GetEnemyHP(enemyAlternative, healthMultiplier);
		// startHealth keeps the full value so that DoGetHurt can show the remaining health as a
		// fraction.
		startHealth = health;
		pickupScore = os.gameValues.GetBountyValue(enemyAlternative);

		status = PLAY;
		time = 0;

		waitDoor = inWaitDoor;
		noTokenDrop = inNoTokenDrop;

		healthPickup = inHealthPickup;
		pickupWeapon = inWeapon;
		pickupAmmo = inAmmo;

		// A weapon drop needs ammo; with zero ammo no weapon pickup is left.
		if(pickupAmmo == 0) pickupWeapon = null;

		if(os.useTint)
		{
			/*
			 * For chapters that uses the tint system, the enemy are given a tint based on their starting location
			 */
			useTint = true;
			// The tint is sampled 15 px above the feet, which is the same offset EnemySetPos uses,
			// so the first check there finds no change.
			os.SetTint(enemy.renderer, os.GetTint(x, y - 15));
			SetNormalColor();
		}

		if(inAppear > 0)
		{
			/*
			 * Either grow out of the ground or get off a car
			 */
			waitDoor = false;
			appearVersion = inAppear;
			appear = true;
			appearCheckPos = new Vector2(0, 0);
			// Pads the trigger area by 2 px on every side; x 100, y 200, w 50, h 40 becomes (98,
			// 198, 54, 44).
			appearRect = new Rect(inAppearX - 2, inAppearY - 2, inAppearWidth + 4, inAppearHeight + 4);
			appearTime = inAppearTime;
			SetTrigger(inAppearX + inAppearWidth / 2, inAppearY + inAppearHeight / 2);
			bountyHurt = inBountyHurt;
			bountyId = inBountyId;
			// Parks the sprite off screen until the enemy appears.
			enemy.SetPos(-1000, -1000);
			status = "appear";
			appearStatus = "waitPlayer";
			// A bountyHurt from 1 to 99 makes the enemy wait on the bounty's hurt value instead of
			// on player position. A null or empty id falls back to "bounty".
			if(bountyHurt > 0 && bountyHurt < 100)
			{
				appearStatus = "waitBounty";
				if(bountyId == "" || bountyId == null) bountyId = "bounty";
			}
		}

		if(inComment != null && inComment != "")
		{
			sayComment = true;
			// The clip is registered with its own path as the key, and that path is what is stored
			// in comment.
			comment = "Audio/Effects/Comments/" + inComment;
			snd.AddLevelClip(comment, comment);
			commentTime = inCommentTime;
		}
	}

	public override int GetAim(int inDir, float inX, float inY, bool inNotClose = false)
	{
		// Returns 0 (no aim) when the point is more than 20 px ahead in the given direction or
		// more than 60 px off vertically. For example, dir 1, x 100 and inX 130 gives 0.
		if(inDir == 1 && inX > x + 20) return 0;
		if(inDir == -1 && inX < x - 20) return 0;
		if(Mathf.Abs(inY - y) > 60) return 0;
		return 1;
	}

	public virtual float GetVol(float inY = -1)
	{
		// Volume falls off linearly over 500 px; a horizontal gap of 125 gives 0.75. With inY, the
		// vertical gap is tripled and eased, and the larger of the two gaps sets the volume.
		float differenceX = Mathf.Abs(x - player.locX);
		if(differenceX > 500) return 0;
		if(inY != -1)
		{
			float differenceY = os.EaseIn(Mathf.Abs(inY - player.locY) * 3, 0, 500, 500);
			return 1f - Mathf.Clamp(Mathf.Max(differenceX, differenceY) / 500, 0, 1);
		}
		return Mathf.Clamp(1f - differenceX / 500, 0, 1);
	}

	public override void Kill()
	{
		// Each owned object is killed before its reference is dropped, so that the sprite and the
		// healthbar are removed too.
		frames = null;

		if(enemy != null)
		{
			enemy.Kill();
			enemy = null;
		}
		if(enemyHealthbar != null)
		{
			enemyHealthbar.Kill();
			enemyHealthbar = null;
		}

		animArray = null;

		/*
		 * Remove references to main classes so the enemy can be garbage collected
		 */
		main = null;
		os = null;
		gfx = null;

		isOK = false;
	}

	public override void ActivateObject()
	{
		isActive = true;
		// While waiting to appear, only isActive changes and the sprite stays hidden; DoWaitAppear
		// clears appear before it calls this method again.
		if(appear) return;
		enemy.SetActive(true);
		// A dying or dead enemy is shown again but stays unhurtable.
		if(status == "dying" || status == "dead") return;
		SetCanBeHurt(true);
	}

	public override void InactivateObject()
	{
		isActive = false;
		if(appear) return;
		enemy.SetActive(false);
		SetCanBeHurt(false);
		enemyHealthbar.Hide();
	}

	public override void DoFrameEvent()
	{
		if(status == "dead") return;

		DoEnemyEffects();

		time++;

		// The target is refreshed each frame before any handler uses player.
		player = os.GetClosestPlayer(x, y, true);

		if(status == PLAY)
		{
			/*
			 * Play status
			 */
			CheckShot();
			// CheckShot can switch the status, for example to dying, so play is tested again
			// before DoPlay.
			if(status == PLAY)
			{
				DoPlay();
				EnemySetPos(x - xOffset, y - yOffset);
				if(animate) UpdateAnim();

				enemyHealthbar.FrameEvent(x, y - hitTop + healthBarOffset);
			}
			return;
		}

		/*
		 * Dying status - Explosion or Autoblaster
		 */
		if(status == "dying")
		{
			DoDying();
			return;
		}


		if(status == "disintegrated")
		{
			DoEnemyDisintegrated();
			return;
		}

		if(status == "laserdisintegrated")
		{
			DoEnemyLaserDisintegrated();
			return;
		}

		/*
		 * Can start away from the door, so wait until the right time to appear
		 */
		if(status == "appear")
		{
			DoWaitAppear();
			return;
		}

		// Statuses without a handler of their own go to the subclass's DoFrame.
		DoFrame(status);
	}

	protected virtual void DoPlay() { }

	/*
	 * Only enough for simple enemies
	 */
	protected virtual void DoDying() { }

	protected virtual void DoEnemyLaserDisintegrated()
	{
		// time is incremented before this runs. StartLaserDisintegrated sets it to 7, so the
		// sprites change at 8, 12, 15 and so on, and at 32 the sprite clears and the status
		// becomes dead.
		switch (time)
		{
			case 5:
				enemy.SetSprite(gfx.GetEffect2Frame(106));
				break;
			case 8:
				enemy.SetSprite(gfx.GetEffect2Frame(107));
				break;
			case 12:
				enemy.SetSprite(gfx.GetEffect2Frame(108));
				break;
			case 15:
				enemy.SetSprite(gfx.GetEffect2Frame(109));
				break;
			case 18:
				enemy.SetSprite(gfx.GetEffect2Frame(110));
				break;
			case 22:
				enemy.SetSprite(gfx.GetEffect2Frame(111));
				break;
			case 26:
				enemy.SetSprite(gfx.GetEffect2Frame(112));
				break;
			case 30:
				enemy.SetSprite(gfx.GetEffect2Frame(113));
				break;
			case 32:
				enemy.SetSprite(null);
				status = "dead";
				break;

		}
	}

	protected virtual void DoEnemyDisintegrated()
	{
		// time starts at 0 from StartDisintegrated; frame 15 also throws 15 debris pieces, and 32
		// ends in dead.
		switch(time)
		{
			case 5:
				enemy.SetSprite(gfx.GetEffectFrame(636));
				break;
			case 8:
				enemy.SetSprite(gfx.GetEffectFrame(637));
				break;
			case 12:
				enemy.SetSprite(gfx.GetEffectFrame(638));
				break;
			case 15:
				enemy.SetSprite(gfx.GetEffectFrame(639));
				for(int i=0; i < 15; i++) os.flyingObjects.StartDebris(17, x, y-18, Random.Range(-3f, 3f), Random.Range(-4f, 1f));
				break;
			case 18:
				enemy.SetSprite(gfx.GetEffectFrame(640));
				break;
			case 22:
				enemy.SetSprite(gfx.GetEffectFrame(641));
				break;
			case 26:
				enemy.SetSprite(gfx.GetEffectFrame(642));
				break;
			case 30:
				enemy.SetSprite(gfx.GetEffectFrame(643));
				break;
			case 32:
				enemy.SetSprite(null);
				status = "dead";
				break;
		}
	}

	protected virtual void DoFrame(string inStatus) { }

	protected virtual void DoWaitAppear()
	{
		// Moves through waitPlayer or waitBounty, then start, then idle.
		if(appearStatus == "waitPlayer")
		{
			/*
			 * Waits until one of the player reaches the appear rect
			 */
			if(os.TwoActivePlayers())
			{
				CheckAppear(os.player);
				CheckAppear(os.playerB);
			}
			else
			{
				CheckAppear(player);
			}
			return;
		}
		if(appearStatus == "waitBounty")
		{
			/*
			 * Waits for a percentage of a bounty explosion hit target before appearing
			 */
			if(bountyHurt / 100f >= os.GetBountyHurt(bountyId))
			{
				appearStatus = "start";
				player = os.GetClosestPlayer(x, y, true);
				// Points the trigger at the closest player's position.
				triggerX = (int) player.locX;
				triggerY = (int) player.locY;
				triggerOn = true;
			}
			return;
		}
		if(appearStatus == "start")
		{
			/*
			 * It's time to appear
			 */
			if(appearTime > 0)
			{
				/*
				 * If there is a delay first
				 */
				appearTime--;
				return;
			}
			// appear is cleared first, because ActivateObject returns early while it is set and
			// the sprite would stay hidden.
			appear = false;
			appearStatus = "idle";
			ActivateObject();
			StartFromAppear();
		}
	}

	public override void StartFromAnim(string inId)
	{
		// A matching id forces the appearance, refills health and takes one step at once; with a
		// zero appearTime the enemy becomes active in the same call.
		if(inId == bountyId)
		{
			appearStatus = "start";
			health = startHealth;
			DoWaitAppear();
		}
	}

	protected virtual void StartFromAppear()
	{
		status = PLAY;
		time = 0;

		if(appearVersion == 8)
		{
			/*
			 * Smoke behind Sniper
			 */
			os.effects.AddEffect("smoke3", 2, x, y - 24, 0, 0, 1, null, "Enemies2", 500);
		}
	}

	private void CheckAppear(Player inPlayer)
	{
		/*
		 * Checks if one of the player is in the rect to trigger the enemy
		 */
		appearCheckPos.x = inPlayer.locX;
		appearCheckPos.y = inPlayer.locY;
		if(appearRect.Contains(appearCheckPos))
		{
			appearStatus = "start";
		}
	}

	/*
	 * Manually manage the animation by setting frame order and duration per frame
	 */

	public void AddAnim(string inName, int[] inArray)
	{
		// The array holds pairs: frame index, then duration in frames. It is stored under the
		// given name for SetAnim.
		gfx.AddLevelIntArray(inName, inArray);
	}

	public void SetAnim(string inVer, bool inForce = false)
	{
		// Asking for the animation already playing does nothing unless forced. {3,5,4,5,5,1000}
		// has 3 pairs and starts on frames[3] for 5 ticks.
		if(animVer == inVer && !inForce) return;
		animVer = inVer;
		animArray = gfx.GetLevelIntArray(inVer);
		animLength = animArray.Length / 2;
		animTime = animArray[1];
		animFrame = 0;
		animFrameNr = animArray[animFrame];
		enemy.SetSprite(frames[animFrameNr]);
	}

	public void SetAnimFrame(int inNr, int inTime = 1000)
	{
		// Setting the name to "change" makes the next SetAnim call reload, whatever name it is
		// given.
		animVer = "change";
		animTime = inTime;
		enemy.SetSprite(frames[inNr]);
	}

	public virtual void UpdateAnim()
	{
		// Counts down the current duration and moves to the next pair when it reaches 0, wrapping
		// from the last pair back to the first.
		animTime--;
		if(animTime <= 0)
		{
			animFrame++;
			if(animFrame >= animLength)
			{
				animFrame = 0;
			}
			else if(animFrame == animLength - 1)
			{
				/*
				 * Action on the last frame
				 */
				int frame = animArray[animFrame * 2];
				// A value of 900 or more in the last pair is an action code. The early return
				// leaves animTime at 0 or below, so the next call wraps to pair 0 unless the
				// action changes the animation.
				if(frame >= 900)
				{
					/*
					 * It's an action, not a frame nr so move on to that specified function instead
					 */
					ActionFromAnimationFrame(frame);
					return;
				}
			}

			/*
			 * To the next frame and duration time
			 */
			animTime = animArray[animFrame * 2 + 1];
			// A duration of 1000 marks a held final frame and is stretched to 100000 ticks.
			if(animTime == 1000) animTime = 100000; //End of the animation

			animFrameNr = animArray[animFrame * 2];
			enemy.SetSprite(frames[animFrameNr]);
		}
	}

	protected virtual void ActionFromAnimationFrame(int inFrame)
	{
		main.Trace("Action Frame " + inFrame + " not in use.");
	}

	public void SetAnimPlayStatus(string inAnim, string inPlayStatus = null, bool inForce = false)
	{
		// playStatus defaults to the animation name, and time restarts at 0.
		if(inPlayStatus != null) playStatus = inPlayStatus; else playStatus = inAnim;
		SetAnim(inAnim, inForce);
		time = 0;
	}

	public virtual void SetPos(float inX, float inY)
	{
		x = inX;
		y = inY;
		EnemySetPos(x, y);
	}

	public virtual void SetDir(int inDir, bool inForce = false)
	{
		// Asking for the current direction does nothing unless forced.
		if(dir == inDir && !inForce) return;
		dir = inDir;
		enemy.SetDir(dir);
	}

	public void SetLayer(string inLayer)
	{
		enemy.SetLayer(inLayer);
	}

	public void SetSortingOrder(int inNr)
	{
		enemy.SetSortingOrder(inNr);
	}

	protected virtual void LookAtPlayer()
	{
		/*
		 * Do when standing still
		 */
		if(player == null) return;
		// The enemy faces left when it stands to the right of the player; at equal x it faces
		// right.
		if(x > player.locX)
			SetDir(-1);
		else
			SetDir(1);
	}

	protected virtual bool PlayerInSight()
	{
		/*
		 * Player A is standing close
		 */
		if(os.playerOnA && os.player.status == "ground" && Mathf.Abs(y - os.player.locY) < 42 && Mathf.Abs(x - os.player.locX) < 300)
		{
			player = os.player;
			return true;
		}
		/*
		 * Player B is standing close
		 */
		if(os.playerOnB && os.playerB.status == "ground" && Mathf.Abs(y - os.playerB.locY) < 42 && Mathf.Abs(x - os.playerB.locX) < 300)
		{
			player = os.playerB;
			return true;
		}
		return false;
	}

	public override bool CheckIfShootable()
	{
		if(status == "dying" || status == "dead" || InCover || !canBeHurt) return false;
		return true;
	}

	protected override void DoHurtShot(int[] inHurtArray)
	{
		// Despite its name, this local holds element 0, which is passed as the damage value to
		// DoGetHurt and StartGored, while element 1 is the direction. It hides the field dir
		// inside this method.
		int dir = inHurtArray[0];
		int type = inHurtArray[6];
		ReactToShot(inHurtArray);
		DoGetHurt("bullet", inHurtArray[0], inHurtArray[1]);
		
		// Gores only a human that this shot put into dying with gore at 2 or more. The weapon must
		// be type 6 with element 5 below 4, or type 7 or 16.
		if(type == 6 && inHurtArray[5] < 4 && this.type == Type.Human && gfx.gore >= 2 && status == "dying" || (type == 7 || type == 16) && this.type == Type.Human && gfx.gore >= 2 && status == "dying")
		{
			/*
			 * Execution death
			 * 6 = Bazooka
			 * 7 = Minigun
			 * 16 = Gatling
			 */
			StartGored(inHurtArray[1], dir);
			TriggerGoredVoiceline(type == 6);
		}
		else if(inHurtArray[6] == 19)
		{
			/*
			 * Hit by Autoblaster, disintegrate if already dying
			 */
			if(status == "dying")
			{
				if(this.type == Type.Dog || this.type == Type.Human)
				{
					StartDisintegrated();
				}
			}
			else
			{
				/*
				 * Start vipe BZZ Effect on enemies hit by Autoblaster
				 */
				StartBzz(1);
			}
		}
		else if(inHurtArray[6] == 18 || inHurtArray[6] == 5000)
		{
			/*
			 * Hit by Stungun = 18
			 * Hit by Staff of Enlightenment = 5000
			 */
			StartBzz();
		}
	}

	protected override void StartBzz(int inVer = 0)
	{
		bzzVer = inVer;
		// The timer restarts only when no bzz is running, so the first effect spawns on the next
		// frame; each hit resets the length to 60.
		if(bzzLength == 0) bzzTime = 10;
		if(health > 0) gfx.SetBzzColor(enemy.renderer, bzzVer);
		bzzLength = 60;
	}

	protected virtual void ReactToShot(int[] inHurtArray)
	{
		// Blood is drawn at the hit height from element 3.
		os.StartBlood(x, inHurtArray[3], inHurtArray[1], inHurtArray[0], 1000, false);
	}

	public override bool CheckIfHurtable()
	{
		if(status == "dying" || status == "dead") return false;
		return true;
	}

	protected override bool CheckHit(Hurt.Standard inHurt)
	{
		if(InCover) return false;
		return base.CheckHit(inHurt);
	}

	protected bool CheckPlayerHit(float inX, float inY, float inDistX, float inDistY)
	{
		/*
		 * Checks for a certain point being within the triggerzone of the character
		 */
		player = os.GetClosestPlayer(inX, inY, true);
		float differenceX = Mathf.Abs(inX - player.locX);
		// Distances are measured to a point 15 px above the player's feet.
		float differenceY = Mathf.Abs(inY - (player.locY - 15));
		if(differenceY > inDistY) return false;
		if(differenceX > inDistX) return false;
		return true;
	}

	protected bool CheckCloseAttack(int inDistX = 50, int inDistY = 30, int inMidY = -15, int inDiffX = 0, int inDiffY = 0, bool inPlayOnly = false)
	{
		/*
		 * Simple melee attack when close enough to the player character
		 */
		if(!player.InPlay()) return false;

		float differenceX = Mathf.Abs(x + inDiffX - player.locX);
		float differenceY = Mathf.Abs(y + inMidY + inDiffY - (player.locY - 15));
		if(differenceY > inDistY) return false;
		if(differenceX > inDistX) return false;
		return true;
	}

	protected override bool DoHurtMelee(Hurt.Melee inHurt, int inDir)
	{
		bool returnvalue = base.DoHurtMelee(inHurt, inDir);

		// A kill claimed by this hit with weapon 10 adds to a level-wide counter; once it reaches
		// 10, the achievement unlocks.
		if(killClaimed && inHurt.player != null && inHurt.player.weaponId == 10)
		{
			os.AddLevelPersistentInt("BaseballBatKills", killValue);
			if(os.GetLevelPersistentInt("BaseballBatKills") >= 10)
			{
				main.gameData.UnlockAchievement(Achievement.BaseballBatStreak);
			}
		}

		return returnvalue;
	}

	protected override bool CheckHurtFire(Hurt.Standard inHurt)
	{
		if(CheckStandardHit(inHurt.x, inHurt.y))
		{
			DoHurtFire(inHurt);
			return true;
		}
		return false;
	}

	protected override bool DoHurtBomb(Hurt.Bomb inHurt, float inPower, float inRange = 0)
	{
		bool returnvalue = base.DoHurtBomb(inHurt, inPower, inRange);

		// Gores a human that this blast killed when power is above 0.9 with damage of at least 80,
		// power at least 0.8 with damage above 80, or power at least 0.5 with damage of at least
		// 200. For example, 0.6 and 200 qualifies.
		if(type == Type.Human && gfx.gore >= 2 && status == "dying" && 
		   (inPower > 0.9f && inHurt.damage >= 80 || (inPower >= 0.8f && inHurt.damage > 80 || inPower >= 0.5f && inHurt.damage >= 200)) 
		   )
		{
			// Sends the gore away from the blast centre, with the damage scaled by power.
			StartGored((int) Mathf.Sign(x - inHurt.x), Mathf.CeilToInt(inPower * inHurt.damage));
			TriggerGoredVoiceline(false);
		}

		return returnvalue;
	}

	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0)
	{
		if(!CheckIfHurtable()) return false;

		health -= inVal;
		if(health < 0) health = 0;

		if(health > 0)
		{
			gfx.SetHitColor(enemy.renderer);
			hitInt = 10;
			// The health fraction drives the bar; 30 of 120 shows 0.25.
			enemyHealthbar.Show(health / (startHealth * 1f), x, y - hitTop + healthBarOffset);
			ReactFromHurt(inVer, inVal, inDir);
		}
		else
		{
			SetNormalColor();
			enemyHealthbar.Hide();
			// With dontDie set, the enemy stays at 0 health in its current status and never starts
			// dying.
			if(dontDie) return true;
			StartDying(inVer, inVal, inDir);
		}
		return true;
	}

	protected void SetNormalColor()
	{
		if(useTint)
		{
			gfx.SetNormalTintColor(enemy.renderer);
		}
		else
		{
			gfx.SetNormalColor(enemy.renderer);
		}
	}

	protected void EnemySetPos(float inX, float inY)
	{
		enemy.SetPos(inX, inY);
		if(useTint)
		{
			/*
			 * Check which tint the current position has so colors can be adjusted if needed
			 */
			int checkTint = os.GetTint(inX, inY - 15);
			// The renderer is tinted again only when the tint zone changes.
			if(checkTint != tint)
			{
				tint = checkTint;
				os.SetTint(enemy.renderer, tint);
			}
		}
	}

	protected override void FlameEffect()
	{
		/*
		 * VFX for the Flamethrower
		 */
		float midRes = enemy.renderer.bounds.size.x / myRes * .5f;
		// Converts world bounds to sprite units and picks a random spot within half the width and
		// the upper 70% of the height.
		float sizeY = enemy.renderer.bounds.size.y / myRes * .7f;
		os.effects.AddEffect("flame", 3, -midRes / 2  + Random.Range(0f, midRes), 
		                     -Random.Range(0f, sizeY), 0, 0, 1, enemy.sprite, "Effects", 0, 0);
	}

	protected override void StopBurning()
	{
		if(status != "dead") SetNormalColor();
	}

	protected virtual void DoEnemyEffects()
	{
		DoBurning();
		if(bzzLength > 0)
		{
			/*
			 * Handle screen space fading Hit and Bzz effects on enemies
			 */
			bzzLength--;
			// At the halfway point (30 of 60 frames) the colour resets, and a bzz effect spawns
			// every 10 frames.
			if(bzzLength == 30) SetNormalColor();
			bzzTime++;
			if(bzzTime >= 10)
			{
				bzzTime = 0;
				float midRes = enemy.renderer.bounds.size.x / myRes * .3f;
				float sizeY = enemy.renderer.bounds.size.y / myRes * .5f;
				os.effects.AddEffect(((bzzVer == 0) ? "bzz" : "greenBzz"), 3, -midRes / 2  + Random.Range(0f, midRes), 
			                     -Random.Range(sizeY - sizeY * .5f, sizeY * 2), 0, 0, 1, enemy.sprite, "Effects", 0, 0);
			}
		}
		if(hitInt > 0)
		{
			/*
			 * Fading white color when hit
			 */
			hitInt--;
			// The hit flash resets at 7 and again at 0 as hitInt counts down from 10.
			if(hitInt == 7 || hitInt == 0) SetNormalColor();
		}
	}

	protected bool PlayerNotHurt()
	{
		if(player.gameStatus == "play" && player.noHurt == 0) return true;
		return false;
	}

	protected virtual void ReactFromHurt(string inVer, int inVal, int inDir = 0) { }

	protected virtual void StartDying(string inVer = "", int inVal = 0, int inDir = 0)
	{
		if(pickupWeapon != null)
		{
			float pickupX = x;
			// In arcade mode the weapon drops 20 px toward the closest player.
			if(main.gameData.gameMode == GameMode.Arcade) pickupX += os.GetClosestPlayer(x, y, true).locX > x ? 20 : -20;
			gfx.GetPickup(pickupWeapon, pickupX, y, ScoreType.None, "", pickupAmmo);
			pickupWeapon = null;
		}
		SetCanBeHurt(false);
		isHostile = false;
		status = "dying";
		time = 0;

		if(!killClaimed)
		{
			// A player source is credited directly, which still works when the enemy finishes
			// dying after that player's death.
			if(killSource == Hurt.Source.player1 || killSource == Hurt.Source.player2)
			{
				/*
				 * To credit the player with the score even when the enemy doesn't die until after the player dies.
				 */
				os.AddKill((int) killSource, killValue);
				if(killValue != 0) TriggerKillVoiceline();
			}
			else
			{
				// Other sources are credited to the closest player, except in arcade mode, where
				// the raw source is passed on.
				player = (Player) main.game.GetClosestPlayer(x, y, true);
				if(player != null && main.gameData.gameMode != GameMode.Arcade)
				{
					/*
					 * Make sure the killer is claimed properly
					 */
					os.AddKill(player.playerNr, killValue);
				}
				else
				{
					os.AddKill((int) killSource, killValue);
				}
			}
			killClaimed = true;
		}
	}

	protected virtual void StartLaserDisintegrated(int inDir)
	{ 		
		health = 0; //Make sure it dies
		// StartDying sets the dying status and claims the kill; the status and time are
		// overwritten just below.
		StartDying();

		status = "laserdisintegrated";
		time = 7;

		for(int i=0; i < 15; i++) os.flyingObjects.StartDebris(19, x, y - 18, inDir * 3 + Random.Range(-5f, 5), Random.Range(-6f, 1f)); //get the pieces flying
		if(type == Type.Dog) EnemySetPos(x, y + 5);

		enemy.SetSprite(gfx.GetEffect2Frame(type == Type.Dog ? 106 : 105));

		bzzLength = 0;
		animate = false;
	}

	protected virtual void StartDisintegrated()
	{
		status = "disintegrated";
		time = 0;
		if(type == Type.Dog) EnemySetPos(x, y + 5);
		enemy.SetSprite(gfx.GetEffectFrame(type == Type.Dog ? 636 : 635));
		snd.PlayLevelGameSound("AutoblasterHit", (x - os.GetPlayerCenterX()));

		bzzLength = 0;
		animate = false;
	}

	protected virtual void StartGored(int inDir, int inDamage)
	{
		// dir 1 with damage 80 gives flyX 1 + 80/40 = 3 and flyY 80/70 ≈ 1.14; damage is clamped
		// to the range 20 to 100 for flyX only.
		float flyX = inDir + inDir * Mathf.Clamp((float) inDamage, 20f, 100f) / 40f;
		float flyY = inDamage / 70f;
		os.StartGore(x, y - 20, flyX, flyY);
		enemy.SetSprite(null);
		status = "dead";
		animate = false;
	}

	protected virtual void CheckScore()
	{
		if(pickupScore != ScoreType.None)
		{
			gfx.GetPickup("score", x, y, pickupScore);
			pickupScore = ScoreType.None;
		}
		if(killSource != Hurt.Source.player1 && killSource != Hurt.Source.player2)
		{
			// A kill from a non-player source is credited to the closest player, so scoring always
			// has a player number.
			killSource = (Hurt.Source) (os.GetClosestPlayer(x, y, true).playerNr == 1 ? 1 : 2);
		}
		/*
		 * Only count score once when in arcade mode
		 */
		if(!scoreClaimed && main.gameData.gameMode == GameMode.Arcade)
		{
			if(killSource == Hurt.Source.player1 || killSource == Hurt.Source.player2)
			{
				if(killValue > 0)
				{
					// Each kill is worth killValue times 100 plus the counter bonus; killValue 2
					// with a bonus of 50 shows 250.
					int scoreCounter = os.ScoreCounterAdd((int) killSource, killType, killWeapon, killValue);
					os.AddToGameScore((int) killSource, killValue * 100, scoreCounter);
					os.ShowScorePopup((killValue * 100 + scoreCounter).ToString(), x, y - 32, 1);
				}
				scoreClaimed = true;
			}
		}
	}

	protected virtual void CheckLeaveHealthPickup()
	{
		if(healthPickup || os.CheckPickupMedkitEasy())
		{
			// Drops a medkit when the enemy was flagged for one or when CheckPickupMedkitEasy
			// allows it, thrown opposite to the enemy's facing.
			gfx.GetPickup("medkitmini", x, y, ScoreType.None, "throw", 0, -dir, .5f);
			healthPickup = false;
		}

	}
}
