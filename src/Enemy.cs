using UnityEngine;

/// <summary>
/// The generic foot soldier, base of EnemyRun, EnemyStand, EnemyHide, EnemyStill, EnemyStick,
/// EnemyIntro and EnemyStashGuy. It is the older sibling of EnemyBase: the same appear, hurt,
/// death and score handling, but driven by enemyStatus/enemyTime and named anims.
///
/// Each frame DoFrameEvent runs the death and appear states itself; otherwise the subclass runs its
/// own states in DoEnemy, and the shared states ("run", "stand", "attack", "closeattack") follow.
/// Attacks end in the method named by callback ("ReturnAttack" or "ReturnRun").
/// </summary>
public class Enemy : Hurtable
{
	// Sprite: enemy is the drawn object, gfxArray the enemy's sheet ("Enemies/Enemy" + alternative).
	public GameObject enemy;
	public SpriteRenderer renderer;
	public Sprite[] gfxArray;
	private SpriteObject body;

	public GameValues gameValues;
	public int tileSize;
	public Player player;
	public Voice voice;
	public EnemyHealthbar enemyHealthbar;

	// Kind
	public int enemyVersion;
	public string enemyAlternative;
	public string gunVersion;
	public int gender;
	public bool armor;
	public int startHealth;
	public int hitInt;

	// State
	public string enemyStatus = "stand";
	public int enemyTime;
	public string callback = "ReturnAttack";
	public string callbackStatus;
	public bool isActive;
	public bool isStill;

	// Animation: animNew is the wanted anim, animCurrent the playing one ("change" restarts it).
	// animFrameNr is the step in the anim, animFrameTime the ticks spent on it, frameNr the sheet
	// frame shown.
	public string animNew = "stand";
	public string animCurrent = "";
	public int animDir = 1;
	public int animFrameNr;
	public int animFrameTime;
	public int frameNr;
	private int[] animArray;

	// Movement
	public float speedX;
	public float speedY;
	public float toX;
	public float toY;
	public float runSpeed = 1.5f;
	public bool hitGround = true;
	public bool inWater;
	private bool fallable;
	private bool jumpable;
	private bool guard;
	private bool coopOnly;

	// Behaviour
	public float reactionTime;
	public int waitTime = 30;
	public int waitRun;
	public int noStartRun;
	public int hideTime = 90;
	public int downTime = 60;
	public int lastThrow;
	public int waitCloseAttack;
	public int shootCount;
	public int bulletVer;
	public int noHurtTime;
	public float closeDist = 30f;
	public int longDist = 240;
	public bool closeAttack;
	public bool longAttack;
	public bool shootOnRun;
	public bool canDuck = true;
	public bool checkHide;
	public bool hide;
	public bool ducking;
	public bool lookUp;
	public bool lookDown;
	public bool jumpKicked;

	// Appearing (out of the ground, a car, or after a bounty hit) and waiting behind a door
	public int appearVersion;
	public Rect appearRect;
	public Vector2 appearCheckPos;
	private int appearTime;
	private string appearStatus;
	private int bountyHurt;
	private string bountyId;
	private bool waitDoor;

	// Comments
	public bool sayComment;
	public string comment;
	public int commentTime;

	// Score and drops
	public bool killClaimed;
	public bool scoreClaimed;
	public bool noTokenDrop;
	private ScoreType pickupScore;
	private string pickupWeapon;
	private int pickupAmmo;
	private bool healthPickup;
	private int killValue = 1;

	// Sound loop of an automatic gun
	public AudioSource loopSource;
	public bool audioLoop;
	public string loopEndSound;

	private int bzzVer;
	private int bzzLength;
	private int bzzTime;

	private const float GRAVITY = 0.25f;
	private const float MAX_FALL = 8f;

	/// <summary>
	/// Guns by enemy version; versions 7 and 11 fight with the melee weapon they carry.
	/// </summary>
	private static string GetGun(int inVersion)
	{
		switch (inVersion)
		{
			case 2: return "uzi";
			case 3: return "shotgun";
			case 4: return "m16";
			case 6: return "revolver";
			case 7: return "melee";
			case 8: return "kg9";
			case 9: return "molotov";
			case 10: return "m60";
			case 11: return "melee";
			case 12: return "aug";
			case 14: return "minigun";
			case 15: return "dualpistol";
			case 16: return "m82";
			case 17: return "law";
			case 18: return "automag";
			case 20: return "m60";
			case 23: return "grenadelauncher";
			case 24: return "sawedoff";
			default: return "pistol";
		}
	}

	/// <summary>
	/// Anims shared by the soldiers' sheets: (frame, duration) pairs, 1000 holds the frame. Other
	/// names hold the frame they start on.
	/// </summary>
	private static readonly System.Collections.Generic.Dictionary<string, int[]> anims = new System.Collections.Generic.Dictionary<string, int[]>()
	{
		{ "stand", new int[] { 0, 1000 } },
		{ "run", new int[] { 1, 5, 2, 5, 3, 5, 4, 5, 5, 5, 6, 5 } },
		{ "aim", new int[] { 7, 1000 } },
		{ "shoot", new int[] { 8, 3, 7, 1000 } },
		{ "duck", new int[] { 9, 1000 } },
		{ "hide", new int[] { 10, 1000 } },
		{ "punch", new int[] { 11, 8, 12, 1000 } },
		{ "dying", new int[] { 13, 6, 14, 1000 } },
		{ "dead", new int[] { 15, 1000 } }
	};

	private static int[] GetAnim(string inName)
	{
		int[] anim;
		anims.TryGetValue(inName, out anim);
		return anim;
	}

