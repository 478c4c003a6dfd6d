/*
 * Runs the snake half of the Cyra boss fight. A caller starts it with StartIntro, and DoFrameEvent
 * then steps through states held in status (intro, play, dying, dead). During play, playStatus
 * switches between an idle sway and an attack lunge, and each attack launches the nested SnakeBall
 * in one of three patterns. Those patterns fire projectiles into a 40-slot ring of sprites, which
 * DoBalls moves and collides every frame. Damage is passed to cyra.DoGetHurtSnake, and a false
 * result starts the dying sequence. SetStatus and PlayStatus both reset the single shared time
 * counter, so frame-count checks in any state count from the most recent switch.
 */
using UnityEngine;

public class EnemyCyraSnake2 : Hurtable
{
	private static readonly string PLAY = "play";

	private SpriteObject sprite;

	private Sprite[] frames;

	private EnemyCyra cyra;

	private SnakeBall ball;

	private SpriteObject[] snake;

	private SpriteObject[] balls;

	private int ballNr;

	private float headX;

	private float headY;

	private string status;

	private int time;

	private string playStatus;

	/// <summary>
	/// Five x,y pairs, one per segment, giving each segment's rest offset from (headX, headY); x
	/// offsets are multiplied by dir.
	/// </summary>
	private int[] snakePos;

	private int animTime;

	private int engageNr;

	/// <summary>
	/// Frames left before the hit or bzz tint is cleared by SetNormalSnake.
	/// </summary>
	private int hitInt;

	private int commentNr;

	private float commentTime;

	private int ballLength = 40;

	/// <summary>
	/// Mirrors every x offset in AnimSnake; -1 flips the positive table values to the left.
	/// </summary>
	private int dir = -1;

	/// <summary>
	/// Starts at -1 so the first attack computes 1 + 0 % 3 = 1, then 2, 3, 1 and so on.
	/// </summary>
	private int ballVersion = -1;

	/// <summary>
	/// Number of lunges per attack; AnimAttack loops its 32–75 section until engageNr reaches this.
	/// </summary>
	private int engageLength = 3;

	/// <summary>
	/// One row per colour version (row = version - 1). Entries 0–9 are the orb's grow and pulse
	/// frames, also used as fixed projectile frames. Entries 10–12 are the three-frame loop for
	/// animated projectiles.
	/// </summary>
	public int[][] ballFrames;

	public EnemyCyraSnake2(Main inMain, EnemyCyra inCyra)
		: base()
	{
		SetGeneralVars(inMain, 3140, 336);
		SetHitSize(20, 20, 180, 0, true);
		isHostile = true;
		cyra = inCyra;
		frames = cyra.frames;
		headX = x + 20f;
		headY = y - 180f;
		sprite = new SpriteObject(main, "cyrasnake2", frames[144], (int)x, (int)y, null, "Enemies2", 1000);
		sprite.SetDir(dir);
		snakePos = new int[10] { 0, 0, -19, 81, -33, 41, -43, 0, -18, 110 };
		snake = new SpriteObject[5];
		for (int i = 0; i <= 4; i++)
		{
			// Sort order 1000 - i draws each later segment behind the one before it, with segment
			// 0 (set as the head by SetHead) on top.
			snake[i] = new SpriteObject(main, "snake" + i, frames[148 + i], (int)headX + snakePos[i * 2] * dir, (int)headY + snakePos[i * 2 + 1], null, "Enemies2", 1000 - i);
			snake[i].SetDir(dir);
		}
		animTime = 0;
		ball = new SnakeBall(main, this, frames);
		ballLength = 40;
		// Fixed pool; StartBallAngle reuses slots in a ring rather than allocating.
		balls = new SpriteObject[ballLength];
		for (int j = 0; j < ballLength; j++)
		{
			balls[j] = new SpriteObject(main, "ball", null, 0, 0, null, "Enemies1", 50);
		}
		ballFrames = new int[3][];
		ballFrames[0] = new int[13]
		{
			165, 166, 167, 168, 169, 170, 171, 172, 173, 174,
			201, 202, 203
		};
		ballFrames[1] = new int[13]
		{
			204, 205, 206, 207, 208, 209, 210, 218, 219, 220,
			221, 222, 223
		};
		ballFrames[2] = new int[13]
		{
			211, 212, 213, 214, 215, 216, 217, 224, 225, 226,
			227, 228, 229
		};
	}

	public override void DoFrameEvent()
	{
		// Counts down the tint from DoGetHurt or StartBzz, restoring normal colours on the frame
		// it reaches zero.
		if (hitInt > 0)
		{
			hitInt--;
			if (hitInt == 0)
			{
				SetNormalSnake();
			}
		}
		// Incremented before dispatch, so a state's first handled frame sees time 1.
		time++;
		switch (status)
		{
		case "play":
			DoPlay();
			break;
		case "intro":
			DoIntro();
			break;
		case "dying":
			DoDying();
			break;
		}
	}

