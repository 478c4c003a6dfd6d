/*
 * Drives a flying jetpack enemy. It eases in from an offset to its trigger point, then tracks the
 * closest player's height and fires two bursts once lined up with no wall between. After shooting
 * it backs off above the player before retrying. locX and locY hold a smooth base position;
 * DoBoing adds the boingX and boingY wobble to get x and y. On death, DoDying replays one of two
 * recorded tumble paths chosen at construction, drifting toward the player, and explodes on
 * hitting a wall or ground, after a timeout, or at the level bottom.
 */
using UnityEngine;

public class EnemyJetpack : EnemyBase
{

	
	/// <summary>
	/// Cleared by StopJet; once false, DoJet does nothing and activation no longer shows the flames
	/// or registers the jet sound.
	/// </summary>
	private bool useJet = true;
	/// <summary>
	/// Frame counter for the flame animation; jetNr cycles 0 to 2 through jetSprites, advancing
	/// every second frame.
	/// </summary>
	private int jetTime;
	private int jetNr;
	private Sprite[] jetSprites;
	private SpriteObject jet1;
	private SpriteObject jet2;
	
	/// <summary>
	/// Wobble offsets that DoBoing adds to locX and locY each frame.
	/// </summary>
	private Boing boingX;
	private Boing boingY;
	
	/// <summary>
	/// Base position before wobble, moved by the easing and smoothing steps; x and y are derived
	/// from it.
	/// </summary>
	private float locX;
	private float locY;
	private float diffX;
	/// <summary>
	/// Frames left on the current horizontal ease; while above zero, DoPlay reads easeX instead of
	/// picking a new target.
	/// </summary>
	private int moveTimeX;
	private float maxX = 10000f;
	private float maxY = 10000f;
	private Easing easeX;
	private Easing easeY;
	
	private float playerY;
	private float playerX;
	/// <summary>
	/// Toggles between 0 and 1 so every second bullet is fired louder.
	/// </summary>
	private int bulletVer;
	private float minX;
	private float minY;
	
	/// <summary>
	/// Flat table of four ints per death frame, read by DoDying at index time * 4.
	/// </summary>
	int[] diePath;
	private int diePathLength;
	private Boing smokeX = new Boing(0.8f, 1f);
	private Boing smokeY = new Boing(0.9f, 1f);
	private int dieRotation;
	private int dieAnimation;
	/// <summary>
	/// Player height captured while dying; touching ground only ends the fall at or below it.
	/// </summary>
	private float killY;
	private AudioSource dieScream;
	private Easing easeToPlayer;
	
	private int smokeTime;
	private int rnd3;
	private float jetPitch = 1f;
	
	Voice voice;

	
	