	public void SetEnemyVars(Main inMain, int inX, int inY, int inVersion, int inAlternative = 0, string inWeapon = null, int inAmmo = 0, int inTriggerX = 0, int inTriggerY = 0, bool inGuard = false, bool inFallable = true, bool inWaitDoor = false, int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0, int inBountyHurt = 0, string inBountyId = null, bool inJumpable = false, bool inHealthPickup = false, bool inNoTokenDrop = false, int inArmor = 0, bool inCoop = false, string inComment = null, int inCommentTime = 0)
	{
		enemyVersion = inVersion;
		isHostile = true;
		type = Type.Human;
		// The key is the version, plus "_" and the alternative when that is above 0 ("1_3").
		enemyAlternative = enemyVersion.ToString();
		if (inAlternative > 0) enemyAlternative += "_" + inAlternative;
		SetGeneralVars(inMain, inX, inY);
		gameValues = os.gameValues;
		tileSize = os.tileSize;
		player = os.GetClosestPlayer(x, y, true);

		gfxArray = gfx.GetLevelGfx("Enemies/Enemy" + enemyAlternative);
		body = new SpriteObject(main, "Enemy" + enemyAlternative, gfxArray[0], inX, inY, null, "Enemies2", 0);
		enemy = body.sprite;
		renderer = body.renderer;
		body.SetActive(false);
		enemyHealthbar = new EnemyHealthbar(main, 0, 0);

		gender = gfx.GetEnemyGender(enemyAlternative);
		health = gameValues.GetEnemyHP(enemyAlternative, true);
		startHealth = health;
		pickupScore = gameValues.GetBountyValue(enemyAlternative);

		gunVersion = GetGun(enemyVersion);
		closeAttack = true;
		longAttack = gunVersion != "melee" && gunVersion != "molotov";
		if (gunVersion == "melee") longDist = 60;
		// Harder games react sooner: 0.3, 0.5, 0.7 and more.
		reactionTime = 0.3f + 0.2f * main.gameData.Difficulty;

		guard = inGuard;
		fallable = inFallable;
		jumpable = inJumpable;
		waitDoor = inWaitDoor;
		coopOnly = inCoop;
		armor = inArmor > 0;
		noTokenDrop = inNoTokenDrop;
		healthPickup = inHealthPickup;
		pickupWeapon = inWeapon;
		pickupAmmo = inAmmo;
		// A weapon drop with no ammo is discarded.
		if (pickupAmmo == 0) pickupWeapon = null;
		if (pickupWeapon != null) snd.AddLevelClipsFromId(pickupWeapon);

		if (inTriggerX != 0 || inTriggerY != 0) SetTrigger(inTriggerX, inTriggerY);
		SetStandardHitBox();
		SetMargins(40, 60);

		if (inAppear > 0)
		{
			// Grows out of the ground, gets off a car, or waits for a bounty hit.
			waitDoor = false;
			appearVersion = inAppear;
			appear = true;
			appearCheckPos = new Vector2(0, 0);
			appearRect = new Rect(inAppearX - 2, inAppearY - 2, inAppearWidth + 4, inAppearHeight + 4);
			appearTime = inAppearTime;
			SetTrigger(inAppearX + inAppearWidth / 2, inAppearY + inAppearHeight / 2);
			bountyHurt = inBountyHurt;
			bountyId = inBountyId;
			appearStatus = "waitPlayer";
			// 1 to 99 wait for that percentage of a bounty's health to be gone.
			if (bountyHurt > 0 && bountyHurt < 100)
			{
				appearStatus = "waitBounty";
				if (bountyId == "" || bountyId == null) bountyId = "bounty";
			}
		}

		if (inComment != null && inComment != "")
		{
			sayComment = true;
			comment = "Audio/Effects/Comments/" + inComment;
			snd.AddLevelClip(comment, comment);
			commentTime = inCommentTime;
		}
	}

	// --------------------------------------------------------------------------------- activation

	public override void ActivateObject()
	{
		// A co-op enemy is only there with two players.
		if (coopOnly && !os.TwoActivePlayers())
		{
			Kill();
			return;
		}
		isActive = true;
		if (appear || enemyStatus == "waitdoor") return;
		body.SetActive(true);
		UpdatePos();
		if (CheckIfHurtable()) SetCanBeHurt(true);
		CheckInstantHide();
	}

	public override void InactivateObject()
	{
		isActive = false;
		if (body != null) body.SetActive(false);
		if (canBeHurt) SetCanBeHurt(false);
		HideHealthbar();
		StopSoundLoopInstant();
	}

	/// <summary>
	/// Puts a waiting enemy (a vehicle's rider, a scene's extra) into play where it stands.
	/// </summary>
	public void StartEnemy()
	{
		appear = false;
		waitDoor = false;
		isActive = true;
		body.SetActive(true);
		player = os.GetClosestPlayer(x, y, true);
		SetCanBeHurt(true);
		if (enemyStatus == "appear" || enemyStatus == "waitdoor" || enemyStatus == "dead") SetRun(true);
		UpdatePos();
	}

	/// <summary>
	/// Hook for enemies that hide at once when they come on screen.
	/// </summary>
	protected virtual void CheckInstantHide() { }

	/// <summary>
	/// Goes to inEnemyStatus now, or once the enemy has appeared.
	/// </summary>
	public void SetupAppear(string inEnemyStatus)
	{
		if (appear)
		{
			callbackStatus = inEnemyStatus;
			enemyStatus = "appear";
		}
		else
		{
			enemyStatus = inEnemyStatus;
		}
	}

	/// <summary>
	/// Waits behind a door (hidden) until a player comes close; true when it does.
	/// </summary>
	public bool CheckWaitDoor()
	{
		if (!waitDoor) return false;
		enemyStatus = "waitdoor";
		return true;
	}

	private void DoWaitDoor()
	{
		if (player == null) return;
		if (Mathf.Abs(player.locX - x) < 160 && Mathf.Abs(player.locY - y) < 40)
		{
			waitDoor = false;
			body.SetActive(true);
			SetCanBeHurt(true);
			SetRun(true);
		}
	}