	private void DoPlay()
	{
		// Plays one of six voice lines, cycling 1..6, at most once every 10 seconds.
		if (Time.time > commentTime + 10f)
		{
			commentNr++;
			if (commentNr > 6)
			{
				commentNr = 1;
			}
			cyra.PlayVoice("CommentSnakeB" + commentNr);
			commentTime = Time.time;
		}
		CheckShot();
		CheckSnakeHitPlayers();
		// ball is set to null by StopSnake.
		if (ball != null)
		{
			ball.FrameEvent();
		}
		DoBalls();
		switch (playStatus)
		{
		case "idle":
			DoIdle();
			break;
		case "attack":
			DoAttack();
			break;
		}
	}

	private void DoIdle()
	{
		AnimBottom();
		AnimIdle();
		// animTime is in 0–7 only right after the 64-frame idle cycle wraps, near the rest pose.
		// The attack also waits until the previous orb has finished. After an attack ends at
		// animTime 131, the next AnimIdle call wraps it to 0, so the sway restarts from rest.
		if (animTime < 8 && !ball.isRunning)
		{
			StartAttack();
		}
	}

	private void StartAttack()
	{
		PlayStatus("attack");
		animTime = 0;
		snd.PlayLevelGameSound("BigSnakeAttack", 0.6f);
	}

	private void DoAttack()
	{
		AnimBottom();
		AnimAttack();
		// time counts from PlayStatus("attack"), so the orb appears 50 frames into the first
		// lunge.
		if (time == 50)
		{
			ballVersion++;
			ball.StartBall(3100f, 230f, 1 + ballVersion % 3);
		}
	}

	private void SetSnakeActive()
	{
		for (int i = 0; i <= 4; i++)
		{
			snake[i].SetActive(true);
		}
	}

	private void AnimBottom()
	{
		// Cycles body frames 144–147, two frames each. For example, time 2 shows 145 and time 6
		// shows 147, while time 8 would give 148, so it goes back to 144 and the counter resets.
		sprite.time++;
		if (sprite.time % 2 == 0)
		{
			int inNr = 144 + sprite.time / 2;
			if (inNr > 147)
			{
				inNr = 144;
				sprite.time = 0;
			}
			SetSprite(inNr);
		}
	}

	private void AnimIdle()
	{
		// 64-frame sway with a new pose every 8 frames; between keyframes the segments hold still.
		// The values are added to snakePos, and an all-zero array is the rest pose.
		animTime++;
		if (animTime > 63)
		{
			animTime = 0;
		}
		switch (animTime)
		{
		case 0:
			AnimSnake(new int[10]);
			break;
		case 8:
			AnimSnake(-1, 0, 1, -1, 1, 0, -2, 0, 1, -1);
			break;
		case 16:
			AnimSnake(-4, -1, 0, -2, -3, -1, -6, -1, 2, -1);
			break;
		case 24:
			AnimSnake(-8, -2, -4, -3, -7, -2, -9, -2, 1, -2);
			break;
		case 32:
			AnimSnake(-9, -1, -6, -2, -8, -1, -9, -1, -2, -4);
			break;
		case 40:
			AnimSnake(-9, 0, -6, -1, -7, 0, -8, 0, -3, -3);
			break;
		case 48:
			AnimSnake(-6, 1, -5, 1, -5, 2, -5, 1, -3, -1);
			break;
		case 56:
			AnimSnake(-2, 2, -2, 2, -1, 2, -2, 2, -2, 0);
			break;
		}
	}

	private void AnimAttack()
	{
		animTime++;
		// Keyframes wind back (8–20), lunge with head frames 162–164 (20–32), then hold (32–64).
		switch (animTime)
		{
		case 0:
			AnimSnake(new int[10]);
			break;
		case 8:
			AnimSnake(-3, 2, 0, 1, 0, 2, -2, 2, 0, 2);
			break;
		case 14:
			AnimSnake(-8, 2, -2, 1, -4, 2, -6, 2, 0, 3);
			break;
		case 20:
			AnimSnake(-13, 0, -6, 0, -9, 0, -11, 0, -3, 1);
			SetHead(162);
			break;
		case 26:
			AnimSnake(-18, -3, -10, -3, -13, -3, -15, -3, -5, -1);
			SetHead(163);
			engageNr = 0;
			break;
		case 32:
			AnimSnake(-22, -4, -12, -5, -15, -4, -18, -4, -7, -3);
			SetHead(164);
			break;
		case 40:
			AnimSnake(-26, -5, -14, -6, -18, -6, -22, -5, -9, -3);
			break;
		case 48:
			AnimSnake(-25, -4, -16, -5, -18, -4, -21, -4, -13, -3);
			break;
		case 56:
			AnimSnake(-23, -2, -16, -3, -16, -2, -19, -2, -14, -1);
			break;
		case 64:
			AnimSnake(-21, -1, -13, -1, -14, -1, -17, -1, -11, 1);
			break;
		case 75:
			// With engageLength 3, the first two passes jump back to 31, so the 32–75 section
			// plays three times before recoiling. The pass counts go 1 → back, 2 → back, 3 →
			// continue.
			engageNr++;
			if (engageNr < engageLength)
			{
				animTime = 31;
			}
			break;
		case 76:
			AnimSnake(-20, -2, -12, -2, -13, -2, -16, -2, -12, -2);
			SetHead(163);
			break;
		case 84:
			AnimSnake(-18, -4, -10, -4, -12, -4, -14, -4, -10, -4);
			SetHead(162);
			break;
		case 92:
			AnimSnake(-17, -6, -8, -6, -11, -6, -13, -6, -8, -6);
			// Frame 148 is the head frame segment 0 was created with.
			SetHead(148);
			break;
		case 100:
			AnimSnake(-15, -7, -6, -8, -9, -7, -11, -7, -6, -8);
			break;
		case 108:
			AnimSnake(-13, -8, -5, -9, -7, -8, -9, -8, -5, -9);
			break;
		case 116:
			AnimSnake(-10, -6, -4, -6, -6, -6, -7, -6, -4, -6);
			break;
		case 124:
			AnimSnake(-5, -2, -2, -3, -2, -2, -3, -2, -2, -3);
			break;
		case 131:
			// Resets time; animTime stays at 131 until the next AnimIdle call wraps it to 0.
			PlayStatus("idle");
			break;
		}
	}