	/// <summary>
	/// Registers sounds and animations, attaches two flame sprites to the enemy transform and
	/// starts the wobbles. rnd3 is drawn once, so the death scream variant is fixed for this
	/// instance.
	/// </summary>
	public EnemyJetpack(Main inMain, int inX, int inY, int inEnemyVersion = 18, int inAlternative = 0,  
				int inAppear = 0, int inAppearX = 0, int inAppearY = 0, int inAppearWidth = 0, int inAppearHeight = 0, int inAppearTime = 0,
				int inBountyHurt = 0, string inBountyId = null, bool inHealthPickup = false, bool inNoTokenDrop = false, string inComment = null, int inCommentTime = 0)
	 : base ()
	{
		SetEnemyVars(inMain, inX, inY, inEnemyVersion, inAlternative, 3, false, inAppear, inAppearX, inAppearY, inAppearWidth, inAppearHeight, inAppearTime, inBountyHurt, inBountyId, null, 0, null, inHealthPickup, inNoTokenDrop, inComment, inCommentTime);
		
		snd.AddLevelClip("Mac10_Short", "Audio/Enemies/Enemies/Mac10_Short");
				
		AddAnim("jp_idle", new int[] { 0, 8, 1, 8, 2, 8, 3, 8 });
		AddAnim("jp_forward", new int[] { 4, 1000 });
		AddAnim("jp_backward", new int[] { 5, 1000 });
		AddAnim("jp_aim", new int[] { 11, 10, 6, 1000 });
		AddAnim("jp_shoot", new int[] { 7, 14, 8, 27, 9, 14, 10, 27 });
		AddAnim("jp_stopaim", new int[] { 11, 1000 });
		SetAnimPlayStatus("jp_idle", "start", false);

		SetTrigger(inX, inY);
		
		jetSprites = gfx.GetEffectFrames(new int[] { 254, 255, 256 });
		jet1 = new SpriteObject(main, "jet", jetSprites[0], -2, -20, enemy.GetTransform(), "Enemies2", -100, 1f, 1f, false);
		jet2 = new SpriteObject(main, "jet", jetSprites[0], -7, -20, enemy.GetTransform(), "Enemies2", -90, 1f, 1f, false);
		
		boingX = new Boing(0.0001f, 1f);
		boingX.Start(20f);
		
		boingY = new Boing(0.0005f, 1f);
		boingY.Start(4f);
		// Places the flames before any animation has been chosen.
		UpdateJetPos();
		
		easeX = new Easing();
		easeY = new Easing();
		
		easeToPlayer = new Easing();
			
		SetHitSize(16, 16, 43);
		
		smokeX.Start(-3f);
		smokeY.Start(-1f);
		
		rnd3 = os.GetNext3();
		
		// A random number at most 0.49 selects the first tumble path; otherwise the second is
		// used.
		if (os.GetRandomNumber() <= 0.49f)
		{
			// Each row holds an x offset (mirrored by dir), a y offset added to the eased
			// position, an angle in degrees and a 0 or 1 set that SetRotation multiplies by 16.
			diePath = new int[] { 
			//x, y, rotation, rotationNr (*16)
			
0, -3, 354, 0, 
-1, -7, 347, 0, 
-1, -11, 340, 0, 
-3, -15, 333, 0, 
-4, -19, 326, 0, 
-6, -22, 319, 0, 
-9, -25, 312, 0, 
-12, -28, 305, 0, 
-15, -30, 298, 0, 
-19, -32, 291, 0, 
-23, -33, 284, 0, 
-27, -34, 277, 0, 
-30, -35, 278, 1, 
-34, -35, 279, 1, 
-38, -35, 280, 1, 
-42, -35, 281, 1, 
-46, -35, 282, 1, 
-50, -36, 283, 1, 
-54, -36, 283, 1, 
-58, -36, 284, 1, 
-62, -36, 285, 1, 
-66, -36, 286, 1, 
-70, -37, 287, 1, 
-74, -37, 292, 1, 
-78, -38, 296, 1, 
-82, -40, 301, 1, 
-86, -41, 305, 1, 
-89, -43, 310, 1, 
-92, -45, 315, 1, 
-97, -49, 330, 1, 
-101, -53, 345, 1, 
-105, -58, 0, 1, 
-108, -63, 15, 1, 
-110, -68, 30, 1, 
-112, -74, 46, 1, 
-112, -79, 57, 1, 
-110, -85, 68, 1, 
-106, -88, 80, 1, 
-100, -89, 91, 1, 
-94, -88, 107, 1, 
-89, -86, 116, 1, 
-83, -84, 132, 1, 
-78, -81, 149, 1, 
-73, -78, 167, 1, 
-68, -75, 184, 0, 
-64, -71, 207, 1, 
-66, -66, 213, 1, 
-71, -64, 219, 1, 
-77, -64, 225, 1, 
-82, -64, 231, 1, 
-88, -65, 241, 1, 
-93, -67, 256, 1, 
-98, -69, 265, 1, 
-103, -71, 271, 1, 
-107, -74, 279, 1, 
-112, -77, 289, 1, 
-116, -81, 301, 1, 
-120, -84, 312, 1, 
-123, -88, 324, 1, 
-127, -93, 336, 1, 
-131, -100, 352, 1, 
-133, -108, 7, 1, 
-134, -116, 23, 1, 
-133, -124, 39, 1, 
-130, -132, 55, 1, 
-125, -138, 71, 1, 
-118, -142, 87, 1, 
-110, -144, 103, 1, 
-102, -142, 119, 1, 
-94, -139, 135, 1, 
-85, -134, 145, 1, 
-77, -127, 154, 1, 
-70, -118, 163, 1, 
-64, -108, 179, 1, 
-60, -98, 197, 0, 
-56, -88, 222, 1, 
-52, -78, 246, 1, 
-51, -75, 272, 1, 
-50, -72, 296, 1, 
-49, -68, 334, 1, 
-47, -65, 1, 1, 
-46, -62, 21, 1, 
-45, -59, 37, 1, 
-43, -56, 72, 1, 
-42, -54, 81, 1, 
-40, -51, 101, 1, 
-38, -48, 122, 1, 
-37, -45, 137, 1, 
-34, -42, 159, 1, 
-32, -39, 186, 0, 
-30, -36, 217, 1, 
-28, -33, 236, 1, 
-26, -30, 306, 1, 
-24, -27, 15, 1, 
-22, -24, 85, 1, 
-20, -21, 112, 1, 
-17, -18, 139, 1, 
-15, -15, 165, 1, 
-13, -13, 189, 0, 
-11, -10, 208, 1, 
-8, -7, 227, 1, 
-6, -4, 245, 1, 
-4, -1, 283, 1, 
-1, 0, 320, 1, 
0, 3, 357, 1, 
2, 6, 22, 1, 
5, 9, 48, 1, 
7, 11, 75, 1, 
10, 14, 104, 1, 
12, 17, 134, 1, 
15, 19, 164, 1, 
17, 22, 153, 0, 
20, 25, 142, 0, 
23, 27, 130, 0, 
30, 34, 130, 0, 
37, 41, 130, 0, 
44, 48, 130, 0, 
52, 55, 130, 0, 
59, 62, 130, 0, 
			};
		}
		else
		{
			diePath = new int[] { 
			//x, y, rotation, rotationNr (*16)
			
0, -4, 357, 0, 
0, -9, 354, 0, 
0, -14, 351, 0, 
0, -19, 348, 0, 
0, -24, 345, 0, 
0, -29, 342, 0, 
-1, -34, 339, 0, 
-2, -38, 336, 0, 
-3, -43, 333, 0, 
-6, -47, 329, 0, 
-9, -51, 326, 0, 
-14, -53, 323, 0, 
-17, -54, 303, 0, 
-20, -54, 283, 0, 
-23, -54, 263, 0, 
-26, -54, 243, 0, 
-29, -53, 223, 0, 
-32, -52, 203, 0, 
-34, -50, 182, 0, 
-35, -47, 173, 1, 
-36, -44, 161, 0, 
-37, -41, 148, 0, 
-37, -38, 136, 0, 
-36, -36, 125, 0, 
-35, -33, 115, 0, 
-33, -31, 104, 0, 
-31, -30, 94, 0, 
-29, -29, 83, 0, 
-26, -29, 73, 0, 
-23, -29, 62, 0, 
-21, -30, 52, 0, 
-19, -32, 41, 0, 
-17, -34, 31, 0, 
-15, -36, 20, 0, 
-14, -38, 10, 0, 
-12, -41, 0, 0, 
-11, -45, 349, 0, 
-11, -48, 338, 0, 
-12, -52, 327, 0, 
-13, -55, 316, 0, 
-15, -58, 305, 0, 
-17, -61, 294, 0, 
-20, -64, 283, 0, 
-23, -66, 272, 0, 
-26, -67, 261, 0, 
-31, -68, 248, 0, 
-36, -69, 235, 0, 
-41, -69, 213, 0, 
-45, -68, 190, 0, 
-50, -66, 179, 1, 
-54, -63, 161, 0, 
-57, -60, 151, 0, 
-59, -55, 141, 0, 
-60, -51, 131, 0, 
-59, -46, 115, 0, 
-56, -42, 100, 0, 
-53, -39, 84, 0, 
-48, -38, 69, 0, 
-43, -38, 54, 0, 
-39, -40, 38, 0, 
-36, -43, 23, 0, 
-33, -46, 8, 0, 
-31, -51, 353, 0, 
-30, -54, 344, 0, 
-30, -57, 335, 0, 
-30, -60, 325, 0, 
-30, -63, 316, 0, 
-30, -67, 307, 0, 
-31, -70, 297, 0, 
-32, -73, 288, 0, 
-34, -76, 277, 0, 
-36, -78, 266, 0, 
-38, -80, 255, 0, 
-41, -81, 244, 0, 
-45, -81, 233, 0, 
-48, -81, 222, 0, 
-50, -79, 211, 0, 
-54, -78, 200, 0, 
-57, -75, 184, 0, 
-59, -72, 165, 1, 
-59, -68, 153, 0, 
-58, -64, 126, 0, 
-57, -61, 100, 0, 
-55, -57, 77, 0, 
-53, -54, 55, 0, 
-50, -51, 20, 0, 
-48, -48, 347, 0, 
-45, -45, 312, 0, 
-42, -42, 280, 0, 
-40, -39, 248, 0, 
-37, -36, 217, 0, 
-34, -33, 185, 0, 
-31, -30, 161, 1, 
-27, -26, 136, 0, 
-24, -22, 112, 0, 
-20, -19, 87, 0, 
-16, -15, 65, 0, 
-13, -12, 43, 0, 
-9, -8, 21, 0, 
-5, -5, 0, 0, 
-2, -1, 305, 0, 
1, 1, 250, 0, 
5, 5, 195, 0, 
8, 8, 175, 1, 
12, 12, 160, 0, 
16, 15, 145, 0, 
19, 19, 130, 0, 
23, 22, 130, 0, 
26, 26, 130, 0, 
30, 29, 130, 0, 
34, 33, 130, 0, 
37, 36, 130, 0, 
41, 40, 130, 0, 
45, 43, 130, 0, 
48, 47, 130, 0, 
52, 50, 130, 0, 
56, 54, 130, 0, 
59, 57, 130, 0, 
63, 61, 130, 0, 
			};
		}
		
		string path = "Audio/Enemies/Jetpack/";
		for (int i = 1; i<=3; i++) {
			snd.AddLevelClip("JetpackCrash"+i.ToString(), path+"JetpackCrash"+i.ToString());
			snd.AddLevelClip("JetpackCrashFemale"+i.ToString(), path+"JetpackCrashFemale"+i.ToString());
		}
		snd.AddLevelClip("Jetpack", path+"Jetpack");
		
		// Number of rows; DoDying reads the path only while time is below this.
		diePathLength = diePath.Length / 4;
	}
	