	private void DoWaitAppear()
	{
		if (appearStatus == "waitPlayer")
		{
			if (os.TwoActivePlayers())
			{
				CheckAppear(os.player);
				CheckAppear(os.playerB);
			}
			else if (player != null)
			{
				CheckAppear(player);
			}
			return;
		}
		if (appearStatus == "waitBounty")
		{
			if (bountyHurt / 100f >= os.GetBountyHurt(bountyId))
			{
				appearStatus = "start";
			}
			return;
		}
		if (appearStatus == "start")
		{
			if (appearTime > 0)
			{
				appearTime--;
				return;
			}
			appearStatus = "idle";
			body.SetActive(true);
			SetCanBeHurt(true);
			StartAppear();
		}
	}

	private void CheckAppear(Player inPlayer)
	{
		appearCheckPos.x = inPlayer.locX;
		appearCheckPos.y = inPlayer.locY;
		if (appearRect.Contains(appearCheckPos)) appearStatus = "start";
	}

	/// <summary>
	/// The enemy shows up and goes to the status it was given.
	/// </summary>
	protected virtual void StartAppear()
	{
		appear = false;
		enemyStatus = callbackStatus != null ? callbackStatus : "stand";
		callbackStatus = null;
		enemyTime = 0;
		LookAtPlayer();
		UpdatePos();
		// Version 8: smoke behind him.
		if (appearVersion == 8) os.effects.AddEffect("smoke3", 2, x, y - 24, 0, 0, 1, null, "Enemies2", 500);
	}

	public override void StartFromAnim(string inId)
	{
		if (inId == bountyId)
		{
			appearStatus = "start";
			health = startHealth;
		}
	}

	// ------------------------------------------------------------------------------- frame event

	public override void DoFrameEvent()
	{
		if (enemyStatus == "dead")
		{
			enemyTime++;
			return;
		}
		player = os.GetClosestPlayer(x, y, true);
		DoEnemyEffects();
		if (noHurtTime > 0) noHurtTime--;
		if (noStartRun > 0) noStartRun--;
		if (waitCloseAttack > 0) waitCloseAttack--;

		if (enemyStatus == "dying")
		{
			enemyTime++;
			DoEnemyDying();
		}
		else if (enemyStatus == "thrown")
		{
			enemyTime++;
			DoEnemyThrown();
		}
		else if (enemyStatus == "disintegrated")
		{
			enemyTime++;
			DoEnemyDisintegrated();
			return;
		}
		else if (enemyStatus == "laserdisintegrated")
		{
			enemyTime++;
			DoEnemyLaserDisintegrated();
			return;
		}
		else if (enemyStatus == "appear")
		{
			DoWaitAppear();
			return;
		}
		else if (enemyStatus == "waitdoor")
		{
			DoWaitDoor();
			return;
		}
		else
		{
			DoEnemy();
			if (enemyStatus == "run") DoEnemyRun();
			else if (enemyStatus == "stand") DoEnemyStandStill();
			else if (enemyStatus == "attack") DoEnemyAttack();
			else if (enemyStatus == "closeattack") DoEnemyCloseAttack();
			DoHealthbar();
		}
		if (body == null) return;
		UpdatePlayerAnim();
		UpdatePos();
	}

	/// <summary>
	/// The subclass's own states.
	/// </summary>
	protected virtual void DoEnemy() { }

	// --------------------------------------------------------------------------------- animation

	/// <summary>
	/// Sets the wanted anim and status (the anim's name when none is given), from its start.
	/// </summary>
	public void StartValue(string inStandAnim, string inStatus = null)
	{
		animNew = inStandAnim;
		enemyStatus = inStatus != null ? inStatus : inStandAnim;
		enemyTime = 0;
	}

	public void SetStandAnim()
	{
		animNew = "stand";
	}

	/// <summary>
	/// Steps the anim: a new animNew (or animCurrent "change") starts it from its first step.
	/// </summary>
	public void UpdatePlayerAnim()
	{
		if (animNew != animCurrent)
		{
			animCurrent = animNew;
			animArray = GetAnim(animCurrent);
			animFrameNr = 0;
			animFrameTime = 0;
			if (animArray != null) SetSprite(animArray[0]);
			return;
		}
		if (animArray == null) return;
		animFrameTime++;
		int duration = animArray[animFrameNr * 2 + 1];
		if (duration != 1000 && animFrameTime >= duration)
		{
			animFrameNr++;
			if (animFrameNr * 2 >= animArray.Length) animFrameNr = 0;
			animFrameTime = 0;
			SetSprite(animArray[animFrameNr * 2]);
		}
	}

	/// <summary>
	/// Shows sheet frame inFrame.
	/// </summary>
	public void SetSprite(int inFrame)
	{
		frameNr = inFrame;
		if (inFrame >= 0 && inFrame < gfxArray.Length) body.SetSprite(gfxArray[inFrame]);
	}

	/// <summary>
	/// Holds sheet frame inFrame until another anim is asked for.
	/// </summary>
	public void SetAnimFrame(int inFrame)
	{
		animNew = "frame";
		animCurrent = "frame";
		animArray = null;
		SetSprite(inFrame);
	}

	public void UpdatePos()
	{
		body.SetPos(x - xOffset, y - yOffset);
	}

	public void SetDir(int inDir)
	{
		animDir = inDir;
		body.SetDir(animDir);
	}

	public void SetSortingOrder(int inNr)
	{
		body.SetSortingOrder(inNr);
	}

	public void LookAtPlayer()
	{
		if (player == null) return;
		SetDir(player.locX < x ? -1 : 1);
	}

	public void LookAwayFromPlayer()
	{
		if (player == null) return;
		SetDir(player.locX < x ? 1 : -1);
	}

	public void SetStandardHitBox()
	{
		SetHitSize(10, 10, 44);
	}

	public void SetDuckHitBox()
	{
		SetHitSize(10, 10, 28);
	}

	public void SetCoverHitBox()
	{
		SetHitSize(10, 10, 18);
	}

	// ------------------------------------------------------------------------------------ checks

	public bool OnScreen()
	{
		return os.IsObjectInVisibleScreenRange(x, y, 20, 40);
	}

	public float LimitVal(float inVal, float inMin, float inMax)
	{
		return os.LimitVal(inVal, inMin, inMax);
	}