	private void AnimSnake(params int[] p)
	{
		for (int i = 0; i <= 4; i++)
		{
			// Each segment is placed at the head anchor plus its rest offset plus this frame's
			// delta, with x mirrored by dir.
			snake[i].SetPos(headX + (float)((snakePos[i * 2] + p[i * 2]) * dir), headY + (float)(snakePos[i * 2 + 1] + p[i * 2 + 1]));
		}
	}

	public void StartIntro()
	{
		// Shows intro frame 153 at once; DoIntro then advances it every 5 frames.
		snd.PlayLevelGameSound("BigSnakeAppear2", 0.6f);
		SetStatus("intro");
		sprite.SetActive(true);
		SetSprite(153);
	}

	private void SetStatus(string inStatus)
	{
		status = inStatus;
		time = 0;
	}

	private void PlayStatus(string inStatus)
	{
		playStatus = inStatus;
		time = 0;
	}

	private void DoIntro()
	{
		if (time % 5 == 0)
		{
			// Frames 154–161 appear at time 5–40. At time 45 the index would be 162, so the intro
			// ends and play begins.
			int num = 153 + time / 5;
			if (num <= 161)
			{
				SetSprite(num);
				return;
			}
			// Resets the comment clock so the first voice comment comes 10 seconds after the
			// intro.
			commentTime = Time.time;
			SetStatus("play");
			PlayStatus("idle");
			SetSprite(144);
			sprite.SetDir(-dir);
			SetSnakeActive();
			SetCanBeHurt(true);
			// The three heights 208, 272 and 336 match the bands DoBall3 uses to pick its target
			// row.
			os.AddLevelObject(new EnemyCyraSnake2SentryAim(main, 208));
			os.AddLevelObject(new EnemyCyraSnake2SentryAim(main, 272));
			os.AddLevelObject(new EnemyCyraSnake2SentryAim(main, 336));
			cyra.PlayVoice("CyraIntroB");
		}
	}

	private void DoDying()
	{
		if (time % 4 == 0)
		{
			// Plays the intro frames backwards, 160 at time 4 down to 153 at time 32. At time 36
			// the index falls below 153 and the snake is removed.
			int num = 161 - time / 4;
			if (num >= 153)
			{
				SetSprite(num);
				return;
			}
			// "dead" matches no case in DoFrameEvent, so no further state code runs.
			status = "dead";
			cyra.StartDying();
			Kill();
		}
	}

	protected override int CheckHitMelee(Hurt.Melee inHurt)
	{
		// Returns 1 for melee hits right of 3030 that are above y 200 or below y 280, or anywhere
		// right of 3100, and 0 otherwise.
		if (inHurt.y > 280f && inHurt.x > 3030f)
		{
			return 1;
		}
		if (inHurt.y < 200f && inHurt.x > 3030f)
		{
			return 1;
		}
		if (inHurt.x > 3100f)
		{
			return 1;
		}
		return 0;
	}

	protected virtual void ReactToShot(int[] inHurtArray)
	{
		os.StartBlood(x, inHurtArray[3], inHurtArray[1], inHurtArray[0]);
	}

	protected override bool DoGetHurt(string inVer, int inDamage = 0, int inDir = 0)
	{
		// Health lives on cyra; a true result means the snake survived the hit and only flashes
		// for 3 frames.
		if (cyra.DoGetHurtSnake(inVer, inDamage, inDir))
		{
			for (int i = 0; i < 5; i++)
			{
				gfx.SetHitColor(snake[i].renderer);
			}
			gfx.SetHitColor(sprite.renderer);
			hitInt = 3;
		}
		else
		{
			snd.PlayLevelGameSound("BigSnakeDying", 0.6f);
			// Removes segments, orb and projectiles and disables further damage before the
			// reversed intro plays on the body sprite.
			StopSnake();
			sprite.SetDir(-1);
			sprite.SetSprite(frames[161]);
			status = "dying";
			playStatus = "dying";
			time = 0;
			return false;
		}
		return true;
	}