	/// <summary>
	/// When the enemy uses an appear effect, the jet sound is registered later in StartFromAppear
	/// instead.
	/// </summary>
	public override void ActivateObject()
	{
		base.ActivateObject();
		
		if (useJet)
		{
			jet1.SetActive(true);
			jet2.SetActive(true);
			
			if (!appear)
				snd.AddJetObject("Jetpack", this);
		}
		
		// The constructor sets the "start" status, so the first activation begins the fly-in.
		if (playStatus == "start")
		{
			StartMoveIn();
		}
	}
	
	protected override void StartFromAppear() {
		base.StartFromAppear();
		
		// This appear version snaps straight to the target point and skips the fly-in.
		if (appearVersion == 8)
		{
			x = toX;
			y = toY;
			locX = x;
			locY = y;
			playStatus = "findPlayer";
			time = 0;
		}
		
		snd.AddJetObject("Jetpack", this);
	}
	
	public override void InactivateObject()
	{
		base.InactivateObject();
		
		if (useJet)
		{
			jet1.SetActive(false);
			jet2.SetActive(false);
			
			snd.RemoveJetObject(this);
		}
		
		if (voice != null) voice.Stop();
	}
	
	/// <summary>
	/// Runs once per frame while alive. tempX and tempY keep the previous position for the speed
	/// and pitch derived below.
	/// </summary>
	protected override void DoPlay() {
		float tempX = x;
		float tempY = y;
		
		LookAtPlayer();
		
		// easeX feeds locX only; x follows on the next DoBoing call made by the state handlers.
		if (moveTimeX > 0)
		{
			locX = easeX.FrameEvent();
			moveTimeX--;
		}
		else
		{
			// The fly-in moves locX itself, so no retargeting happens then. Example: dir 1, player
			// at 500, enemy at 450; the gap of 50 is under 60, so locX eases over 120 frames to
			// 410.
			if (playStatus != "moveIn")
			{
				playerX = player.locX;
				if ( Mathf.Abs(playerX - x ) < 60f || Mathf.Abs(playerX - x ) > 100f)
				{
					moveTimeX = 120;
					easeX.Start(locX, (int)(playerX - 90 * dir), 120, false, false, false);
				}
			}
		}
		
		
		if (playStatus == "findPlayer")
		{
			DoFindPlayer();
		}
		else if (playStatus == "avoidPlayer")
		{
			DoAvoidPlayer();
		}
		else if (playStatus == "moveIn")
		{
			DoMoveIn();
		}
		else if (playStatus == "shoot")
		{
			DoShoot();
		}
		
		// The comment is spoken once, commentTime frames after the enemy first becomes visible,
		// and only if still alive.
		if (sayComment && os.IsObjectInVisibleScreenRange(this.x, this.y, 10, 10))
		{
			if (commentTime > 0)
			{
				commentTime--;
			}
			else
			{
				sayComment = false;
				if (health > 0)
				{
					voice = new Voice(main, enemy.sprite, 0f, -40f, "!", null, 2);
					snd.PlayVoice(comment, voice);
				}
			}
		}
		
		// Movement above 0.5 per frame toward the facing side shows the forward pose, the opposite
		// side shows the backward pose, and anything smaller shows idle. While shooting, DoShoot
		// owns the animation.
		speedX = x - tempX;
		if (playStatus != "shoot")
		{
			if (speedX > 0.5f && dir == 1 || speedX < -0.5f && dir == -1)
			{
				SetAnim("jp_forward", false);
				UpdateJetPos();
			}
			else if (speedX > 0.5f && dir == -1 || speedX < -0.5f && dir == 1)
			{
				SetAnim("jp_backward", false);
				UpdateJetPos();
			}
			else
			{
				SetAnim("jp_idle", false);
				UpdateJetPos();
			}
		}
		
		// Faster vertical motion raises the jet pitch; a 2-unit step gives 1.1. EventCall passes
		// this on for "jetpitch".
		jetPitch = 1f + Mathf.Abs(y - tempY) / 20f;
		DoJet();
		
		if (voice != null && voice.source != null)
		{
			// Pan is clamped to ±0.5 and reaches it 75 units from the player. Volume fades with
			// the larger of the horizontal distance and twice the vertical distance. For example,
			// dx 100 and dy 100 gives (400 − 200) / 400 = 0.5.
			voice.source.panStereo = os.LimitVal( (x - os.GetPlayerCenterX()) / 150f, -0.5f, 0.5f );
			voice.source.volume = Mathf.Clamp((400f - Mathf.Max(Mathf.Abs(x - player.locX), Mathf.Abs(y - player.locY) * 2f)) / 400f, 0f, 1f); 
		}
	}
	