	/// <summary>
	/// The cover at the enemy's feet: 0 none, 1 and 2 low cover facing left or right, 3 full cover.
	/// </summary>
	public int HideOK()
	{
		int[] position = os.CheckHidePosition((int)x, (int)y, animDir);
		if (position == null) return 0;
		return position[2];
	}

	/// <summary>
	/// "crate" or "door" just ahead, or null.
	/// </summary>
	public string GetInteractiveObject()
	{
		string objectType = os.GetMoveObjectType(x + 20 * animDir, y - 8);
		if (objectType == "crate" || objectType == "carcrate") return "crate";
		if (objectType == "door") return "door";
		return null;
	}

	public bool NoCrateInFront()
	{
		return GetInteractiveObject() != "crate";
	}

	/// <summary>
	/// What to do at a crate or a door ahead: jump the crate when able, else turn. True when it
	/// acted.
	/// </summary>
	protected virtual bool InteractWithObjects()
	{
		string objectType = GetInteractiveObject();
		if (objectType == null) return false;
		if (objectType == "crate" && jumpable && hitGround)
		{
			speedY = -4f;
			hitGround = false;
			return false;
		}
		SetDir(-animDir);
		return true;
	}

	/// <summary>
	/// A player jump-kicking within reach.
	/// </summary>
	public bool CheckPlayerJumpMelee()
	{
		if (player == null || player.gameStatus != "jumpkick") return false;
		return Mathf.Abs(player.locX - x) < 40 && Mathf.Abs(player.locY - y) < 50;
	}

	/// <summary>
	/// A player in play within punching reach, and the last punch long enough ago.
	/// </summary>
	public bool CheckPunchOK()
	{
		if (player == null || !player.InPlay() || waitCloseAttack > 0) return false;
		return Mathf.Abs(player.locX - x) < closeDist + 10 && Mathf.Abs(player.locY - y) < 30;
	}

	private bool PlayerInRange()
	{
		if (player == null || !player.InPlay()) return false;
		return Mathf.Abs(player.locY - y) < 20 && Mathf.Abs(player.locX - x) < longDist && OnScreen();
	}

	// -------------------------------------------------------------------------------- run, stand

	/// <summary>
	/// Runs (towards the player when inFollow). A guard stands guard first instead.
	/// </summary>
	public void SetRun(bool inFollow)
	{
		if (guard)
		{
			guard = false;
			enemyStatus = "guard";
			enemyTime = 0;
			SetStandAnim();
			return;
		}
		if (isStill || noStartRun > 0)
		{
			SetStand(inFollow);
			return;
		}
		enemyStatus = "run";
		enemyTime = 0;
		animNew = "run";
		hide = false;
		noAim = false;
		SetStandardHitBox();
		if (inFollow) LookAtPlayer();
	}

	public void SetStand(bool inLookAtPlayer)
	{
		enemyStatus = "stand";
		enemyTime = 0;
		SetStandAnim();
		SetStandardHitBox();
		if (inLookAtPlayer) LookAtPlayer();
	}

	protected virtual void DoEnemyRun()
	{
		enemyTime++;
		if (CheckShot() && enemyStatus != "run") return;
		if (inWater) DoEnemyRunInWater();
		float speed = inWater ? runSpeed * 0.5f : runSpeed;
		if (hitGround)
		{
			if (InteractWithObjects()) return;
			float nextX = x + speed * animDir;
			if (os.IsLocWall(nextX + 8 * animDir, y - 8))
			{
				SetDir(-animDir);
			}
			else if (!fallable && !os.IsLocGround((int)(nextX + 8 * animDir), (int)y + 4))
			{
				// Stops at the edge.
				SetDir(-animDir);
			}
			else
			{
				x = nextX;
				if (!os.IsLocGround((int)x, (int)y + 1))
				{
					hitGround = false;
					speedY = 0;
				}
			}
		}
		else
		{
			if (!os.IsLocWall(x + speed * animDir + 8 * animDir, y - 8)) x += speed * animDir;
			DoFall();
		}
		// Running to cover.
		if (checkHide && enemyTime > 20 && HideOK() == 3)
		{
			ReturnAttack();
			return;
		}
		if (enemyTime > 20 && PlayerInRange())
		{
			if (closeAttack && Mathf.Abs(player.locX - x) < closeDist && CheckPunchOK())
			{
				StartCloseAttack("ReturnRun");
			}
			else if (longAttack || Mathf.Abs(player.locX - x) < closeDist + 20)
			{
				StartEnemyAttack(callback);
			}
		}
	}

	/// <summary>
	/// Gravity until the feet reach a tile top; true when landed this frame.
	/// </summary>
	private bool DoFall()
	{
		speedY = Mathf.Min(speedY + GRAVITY, MAX_FALL);
		y += speedY;
		if (speedY > 0 && os.IsLocGround((int)x, (int)y))
		{
			y = (int)(y / tileSize) * tileSize;
			speedY = 0;
			hitGround = true;
			return true;
		}
		return false;
	}

	public void DoEnemyRunInWater()
	{
		if (enemyTime % 12 == 0) os.effects.AddEffect("watertrail1", 4, x - 8 * animDir, y - 4, 0, 0, animDir);
	}

	public void SetInWater(bool inInWater, bool inSplash = false)
	{
		inWater = inInWater;
		if (inSplash)
		{
			os.effects.AddEffect("watersplash1", 3, x, y - 8, 0, 0, animDir);
			snd.PlayWaterSplashSmall(x - os.GetPlayerCenterX(), GetVol());
		}
	}

	private void DoEnemyStandStill()
	{
		enemyTime++;
		CheckShot();
		if (enemyStatus != "stand") return;
		if (enemyTime > waitTime)
		{
			enemyTime = 0;
			if (PlayerInRange()) StartAttack();
			else LookAtPlayer();
		}
	}

	// ----------------------------------------------------------------------------------- attacks

	public void StartEnemyAttack(string inAttack)
	{
		callback = inAttack;
		StartAttack();
	}