	private void StopSnake()
	{
		SetCanBeHurt(false);
		if (ball != null)
		{
			ball.Kill();
			ball = null;
		}
		if (balls != null)
		{
			for (int i = 0; i < ballLength; i++)
			{
				balls[i].Kill();
			}
			balls = null;
			// DoBalls loops up to ballLength, so zeroing it stops the loop from touching the
			// nulled array.
			ballLength = 0;
		}
		if (snake != null)
		{
			for (int j = 0; j < snake.Length; j++)
			{
				snake[j].Kill();
			}
			snake = null;
		}
	}

	private void SetNormalSnake()
	{
		// hitInt can expire after StopSnake has removed the segments, hence the null check.
		if (snake != null)
		{
			for (int i = 0; i < 5; i++)
			{
				gfx.SetNormalColor(snake[i].renderer);
			}
			gfx.SetNormalColor(sprite.renderer);
		}
	}

	public override int GetAim(int inDir, float inX, float inY, bool inNotClose = false)
	{
		return 1;
	}

	private void SetHead(int nr)
	{
		snake[0].SetSprite(frames[nr]);
	}

	private void SetSprite(int nr)
	{
		sprite.SetSprite(frames[nr]);
	}

	protected override void DoHurtShot(int[] inHurtArray)
	{
		// Reactions run only while the snake survives the hit. Element 6 picks between a bzz tint
		// (19, or 18 and 5000) and blood.
		if (DoGetHurt("bullet", inHurtArray[0]))
		{
			if (inHurtArray[6] == 19)
			{
				StartBzz(1);
			}
			else if (inHurtArray[6] == 18 || inHurtArray[6] == 5000)
			{
				StartBzz();
			}
			else
			{
				ReactToShot(inHurtArray);
			}
		}
	}

	protected override void StartBzz(int inVer = 0)
	{
		// No-op once Cyra is gone or dead or the segments have been removed.
		if (cyra == null || cyra.health <= 0 || snake == null)
		{
			return;
		}
		for (int i = 0; i < 5; i++)
		{
			gfx.SetBzzColor(snake[i].renderer, inVer);
		}
		gfx.SetBzzColor(sprite.renderer, inVer);
		hitInt = 3;
	}

	private void DoBalls()
	{
		for (int i = 0; i < ballLength; i++)
		{
			// Only slots launched by StartBallAngle and not yet retired move; idle slots are
			// skipped.
			if (!(balls[i].status == "moveangle"))
			{
				continue;
			}
			balls[i].SetPos(balls[i].x + balls[i].speedX, balls[i].y + balls[i].speedY);
			CheckBallHitPlayers(i, balls[i].width);
			if (balls[i].version == 1)
			{
				// For version 1, balls[i].animNr holds the colour row and the local animNr is the
				// frame step. At animTime 3 it shows entry 11, at 6 entry 12, and at 9 the step
				// would be 3, so it goes back to entry 10.
				balls[i].animTime++;
				if (balls[i].animTime % 3 == 0)
				{
					int animNr = balls[i].animTime / 3;
					if (animNr > 2)
					{
						animNr = 0;
						balls[i].animTime = 0;
					}
					balls[i].SetSprite(frames[ballFrames[balls[i].animNr][10 + animNr]]);
				}
			}
			bool inHit = false;
			// Left boundary: the slot is retired, smoke spawns at x 2751 and the camera shakes.
			if (balls[i].x < 2762f)
			{
				balls[i].SetActive(false);
				balls[i].status = "idle";
				os.effects.AddEffect("blueSmoke", 4, 2751f, balls[i].y);
				os.BounceCam(3f, 1f);
				inHit = true;
			}
			else if (balls[i].y > 330f)
			{
				balls[i].SetActive(false);
				balls[i].status = "idle";
				os.effects.AddEffect("blueSmoke", 4, balls[i].x, 336f, 0f, 0f, -1, null, "Effects", 0, 90);
				os.BounceCam(1f, 3f);
				inHit = true;
			}
			if (inHit)
			{
				switch (balls[i].animNr)
				{
				case 0:
					// Each hit sound depends on the colour row and is passed the horizontal
					// distance from the player centre.
					snd.PlayLevelGameSound("BlueHit", balls[i].x - os.GetPlayerCenterX());
					break;
				case 1:
					snd.PlayLevelGameSound("MaelstromHit", balls[i].x - os.GetPlayerCenterX());
					break;
				case 2:
					snd.PlayLevelGameSound("RedHit", balls[i].x - os.GetPlayerCenterX());
					break;
				}
			}
		}
	}

	private void CheckBallHitPlayers(int i, float inWidth)
	{
		if (os.playerOnA)
		{
			CheckBallHitPlayer(os.player, i, inWidth);
		}
		if (os.playerOnB)
		{
			CheckBallHitPlayer(os.playerB, i, inWidth);
		}
	}