	/// <summary>
	/// Stores the spawn point as the target, then starts 400 units behind the facing direction and
	/// 200 higher.
	/// </summary>
	private void StartMoveIn()
	{
		player = os.GetClosestPlayer(x, y);
		playerY = player.locY;
		LookAtPlayer();
		
		toX = x;
		toY = y;
	
		locX = x - 400 * dir;
		locY = y - 200f;
		
		playStatus = "moveIn";
	}
	
	/// <summary>
	/// Bounds checks are skipped during the fly-in. It ends once both axes are within 2 units of
	/// the target.
	/// </summary>
	private void DoMoveIn()
	{
		locX = os.LimitSmoothTo(2f, locX, toX, 20f, 0.2f);
		locY = os.LimitSmoothTo(2f, locY, toY, 20f, 0.2f);
		DoBoing(false);
		
		if (Mathf.Abs(locX - toX) < 2f && Mathf.Abs(locY - toY) < 2f)
		{
			playStatus = "findPlayer";
			time = 0;
		}
	}
	
	/// <summary>
	/// Switches to shooting once within 20 units of the player's height with a clear line to the
	/// closest player.
	/// </summary>
	private void DoFindPlayer()
	{
		DoMoveToPlayerY(player.locY);
		if (Mathf.Abs(playerY - y) < 20f && !InWall())
		{	
			playStatus = "shoot";
			time = 0;
		}
	}
	