	public void StartAttack()
	{
		if (animNew == "hide") animNew = "hidetoaim1";
		else if (animNew == "duck") animNew = "ducktoaim";
		else animNew = "aim";
		enemyStatus = "attack";
		enemyTime = 0;
		hide = false;
		noAim = false;
		shootCount = 0;
		SetStandardHitBox();
		LookAtPlayer();
	}

	/// <summary>
	/// The gun attack: aim, fire the gun's shots, then the callback.
	/// </summary>
	protected virtual void DoEnemyAttack()
	{
		if (gunVersion == "m82")
		{
			enemyTime++;
			DoEnemyAttackM82();
			return;
		}
		enemyTime++;
		if (CheckShot() && enemyStatus != "attack") return;
		if (gunVersion == "melee")
		{
			StartCloseAttack(callback);
			return;
		}
		// Aims for less time the quicker he reacts.
		int aimTime = 30 - (int)(reactionTime * 20f);
		int shots = 1;
		int rate = 10;
		if (gunVersion == "uzi" || gunVersion == "kg9" || gunVersion == "m60" || gunVersion == "minigun") { shots = 5; rate = 5; }
		else if (gunVersion == "m16" || gunVersion == "aug") { shots = 3; rate = 6; }
		else if (gunVersion == "dualpistol") { shots = 2; rate = 8; }
		if (enemyTime >= aimTime && shootCount < shots && (enemyTime - aimTime) % rate == 0)
		{
			// Holds fire while a covered player is in cease fire.
			if (!(player != null && player.PlayerInCover() && os.CheckCeaseFire(0f)))
			{
				FireGun();
			}
			shootCount++;
		}
		if (shootCount >= shots && enemyTime >= aimTime + shots * rate + 20)
		{
			DoCallback();
		}
	}

	private void FireGun()
	{
		animNew = "shoot";
		animCurrent = "change";
		float bulletY = lookUp ? -0.6f : (lookDown ? 0.6f : 0f);
		float gunY = ducking ? y - 22 : y - 30;
		string power = gunVersion;
		if (gunVersion == "shotgun" || gunVersion == "sawedoff") power = gunVersion + "_1";
		if (gunVersion == "molotov" || gunVersion == "law" || gunVersion == "grenadelauncher")
		{
			// Throws (or fires) something that explodes.
			if (os.levelTime - lastThrow > 60)
			{
				lastThrow = os.levelTime;
				os.flyingObjects.StartEnemyThrowable(gunVersion == "molotov" ? "molotov" : "grenade", (int)(x + 10 * animDir), (int)(y - 34), 2.5f * animDir, -3f);
			}
			return;
		}
		if (gunVersion == "dualpistol")
		{
			DoDualPistolShoot(shootCount % 2 + 1);
			return;
		}
		bulletVer++;
		if (bulletVer == 2) bulletVer = 0;
		int weaponId = 1000;
		if (gunVersion == "uzi" || gunVersion == "kg9") weaponId = 1002;
		else if (gunVersion == "m60" || gunVersion == "m16" || gunVersion == "aug") weaponId = 1004;
		else if (gunVersion == "revolver" || gunVersion == "automag") weaponId = 1005;
		else if (gunVersion == "minigun") weaponId = 1008;
		int pellets = (gunVersion == "shotgun" || gunVersion == "sawedoff") ? 3 : 1;
		for (int i = 0; i < pellets; i++)
		{
			float spread = pellets > 1 ? (i - 1) * 0.4f : (bulletVer == 1 ? -0.15f : 0f);
			os.AddEnemyBullet(0, x + 16 * animDir, gunY, 10 * animDir, bulletY + spread, animDir, weaponId, gameValues.GetEnemyWeaponPower(power), false, 1, true);
		}
		os.effects.AddEffect("gunfire1", 2, x + 20 * animDir, gunY + 1, 0, 0, animDir);
		os.flyingObjects.StartShell(1, x + 4 * animDir, gunY, -(1.5f + Random.value) * animDir, -(1.5f + Random.value * 2f));
		snd.PlayGameSound("EnemyPistol", x - os.GetPlayerCenterX(), GetVol());
	}

	/// <summary>
	/// One shot of the dual pistols: 1 the front gun, 2 the back one.
	/// </summary>
	public void DoDualPistolShoot(int inGun)
	{
		float gunX = x + (inGun == 1 ? 14 : 8) * animDir;
		os.AddEnemyBullet(0, gunX, y - 30, 10 * animDir, 0, animDir, 1002, gameValues.GetEnemyWeaponPower("dualpistol"), false, 1, true);
		os.effects.AddEffect("gunfire1", 2, gunX + 4 * animDir, y - 29, 0, 0, animDir);
		snd.PlayGameSound("EnemyPistol", x - os.GetPlayerCenterX(), GetVol());
	}

	/// <summary>
	/// The sniper rifle: aims for a long while, fires one heavy shot at 130, then the callback.
	/// </summary>
	public virtual void DoEnemyAttackM82()
	{
		if (enemyTime == 1)
		{
			animNew = "aim";
			LookAtPlayer();
		}
		if (CheckShot() && enemyStatus != "attack") return;
		if (enemyTime == 130)
		{
			animNew = "shoot";
			animCurrent = "change";
			os.AddEnemyBullet(3, x + 30 * animDir, y - 30, 14 * animDir, 0, animDir, 1007, gameValues.GetEnemyWeaponPower("m82"), false, 1, true);
			os.effects.AddEffect("gunfire2", 2, x + 34 * animDir, y - 29, 0, 0, animDir);
			snd.PlayGameSound("EnemyPistol", x - os.GetPlayerCenterX(), GetVol());
		}
		if (enemyTime >= 160) DoCallback();
	}

	public void StartCloseAttack(string inCallback)
	{
		callback = inCallback;
		enemyStatus = "closeattack";
		enemyTime = 0;
		animNew = "punch";
		LookAtPlayer();
	}