	private void CheckBallHitPlayer(Player p, int i, float inWidth)
	{
		// The hit box spans ±width horizontally and from 0.6 × width above to 48 below the ball's
		// y. A ducking or sliding player is hit only if locY is within 24 below the ball. The
		// knockback pushes away from the ball's side.
		if (p.InPlay(true, true) && !(p.locX < balls[i].x - inWidth) && !(p.locX > balls[i].x + inWidth) && !(p.locY < balls[i].y - inWidth * 0.6f) && !(p.locY > balls[i].y + 48f) && (!p.IsDucking() || !(p.locY > balls[i].y + 24f)) && (!p.IsSliding() || !(p.locY > balls[i].y + 24f)))
		{
			p.SetHit((p.locX < balls[i].x) ? (-1) : 1, 3f, -3f, 20, false, Hurt.Source.hostile, false);
		}
	}

	private void CheckSnakeHitPlayers()
	{
		if (os.playerOnA)
		{
			CheckSnakeHitPlayer(os.player);
		}
		if (os.playerOnB)
		{
			CheckSnakeHitPlayer(os.playerB);
		}
	}

	private void CheckSnakeHitPlayer(Player p)
	{
		// Three zones from low to high; any overlap knocks the player left and tints the snake.
		if (CheckInSnakeRect(p, 3040, 297, 400, 200) || CheckInSnakeRect(p, 3126, 194, 400, 120) || CheckInSnakeRect(p, 3090, 156, 400, 48))
		{
			p.SetHit(-1, 5f, -4f, 20, false, Hurt.Source.hostile, false);
			StartBzz();
		}
	}

	private bool CheckInSnakeRect(Player p, int inX, int inY, int inWidth, int inHeight)
	{
		// Only the left edge is tested horizontally. Vertically the player counts as inside from
		// inY to inY + inHeight + 40; for example, the first zone covers locY 297–537.
		if (p.locX < (float)inX)
		{
			return false;
		}
		if (p.locY < (float)inY)
		{
			return false;
		}
		if (p.locY - 40f > (float)(inY + inHeight))
		{
			return false;
		}
		return true;
	}

	public void StartBallAngle(float inX, float inY, float inAngle, float inSpeed, int inSprite = 2, int inWidth = 10, int inColorVersion = 0)
	{
		// Pre-increments, so the first launch uses slot 1. Once 40 slots are in flight, the oldest
		// is overwritten.
		ballNr++;
		if (ballNr >= ballLength)
		{
			ballNr = 0;
		}
		balls[ballNr].SetActive(true);
		balls[ballNr].SetPos(inX, inY);
		// inAngle is in radians and inSpeed is pixels per frame; with y growing downward, 2.4 rad
		// heads left and down.
		balls[ballNr].speedX = inSpeed * Mathf.Cos(inAngle);
		balls[ballNr].speedY = inSpeed * Mathf.Sin(inAngle);
		balls[ballNr].width = inWidth;
		balls[ballNr].status = "moveangle";
		// inColorVersion 1–3 maps to ballFrames rows 0–2.
		balls[ballNr].animNr = inColorVersion - 1;
		// Sprite 2 means animated frames 10–12; any other value is a fixed frame taken from that
		// row.
		if (inSprite == 2)
		{
			balls[ballNr].version = 1;
			balls[ballNr].animTime = 0;
			balls[ballNr].SetSprite(frames[ballFrames[balls[ballNr].animNr][10]]);
		}
		else
		{
			balls[ballNr].version = 0;
			balls[ballNr].SetSprite(frames[ballFrames[balls[ballNr].animNr][inSprite]]);
		}
	}

	public override void Kill()
	{
		StopSnake();
		if (sprite != null)
		{
			sprite.Kill();
			sprite = null;
		}
		frames = null;
		cyra = null;
		snakePos = null;
	}

	/// <summary>
	/// Large orb launched once per attack. status goes start → end → idle, and isRunning stays true
	/// until idle, which holds back the snake's next attack.
	/// </summary>
	private class SnakeBall
	{
		private Main main;

		private Gfx gfx;

		private Game game;

		private Snd snd;

		private EnemyCyraSnake2 snake;

		private SpriteObject sprite;

		private Sprite[] frames;

		private string status;

		private int time;

		private SpriteObject[] stars;

		private int animTime;

		private int version;

		private Easing easeX;

		private Easing easeY;

		private AudioSource audiosource;

		public bool isRunning;

		public SnakeBall(Main inMain, EnemyCyraSnake2 inSnake, Sprite[] inFrames)
		{
			main = inMain;
			gfx = main.gfx;
			game = main.game;
			snd = main.snd;
			snake = inSnake;
			frames = inFrames;
			easeX = new Easing(0f);
			easeY = new Easing(0f);
			sprite = new SpriteObject(main, "ball", null, 0, 0, null, "Enemies1", 100);
			stars = new SpriteObject[5];
			for (int i = 0; i < 5; i++)
			{
				// Stars are created with the orb sprite's transform as their parent.
				stars[i] = new SpriteObject(main, "star" + i, null, 0, 0, sprite.GetTransform(), "Enemies1", 101);
			}
		}