	/// <summary>
	/// Hovers 70 units above the player with vertical speed capped at 0.5. Once time passes 120, it
	/// seeks the player again.
	/// </summary>
	private void DoAvoidPlayer()
	{
		DoMoveToPlayerY(player.locY - 70f, 0.5f);
		if (time > 120)
		{
			playStatus = "findPlayer";
			time = 0;
		}
	}
	
	/// <summary>
	/// speedY gains 0.05 per frame toward the target, limited near ±2. While already moving toward
	/// the target, locY is smooth-limited and the actual step is clamped to ±inSpeedY. After an
	/// overshoot it coasts by speedY, so reversing takes several frames; with speedY -1 and the
	/// target below, the next step is still -0.95.
	/// </summary>
	private void DoMoveToPlayerY(float inY, float inSpeedY = 1.5f)
	{
		playerY = inY;
		if (playerY > y && speedY < 2f) speedY += 0.05f;
		else if (playerY < y && speedY > -2f) speedY -= 0.05f;
		
		if (playerY > y && speedY > 0f || playerY < y && speedY < 0f)
		{
			float tempY = locY;
			locY = os.LimitSmoothTo(Mathf.Abs(speedY), locY, playerY, 20f, 0.2f);
			speedY = os.LimitVal(locY - tempY, -inSpeedY, inSpeedY);
		}
		else
		{
			locY += speedY;
		}
		
		DoBoing();
	}
	
	private bool InWall()
	{
		// Uses the closest player, not the stored player field.
		Player player = os.GetClosestPlayer(x, y);
		if (os.CheckWallBetweenPoints(x, y, player.locX, player.locY, true)) return true;
		
		return false;
	}
	
