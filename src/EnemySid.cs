/*
 * A two-stage boss enemy that FrameEvent advances once per frame, dispatching on status (waiting
 * for the entrance, intro, play, dying) and, during play, on playStatus to one Do method per
 * behaviour. Each Start method sets eases, animation, playStatus and sometimes the shared time
 * counter, and the matching Do method acts at fixed values of time. In stage 1 the boss jabs,
 * walks and jumps between floors; once health falls to a third, CheckStage2 makes it fall, jump
 * back to baseX and play a radio scene that refills its health and switches stageNr to 2. Stage 2
 * adds landing attacks and thrown dumbbells, which move in pooled lists advanced by DoDumbbells
 * with their own bounce physics.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemySid : Enemy2
{
	/// <summary>
	/// Number of the last comment clip played, from 1 to 17, stored per level under "SidComment" so
	/// the sequence continues when the level restarts.
	/// </summary>
	private int talkNr;
	/// <summary>
	/// Time.time of the last comment; CheckSayComment waits 5 seconds past it.
	/// </summary>
	private float talkTime;

	/// <summary>
	/// Holds the length in frames of the current jump, as set by StartJump, not a speed.
	/// </summary>
	private int jumpSpeed = 40;
	/// <summary>
	/// Peak yOffset in pixels of the jump arc drawn by DoJump.
	/// </summary>
	private int jumpHeight = 30;
	private Easing jumpEase;
	/// <summary>
	/// Landing target of a jump attack; CheckAttackPlayer sets landY before each
	/// CheckStartJumpAttack call.
	/// </summary>
	private float landY;
	private float landX;
	/// <summary>
	/// Frames DoWaitPlayer holds off after StartEnemyHit found the player in range.
	/// </summary>
	private int waitHit;
	private bool attackMode;

	/// <summary>
	/// Attack variant StartJabbing uses next, cycling 1, 2, 3.
	/// </summary>
	private int hitVer;
	private int jumpLength = 100;
	/// <summary>
	/// Frames of player velocity added to the player's x to predict where to aim, so tX =
	/// player.locX + player.speedX * 30.
	/// </summary>
	private int preMoveX = 30;

	/// <summary>
	/// sidEaseX drives x during jumps, the fall and jabb steps, and is reused in DoRadioIntro to
	/// ease health back up.
	/// </summary>
	private Easing sidEaseX;
	private Easing sidEaseY;
	private Easing camEaseX;
	private Easing camEaseY;
	private bool doCam;
	private bool hitLand;
	private int waitTime;
	private float startY;
	/// <summary>
	/// 1 or 2; appended to animation names, so stage 1 plays "idle1" and stage 2 "idle2".
	/// </summary>
	private int stageNr = 1;
	private int jabbNr;
	/// <summary>
	/// World x the boss returns to in StartJumpToBase; the radio intro starts only within 1 pixel
	/// of it.
	/// </summary>
	private int baseX = 6352;
	/// <summary>
	/// Set while the boss is jumping floor by floor toward baseX; CheckAttackPlayer clears it once
	/// the player is back in range.
	/// </summary>
	private bool jumpToBase;
	/// <summary>
	/// Set by DoFall; while true, DoGetHurt and ReactFromHurt ignore hits and DoLand keeps jumping
	/// toward base until StartRadioIntro clears it.
	/// </summary>
	private bool forceToBase;
	/// <summary>
	/// Counts stage 2 landings; the second one starts a throw and resets it.
	/// </summary>
	private int jumps;
	private SpriteObject radio;
	private SpriteObject dumbbell;

	/// <summary>
	/// Set on the first throw; from then on FrameEvent runs DoDumbbells every frame in every
	/// status.
	/// </summary>
	private bool dumbbellsOn;
	/// <summary>
	/// Thrown dumbbells are pooled: idle sprites wait in dumbbellsIdle, moving ones sit in
	/// dumbbellsActive, and the two length fields are kept in step by hand.
	/// </summary>
	private List <SpriteObject> dumbbellsIdle;
	private List <SpriteObject> dumbbellsActive;
	/// <summary>
	/// Frame indices a flying dumbbell cycles through via its animNr 0 to 4.
	/// </summary>
	private int[] dumbbellFrames = new int[] {
		52, 53, 54, 55, 53
	};
	private int dumbbellsIdleLength = 4;
	private int dumbbellsActiveLength;
	/// <summary>
	/// jabbTime counts frames spent in jabbwalk; at maxJabb (200) the boss stops walking and
	/// CheckAttackPlayer turns to jumps.
	/// </summary>
	private int jabbTime;
	private int maxJabb = 200;
	private int throwNr;
	private int idleNr;
	private FlyingObjects flyingObjects;

	public EnemySid (Main inMain)
	{

		// The start height 224 is the top floor; StartJumpToBase steps between the floor heights
		// 352, 288 and 224.
		SetEnemyVars (inMain, 6388, 224, "EnemySid", null, false, 2, 60, 0);
		SetHurtControl (113);
		SetIntroMoveIn (-120, 100, 0, 0);
		SetTellEnemiesMyHealth (false);
		flyingObjects = os.flyingObjects;

		// Restores the last comment number so comments continue rather than restart.
		talkNr = os.GetLevelPersistentInt ("SidComment");

		// Clip keys carry enemyVersion while the asset paths do not, so PlayVoice must append
		// enemyVersion when naming these clips.
		for (int i = 1; i <= 17; i++) {
			snd.AddLevelClip ("Comment" + i + enemyVersion, voiceAddress + "Comment" + i);
		}

		for (int i = 1; i <= 3; i++) {
			snd.AddLevelClip ("Attack" + i + enemyVersion, voiceAddress + "Attack" + i);
		}

		for (int i = 1; i <= 6; i++) {
			snd.AddLevelClip ("ThrowAttack" + i + enemyVersion, voiceAddress + "ThrowAttack" + i);
		}

		for (int i = 1; i <= 5; i++) {
			snd.AddLevelClip ("Idle" + i + enemyVersion, voiceAddress + "Idle" + i);
		}

		// These keys have no enemyVersion suffix and are played by those exact names.
		for (int i = 1; i <= 2; i++) {
			snd.AddLevelClip ("StageChange" + i, voiceAddress + "StageChange" + i);
		}

		snd.AddLevelClip ("StageChangeHurt", voiceAddress + "StageChangeHurt");
		snd.AddLevelClip ("BountyLanding", "Audio/Enemies/Enemies/BountyLanding");
		snd.AddLevelClip ("BoomboxIntro", voiceAddress + "BoomboxIntro");
		snd.AddLevelClip ("WeightsBounce", "Audio/Effects/Effects/WeightsBounce");
		snd.AddLevelClip ("WeightsBounce2", "Audio/Effects/Effects/WeightsBounce2");
		snd.AddLevelClip ("CrowbarHit", "Audio/Weapons/CrowbarHit");

		SetEmoticonVars (0f, -50, 200);
		emoPos [0] = new Vector2 (-2f, -43f);
		emoPos [1] = new Vector2 (4, -43);
		emoPos [2] = new Vector2 (2, -43);
		emoPos [3] = new Vector2 (2, -43);
		emoPos [4] = new Vector2 (2, -36);
		emoPos [5] = new Vector2 (2, -43);
		emoPos [6] = new Vector2 (2, -43);
		emoPos [7] = new Vector2 (2, -43);
		emoPos [8] = new Vector2 (2, -43);
		emoPos [9] = new Vector2 (2, -43);
		emoPos [10] = new Vector2 (0, -46);
		emoPos [11] = new Vector2 (4, -47);
		emoPos [12] = new Vector2 (16, -24);
		emoPos [13] = new Vector2 (22, -11);
		emoPos [14] = new Vector2 (2, -43);
		emoPos [15] = new Vector2 (2, -36);
		emoPos [16] = new Vector2 (6, -47);
		emoPos [17] = new Vector2 (6, -47);
		emoPos [18] = new Vector2 (7, -42);
		emoPos [19] = new Vector2 (8, -29);
		emoPos [20] = new Vector2 (2, -43);
		emoPos [21] = new Vector2 (2, -43);
		emoPos [22] = new Vector2 (2, -43);
		emoPos [23] = new Vector2 (2, -43);
		emoPos [24] = new Vector2 (-4, -43);
		emoPos [25] = new Vector2 (-4, -43);
		emoPos [26] = new Vector2 (-4, -43);
		emoPos [27] = new Vector2 (-1, -45);
		emoPos [28] = new Vector2 (2, -45);
		emoPos [29] = new Vector2 (9, -44);
		emoPos [30] = new Vector2 (14, -44);
		emoPos [31] = new Vector2 (9, -48);
		emoPos [32] = new Vector2 (9, -49);
		emoPos [33] = new Vector2 (2, -43);
		emoPos [34] = new Vector2 (2, -36);
		emoPos [35] = new Vector2 (5, -46);
		emoPos [36] = new Vector2 (-2, -43);
		emoPos [37] = new Vector2 (5, -43);
		emoPos [38] = new Vector2 (2, -43);
		emoPos [39] = new Vector2 (2, -43);
		emoPos [40] = new Vector2 (2, -35);
		emoPos [41] = new Vector2 (2, -41);
		emoPos [42] = new Vector2 (6, -44);
		emoPos [43] = new Vector2 (2, -43);
		emoPos [44] = new Vector2 (-3, -43);
		emoPos [45] = new Vector2 (-7, -43);
		emoPos [46] = new Vector2 (15, -40);
		emoPos [47] = new Vector2 (6, -46);
		emoPos [48] = new Vector2 (1, -50);
		emoPos [49] = new Vector2 (1, -50);
		emoPos [50] = new Vector2 (1, -50);
		emoPos [51] = new Vector2 (1, -50);
		emoPos [58] = new Vector2 (7, -29);

		SetPlayerStartPos (6072f, 352, 1);
		SetHiddenRect (new Rect (5934, 0, 64, 512));
		SetEntranceRect (new Rect (5942, 0, 1000, 512));

		// DoWaitEntrance runs until play begins; the player start and the hidden and entrance
		// rects above are used by it.
		status = "waitEntrance";
		anims.Add ("intro", new int[] {
			20,
			8,
			21,
			8,
			22,
			8,
			23,
			8
		});
		anims.Add ("idle", new int[] {
			20,
			8,
			21,
			8,
			22,
			8,
			23,
			8
		});
		anims.Add ("idle1", new int[] {
			20,
			8,
			21,
			8,
			22,
			8,
			23,
			8
		});
		anims.Add ("attack11", new int[] {
			14,
			4,
			0,
			12,
			1,
			14,
			0,
			1000
		});
		anims.Add ("attack21", new int[] {
			14,
			4,
			2,
			12,
			3,
			14,
			2,
			1000
		});
		anims.Add ("attack31", new int[] {
			15,
			4,
			4,
			10,
			5,
			14,
			4,
			4,
			15,
			1000
		});
		anims.Add ("jump1", new int[] {
			16,
			12,
			17,
			1000
		});
		anims.Add ("land1", new int[] {
			15,
			1000
		});
		anims.Add ("landattack1", new int[] {
			18,
			1000
		});
		anims.Add ("landafterattack1", new int[] {
			19,
			80,
			15,
			1000
		});
		anims.Add ("dying", new int[] {
			10,
			125,
			11,
			10,
			12,
			10,
			13,
			1000
		});

		anims.Add ("radio", new int[] {
			24,
			10,
			25,
			15,
			26,
			10,
			27,
			30,
			28,
			30,
			29,
			10,
			30,
			15,
			31,
			10,
			32,
			1000
		});
		anims.Add ("curls", new int[] {
			48,
			10,
			49,
			10,
			50,
			10,
			51,
			10,
			50,
			10,
			49,
			10
		});
		anims.Add ("throw", new int[] {
			33,
			10,
			34,
			10,
			40,
			10,
			43,
			9,
			44,
			7,
			45,
			6,
			44,
			5,
			43,
			5,
			44,
			5,
			45,
			4,
			44,
			4,
			43,
			4,
			44,
			3,
			45,
			3,
			44,
			3,
			43,
			3,
			44,
			3,
			45,
			2,
			44,
			2,
			43,
			2,
			44,
			2,
			45,
			3,
			44,
			5,
			46,
			20,
			31,
			1000
		});
		anims.Add ("idle2", new int[] {
			6,
			8,
			7,
			8,
			8,
			8,
			9,
			8,
			8,
			8,
			7,
			8
		});
		anims.Add ("jump2", new int[] {
			35,
			12,
			47,
			1000
		});
		anims.Add ("land2", new int[] {
			34,
			1000
		});
		anims.Add ("landattack2", new int[] {
			18,
			1000
		});
		anims.Add ("landafterattack2", new int[] {
			19,
			80,
			34,
			1000
		});
		anims.Add ("attack12", new int[] {
			33,
			4,
			36,
			12,
			37,
			33,
			0,
			1000
		});
		anims.Add ("attack22", new int[] {
			33,
			4,
			38,
			12,
			39,
			33,
			2,
			1000
		});
		anims.Add ("attack32", new int[] {
			34,
			4,
			40,
			10,
			41,
			33,
			40,
			4,
			34,
			1000
		});
		anims.Add ("fall", new int[] {
			10,
			12,
			11,
			12,
			12,
			12,
			58,
			1000
		});

		SetAnim ("intro");
		animate = true;

		SetDir (-1);

		// Drawing at y - yOffset lifts the sprite for the jump arc while y stays the logical
		// ground height.
		enemy.SetPos (x, y - yOffset);

		// Eases are created idle and started by the methods that need them.
		jumpEase = new Easing (0);
		sidEaseX = new Easing (0);
		sidEaseY = new Easing (0);
		camEaseX = new Easing (0);
		camEaseY = new Easing (0);

		enemy.SetLayer ("Enemies1");
		SetHitSize (10, 10, 40, 0, true);

		// Level props near baseX: the radio turns on at frame 40 of the radio intro and the
		// standing dumbbell is hidden at frame 134.
		radio = new SpriteObject (main, "radio", frames [56], 6310, 224, null, "Level", 1000);
		dumbbell = new SpriteObject (main, "dumbbells", frames [57], 6369, 212, null, "Level", 1000, 1, 1, true);

		dumbbellsIdle = new List <SpriteObject> ();
		dumbbellsActive = new List <SpriteObject> ();

		// Four dumbbells are created up front; StartDumbbell recycles the oldest active one when
		// the pool runs dry.
		for (int i = 0; i < dumbbellsIdleLength; i++) {
			dumbbellsIdle.Add (new SpriteObject (main, "dumbbell_" + i, frames [52], 0, 0, null, "Enemies1", 0));
		}
	}

	public override bool FrameEvent ()
	{
		DoHurtControlFrameEvent ();
		time++;
		CheckHitFlash ();
		PanVoice ();

		// The target is re-picked every frame as the closest player, so two players can swap who
		// is chased.
		player = os.GetClosestPlayer (x, y, true);

		// Runs before the state handler and outside PLAY, so thrown dumbbells keep moving during
		// the stage change and death.
		if (dumbbellsOn) {
			DoDumbbells ();
		}

		if (status == PLAY) {
			DoPlay ();
		} else if (status == "startPlay") {

			DoStartPlay ();
		} else if (status == "waitEntrance") {

			DoWaitEntrance ();
		} else if (status == "intro") {
			DoIntro ();
		} else if (status == "dying") {
			DoDying ();
		}

		// Camera easing is applied only outside dying; doCam is set by DoFall and cleared at the
		// end of the radio intro.
		if (status != "dying") {
			if (doCam) {
				DoCam ();
			}
		}

		if (canBeHurt) {
			CheckShot ();
		}

		return base.FrameEvent ();
	}

	/// <summary>
	/// Calls the handler for the current playStatus, then updates the animation and syncs the
	/// sprite and boss health bar with x, y and yOffset.
	/// </summary>
	private void DoPlay ()
	{

		if (playStatus == "idle") {

			DoIdle ();
		} else if (playStatus == "waitplayer") {

			DoWaitPlayer ();
		} else if (playStatus == "jump") {

			DoJump ();
		} else if (playStatus == "jumpupattack") {

			DoJumpUpAttack ();
		} else if (playStatus == "jabbwalk") {

			DoJabbWalk ();
		} else if (playStatus == "attack1") {

			DoAttack1 ();
		} else if (playStatus == "attack2") {

			DoAttack2 ();
		} else if (playStatus == "attack3") {

			DoAttack3 ();
		} else if (playStatus == "throw") {
			DoThrow ();
		} else if (playStatus == "land") {

			DoLand ();
		} else if (playStatus == "thrown") {

			DoThrown ();
		} else if (playStatus == "radio") {
			DoRadioIntro ();
		} else if (playStatus == "fall") {
			DoFall ();
		}

		UpdateAnim ();

		enemy.SetPos (x, y - yOffset);
		enemyHealthbar.BossFrameEvent ();
	}

	/// <summary>
	/// Starts the stage change once in stage 1 when health is at or below a third of startHealth
	/// (integer division, so 90 gives 30). The boss slides 20 pixels forward over 36 frames, or
	/// stays put if that spot has no ground or is a wall.
	/// </summary>
	private void CheckStage2 ()
	{
		if (stageNr == 1 && forceToBase == false) {
			if (health <= startHealth / 3) {
				int tX = (int)x + (20 * dir);
				if (!os.IsLocGround (tX, (int)y + 8) || os.IsLocWall (tX, y - 4, true)) {
					tX = (int)x;
				}

				sidEaseX.Start (x, tX, 36);
				SetAnimAndStatus ("fall");
			}
		}
	}

	/// <summary>
	/// On its first frame the fall blocks damage and sets forceToBase; at frame 60 it starts the
	/// jumps to base, fades in black bars, pauses the game and eases the camera over 120 frames to
	/// center on baseX at height 200.
	/// </summary>
	private void DoFall ()
	{
		if (time == 1) {
			PlayVoice ("StageChangeHurt");
			forceToBase = true;
			SetCanBeHurt (false);
		}
		SetPos (sidEaseX.FrameEvent (), y);
		if (time >= 60) {
			StartJumpToBase ();
			main.GetBlackbars ().FadeIn (inTime: 30);

			enemyHealthbar.SetBossBarTop (true);

			os.objectMoveCam = true;
			camPos = os.GetCamValues (1);
			toCamX = baseX * myRes - gfx.screenWidth / 2;
			toCamY = 200 - os.camHeight / 2;

			camEaseX.Start (os.camX, (int)toCamX, 120);
			camEaseY.Start (os.camY, (int)toCamY, 120);
			doCam = true;

			os.PauseGame (this, true);
			// The extra line is spoken only when the fall happened on the bottom floor (y 352).
			if (y > 336) {
				PlayVoice ("StageChange1");
			}
		}
	}

	/// <summary>
	/// When hit from behind while jabb-walking, the boss turns if the random number exceeds 0.4 and
	/// otherwise jumps toward base.
	/// </summary>
	protected override void ReactFromHurt (string inVer, int inVal)
	{
		if (forceToBase) {
			return;
		}
		if (playStatus == "jabbwalk") {
			if ((player.locX < x && dir == 1) || (player.locX > x && dir == -1)) {
				if (os.GetRandomNumber () > 0.4) {
					StartJabbTurn ();
				} else {

					StartJumpToBase ();
				}
			}
		}
	}

	private void DoStartPlay ()
	{
		// Sets talkTime two seconds in the past, so the first comment can come three seconds after
		// play starts.
		if (time == 1) {
			status = PLAY;
			StartIdle ();
			talkTime = Time.time - 2f;
		}
		UpdateAnim ();
	}

	/// <summary>
	/// Idles 10 frames before DoIdle moves on to waitplayer.
	/// </summary>
	private void StartIdle ()
	{
		SetAnimAndStatus ("idle" + stageNr, "idle");
		waitTime = 10;
	}

	private void DoIdle ()
	{
		CheckStage2 ();
		if (waitTime > 0) {
			waitTime -= 1;
		} else {
			playStatus = "waitplayer";
		}
	}

	private void StartWaitPlayer ()
	{
		SetAnimAndStatus ("idle" + stageNr, "idle");
		playStatus = "waitplayer";
	}

	private void DoWaitPlayer ()
	{
		// time only reaches -30 after DoThrow sets it to -60, so idle lines are spoken while the
		// boss curls after a throw.
		if (time == -30 && voice.IsPlaying () == false) {
			idleNr += 1;
			if (idleNr >= 5) {
				idleNr = 1;
			}
			PlayVoice ("Idle" + idleNr + enemyVersion);
		}
		CheckStage2 ();

		if (!player.InPlay ()) {
			return;
		}

		// Cooldown after a close hit attempt, so the boss does not attack again at once.
		if (waitHit > 0) {
			waitHit -= 1;
			return;
		}

		// In stage 2 the boss pauses at least until time 20; after a throw that is 80 frames.
		if (stageNr == 2 && time < 20) {
			return;
		}

		CheckAttackPlayer ();
	}

	/// <summary>
	/// Chooses the next move after a landing using the player's predicted x. While forceToBase is
	/// set it jumps on after 20 frames; in stage 1 it jabs if close, otherwise walks or waits at
	/// frame 20; in stage 2 at frame 30 every second landing throws a dumbbell.
	/// </summary>
	protected void DoLand ()
	{
		float distX = Mathf.Abs (x - (player.locX + player.speedX * preMoveX));
		float distY = Mathf.Abs (y - player.locY);
		if (time == 1) {
			CheckStage2 ();
		}

		if (forceToBase) {
			if (time > 20) {
				StartJumpToBase ();
			}
		} else {
			if (stageNr == 1) {
				if (distX < 50 && distY < 32) {
					StartJabbing (distX);
				} else if (time == 18 && jumpToBase) {
					CheckAttackPlayer ();
				} else if (time >= 20) {
					if (distY < 60) {
						LookAtPlayer ();
						StartJabbWalk ();
					} else {
						StartWaitPlayer ();
					}
				}
			} else if (stageNr == 2 && time >= 30) {
				jumps += 1;
				if (jumps > 1) {
					jumps = 0;
					StartThrow ();
				} else {
					if (distX < 60 && distY < 32) {
						StartJabbing (distX);
					} else {
						StartWaitPlayer ();
					}
				}
			}

		}
	}

	/// <summary>
	/// Hurts the player only within 30 pixels on both axes; a kick knocks upward at -4 instead of
	/// -2. waitHit is set whenever the player is in range, hit or not.
	/// </summary>
	private void StartEnemyHit (bool inKick = false)
	{
		float distX = Mathf.Abs (x - player.locX);
		float distY = Mathf.Abs (y - player.locY);

		if (distX < 30 && distY < 30) {
			bool kick = false;
			if (inKick) {
				kick = os.DoBeHurt (new Hurt.Melee ("kick", player.locX - 10 * dir, y - 20, 3f, -4f));
			} else {
				kick = os.DoBeHurt (new Hurt.Melee ("kick", player.locX - 10 * dir, y - 20, 3f, -2f));
			}

			if (kick && stageNr == 2) {
				snd.PlayLevelGameSound ("CrowbarHit", x - os.GetPlayerCenterX ());
			}

			waitHit = 60;
		}
	}

	private void StartJump (float inToX, float inToY, int inDir)
	{

		SetDir (inDir, false);

		// Jump length grows with distance and is made even, so that half of it is an exact frame
		// for the second half of the arc. For 100 pixels: 40 + 13 = 53, halved to 26, doubled to
		// 52 frames.
		int tTime = (40 + (int)(Mathf.Abs (inToX - x) / 150f * 20f)) / 2 * 2;
		sidEaseX.Start (x, (int)inToX, tTime);
		sidEaseY.Start (y, (int)inToY, tTime);

		// The arc rises over the first half; DoJump restarts it from the current height down to 0
		// at the midpoint.
		jumpEase.Start (0f, jumpHeight, tTime / 2, false, false, true);
		jumpSpeed = tTime;

		SetAnimAndStatus ("jump" + stageNr, "jump");
		CheckSayComment ();
	}

	/// <summary>
	/// Moves x and y by their eases and lifts the sprite by the arc. In stage 2 the landing hits a
	/// player, unless dashing, who is within 25 pixels horizontally and between 40 above and 10
	/// below the boss, then shakes the camera and spawns landing effects.
	/// </summary>
	private void DoJump ()
	{
		yOffset = jumpEase.FrameEvent ();
		x = sidEaseX.FrameEvent ();
		y = sidEaseY.FrameEvent ();

		if (time == jumpSpeed / 2) {
			jumpEase.Start (yOffset, 0, jumpSpeed / 2, false, true);
		}

		if (stageNr == 2) {
			if (time == 10 && voice.IsPlaying () == false) {
				PlayVoice ("Attack3" + enemyVersion);
			}

			if (time == jumpSpeed - 6) {
				SetAnim ("landattack" + stageNr);
			}

			if (time == jumpSpeed - 4) {
				if (x > player.locX - 25 && x < player.locX + 25) {
					if (y < player.locY + 10 && y > player.locY - 40) {
						if (!player.IsDashing ()) {
							player.SetHit ((x < player.locX) ? 1 : -1, 3, -3, 20);
						}
					}
				}
			}
		}

		if (sidEaseX.IsDone () && sidEaseY.IsDone ()) {
			yOffset = 0;
			if (stageNr == 2) {
				os.BounceCam (3, 10);
				SetAnimAndStatus ("landafterattack" + stageNr, "landafterattack");
				playStatus = "land";
				os.effects.AddEffect ("smoke1", 4, x + 8, y, -0.3f);
				os.AddLandEffect ((int)x - 8, (int)y);
				os.AddLandEffect ((int)x + 8, (int)y);
				snd.PlayLevelNoDuck ("BountyLanding");
				snd.PlayLevelGameSound ((Random.Range (0, 2) == 1) ? "WeightsBounce" : "WeightsBounce2", x - os.GetPlayerCenterX ());
			} else {
				// A forced-return landing on the top floor pushes nearby players off the radio
				// spot before the scene starts.
				if (forceToBase && y < 240) {
					MakePlayersMoveFromRadio ();
				}
				snd.PlayLevelNoDuck ("BountyLanding");
				SetAnimAndStatus ("land" + stageNr, "land");
			}
		}
	}

	/// <summary>
	/// Moves toward baseX one floor per jump; DoLand calls it again after each forced landing. From
	/// x 6000 on floor 352 the step is half the distance clamped to 50..100, giving 100; 6100 is
	/// below 6172, so the boss stays on 352. From 6100 the next step reaches 6200, so it jumps up
	/// to 288, then to 224, then straight to baseX; within 1 pixel the radio intro starts if
	/// forced.
	/// </summary>
	private void StartJumpToBase ()
	{
		float tDist;
		int tY;
		int tDir = dir;
		if (!jumpToBase) {
			jumpToBase = true;
		}
		if (x < baseX) {
			tDir = 1;
		} else {
			tDir = -1;
		}

		if (y == 352) {
			tY = 288;
			tDist = os.LimitVal (Mathf.Abs ((baseX - x) / 2), 50, 100);
			if ((x < baseX && x + tDist < 6172) || (x > baseX && x - tDist > 6512)) {
				tY = 352;
			}

			StartJump (x + tDist * tDir, tY, tDir);
		} else if (y == 288) {
			tY = 224;
			tDist = os.LimitVal (Mathf.Abs (baseX - x), 0, 100);

			StartJump (x + tDist * tDir, tY, tDir);
		} else {
			tDist = Mathf.Abs (x - baseX);
			if (tDist > 1) {
				StartJump (x + tDist * tDir, 224, tDir);
			} else {
				if (forceToBase) {
					StartRadioIntro ();
				}
			}
		}
	}

	/// <summary>
	/// time -80 delays the radio timeline, whose events begin at 30. stageNr changes here, so every
	/// later animation name uses the stage 2 set.
	/// </summary>
	private void StartRadioIntro ()
	{
		SetDir (-1);
		SetAnim ("idle" + stageNr);
		playStatus = "radio";
		time = -80;
		stageNr = 2;
		forceToBase = false;
		jumpToBase = false;

		PlayVoice ("StageChange2", true);
	}

	/// <summary>
	/// A timeline on time: radio and music at 40 and 178, curls at 170, health eased from its
	/// current value to startHealth over frames 191 to 380, camera eased back toward the players
	/// from 280, black bars out at 300, and control returned with damage on at 400.
	/// </summary>
	private void DoRadioIntro ()
	{
		if (time == 30) {
			SetAnim ("radio");
			SetDir (1);
		}
		if (time == 40) {
			radio.SetActive (true);
			snd.PlayLevelNoDuck ("BoomboxIntro");
			snd.StopMusic ();
		}

		if (time == 178) {
			snd.StartGameMusicFromAddress ("Audio/Music/Boombox");
		}
		if (time == 134) {
			dumbbell.SetActive (false);
		}
		if (time == 170) {
			SetPos (x + 9, y);
			SetAnim ("curls");
		}

		if (time == 190) {
			sidEaseX.Start (health, startHealth, 190);
			// Adds score for the refilled health; startHealth 60 gives 60 * 2 / 30 * 10 = 40.
			score.remainingScore += Mathf.CeilToInt (startHealth * 2 / 30f * 10f);
		}

		if (time > 190 && time < 381) {
			health = (int)sidEaseX.FrameEvent ();

			enemyHealthbar.Show (health / (startHealth * 1f), x, y - healthbarY, false);
		}
		if (time == 280) {
			camPos = os.GetCamValues (1);
			camEaseX.Start (os.camX, (int)camPos.x, 120);
			camEaseY.Start (os.camY, (int)camPos.y, 120);
		}
		if (time == 300) {
			main.GetBlackbars ().FadeOut (inTime: 30);
		}

		// Camera target is refreshed every frame, so the ease follows the players' current camera
		// position.
		if (time > 280) {
			camPos = os.GetCamValues (1);
			camEaseX.UpdateEndValue (camPos.x);
			camEaseY.UpdateEndValue (camPos.y);
		}
		if (time == 400) {
			doCam = false;
			os.objectMoveCam = false;
			os.UnPauseGame ();
			StartWaitPlayer();
			SetCanBeHurt (true);
		}
	}

	private void MakePlayersMoveFromRadio ()
	{
		if (os.playerOnA) {
			CheckMovePlayerFromRadio (os.player);
		}
		if (os.playerOnB) {
			CheckMovePlayerFromRadio (os.playerB);
		}
	}

	/// <summary>
	/// Pushes a player on the top floor within 50 pixels of the boss sideways away from it.
	/// </summary>
	private void CheckMovePlayerFromRadio (Player inP)
	{
		if (inP.locY < 240 && Mathf.Abs (inP.locX - x) < 50) {
			inP.SetHit ((inP.locX > x) ? 1 : -1, 1.5f, -1.5f);
		}
	}

	/// <summary>
	/// Picks the next attack. Stage 1 keeps jumping to base while the boss is on the bottom floor,
	/// or while jumpToBase is set and the player is outside 6132..6552. Otherwise it jabs when
	/// close, walks while jabb time remains, or tries jump landings: same floor, then 64 pixels up
	/// or down, then once attackMode is set or time passes 60, a shorter 80-pixel jump, each tried
	/// in stage 1 at half distance first.
	/// </summary>
	private void CheckAttackPlayer ()
	{
		LookAtPlayer ();
		float tNumMod = 1f;
		if (stageNr == 1) {
			if (y == 352 || (jumpToBase && (player.locX < 6132 || player.locX > 6552))) {
				StartJumpToBase ();
				return;
			} else if (jumpToBase) {
				jumpToBase = false;
			}
		}
		float tX = player.locX + player.speedX * preMoveX;
		float tY = player.locY;

		// A player height of 265 is aimed at as the 288 floor.
		if (tY == 265) {
			tY = 288;
		}
		float tDist = Mathf.Abs (x - tX);
		float tDistY = Mathf.Abs(y - tY);

		if (tDist > jumpLength) {
			tDist = jumpLength;
		}

		landY = y;

		if (stageNr == 1 && tDist < 60 && tDistY < 32) {
			StartJabbing (x + tDist * dir * tNumMod);
		} else if (stageNr == 1 && tDistY < 60 && jabbTime < maxJabb) {
			LookAtPlayer ();
			StartJabbWalk ();
		} else {
			jabbTime = 0;

			if (tDistY < 32) {
				if (stageNr == 1) {
					if (CheckStartJumpAttack (x + tDist * dir * tNumMod * 0.5f)) {
						return;
					}
				}
				if (CheckStartJumpAttack (x + tDist * dir * tNumMod)) {
					return;
				}
			}

			if (y < tY) {
				landY = y + 32 * 2;
			} else {
				landY = y - 32 * 2;
			}
			if (tDistY < 32 * 2 + 1) {
				if (stageNr == 1) {
					if (CheckStartJumpAttack (x + tDist * dir * tNumMod * 0.5f)) {
						return;
					}
				}
				if (CheckStartJumpAttack (x + tDist * dir * tNumMod)) {
					return;
				}
			}

			if (attackMode || time > 60) {
				if (tDist > 80) {
					tDist = 80;
				}
				if (stageNr == 1) {
					if (CheckStartJumpAttack (x + tDist * dir * tNumMod * 0.5f)) {
						return;
					}
				}
				if (CheckStartJumpAttack (x + tDist * dir * tNumMod)) {
					return;
				}

				landY = y;
				if (stageNr == 1) {
					if (CheckStartJumpAttack (x + tDist * dir * tNumMod * 0.5f)) {
						return;
					}
				}
				if (CheckStartJumpAttack (x + tDist * dir * tNumMod)) {
					return;
				}
			}

			// With no landing spot free the boss stays in waitplayer and tries again next frame.
			CheckSayComment ();

			if (hitVer > 0) {
				hitVer = 0;
			}

		}
	}

	private void StartJabbWalk ()
	{
		jabbTime = 0;
		playStatus = "jabbwalk";
		time = 0;
	}

	/// <summary>
	/// Reverses and resets time while playStatus stays jabbwalk, so the next frame begins a new
	/// step in the other direction.
	/// </summary>
	private void StartJabbTurn ()
	{
		time = 0;
		SetDir (-dir);
	}

	/// <summary>
	/// Walks in 34-frame steps. At frame 1 it picks the next jab animation and a target 60 or 40
	/// pixels ahead, falling back to 20; if that also fails it turns toward a player behind on the
	/// same level or gives up. Frames 17 to 32 move and check hits, and the step repeats until
	/// jabbTime reaches maxJabb.
	/// </summary>
	private void DoJabbWalk ()
	{
		jabbTime++;
		if (time == 1) {
			CheckSayComment ();

			jabbNr += 1;
			if (jabbNr > 3) {
				jabbNr = 1;
			}

			SetAnim ("attack" + jabbNr + stageNr);

			if (Mathf.Abs (player.locX - x) > 100) {
				toX = x + 60 * dir;

			} else {
				toX = x + 40 * dir;
			}
			// Near x 6152 and 6552 the step also counts as blocked when the player is on the inner
			// side.
			if (!os.IsOkToGo (toX, y) || (x < 6152 && player.locX > x) || (x > 6552 && player.locX < x)) {
				toX = x + 20 * dir;

				if (!os.IsOkToGo (toX, y) || (x < 6152 && player.locX > x) || (x > 6552 && player.locX < x)) {
					if (Mathf.Abs (player.locY - y) < 32 && ((dir == 1 && player.locX < x) || (dir == -1 && player.locX > x))) {
						SetDir (-dir, true);
						time = 0;
					} else {
						StartWaitPlayer ();
						return;
					}
				}
			}

			sidEaseX.Start (x, (int)toX, 16, false, false, true);
		}

		if (time == 14) {
			if (voice.IsPlaying () == false) {
				PlayVoice ((jabbNr == 3) ? "Attack2" + enemyVersion : "Attack1" + enemyVersion);
			} else {
				snd.PlayGameSound ("Swoosh", x - os.GetPlayerCenterX ());
			}
		}

		if (time > 16 && time < 33) {
			x = sidEaseX.FrameEvent ();
			StartEnemyHit (jabbNr == 3);
			CheckSayComment ();
		}

		if (time >= 34) {
			if (jabbTime >= maxJabb) {
				StartWaitPlayer ();
				return;
			} else {
				time = 0;
			}
		}
		CheckStage2 ();
	}

	private void DoCam ()
	{
		os.camX = camEaseX.FrameEvent ();
		os.camY = camEaseY.FrameEvent ();
	}

	private void StartThrow ()
	{
		LookAtPlayer ();
		SetAnimAndStatus ("throw");
	}

	/// <summary>
	/// The throw holds kick checks from frames 11 to 109, releases a dumbbell at 110, then at 140
	/// returns to waitplayer curling with time -60.
	/// </summary>
	private void DoThrow ()
	{
		if (time == 60 && voice.IsPlaying () == false) {
			throwNr += 1;
			if (throwNr >= 6) {
				throwNr = 1;
			}
			PlayVoice ("ThrowAttack" + throwNr + enemyVersion);
		}
		if (time > 10 && time < 110) {
			StartEnemyHit (true);
		}
		if (time == 110) {
			StartDumbbell ();
		}
		if (time == 100) {
			CheckSayComment ();
		}
		if (time >= 140) {
			StartWaitPlayer ();
			SetAnim ("curls");
			time = -60;
		}
	}

	/// <summary>
	/// Lunges up to 30 pixels over 10 frames by setting speedX to 3 pixels per frame, which
	/// DoMoveAttack applies; inDistX is not read.
	/// </summary>
	private void StartJabbing (float inDistX)
	{
		LookAtPlayer ();

		float tMove = 30;

		toX = x + tMove * dir;
		if (!os.IsOkToGo (toX, y)) {
			toX = x;
		}

		speedX = (toX - x) / 10;

		hitVer += 1;
		if (hitVer > 3) {
			hitVer = 1;
		}
		SetAnimAndStatus ("attack" + hitVer + stageNr, "attack" + hitVer);
		CheckSayComment ();
	}

	/// <summary>
	/// Speaks the next of 17 comments at most every 5 seconds. If the boss voice is busy, talkTime
	/// is set 3 seconds back so another try comes 2 seconds later; while a player voice plays
	/// nothing changes.
	/// </summary>
	private void CheckSayComment ()
	{
		if (Time.time > talkTime + 5f && snd.PlayerVoiceIsPlaying () == false) {
			if (voice.IsPlaying () == false) {
				talkTime = Time.time;
				talkNr += 1;
				if (talkNr > 17) {
					talkNr = 1;
				}
				PlayVoice ("Comment" + talkNr + enemyVersion, true);
				os.SetLevelPersistentInt ("SidComment", talkNr);
			} else {
				talkTime = Time.time - 3;
			}
		}
	}

	/// <summary>
	/// Jumps only if the landing spot is walkable, and sets attackMode, which unlocks the shorter
	/// jump tries in CheckAttackPlayer.
	/// </summary>
	private bool CheckStartJumpAttack (float inLandX)
	{
		if (os.IsOkToGo (inLandX, landY)) {
			landX = inLandX;
			CheckSayComment ();

			StartJump (landX, landY, dir);

			if (attackMode == false) {
				attackMode = true;
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Follows a straight line from startY at speedY per frame minus a rise-and-fall ease, then
	/// snaps to landX and landY at jumpSpeed.
	/// </summary>
	private void DoJumpUpAttack ()
	{
		if (time == jumpSpeed / 2) {
			sidEaseY.Start (jumpHeight, 0, jumpSpeed / 2, false, true);
		}

		if (hitLand && time == 10 && voice.IsPlaying () == false) {
			PlayVoice ("Attack3" + enemyVersion);
		}

		if (time == jumpSpeed - 6 && hitLand) {
			SetAnim ("landattack" + stageNr);
		}

		x += speedX;
		y = startY + (speedY * time) - sidEaseY.FrameEvent ();

		if (hitLand && time == jumpSpeed - 4) {
			os.DoBeHurt (new Hurt.Melee ("kick", x, y - 20, dir * 1.5f, -1.5f));
		}

		if (time == jumpSpeed) {
			x = landX;
			y = landY;

			if (hitLand) {
				os.BounceCam (3, 10);
				SetAnimAndStatus ("landafterattack" + stageNr, "landafterattack");
				playStatus = "land";
				os.effects.AddEffect ("smoke1", 4, x + 8, y, -0.3f);
				os.AddLandEffect ((int)x - 8, (int)y);
				os.AddLandEffect ((int)x + 8, (int)y);
				snd.PlayLevelNoDuck ("BountyLanding");
			} else {
				SetAnimAndStatus ("land" + stageNr, "land");
			}
		}
	}

	/// <summary>
	/// Goes straight into a jab aimed at the player's predicted position.
	/// </summary>
	private void DoThrown ()
	{
		float distX = Mathf.Abs (x - (player.locX + player.speedX * preMoveX));
		StartJabbing (distX);
	}

	protected void DoAttack1 ()
	{
		if (time == 1) {
			if (voice.IsPlaying () == false) {
				PlayVoice ("Attack1" + enemyVersion);
			} else {
				snd.PlayGameSound ("Swoosh", x - os.GetPlayerCenterX ());
			}
		}

		// Attack 1 hits and moves during frames 13 to 33 and ends at 42; attacks 2 and 3 use
		// shorter windows.
		if (time > 12 && time < 34) {
			StartEnemyHit ();
			DoMoveAttack ();
		}

		if (time >= 42) {
			StartWaitPlayer ();
		}
	}

	/// <summary>
	/// Applies speedX for one frame and reverts the move if it passes the player, enters a wall or
	/// leaves the ground; only passing the player also zeroes speedX.
	/// </summary>
	protected void DoMoveAttack ()
	{

		float tX = x;
		
		x += speedX;
		if ((dir == 1 && x > player.locX) || (dir == -1 && x < player.locX)) {
			x = tX;
			speedX = 0;
			return;
		}

		if (os.IsLocWall (x, y - 10, true)) {
			x = tX;
			return;
		}

		if (!os.IsLocGround ((int)x, (int)y + 10)) {
			x = tX;
		}
	}

	protected override bool DoGetHurt (string inVer, int inVal = 0, int tDir = 0)
	{
		if (forceToBase) {
			return false;
		}
		// In stage 1 a hit that would drop health below 1 first raises health to inVal + 1, so
		// that deducting inVal leaves 1 and CheckStage2 runs instead of death. Health 5 and inVal
		// 8 gives 9.
		if (stageNr == 1) {
			if (health - inVal < 1) {
				health = inVal + 1;
			}
		}
		bool tGot = base.DoGetHurt (inVer, inVal, 0);
		if (stageNr == 2) {
			os.SetBountyHurt ("bounty", health / (startHealth * 1f));
		}

		return tGot;
	}

	protected void DoAttack2 ()
	{
		if (time == 1) {
			if (voice.IsPlaying () == false) {
				PlayVoice ("Attack2" + enemyVersion);
			} else {
				snd.PlayGameSound ("Swoosh", x - os.GetPlayerCenterX ());
			}
		}

		if (time > 6 && time < 18) {
			StartEnemyHit ();
			DoMoveAttack ();
		}

		if (time >= 28) {
			StartWaitPlayer ();
		}
	}

	protected void DoAttack3 ()
	{
		if (time == 1) {
			if (voice.IsPlaying () == false) {
				PlayVoice ("Attack3" + enemyVersion);
			} else {
				snd.PlayGameSound ("Swoosh", x - os.GetPlayerCenterX ());
			}
		}
		if (time > 16 && time < 28) {
			StartEnemyHit (true);
			DoMoveAttack ();
		}

		if (time >= 40) {
			StartWaitPlayer ();
		}
	}

	/// <summary>
	/// If all four dumbbells are in flight, the oldest active one is moved back to the pool and
	/// reused. The new one starts 33 pixels ahead and 26 above the boss; animStart 0 means no
	/// bounce has been recorded yet.
	/// </summary>
	private void StartDumbbell ()
	{
		if (dumbbellsIdleLength == 0) {
			dumbbellsIdle.Add (dumbbellsActive [0]);
			dumbbellsIdleLength++;
			dumbbellsActive.RemoveAt (0);
			dumbbellsActiveLength--;
		}

		SpriteObject tDum = dumbbellsIdle [0];
		dumbbellsIdle.RemoveAt (0);
		dumbbellsIdleLength--;

		tDum.Start (x + 33 * dir, y - 26f, 5, -1, 0, "Enemies1", 0, 0, 0, 8, false, 1, 1, 2);
		tDum.SetSprite (frames [52]);
		tDum.SetDir (dir);
		tDum.animStart = 0;
		dumbbellsActive.Add (tDum);
		dumbbellsActiveLength++;

		if (!dumbbellsOn) {
			dumbbellsOn = true;
		}
	}

	/// <summary>
	/// Each frame moves every active dumbbell: horizontal speed and wall bounces, gravity of 0.1
	/// per frame, ground bounces, animation and player hits. Bounces only happen while liveTime is
	/// above 0; after that it falls until y passes 550 and is returned to the pool.
	/// </summary>
	private void DoDumbbells ()
	{
		for (int i = 0 ; i < dumbbellsActiveLength; i++) {
			SpriteObject tSpr = dumbbellsActive [i];

			float tOldX = tSpr.x;
			float tOldY = tSpr.y;
			tSpr.x += tSpr.speedX * tSpr.direction;

			// A wall reverses direction, restores the old x and throws debris; a mark is left only
			// when the dumbbell was moving left.
			if (tSpr.liveTime > 0 && os.IsLocWall (tSpr.x, tOldY, true) == true) {
				tSpr.SetDir (-tSpr.direction);

				tSpr.x = tOldX;

				for (int p = 0; p <= 4; p++) {
					flyingObjects.StartDebris (4, tSpr.x, tSpr.y, Random.Range (1, 2.5f) * tSpr.direction, -Random.Range (1f, 3f), 3, 0, 480);
					flyingObjects.StartDebris (5, tSpr.x, tSpr.y, Random.Range (1, 2.5f) * tSpr.direction, -Random.Range (1f, 3f), 3, 0, 480);
					flyingObjects.StartDebris (6, tSpr.x, tSpr.y, Random.Range (1, 2.5f) * tSpr.direction, -Random.Range (1f, 3f), 3, 0, 480);
				}

				if (tSpr.direction == -1) {
					flyingObjects.AddObjectAsBulletHole (gfx.GetEffectFrame (Random.Range (695, 698)), tSpr.x + Random.Range (-10, 10), tSpr.y);
				}
				snd.PlayLevelGameSound ((Random.Range (0, 2) == 1) ? "WeightsBounce" : "WeightsBounce2", tSpr.x - os.GetPlayerCenterX ());
			}

			tSpr.speedY += 0.1f;
			tSpr.y += tSpr.speedY;

			// After the first bounce animStart holds the bounce height minus 20, and later bounces
			// need y to pass it.
			if (tSpr.liveTime > 0 && tSpr.y > tSpr.animStart && os.IsLocGround ((int)tSpr.x, (int)tSpr.y)) {
				// Snaps onto the 16-pixel tile grid: y 227.3 gives 14 * 16 - 1 = 223.
				tSpr.y = ((int)(tSpr.y / 16)) * 16 - 1;
				for (int p = 0; p <= 4; p++) {
					int tDir = 0;
					if ((p % 2) == 0) {
						tDir = 1;
					} else {
						tDir = -1;
					}
					flyingObjects.StartDebris (4, tSpr.x, tSpr.y, Random.Range (0f, 1.4f) * tDir, -Random.Range (1f, 3f), 3, 0, 480);
					flyingObjects.StartDebris (5, tSpr.x, tSpr.y, Random.Range (0f, 1.4f) * tDir, -Random.Range (1f, 3f), 3, 0, 480);
					flyingObjects.StartDebris (6, tSpr.x, tSpr.y, Random.Range (0f, 1.4f) * tDir, -Random.Range (1f, 3f), 3, 0, 480);
				}
				// Upward speed after a bounce is capped at 4.4, and each bounce toggles the
				// animation speed between 8 and 4 frames.
				tSpr.speedY = -tSpr.speedY;
				if (tSpr.speedY < -4.4f) {
					tSpr.speedY = -4.4f;
				}

				if (tSpr.animSpeed == 8) {
					tSpr.animSpeed = 4;
				} else {
					tSpr.animSpeed = 8;
				}

				tSpr.liveTime--;
				if (tSpr.animStart == 0) {
					tSpr.animStart = (int)tSpr.y - 20;
				}

				os.AddLandEffect ((int)tSpr.x, (int)tSpr.y, tSpr.direction);
				snd.PlayLevelGameSound ((Random.Range (0, 2) == 1) ? "WeightsBounce" : "WeightsBounce2", tSpr.x - os.GetPlayerCenterX ());
			}

			tSpr.animTime += 1;
			if (tSpr.animTime >= tSpr.animSpeed) {
				tSpr.animTime = 0;
				tSpr.animNr += 1;
				if (tSpr.animNr > 4) {
					tSpr.animNr = 0;
				}

				tSpr.SetSprite (frames [dumbbellFrames [tSpr.animNr]]);
			}

			if (player.InPlay (true) && !player.PlayerInCover ()) {
				if (tSpr.x > player.locX - 10 && tSpr.x < player.locX + 10) {
					if (tSpr.y < player.locY + 10 && tSpr.y > player.locY - 36) {
						// A hit reverses the dumbbell and keeps 20 percent of its horizontal
						// speed.
						player.SetHit (tSpr.direction, 3, -3, 20);

						tSpr.SetDir (-tSpr.direction);
						tSpr.speedX *= 0.2f;

						snd.PlayLevelGameSound ("CrowbarHit", tSpr.x - os.GetPlayerCenterX ());
						os.AddHitFlash (tSpr.x, tSpr.y - 8);
					}
				}
			}

			tSpr.UpdatePos ();

			// i is decremented after RemoveAt so the next dumbbell, shifted into slot i, is not
			// skipped.
			if (tSpr.y > 550) {
				tSpr.Clear ();
				dumbbellsIdle.Add (tSpr);
				dumbbellsIdleLength++;
				dumbbellsActive.RemoveAt (i);
				i--;
				dumbbellsActiveLength--;
			}
		}
	}

	/// <summary>
	/// Kills the props and every pooled dumbbell before the base cleanup.
	/// </summary>
	override public void Kill ()
	{
		if (radio != null) {
			radio.Kill ();
			radio = null;
		}
		if (dumbbell != null) {
			dumbbell.Kill ();
			dumbbell = null;
		}
		foreach (SpriteObject i in dumbbellsActive) {
			i.Kill ();
		}
		foreach (SpriteObject i in dumbbellsIdle) {
			i.Kill ();
		}
		dumbbellsActive.Clear ();
		dumbbellsIdle.Clear ();
		flyingObjects = null;
		base.Kill ();
	}

	/// <summary>
	/// Unlocks an achievement when a player hits the boss with the "stratocaster" weapon while its
	/// ammo is 0.
	/// </summary>
	protected override bool DoHurtMelee (Hurt.Melee inHurt, int inDir)
	{
		bool tReturn = base.DoHurtMelee (inHurt, inDir);
		if (inHurt.player != null && inHurt.player.weaponId == main.gameValues.GetWeaponId ("stratocaster")) {
			if (inHurt.player.weaponAmmo == 0) {
				main.gameData.UnlockAchievement (Achievement.SidGuitar, 100);
			}
		}
		return tReturn;
	}
}