		public void FrameEvent()
		{
			switch (status)
			{
			case "start":
				DoStart();
				break;
			case "end":
				DoEnd();
				break;
			}
		}

		public void StartBall(float inX, float inY, int inVersion)
		{
			version = inVersion;
			sprite.SetPos(inX, inY);
			sprite.SetActive(true);
			sprite.speedX = 0f;
			sprite.speedY = 0f;
			Anim(0);
			animTime = 0;
			SetStatus("start");
			isRunning = true;
			if (audiosource != null)
			{
				StopAudio();
			}
			// Version 1 has no loop sound and plays its own sound in DoBall1. Version 3's source
			// is set not to loop.
			if (inVersion == 2)
			{
				audiosource = snd.StartEnemyLoop("MaelstromLoop", sprite.x - game.GetPlayerCenterX(), "level", 1f, "MaelstromStart");
			}
			else if (inVersion == 3)
			{
				audiosource = snd.StartEnemyLoop("RedSphere", sprite.x - game.GetPlayerCenterX());
				audiosource.loop = false;
			}
		}

		private void DoStart()
		{
			time++;
			animTime++;
			// Grows through frames 0–2, pulses 3–5 three times (12–44), then plays 6–9. At 60 it
			// jumps back to 48, so 6–9 repeat until the version routine switches to end.
			switch (animTime)
			{
			case 4:
				Anim(1);
				break;
			case 8:
				Anim(2);
				break;
			case 12:
			case 24:
			case 36:
				Anim(3);
				break;
			case 16:
			case 28:
			case 40:
				Anim(4);
				break;
			case 20:
			case 32:
			case 44:
				Anim(5);
				break;
			case 48:
				Anim(6);
				break;
			case 52:
				Anim(7);
				break;
			case 56:
				Anim(8);
				break;
			case 60:
				Anim(9);
				animTime = 48;
				break;
			case 2:
				StartStar(0, 56, 0);
				break;
			case 10:
				StartStar(1, -56, 0);
				break;
			case 15:
				StartStar(2, -37, -37);
				break;
			case 19:
				StartStar(3, 0, 47);
				break;
			case 23:
				StartStar(4, 10, -43);
				break;
			}
			DoStars();
			// No contact damage during the first 10 frames after launch.
			if (time > 10)
			{
				CheckHitPlayers();
			}
			switch (version)
			{
			case 1:
				DoBall1();
				break;
			case 2:
				DoBall2();
				break;
			case 3:
				DoBall3();
				break;
			}
		}

		private void CheckHitPlayers()
		{
			if (game.playerOnA)
			{
				CheckHitPlayer(game.player);
			}
			if (game.playerOnB)
			{
				CheckHitPlayer(game.playerB);
			}
		}

		private void CheckHitPlayer(Player p)
		{
			// Box of ±20 horizontally and 20 above to 60 below the orb's y; ducking or sliding
			// players below y + 45 are missed.
			if (p.InPlay(true, true) && !(p.locX < sprite.x - 20f) && !(p.locX > sprite.x + 20f) && !(p.locY < sprite.y - 20f) && !(p.locY > sprite.y + 60f) && (!p.IsDucking() || !(p.locY > sprite.y + 45f)) && (!p.IsSliding() || !(p.locY > sprite.y + 45f)))
			{
				p.SetHit((p.locX < sprite.x) ? (-1) : 1, 3f, -3f, 20, false, Hurt.Source.hostile, false);
			}
		}