	/// <summary>
	/// Timeline by frame: aim at 1, shots at 41/44/47 and 83/86/89, lower the gun at 104, return to
	/// avoiding at 114. A blocked line aborts at any frame.
	/// </summary>
	private void DoShoot()
	{
		DoMoveToPlayerY(player.locY);
		
		if (InWall())
		{
			SetAnim("jp_idle", false);
			playStatus = "avoidPlayer";
			time = 0;
			return;
		}
		
		if (time == 1)
		{
			SetAnim("jp_aim", false);
		}
		else if (time == 41)
		{
			SetAnim("jp_shoot", false);
			snd.PlayLevelGameSound("Mac10_Short", x - os.GetPlayerCenterX());
		}
		else if (time == 83)
		{
			snd.PlayLevelGameSound("Mac10_Short", x - os.GetPlayerCenterX());
		}
		
		if (time == 41 || time == 44 || time == 47)
		{
			DoShootGun(18, 30);
		}
		else if (time == 83 || time == 86 || time == 89)
		{
			DoShootGun(22, 31);
		}
		
		if (time == 104)
		{
			SetAnim("jp_stopaim", false);
		}
		else if (time >= 114)
		{
			SetAnim("jp_idle", false);
			playStatus = "avoidPlayer";
			time = 0;
		}
	}
	
	/// <summary>
	/// inX and inY are muzzle offsets mirrored by dir. The ejected shell's vertical speed inherits
	/// half of speedY.
	/// </summary>
	private void DoShootGun(int inX, int inY)
	{
		bulletVer++;
		float inVolume = 0.2f;
		if (bulletVer == 2)
		{
			bulletVer = 0;
			inVolume = 0.8f;
		}

		os.AddEnemyBullet(0, x + inX * dir, y - 30f, 10 * dir, inVolume, dir, 1002, os.gameValues.GetEnemyWeaponPower("uzi"), false, 1, true);
		os.effects.AddEffect("gunfire1", 3, inX * dir, -inY, 0f, 0f, dir, enemy.sprite);
		os.flyingObjects.StartShell(2, x + inX * dir, y - (inY - 2), -(1.5f + Random.value * 1f) * dir, -(2f + Random.value * 2f) + speedY * 0.5f);
	}
	
	/// <summary>
	/// With checks on, a step that reaches a bound in its direction of travel is undone. The base
	/// position is also pinned there, so the wobble cannot push through.
	/// </summary>
	private void DoBoing(bool checkWalls = true)
	{
		float tempX = x;
		float tempY = y;
		
		x = locX + boingX.FrameEvent();
		y = locY + boingY.FrameEvent();
		
		if (!checkWalls)
			return;
		
		if (y > tempY)
		{
			if (y >= maxY)
			{
				y = tempY;
				locY = tempY;
			}
		}
		else if (y < tempY)
		{
			if (y <= minY)
			{
				y = tempY;
				locY = tempY;
			}
		}
		
		if (x > tempX)
		{
			if (x >= maxX)
			{
				x = tempX;
				locX = tempX;
			}
		}
		else if (x < tempX)
		{
			if (x <= minX)
			{
				x = tempX;
				locX = tempX;
			}
		}
	}
	
	/// <summary>
	/// Empty override, so this enemy runs no reaction here when hurt.
	/// </summary>
	protected override void ReactFromHurt(string inVer, int inVal, int inDir = 0)
	{
	}
	
	/// <summary>
	/// Releases the voice, flames, jet sound registration and scream loop. StopJet runs before the
	/// flame objects are dropped because it uses them.
	/// </summary>
	public override void Kill()
	{
		base.Kill();
		
		if (voice != null) { voice.Kill(); voice = null; }
		
		StopJet();
		if (jet1 != null) { jet1.Kill(); jet1 = null; }
		if (jet2 != null) { jet2.Kill(); jet2 = null; }
		
		snd.RemoveJetObject(this);
		
		if (dieScream != null) { snd.ReturnEnemyLoop(dieScream, true); dieScream = null; }
	}
	
	/// <summary>
	/// Flames change frame every second call. A smoke puff spawns every inTime calls behind the
	/// pack, jittered by smokeX and smokeY.
	/// </summary>
	private void DoJet(int inTime = 3, int inLength = 4)
	{
		if (!useJet)
			return;
		
		jetTime++;
		if (jetTime > 1)
		{
			jetTime = 0;
			jetNr++;
			if (jetNr > 2)
			{
				jetNr = 0;
			}
			jet1.SetSprite(jetSprites[jetNr]);
			jet2.SetSprite(jetSprites[jetNr]);
		}
		
		smokeTime += 1;
		
		if (smokeTime >= inTime)
		{
			os.effects.AddEffect("smoke4", inLength, x - 6 * dir + smokeX.FrameEvent(), y - 18f + smokeY.FrameEvent(), -dir * 0.5f);
			smokeTime = 0;
		}
	}
	