	private void DoEnemyCloseAttack()
	{
		enemyTime++;
		if (CheckShot() && enemyStatus != "closeattack") return;
		if (enemyTime == 10 && CheckPunchOK())
		{
			os.DoBeHurt(new Hurt.Melee("kick", player.locX - 10 * animDir, player.locY - 20, 2 * animDir, -2, null));
			snd.PlayPunch();
		}
		if (enemyTime >= 30)
		{
			waitCloseAttack = 60;
			DoCallback();
		}
	}

	private void DoCallback()
	{
		if (callback == "ReturnRun") ReturnRun();
		else ReturnAttack();
	}

	protected virtual void ReturnAttack()
	{
		SetStand(true);
	}

	protected virtual void ReturnRun()
	{
		SetRun(false);
	}

	// -------------------------------------------------------------------------------------- hurt

	public override bool CheckIfHurtable()
	{
		if (enemyStatus == "dying" || enemyStatus == "dead" || enemyStatus == "disintegrated" || enemyStatus == "laserdisintegrated") return false;
		if (enemyStatus == "appear" || enemyStatus == "waitdoor") return false;
		return true;
	}

	public override bool CheckIfShootable()
	{
		if (!CheckIfHurtable() || !canBeHurt || InCover || noHurtTime > 0) return false;
		return true;
	}

	protected override void DoHurtShot(int[] inHurtArray)
	{
		int weapon = inHurtArray[6];
		os.StartBlood(x, inHurtArray[3], inHurtArray[1], inHurtArray[0], 1000, false);
		DoGetHurt("bullet", inHurtArray[0], inHurtArray[1]);
		// Bazooka (6), Minigun (7) and Gatling (16) blow a dying soldier apart.
		if (enemyStatus == "dying" && gfx.gore >= 2 && ((weapon == 6 && inHurtArray[5] < 4) || weapon == 7 || weapon == 16))
		{
			StartEnemyGored(inHurtArray[1], inHurtArray[0]);
			TriggerGoredVoiceline(weapon == 6);
		}
		else if (weapon == 19)
		{
			// Autoblaster: disintegrates the dying, buzzes the living.
			if (enemyStatus == "dying") StartEnemyDisintegrated(inHurtArray[1]);
			else StartBzz(1);
		}
		else if (weapon == 18 || weapon == 5000)
		{
			StartBzz();
		}
	}