		private void DoBall1()
		{
			if (time == 1)
			{
				snd.PlayLevelGameSound("BlueSphere", 0.3f);
			}
			if (time == 30)
			{
				// Drifts 30 left and 10 down over 150 frames, read from the easings once time
				// passes 30.
				easeX.Start(sprite.x, (int)sprite.x - 30, 150);
				easeY.Start(sprite.y, (int)sprite.y + 10, 150);
			}
			if (time > 30)
			{
				sprite.SetPos(easeX.FrameEvent(), easeY.FrameEvent());
			}
			if (time == 80 || time == 140 || time == 200)
			{
				snd.PlayLevelGameSound("BlueShot", 0.2f);
			}
			if (time == 100)
			{
				// Volleys fire in pairs 10 frames apart: first animated width-10 shots, then small
				// fixed-frame width-4 shots. Angles step by 0.09 rad from 2.4. Speed peaks in the
				// middle: i 2 gives 2.5 + 2 × 0.1 = 2.7, and i 0 or 4 gives 2.5.
				for (int i = 0; i <= 4; i++)
				{
					snake.StartBallAngle(sprite.x + 20f, sprite.y + 10f - (float)(5 * i), 2.4f + (float)i * 0.09f, 2.5f + (2f - Mathf.Abs(2 - i)) * 0.1f, 2, 10, version);
				}
				game.BounceCam(1f, 2f);
			}
			else if (time == 110)
			{
				for (int j = 0; j <= 4; j++)
				{
					snake.StartBallAngle(sprite.x + 20f, sprite.y + 10f - (float)(5 * j), 2.4f + (float)j * 0.09f, 2.5f + (2f - Mathf.Abs(2 - j)) * 0.1f, 0, 4, version);
				}
			}
			else if (time == 150)
			{
				for (int k = 0; k <= 4; k++)
				{
					// 3.04 rad is nearly straight left, aiming this pair of volleys flatter than
					// the 2.4 rad ones.
					snake.StartBallAngle(sprite.x + 20f, sprite.y + 10f - (float)(5 * k), 3.04f + (float)k * 0.08f, 2.5f + (2f - Mathf.Abs(2 - k)) * 0.1f, 2, 10, version);
				}
				game.BounceCam(1f, 2f);
			}
			else if (time == 160)
			{
				for (int l = 0; l <= 4; l++)
				{
					snake.StartBallAngle(sprite.x + 20f, sprite.y + 10f - (float)(5 * l), 3.04f + (float)l * 0.08f, 2.5f + (2f - Mathf.Abs(2 - l)) * 0.1f, 0, 4, version);
				}
			}
			else if (time == 220)
			{
				for (int m = 0; m <= 4; m++)
				{
					snake.StartBallAngle(sprite.x + 20f, sprite.y + 10f - (float)(5 * m), 2.5f + (float)m * 0.09f, 2.5f + (2f - Mathf.Abs(2 - m)) * 0.1f, 2, 10, version);
				}
				game.BounceCam(1f, 2f);
			}
			else if (time == 230)
			{
				for (int n = 0; n <= 4; n++)
				{
					snake.StartBallAngle(sprite.x + 20f, sprite.y + 10f - (float)(5 * n), 2.5f + (float)n * 0.09f, 2.5f + (2f - Mathf.Abs(2 - n)) * 0.1f, 0, 4, version);
				}
			}
			else if (time == 270)
			{
				for (int num = 0; num <= 4; num++)
				{
					snake.StartBallAngle(sprite.x + 20f, sprite.y + 10f - (float)(5 * num), 3.04f + (float)num * 0.08f, 2.5f + (2f - Mathf.Abs(2 - num)) * 0.1f, 2, 10, version);
				}
				game.BounceCam(1f, 2f);
			}
			else if (time == 280)
			{
				for (int num2 = 0; num2 <= 4; num2++)
				{
					snake.StartBallAngle(sprite.x + 20f, sprite.y + 10f - (float)(5 * num2), 3.04f + (float)num2 * 0.08f, 2.5f + (2f - Mathf.Abs(2 - num2)) * 0.1f, 0, 4, version);
				}
			}
			// After the last volley at 280 the orb shrinks away.
			if (time > 280)
			{
				SetStatus("end");
				animTime = 0;
			}
		}

		private void DoBall2()
		{
			if (time == 30)
			{
				easeX.Start(sprite.x, 2980f, 150);
				easeY.Start(sprite.y, 184f, 150);
			}
			if (time > 30)
			{
				sprite.SetPos(easeX.FrameEvent(), easeY.FrameEvent());
			}
			if (time > 50 && time < 340 && time % 10 == 0)
			{
				// First arm sweeps down. Time 60 gives 3.7 + 30/70 ≈ 4.13, and time 240 gives ≈
				// 1.56, which still fires. At 250 the angle is ≈ 1.41 and it stops.
				float num = 3.7f - (float)(time - 90) / 70f;
				if (num > 1.5f)
				{
					snake.StartBallAngle(sprite.x, sprite.y, num, 2.5f, 2, 10, version);
					// Each step adds two slower, smaller companions offset by 0.3 and 0.6 rad.
					snake.StartBallAngle(sprite.x, sprite.y, num + 0.3f, 2.3f, 1, 4, version);
					snake.StartBallAngle(sprite.x, sprite.y, num + 0.6f, 2.1f, 0, 4, version);
				}
			}
			if (time > 210 && time % 10 == 0)
			{
				// Second arm sweeps up from 220 (≈ 0.14) and overlaps the first until 240. At time
				// 440 the angle would be ≈ 3.29, past 3.2, so the loop sound ends and the orb
				// shrinks.
				float num2 = (float)(time - 210) / 70f;
				if (num2 <= 3.2f)
				{
					snake.StartBallAngle(sprite.x, sprite.y, num2, 2.5f, 2, 10, version);
					snake.StartBallAngle(sprite.x, sprite.y, num2 - 0.3f, 2.3f, 1, 10, version);
					snake.StartBallAngle(sprite.x, sprite.y, num2 - 0.6f, 2.1f, 0, 10, version);
				}
				else
				{
					snd.StopEnemyLoop(audiosource, "MaelstromEnd");
					audiosource = null;
					SetStatus("end");
					animTime = 0;
				}
			}
			if (audiosource != null)
			{
				// Pan follows the orb relative to the player, clamped; for example, 150 px to the
				// right gives 0.5.
				audiosource.panStereo = game.LimitVal((sprite.x - game.GetPlayerCenterX()) / 300f, -0.6f, 0.6f);
			}
		}