	private void StopJet()
	{
		snd.RemoveJetObject(this);
		useJet = false;
		
		jet1.SetActive(false);
		jet2.SetActive(false);
	}
	
	/// <summary>
	/// Flame offsets follow the current pose; any pose other than forward or backward uses the idle
	/// offsets.
	/// </summary>
	private void UpdateJetPos()
	{

		if (animVer == "jp_forward")
		{
			jet1.SetPos(-3f, -19f);
			jet2.SetPos(-8f, -19f);
		}
		else if (animVer == "jp_backward")
		{
			jet1.SetPos(3f, -19f);
			jet2.SetPos(-2f, -19f);			
		}
		else // idle and shoot
		{
			jet1.SetPos(-2f, -20f);
			jet2.SetPos(-7f, -20f);
		}
		
	}

	
	/// <summary>
	/// Hurt direction is 1 when the flame is left of the hit centre (x − xOffset), else −1.
	/// </summary>
	protected override bool DoHurtFlame(Hurt.Flame inHurt)
	{
		DoGetHurt("fire", inHurt.damage, inHurt.x < x - xOffset ? 1 : -1);
		return false;
	}
	
	/// <summary>
	/// Time 1 does the one-off setup. The eases start and end at the current position over 60
	/// frames, so the base stays put until diffX shifts its end value.
	/// </summary>
	protected override void DoDying()
	{
		if (time == 1)
		{
			if (voice != null) voice.Stop();
			
			flameLength = 0;
			StopJet();
			
			os.StartBigExplosion(x, y - 20f, 2, 0f, 0f, "Effects", true);
			SetPos(x, y - 16f);
			
			easeX.Start(x, (int)x, 60, false, false, false);
			easeY.Start(y, (int)y, 60, false, false, true);
			
			CheckScore();
			CheckLeaveHealthPickup();
			
			if (enemyAlternative == "18_2")
				dieScream = snd.StartEnemyLoop("JetpackCrashFemale" + rnd3, x - os.GetPlayerCenterX(), "level");
			else
				dieScream = snd.StartEnemyLoop("JetpackCrash" + rnd3, x - os.GetPlayerCenterX(), "level");
			
			easeToPlayer.Start(0f, 0f, 1, false, false, false);
			
			SetMargins(1000, 1000);
			DoRotate(26, 0);
			
			// Default fall limit; it is refreshed below during the first 30 frames while the
			// player stands on ground.
			killY = player.locY;
		}
		
		if (dieScream != null)
			dieScream.panStereo = os.LimitVal( (x - os.GetPlayerCenterX()) / 200f, -6f, 6f );
	
		if (time < 30 && player.status == "ground")
			killY = player.locY;
		
		// After 60 frames, diffX grows by 0.2 per frame toward the player's side when more than 20
		// units away, up to about 2. Otherwise it shrinks to 30% each frame. The drift moves the
		// ease target during the path and adds directly afterwards.
		if (time > 60)
		{
			if (player.locX > easeX.endVal + 20f && diffX < 2f) diffX += 0.2f;
			else if (player.locX < easeX.endVal - 20f && diffX > -2f) diffX -= 0.2f;
			else diffX *= 0.3f;
		}
		
		float tempX = x;
		float tempY = y;
		
		if (time < diePathLength)
		{
			easeX.UpdateEndValue(easeX.endVal + diffX);
			
			if (time < diePathLength)
			{
				// Example: first path, time 0 gives x = base, y = base − 3, angle 354, set 0.
				x = easeX.FrameEvent() + dir * diePath[time * 4]; 
				y = easeY.FrameEvent() + diePath[time * 4 + 1]; 
				dieRotation = diePath[time * 4 + 2];
				dieAnimation = diePath[time * 4 + 3];
			}
			else
			{
				x = easeX.FrameEvent();
				y = easeY.FrameEvent(); 
	
			}
			
		
			speedX = x - tempX;
			speedY = y - tempY;
			
			float rotation = Mathf.Atan2(speedX, speedY) / Mathf.PI * 180;
	
			if (rotation < 0)
				rotation += 360;
			
			SetRotation(dieRotation);
		}
		else
		{
			speedX *= 1.05f;
			speedY *= 1.05f;
			
			x += speedX + diffX;
			y += speedY;
			
			SetPos(x, y);
		}	
		
		
		smokeTime++;

		if (smokeTime >= 0 && !os.IsLocWall(x, y + 16))
		{
			os.effects.AddEffect("smoke4", 6, x + smokeX.FrameEvent(), y + smokeY.FrameEvent(), -dir * 0.5f);
			smokeTime = 0;
		}
		
		// Walls or ground end the fall only after 60 frames; ground counts only at or below killY.
		// Passing 240 frames or the level height forces the end.
		bool kill = time > 60 && (os.IsLocWall(x, y) || os.IsLocGround( (int)x, (int)y ) && y >= killY);
		
		if (time > 240 || y >= gfx.levelHeight)
			kill = true;
		
		if (kill)
		{ 
			// An upward-moving body keeps rising instead of exploding this frame.
			if (speedY < 0) // if moving upwards when hitting a wall 
			{
				speedY = speedY;
			    y = y + speedY;
				enemy.SetPos(x, y);
				return; 
			}

			os.StartBigExplosion(new Hurt.Bomb(x, y - 24, 80, Hurt.Source.hostile, Hurt.Target.everyone, -1f), 1, 0f, 0f, "Effects", true);
			
			// Finds the 16-unit row under the crash and starts fire only on a surface. Example: y
			// 100 gives row 6; ground at 100 with air at 92 places fire at 96.
			int groundY = (int)(y / 16f);
			if (os.IsLocGround( (int)x, groundY * 16 + 4) && !os.IsLocGround( (int)x, groundY * 16 - 4) )
			{
				os.StartMolotovFire(x, groundY * 16, Hurt.Source.hostile, dir, 90);
			}
			
			CheckScore();
			CheckLeaveHealthPickup();
			
			Kill();
		}		

	}
	