	protected override bool DoHurtBomb(Hurt.Bomb inHurt, float inPower, float inRange = 0)
	{
		bool hurt = base.DoHurtBomb(inHurt, inPower, inRange);
		if (enemyStatus == "dying" && gfx.gore >= 2 && (inPower > 0.9f && inHurt.damage >= 80 || inPower >= 0.8f && inHurt.damage > 80 || inPower >= 0.5f && inHurt.damage >= 200))
		{
			if (StartEnemyGored((int)Mathf.Sign(x - inHurt.x), Mathf.CeilToInt(inPower * inHurt.damage))) TriggerGoredVoiceline(false);
		}
		return hurt;
	}

	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0)
	{
		if (!CheckIfHurtable()) return false;
		// Armour takes half of every hit.
		if (armor) inVal = Mathf.CeilToInt(inVal * 0.5f);
		health -= inVal;
		if (health > 0)
		{
			gfx.SetHitColor(renderer);
			hitInt = 10;
			ShowHealthbar();
			// A hit soldier turns to face the shooter.
			if (inVer == "bullet" && (enemyStatus == "stand" || enemyStatus == "run")) LookAtPlayer();
			return true;
		}
		health = 0;
		int dir = inDir != 0 ? inDir : -animDir;
		if (inVer == "laser")
		{
			StartEnemyLaserDisintegrated(dir);
		}
		else if (inVer == "fire" || inVer == "flame")
		{
			StartFireDeath();
		}
		else if (inVer == "bomb")
		{
			StartEnemyDying(dir * 3f, 4f, "bomb");
		}
		else if (inVer == "bullet")
		{
			StartEnemyDying(dir * 1.5f, 2f, "dying");
		}
		else
		{
			StartEnemyDying(dir * 2.5f, 2.5f, inVer);
		}
		return true;
	}

	public void AddArmor()
	{
		armor = true;
	}

	protected override void StartBzz(int inVer = 0)
	{
		bzzVer = inVer;
		if (bzzLength == 0) bzzTime = 10;
		if (health > 0) gfx.SetBzzColor(renderer, bzzVer);
		bzzLength = 60;
	}

	protected override void FlameEffect()
	{
		float midRes = renderer.bounds.size.x / myRes * .5f;
		float sizeY = renderer.bounds.size.y / myRes * .7f;
		os.effects.AddEffect("flame", 3, -midRes / 2 + Random.Range(0f, midRes), -Random.Range(0f, sizeY), 0, 0, 1, enemy, "Effects", 0, 0);
	}

	protected override void StopBurning()
	{
		if (enemyStatus != "dead") gfx.SetNormalColor(renderer);
	}

	/// <summary>
	/// Burning, the buzz of stun weapons and the white flash of a hit.
	/// </summary>
	public void DoEnemyEffects()
	{
		DoBurning();
		if (bzzLength > 0)
		{
			bzzLength--;
			if (bzzLength == 30) gfx.SetNormalColor(renderer);
			bzzTime++;
			if (bzzTime >= 10)
			{
				bzzTime = 0;
				float midRes = renderer.bounds.size.x / myRes * .3f;
				float sizeY = renderer.bounds.size.y / myRes * .5f;
				os.effects.AddEffect(bzzVer == 0 ? "bzz" : "greenBzz", 3, -midRes / 2 + Random.Range(0f, midRes), -Random.Range(sizeY - sizeY * .5f, sizeY * 2), 0, 0, 1, enemy, "Effects", 0, 0);
			}
		}
		if (hitInt > 0)
		{
			hitInt--;
			if (hitInt == 7 || hitInt == 0) gfx.SetNormalColor(renderer);
		}
	}

	// --------------------------------------------------------------------------------- healthbar

	public void ShowHealthbar()
	{
		enemyHealthbar.Show(health / (startHealth * 1f), x, y - hitTop - 8);
	}

	public void HideHealthbar()
	{
		if (enemyHealthbar != null) enemyHealthbar.Hide();
	}

	public void DoHealthbar()
	{
		if (enemyHealthbar.active) enemyHealthbar.SetPos(x, y - hitTop - 8);
	}

	// ------------------------------------------------------------------------------------- death

	/// <summary>
	/// Dies flung by (inSpeedX, inSpeedY) (speedY upward); inForce kills even a thrown enemy.
	/// </summary>
	public void StartEnemyDying(float inSpeedX, float inSpeedY, string inType, bool inForce = false)
	{
		if (!inForce && (enemyStatus == "dying" || enemyStatus == "dead")) return;
		health = 0;
		if (canBeHurt) SetCanBeHurt(false);
		isHostile = false;
		noAim = true;
		enemyStatus = "dying";
		enemyTime = 0;
		speedX = inSpeedX;
		speedY = -Mathf.Abs(inSpeedY);
		hitGround = false;
		animNew = "dying";
		HideHealthbar();
		StopSoundLoopInstant();
		DropWeapon();
		ClaimKillAndPlayerResponse();
		if (inType == "fire") snd.PlayDeathFromFire(gender, x - os.GetPlayerCenterX());
		else snd.PlayDeath(gender, x - os.GetPlayerCenterX());
	}

	protected virtual void DoEnemyDying()
	{
		if (!hitGround)
		{
			if (!os.IsLocWall(x + speedX, y - 8)) x += speedX;
			else speedX = 0;
			if (DoFall()) speedX *= 0.3f;
			return;
		}
		// Slides to a stop on the ground, then lies dead.
		speedX *= 0.8f;
		if (!os.IsLocWall(x + speedX, y - 8)) x += speedX;
		if (Mathf.Abs(speedX) < 0.1f)
		{
			animNew = "dead";
			os.StartGroundBlood(x, y);
			CheckLeaveSkullAndScore();
			SetDead();
		}
	}

	public virtual void SetDead()
	{
		enemyStatus = "dead";
		enemyTime = 0;
		UpdatePlayerAnim();
		UpdatePos();
	}

	/// <summary>
	/// Thrown off a vehicle alive: flies back, lies downTime frames, gets up and runs.
	/// </summary>
	public void StartEnemyThrown(int inDir, float inSpeedX, float inSpeedY, string inType)
	{
		enemyStatus = "thrown";
		enemyTime = 0;
		speedX = -inDir * inSpeedX;
		speedY = -Mathf.Abs(inSpeedY);
		hitGround = false;
		animNew = inType;
		SetDir(inDir);
	}

	private void DoEnemyThrown()
	{
		if (!hitGround)
		{
			if (!os.IsLocWall(x + speedX, y - 8)) x += speedX;
			if (DoFall())
			{
				speedX = 0;
				enemyTime = 0;
				animNew = "dead";
			}
			return;
		}
		if (enemyTime >= downTime)
		{
			SetRun(true);
		}
	}

	/// <summary>
	/// Credits the kill once: to the player who dealt it, or to the closest player outside arcade.
	/// </summary>
	public void ClaimKillAndPlayerResponse()
	{
		if (killClaimed) return;
		if (killSource == Hurt.Source.player1 || killSource == Hurt.Source.player2)
		{
			os.AddKill((int)killSource, killValue);
			TriggerKillVoiceline();
		}
		else
		{
			Player closest = os.GetClosestPlayer(x, y, true);
			if (closest != null && main.gameData.gameMode != GameMode.Arcade) os.AddKill(closest.playerNr, killValue);
			else os.AddKill((int)killSource, killValue);
		}
		killClaimed = true;
	}

	private void DropWeapon()
	{
		if (pickupWeapon == null) return;
		float pickupX = x;
		if (main.gameData.gameMode == GameMode.Arcade) pickupX += os.GetClosestPlayer(x, y, true).locX > x ? 20 : -20;
		gfx.GetPickup(pickupWeapon, pickupX, y, ScoreType.None, "", pickupAmmo);
		pickupWeapon = null;
	}

	/// <summary>
	/// Leaves the bounty skull (unless noTokenDrop), counts the arcade score once, and drops a
	/// medkit when due.
	/// </summary>
	public void CheckLeaveSkullAndScore()
	{
		if (pickupScore != ScoreType.None && !noTokenDrop)
		{
			gfx.GetPickup("score", x, y, pickupScore);
		}
		pickupScore = ScoreType.None;
		if (killSource != Hurt.Source.player1 && killSource != Hurt.Source.player2)
		{
			killSource = (Hurt.Source)(os.GetClosestPlayer(x, y, true).playerNr == 1 ? 1 : 2);
		}
		if (!scoreClaimed && main.gameData.gameMode == GameMode.Arcade)
		{
			int scoreCounter = os.ScoreCounterAdd((int)killSource, killType, killWeapon, killValue);
			os.AddToGameScore((int)killSource, killValue * 100, scoreCounter);
			os.ShowScorePopup((killValue * 100 + scoreCounter).ToString(), x, y - 32, 1);
			scoreClaimed = true;
		}
		if (healthPickup || os.CheckPickupMedkitEasy())
		{
			gfx.GetPickup("medkitmini", x, y, ScoreType.None, "throw", 0, -animDir, .5f);
			healthPickup = false;
		}
	}

	/// <summary>
	/// Blown to pieces (when gore is on); false when gore is off and the caller kills him instead.
	/// </summary>
	public virtual bool StartEnemyGored(int inDir, int inDamage)
	{
		if (gfx.gore < 2) return false;
		health = 0;
		if (canBeHurt) SetCanBeHurt(false);
		isHostile = false;
		noAim = true;
		HideHealthbar();
		StopSoundLoopInstant();
		DropWeapon();
		ClaimKillAndPlayerResponse();
		float flyX = inDir + inDir * Mathf.Clamp((float)inDamage, 20f, 100f) / 40f;
		float flyY = inDamage / 70f;
		os.StartGore(x, y - 20, flyX, flyY);
		body.SetSprite(null);
		CheckLeaveSkullAndScore();
		enemyStatus = "dead";
		enemyTime = 0;
		return true;
	}

	public virtual bool StartEnemyDisintegrated(int inDir)
	{
		health = 0;
		if (canBeHurt) SetCanBeHurt(false);
		isHostile = false;
		noAim = true;
		HideHealthbar();
		StopSoundLoopInstant();
		DropWeapon();
		ClaimKillAndPlayerResponse();
		enemyStatus = "disintegrated";
		enemyTime = 0;
		bzzLength = 0;
		body.SetSprite(gfx.GetEffectFrame(635));
		snd.PlayLevelGameSound("AutoblasterHit", x - os.GetPlayerCenterX());
		return true;
	}

	public void DoEnemyDisintegrated()
	{
		switch (enemyTime)
		{
			case 5: body.SetSprite(gfx.GetEffectFrame(636)); break;
			case 8: body.SetSprite(gfx.GetEffectFrame(637)); break;
			case 12: body.SetSprite(gfx.GetEffectFrame(638)); break;
			case 15:
				body.SetSprite(gfx.GetEffectFrame(639));
				for (int i = 0; i < 15; i++) os.flyingObjects.StartDebris(17, x, y - 18, Random.Range(-3f, 3f), Random.Range(-4f, 1f));
				break;
			case 18: body.SetSprite(gfx.GetEffectFrame(640)); break;
			case 22: body.SetSprite(gfx.GetEffectFrame(641)); break;
			case 26: body.SetSprite(gfx.GetEffectFrame(642)); break;
			case 30: body.SetSprite(gfx.GetEffectFrame(643)); break;
			case 32:
				body.SetSprite(null);
				CheckLeaveSkullAndScore();
				enemyStatus = "dead";
				break;
		}
	}

	public virtual bool StartEnemyLaserDisintegrated(int inDir)
	{
		health = 0;
		if (canBeHurt) SetCanBeHurt(false);
		isHostile = false;
		noAim = true;
		HideHealthbar();
		StopSoundLoopInstant();
		DropWeapon();
		ClaimKillAndPlayerResponse();
		enemyStatus = "laserdisintegrated";
		enemyTime = 7;
		bzzLength = 0;
		for (int i = 0; i < 15; i++) os.flyingObjects.StartDebris(19, x, y - 18, inDir * 3 + Random.Range(-5f, 5f), Random.Range(-6f, 1f));
		body.SetSprite(gfx.GetEffect2Frame(105));
		return true;
	}

	public void DoEnemyLaserDisintegrated()
	{
		switch (enemyTime)
		{
			case 8: body.SetSprite(gfx.GetEffect2Frame(107)); break;
			case 12: body.SetSprite(gfx.GetEffect2Frame(108)); break;
			case 15: body.SetSprite(gfx.GetEffect2Frame(109)); break;
			case 18: body.SetSprite(gfx.GetEffect2Frame(110)); break;
			case 22: body.SetSprite(gfx.GetEffect2Frame(111)); break;
			case 26: body.SetSprite(gfx.GetEffect2Frame(112)); break;
			case 30: body.SetSprite(gfx.GetEffect2Frame(113)); break;
			case 32:
				body.SetSprite(null);
				CheckLeaveSkullAndScore();
				enemyStatus = "dead";
				break;
		}
	}

	/// <summary>
	/// Burnt to death: a burning fall.
	/// </summary>
	public virtual void StartFireDeath()
	{
		StartEnemyDying(-animDir * 1f, 2f, "fire");
		flameLength = fireMaxTime;
	}

	// ------------------------------------------------------------------------------- voice, sound

	/// <summary>
	/// Says the level clip inComment (inTop: with its speech bubble).
	/// </summary>
	public void PlayVoice(string inComment, bool inTop = false, GameText.Subtitle[] inSubtitles = null)
	{
		if (voice == null) voice = new Voice(main, enemy, 0f, -40f, "!", null, 2);
		snd.PlayVoice(inComment, voice, inTop, inSubtitles);
	}

	/// <summary>
	/// Volume by distance to the closest player: full beside him, silent 500 px away.
	/// </summary>
	public float GetVol()
	{
		Player closest = player != null ? player : os.GetClosestPlayer(x, y, true);
		float differenceX = Mathf.Abs(x - closest.locX);
		return Mathf.Clamp(1f - differenceX / 500, 0, 1);
	}

	/// <summary>
	/// Plays the end of the gun's sound loop; the source stays taken until ReturnSoundLoop.
	/// </summary>
	public void PlayEnemyEndLoop()
	{
		if (loopSource != null) snd.PlayEnemyEndLoop(loopSource, loopEndSound);
	}

	public void ReturnSoundLoop()
	{
		if (loopSource != null) snd.ReturnEnemyLoop(loopSource, true);
		loopSource = null;
		audioLoop = false;
		loopEndSound = "";
	}

	public void StopSoundLoop()
	{
		if (!audioLoop) return;
		snd.StopEnemyLoop(loopSource, loopEndSound);
		audioLoop = false;
		loopSource = null;
		loopEndSound = "";
	}

	public void StopSoundLoopInstant()
	{
		if (!audioLoop) return;
		snd.StopEnemyLoopInstant(loopSource, loopEndSound);
		audioLoop = false;
		loopSource = null;
		loopEndSound = "";
	}

	// -------------------------------------------------------------------------------------- kill

	public override void Kill()
	{
		StopSoundLoopInstant();
		if (canBeHurt) SetCanBeHurt(false);
		if (body != null)
		{
			body.Kill();
			body = null;
			enemy = null;
			renderer = null;
		}
		if (enemyHealthbar != null)
		{
			enemyHealthbar.Kill();
			enemyHealthbar = null;
		}
		if (voice != null)
		{
			voice.Kill();
			voice = null;
		}
		gfxArray = null;
		keepInactive = false;
		isOK = false;
	}
}