		private void DoBall3()
		{
			if (time == 30)
			{
				int inValue = 306;
				// Picks the row of the player nearest the snake: at or above 208 → 176, up to 272
				// → 244, otherwise 306. Vertical travel takes 60 frames and horizontal 120.
				float locY = game.GetClosestPlayer(snake.x, snake.y).locY;
				if (locY <= 208f)
				{
					inValue = 176;
				}
				else if (locY <= 272f)
				{
					inValue = 244;
				}
				easeX.Start(sprite.x, 2790f, 120);
				easeY.Start(sprite.y, inValue, 60);
			}
			if (time > 30)
			{
				sprite.SetPos(easeX.FrameEvent(), easeY.FrameEvent());
			}
			if (time == 150 || time == 210 || time == 270)
			{
				// Each shot sound leads its volley by 30 frames.
				snd.PlayLevelGameSound("RedShot", -0.3f);
			}
			if (time == 180)
			{
				float num = 0f;
				// Tilts the fan away from the edges: low rows aim up by 0.45 rad, high rows down.
				// For example, y 306 gives angles -0.9, -0.45 and 0.
				if (sprite.y > 250f)
				{
					num = -0.45f;
				}
				else if (sprite.y < 200f)
				{
					num = 0.45f;
				}
				for (int i = 0; i <= 2; i++)
				{
					snake.StartBallAngle(sprite.x, sprite.y, num - 0.45f + 0.45f * (float)i, 2f, 2, 10, version);
				}
				game.BounceCam(2f, 4f);
			}
			else if (time == 240)
			{
				float num2 = 0f;
				if (sprite.y > 250f)
				{
					num2 = -0.45f;
				}
				else if (sprite.y < 200f)
				{
					num2 = 0.45f;
				}
				for (int j = 0; j <= 1; j++)
				{
					// Two-shot fan at base - 0.25 and base + 0.2.
					snake.StartBallAngle(sprite.x, sprite.y, num2 - 0.25f + 0.45f * (float)j, 2f, 2, 10, version);
				}
				game.BounceCam(2f, 4f);
			}
			else if (time == 300)
			{
				float num3 = 0f;
				if (sprite.y > 250f)
				{
					num3 = -0.45f;
				}
				else if (sprite.y < 200f)
				{
					num3 = 0.45f;
				}
				for (int k = 0; k <= 2; k++)
				{
					snake.StartBallAngle(sprite.x, sprite.y, num3 - 0.45f + 0.45f * (float)k, 2f, 2, 10, version);
				}
				game.BounceCam(2f, 4f);
				SetStatus("end");
				animTime = 0;
			}
			if (audiosource != null)
			{
				audiosource.panStereo = game.LimitVal((sprite.x - game.GetPlayerCenterX()) / 300f, -0.6f, 0.6f);
			}
		}

		private void DoEnd()
		{
			time++;
			if (time % 3 == 0)
			{
				// Shows entries 6 down to 0 every 3 frames (time 3 → 6, time 21 → 0), then hides
				// at time 24.
				int num = time / 3;
				if (num <= 7)
				{
					sprite.SetSprite(frames[snake.ballFrames[version - 1][7 - num]]);
				}
				else
				{
					SetIdle();
				}
			}
		}

		private void SetIdle()
		{
			sprite.SetActive(false);
			SetStatus("idle");
			// Lets the snake's DoIdle start the next attack.
			isRunning = false;
			StopAudio();
		}

		private void DoStars()
		{
			for (int i = 0; i < 5; i++)
			{
				if (stars[i].status == "on")
				{
					stars[i].time++;
					stars[i].SetPos(stars[i].x + stars[i].speedX, stars[i].y + stars[i].speedY);
					// Moves each star toward (0,0) at 1/32 of its start offset per frame and turns
					// it off after 24 frames. For example, star 0 goes from 56 to 14.
					if (stars[i].time >= 24)
					{
						stars[i].SetActive(false);
						stars[i].status = null;
					}
				}
			}
		}

		private void StartStar(int i, int inX, int inY)
		{
			stars[i].x = inX;
			stars[i].y = inY;
			stars[i].speedX = (float)(-inX) / 32f;
			stars[i].speedY = (float)(-inY) / 32f;
			stars[i].time = 0;
			stars[i].SetActive(true);
			stars[i].status = "on";
		}

		private void SetStatus(string inStatus)
		{
			status = inStatus;
			time = 0;
		}

		private void Anim(int nr)
		{
			sprite.SetSprite(frames[snake.ballFrames[version - 1][nr]]);
		}

		private void StopAudio()
		{
			if (audiosource != null)
			{
				snd.ReturnEnemyLoop(audiosource);
				audiosource = null;
			}
		}

		public void Kill()
		{
			StopAudio();
			if (sprite != null)
			{
				sprite.Kill();
				sprite = null;
			}
			frames = null;
		}
	}
}