	/// <summary>
	/// Index = set * 16 + angle / 22.5, truncated. Example: 354 gives 15, so frame 27 at 0°. Angle
	/// 100 in set 1 gives 16 + 4 = 20, so frame 30 at −90°.
	/// </summary>
	private void SetRotation(int inVal)
	{
			switch ( dieAnimation * 16 + (int)(inVal / 22.5f)) {
			case 0 : DoRotate(26, 0); break;
			case 1 : DoRotate(29, -90); break;
			case 2 : DoRotate(28, -90); break;
			case 3 : DoRotate(27, -90); break;
			case 4 : DoRotate(26, -90); break;
			case 5 : DoRotate(29, -180); break;
			case 6 : DoRotate(28, -180); break;
			case 7 : DoRotate(27, -180); break;
			case 8 : DoRotate(26, -180); break;
			case 9 : DoRotate(29, -270); break;
			case 10 : DoRotate(28, -270); break;
			case 11 : DoRotate(27, -270); break;
			case 12 : DoRotate(26, -270); break;
			case 13 : DoRotate(29, 0); break;
			case 14 : DoRotate(28, 0); break;
			case 15 : DoRotate(27, 0); break;
			case 16 : DoRotate(30, 0); break;
			case 17 : DoRotate(31, 0); break;
			case 18 : DoRotate(32, 0); break;
			case 19 : DoRotate(33, 0); break;
			case 20 : DoRotate(30, -90); break;
			case 21 : DoRotate(31, -90); break;
			case 22 : DoRotate(32, -90); break;
			case 23 : DoRotate(33, -90); break;
			case 24 : DoRotate(30, -180); break;
			case 25 : DoRotate(31, -180); break;
			case 26 : DoRotate(32, -180); break;
			case 27 : DoRotate(33, -180); break;
			case 28 : DoRotate(30, -270); break;
			case 29 : DoRotate(31, -270); break;
			case 30 : DoRotate(32, -270); break;
			case 31 : DoRotate(33, -270); break;
			}

		
	}
	
	/// <summary>
	/// The rotation is mirrored by dir; inX and inY shift the sprite from x and y.
	/// </summary>
	private void DoRotate(int inFrame, int inVal, int inX = 0, int inY = 0)
	{
		enemy.SetSprite(frames[inFrame]);
		enemy.SetRotation(inVal * dir);
		enemy.SetPos(x - inX, y + inY);
	}
	
	/// <summary>
	/// Only "jetpitch" is handled; the result is true for every event.
	/// </summary>
	public override bool EventCall(string inVer, params float[] inVal)
	{
		if (inVer == "jetpitch")
		{
			snd.SetJetPitch(jetPitch);
		}

		return true;
	}

}								
