/*
 * Runs a boss attack in which a snake made of a head sprite and 80 body segment sprites crawls
 * horizontally along one of three lanes, entering and leaving through portal effects at either
 * side and switching lanes to follow the player. StartSnakeSound must run before StartSnake,
 * because the crawl loop reuses the audio source it fetches. DoFrameEvent then moves through the
 * statuses "waitEnter", "run" and "fadeoutsnake"; the last one hands control back to the owning
 * EnemyCyra and kills this object. Each body segment follows the one ahead of it by reading that
 * segment's ring buffer of past positions. Every hit is routed to the owner's health, and all
 * parts flash together.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyCyraSnake : Hurtable {
	private SpriteObject head;
	private SpriteObject[] body;
	/// <summary>
	/// Every loop below and the index 79 used for the last segment depend on this count.
	/// </summary>
	private const int tailLength = 80;

	private Sprite[] frames;
	private EnemyCyra cyra;
	private string status;

	int time;
	int moveLevel;
	int moveTime;

	string headStatus = "fwd";
	string headStatusY = "up";

	Easing headEaseX = new Easing(0);
	Easing headEaseY = new Easing(0);
	Easing speedEase = new Easing(0);

	float headGroundY;

	Easing easeY;

	const float maxSpeed = 3;
	int levelNr;
	int levelInNr;

	/// <summary>
	/// Lane heights in index order 0, 1, 2; the head rides 24 px above its lane value, as in
	/// levelYarray[levelNr] - 24.
	/// </summary>
	private int[] levelYarray = new int[] { 214, 278, 342 };

	/// <summary>
	/// Per-segment state: the current position, plus a ring buffer of the positions this segment
	/// has had, which the next segment reads from.
	/// </summary>
	private struct Tail
	{
		public float x;
		public float y;
		public int posNr;
		public float[] xArray;
		public float[] yArray;
		public int hitInt;
		public int dir;
		public int frameInt;
		public int showNr;
	}

	Tail[] bodyVal;

	int curlTime;

	/// <summary>
	/// Grows by 0.16 each head step and is added only to the drawn positions of the head and body,
	/// never to the logical x; StartHeadForward resets it to 0.
	/// </summary>
	public float addSpeed;

	int hitInt;

	int moves;

	float moveY;

	List<int> framePos = new List<int>() { 3, 2, 1, 0, 4, 5, 6 };

	/// <summary>
	/// Sprite frame indexes, looked up by a segment's version number through BallFrame.
	/// </summary>
	int[] ballFrames = new int[] { 129, 135, 136, 137, 138, 119, 120, 121, 122, 123, 124, 230, 231, 232, 233, 234, 235 };
	/// <summary>
	/// Looked up by version to give each segment's width, which also sets the length of its ring
	/// buffer.
	/// </summary>
	int[] ballWidths = new int[] { 6, 6, 5, 5, 4, 4, 4, 3, 3, 2, 2, 2, 2, 2, 2, 2, 2, 2, 2 };

	int rumbleTime;

	public Boing camShake;

	Sprite[] inEffectFrames;
	AudioSource audiosource;

	float loopVol;
	string loopStatus;

	int samelevel;

	int commentNr;
	int commentTime;

	int[] commentArray;

	float lastSpeed;

	private SnakeEffect snakeEffect1;
	private SnakeEffect snakeEffect2;

	SpriteObject wall1;
	SpriteObject wall2;

	int snakeEffectNr;

	public EnemyCyraSnake(Main inMain, EnemyCyra inCyra) {

		SetGeneralVars(inMain, 0, 0);
		SetHitSize(26, 26, 26, 26, true);
		isHostile = true;
		cyra = inCyra;

		frames = cyra.frames;

		head = new SpriteObject(main, "snakehead", null, 0, 0, null, "Enemies2", -100);

		body = new SpriteObject[tailLength];

		for (int i = 0; i < tailLength; i++) {

			body[i] = new SpriteObject(main, "snakebody" + i, null, 0, 0, null, "Enemies2", -100 - i);
			// Integer division truncates toward zero, so segments 0 to 19 get version 0, segment
			// 20 gets 1 and segment 79 gets (63 / 4) = 15.
			body[i].version = os.LimitInt((i - 16) / 4, 0, 16);

			body[i].SetSprite(BallFrame(body[i].version));

			body[i].width = ballWidths[body[i].version];

			body[i].SetActive(false);

			// Segments 0 to 7 scale from 0.85 up to 1.025. From 16 onward a repeating four-step
			// pattern applies: 1, 0.973, 0.947, 0.92.
			if(i < 8) {
				body[i].SetScaleY(0.85f + i * 0.025f);
			} else if(i > 14) {
				body[i].SetScaleY(1 - ((i - 16) % 4) / 3f * 0.08f);
			}
		}

		// Segment 0 has no sprite; it only anchors the chain 10 px behind the head.
		body[0].SetSprite(null);

		bodyVal = new Tail[tailLength];

		for(int i = 0; i < tailLength; i++) {

			Tail tempTail = new Tail();

			tempTail.posNr = 0;

			// Buffer length equals width, for example 6 for version 0 and 2 for version 15. A
			// longer buffer means a larger gap to the next segment.
			tempTail.xArray = new float[(int)body[i].width];
			tempTail.yArray = new float[tempTail.xArray.Length];

			tempTail.x = 0;
			tempTail.y = 0;

			tempTail.hitInt = 0;

			tempTail.frameInt = 0;
			tempTail.dir = 0;

			bodyVal[i] = tempTail;

			tempTail.showNr = 0; //0 en route, 1 need to find, 2 found

			for(int j = 0; j < tempTail.xArray.Length; j++) {

				tempTail.xArray[j] = 0;
				tempTail.yArray[j] = 0;
			}
		}

		easeY = new Easing(0);

		camShake = new Boing(0.6f, 1f);
		camShake.Start(1);

		inEffectFrames = gfx.GetLevelGfxFrames("Enemies/EnemyCyra", new int[] { 139, 140, 141, 142, 143 });

		status = "wait";
		time = 0;

		commentArray = os.ShuffleIntArray(new int[] { 1, 2, 3, 4 });

		snakeEffect1 = new SnakeEffect(this, main, 2763, 250, inEffectFrames);
		snakeEffect2 = new SnakeEffect(this, main, 3210, 250, inEffectFrames);

		wall1 = new SpriteObject(main, "cyrawall", frames[236], 2726, 132, null, "Enemies2", -10, 1f, 1f, true);
		wall2 = new SpriteObject(main, "cyrawall", frames[237], 3216, 196, null, "Enemies2", -10, 1f, 1f, true);

	}

	/// <summary>
	/// Tail is a struct, so tempTail is a copy, but its arrays are shared references, so clearing
	/// them here clears the stored buffers.
	/// </summary>
	void ResetTail() {

		for(int i = 0; i < tailLength; i++) {
			Tail tempTail = bodyVal[i];

			for(int j = 0; j < tempTail.xArray.Length; j++) {

				tempTail.xArray[j] = 0;
				tempTail.yArray[j] = 0;
			}

			// Written through bodyVal[i] because setting it on the copy would be lost.
			bodyVal[i].showNr = 0;
			body[i].SetActive(false);
		}
	}

	/// <summary>
	/// Read by SnakeEffect to decide when a portal can close.
	/// </summary>
	public float GetLastTailPosX() {
		return body[79].x;
	}

	Sprite BallFrame(int nr) {
		return frames[ballFrames[nr]];
	}

	/// <summary>
	/// Fetches the audio source that PlaySnakeLoop and DoSnakeLoop use later, so it must run first.
	/// </summary>
	public void StartSnakeSound() {
		audiosource = snd.GetEnemyAudioSource();
		audiosource.clip = snd.levelClips["BigSnakeAppear1"];
		audiosource.Play();
	}
	
	/// <summary>
	/// time counts every frame, whatever the status; statuses without a branch, such as the initial
	/// "wait", do nothing.
	/// </summary>
	public override void DoFrameEvent() {
		time++;

		if(status == "waitEnter") {
			DoWaitEnter();
		} else if(status == "run") {
			DoRun();
		} else if(status == "fadeoutsnake") {
			DoFadeOutSnake();
		}
	}

	

	/// <summary>
	/// Volume falls by 0.05 per frame, so a full loop is silent after 20 frames; on the 21st frame
	/// the owner starts its next phase and this object is removed.
	/// </summary>
	void DoFadeOutSnake() {
		if(audiosource.isPlaying) {
			loopVol -= 0.05f;
			if(loopVol <= 0) { loopVol = 0; }
			audiosource.volume = loopVol;
		}

		if(time > 20) {
			cyra.StartSnake2();
			Kill();
		}
	}
	
	/// <summary>
	/// Plays the crawl loop, opens the right-hand portal on the lowest lane at frame 60 and
	/// releases the head at frame 100.
	/// </summary>
	void DoWaitEnter() {
		DoSnakeLoop();

		if(time == 60) {
			StartInEffect(3210, levelYarray[2] - 24, "in");
		}

		snakeEffect1.FrameEvent();
		snakeEffect2.FrameEvent();

		// The first entry is always from the right side, moving left (-1), on lane 2.
		if(time >= 100) {
			levelNr = 2;
			levelInNr = levelNr;
			StartHead(-1, 3220, levelYarray[levelNr] - 24);
			StartBody();
			SetCanBeHurt(true);

			status = "run";
			runStatus = "in";
			time = 0;
		}

	}

	/// <summary>
	/// Resets the per-entry motion. The horizontal surge restarts, the vertical ease holds at
	/// ground level for 9 frames, and the tail buffers are cleared.
	/// </summary>
	void StartHeadForward() {
		headStatus = "fwd";
		headStatusY = "ground";

		headEaseX.Start(0, 10, 18);
		headGroundY = levelYarray[levelNr] - 24;
		headEaseY.Start(headGroundY, headGroundY, 9);

		moveLevel = 0;
		addSpeed = 0;

		// After this every buffer holds zeros, so the following segments sit near x = 0 until the
		// head's positions have passed down the chain; the checks against x > 100 and body[79].x >
		// 0 elsewhere ignore that stage.
		ResetTail();
	}


	/// <summary>
	/// Starts at volume 0; DoSnakeLoop then raises it by 0.6 per frame.
	/// </summary>
	void PlaySnakeLoop() {
		audiosource.clip = snd.levelClips["BigSnakeCrawl"];
		audiosource.loop = true;
		audiosource.Play();
		audiosource.volume = 0;
		audiosource.panStereo = 0.6f;
		loopVol = 0;
		loopStatus = "fadein";
	}

	/// <summary>
	/// Picks the lane index for the next entry from the player's side of cyra.middleX and height.
	/// Most branches avoid repeating the current lane. An inDir of -1 means the head will come in
	/// from the right. Example: inDir -1, player left of middle at locY 300 (below 278), levelNr 2
	/// gives 1; with levelNr 1 it gives 2.
	/// </summary>
	int ChooseLevelIn(int inDir) {
		Player player = cyra.player;

		if(inDir == -1) {
			if(player.locX < cyra.middleX) {
				if(player.locY > levelYarray[1]) {
					if(levelNr != 1) {
						return 1;
					} else {
						return 2;
					}
								
				} else if(player.locY > levelYarray[0]) {
					if(levelNr != 2) {
						return 2;
					} else {
						return 1;
					}

				} else {
					return (levelNr != 1) ? 1 : 2;
				}
			} else {
				if(player.locY > levelYarray[1]) {
					if(levelNr != 2) {
						return 2;
					} else {
						return 1;
					}

				} else {
					return (levelNr != 1) ? 1 : 2;
				}
			}

		} else {
			// Some of these branches choose at random with even odds.
			if(player.locX > cyra.middleX) {
				if(player.locY > levelYarray[1]) {
					return 1;
				} else if(player.locY > levelYarray[0]) {
					return (os.GetRandomNumber() < 0.5f) ? 0 : ((levelNr != 2) ? 2 : 0);
				} else {
					if(os.GetRandomNumber() < 0.5f) {
						return (levelNr != 0) ? 1 : 0;
					} else {
						return (levelNr != 1) ? 1 : 2;
					}
				}
			} else {
				if(player.locY > levelYarray[1]) {
					if(levelNr != 2) {
						return 2;
					} else {
						return 1;
					}

				} else if(player.locY > levelYarray[0]) { 
					return (levelNr != 1) ? 1 : 2;
				} else {
					return 0;
				}
			}
		}
	}

	/// <summary>
	/// Allows a lane climb only while the head is between 2760 and 3220, the player is ahead of x -
	/// 50 in the travel direction, and the head is not near the far end (past 3130 moving right,
	/// before 2840 moving left). A true result has already changed levelNr.
	/// </summary>
	bool CheckMoveUp() {
		if(head.x < 2760 || head.x > 3220) {
			return false;
		}

		int aim = head.direction;
		

		Player player = cyra.player;

		if(aim == 1 && player.locX < x - 50) {
			return false;
		}

		if(aim == -1 && player.locX > x - 50) {
			return false;
		}

		if(aim == 1 && x > 3130) { return false; }
		if(aim == -1 && x < 2840) { return false; }


		// Lane 2 to lane 1 when the player is above 288; lane 1 to lane 0 only while moving left
		// with x below 2930.
		if(levelNr == 2 && player.locY < 224 + 64) {
			levelNr = 1;
			return true;
		} else if(levelNr == 1 && player.locY < 224 && aim == -1 && x < 2930) {
			levelNr = 0;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Like CheckMoveUp, this changes levelNr before returning true.
	/// </summary>
	bool CheckMoveDown() {
		int aim = head.direction;

		Player player = cyra.player;


		if(head.x < 2760 || head.x > 3220) {
			return false;
		}

		// Inside the allowed range, the top lane always drops to lane 1, before the far-end
		// checks.
		if(levelNr == 0) {
			levelNr = 1;
			return true;
		}

		if(aim == 1 && x > 3130) { return false; }
		if(aim == -1 && x < 2840) { return false; }

		if(levelNr == 0 && player.locY > 224 - 16) {
			levelNr = 1;
			return true;
		} else if(levelNr == 1 && player.locY > 272) {
			levelNr = 2;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Places the logical head at (inX, inY) and starts its sprite fade-in and motion. moves counts
	/// entries, and DoRun uses it to end the phase.
	/// </summary>
	void StartHead(int inDir, float inX, float inY) {
		x = inX;
		y = inY;

		headGroundY = y;

		curlTime = 10;

		head.SetDir(inDir);

		head.SetSprite(frames[102]);
		// The head sprite is drawn 22 px behind the logical x, against the travel direction.
		head.SetPos(x - 22 * inDir, y);

		head.status = "wait";
		head.time = 0;

		head.speedX = maxSpeed;
		head.speedY = 0f;

		// Panned toward the entry side: an entry from the right (inDir -1) pans to +0.6.
		snd.PlayLevelGameSound("BigSnakeEnter", -0.6f * inDir, 1);

		moves++;

		StartHeadForward();
	}

	/// <summary>
	/// Gives every segment the head's facing, which CheckHitPlayers uses as the knockback
	/// direction. MoveBody then overwrites the positions set here.
	/// </summary>
	void StartBody() {
		for(int i = 0; i < tailLength; i++) {

			bodyVal[i].x = x + (51 + i * 32) * -head.direction;
			bodyVal[i].y = y;
			body[i].SetActive(false);
			body[i].SetPos(bodyVal[i].x, y);
			body[i].SetDir(head.direction);

			body[i].status = "in";
		}

	}

	/// <summary>
	/// Requires StartSnakeSound to have set audiosource.
	/// </summary>
	public void StartSnake() {
		PlaySnakeLoop();
		status = "waitEnter";
		time = 0;
	}

	void MoveSnake() {
		MoveHead();

		int movesBody = 1;

		// Past the edges the body takes extra follow steps per frame so the tail catches up.
		// Example: head.x 2610 gives 1 + (100 / 50) = 3 MoveBody calls.
		if(head.x < 2710) {
			movesBody = 1 + (int)(((2710 - head.x) / 50f));
		} else if(head.x > 3280) {
			movesBody = 1 + (int)(((head.x - 3280) / 50f));
		}

		for(int i = 0; i < movesBody; i++) {
			MoveBody();
		}

		snakeEffect1.FrameEvent();
		snakeEffect2.FrameEvent();
	}

	/// <summary>
	/// Ends a lane change: the horizontal surge resumes and the head eases 8 px above its new
	/// ground over 25 frames.
	/// </summary>
	void ContinueFromMoveLevel() {
		headStatus = "fwd";
		headStatusY = "up";
		headEaseX.Start(0, 10, 16);
		headGroundY = levelYarray[levelNr] - 24;
		headEaseY.Start(head.y, headGroundY - 8, 25);

		moveLevel = 0;
	}

	void MoveHead() {
		float lastX = x;

		addSpeed += 0.16f;

		// During a lane change (moveLevel 1 down, -1 up), speedEase first brakes from the current
		// speed to -1.2, a short backward slide. When that finishes (endVal < 0) it eases back to
		// head.speedX. Going down resumes at once; going up also waits until moveTime reaches 60.
		if(moveLevel != 0) {
			moveTime++;

			float speedVal = speedEase.FrameEvent();

			x += speedVal * head.direction;

			if(speedEase.IsDone()) {
				if(moveLevel == 1) {
					if(speedEase.endVal < 0) {
						speedEase.Start(speedEase.endVal, head.speedX, 25);
					} else {
						ContinueFromMoveLevel();
					}
				} else if(moveLevel == -1) {
					if(speedEase.endVal < 0) {
						speedEase.Start(speedEase.endVal, head.speedX, 20);
					} else {
						if(moveTime >= 60) {
							ContinueFromMoveLevel();
						}
					}
				}
			}
		} else {
			// headEaseX swings 0 to 10, then 10 to -10 and back, every 18 frames, so with speedX 3
			// the step ranges from 1 to 5 px per frame.
			x += (head.speedX + headEaseX.FrameEvent() * 0.2f) * head.direction;

			if(headEaseX.IsDone()) {
				if(headStatus == "fwd") {
					headStatus = "rev";
					headEaseX.Start(headEaseX.endVal, -10, 18);
				} else if(headStatus == "rev") {
					headStatus = "fwd";
					headEaseX.Start(headEaseX.endVal, 10, 18);
				}
			}
		}

				// The vertical state machine: "ground" rises to "up", a hop 6 to 9 px high. The
				// top of a hop may start a lane descent ("dwnlevel"); otherwise the head drops
				// back as "dwn". The bottom of a drop may start a climb ("uplevel1", then
				// "uplevel2", which waits for ContinueFromMoveLevel); otherwise it hops again.
				y = headEaseY.FrameEvent();

			if(headEaseY.IsDone()) {
				if(headStatusY == "ground") {
					headStatusY = "up";

					// The integer overload of Random.Range excludes its maximum, so the lift is 6,
					// 7, 8 or 9.
					headEaseY.Start(headGroundY, y - (UnityEngine.Random.Range(6, 10)), 20);

				} else if(headStatusY == "up" || headStatusY == "dwnlevel") {

					if(headStatusY == "up" && CheckMoveDown()) {

						headGroundY = levelYarray[levelNr] - 24;

						headEaseY.Start(y, headGroundY, 72);

						moveLevel = 1;
						moveTime = 0;

						headStatusY = "dwnlevel";

						// lastSpeed is the distance moved this frame, so braking starts from the
						// current speed.
						lastSpeed = Mathf.Abs(lastX - x);

						speedEase.Start(lastSpeed, -1.2f, 36);
					} else {
						headEaseY.Start(y, headGroundY, 18);
						headStatusY = "dwn";
					}
				} else if(headStatusY == "dwn") {

					if(CheckMoveUp()) {
						headGroundY = levelYarray[levelNr] - 24;

						headEaseY.Start(y, headGroundY - 8, 40);

						moveLevel = -1;
						moveTime = 0;

						lastSpeed = Mathf.Abs(lastX - x);
						speedEase.Start(lastSpeed, -1.2f, 20);
						headStatusY = "uplevel1";
					} else {

						headStatusY = "up";
						headEaseY.Start(headGroundY, headGroundY - 8, 18);
					}
				} else if(headStatusY == "uplevel1") {
					headEaseY.Start(y, headGroundY, 20);

					headStatusY = "uplevel2";
				}
			}

			// The drawn head includes addSpeed, while the logical x used by the hit tests does
			// not.
			head.SetPos(x + addSpeed * head.direction, y);

		// Counts down the 3-frame hit flash and then restores the normal colour.
		if(hitInt > 0) {
			hitInt--;
			if(hitInt == 0) {
				gfx.SetNormalColor(head.renderer);
			}
		}
	}

	/// <summary>
	/// Reads the slot after the previous segment's newest entry, which is its oldest stored
	/// position. With a buffer of length L, segment i lags L - 1 steps behind segment i - 1.
	/// </summary>
	void SetPosFromLastTail(int i) {
		int posNr = bodyVal[i - 1].posNr + 1;

		if(posNr >= bodyVal[i - 1].xArray.Length) {
			posNr = 0;
		}

		bodyVal[i].x = bodyVal[i - 1].xArray[posNr];
		bodyVal[i].y = bodyVal[i - 1].yArray[posNr];
	}

	/// <summary>
	/// Advances this segment's write index with wraparound and stores the newest position.
	/// </summary>
	void UpdatePosArray(int i, float inX, float inY) {
		bodyVal[i].posNr++;
		if(bodyVal[i].posNr >= bodyVal[i].xArray.Length) {
			bodyVal[i].posNr = 0;
		}

		bodyVal[i].xArray[bodyVal[i].posNr] = inX;
		bodyVal[i].yArray[bodyVal[i].posNr] = inY;
	}

	void MoveBody() {
		//update hitInt + colours returning to normal.
		for(int i = 0; i < tailLength; i++) {
			if(bodyVal[i].hitInt > 0) {
				bodyVal[i].hitInt--;
				if(bodyVal[i].hitInt == 0) {
					gfx.SetNormalColor(body[i].renderer);
				}
			}

			// Order matters: segment i - 1 has already written this step's position before segment
			// i reads from it.
			if(i == 0) {
				float newX = x - 10 * head.direction;

				bodyVal[0].x = newX;
				bodyVal[0].y = y + 18;
			} else {
				SetPosFromLastTail(i);
			}

			// Rounds to half pixels, for example 100.74 gives (int)201.48 / 2 = 100.5.
			body[i].SetPos((int)(bodyVal[i].x * 2f) / 2f + addSpeed * head.direction, (int)(bodyVal[i].y * 2f) / 2f);
			UpdatePosArray(i, bodyVal[i].x, bodyVal[i].y);

			// Shows a segment once it crosses into the visible band from its entry side, and hides
			// it after it passes the far side. The x > 100 tests ignore segments still at the
			// zeroed positions.
			if(bodyVal[i].showNr == 0) {
				if((head.direction == 1 && body[i].x > 2760 - addSpeed) || (head.direction == -1 && body[i].x < 3220 + addSpeed && body[i].x > 100)) {
					bodyVal[i].showNr = 1;
					body[i].SetActive(true);
					
				}
			} else if(bodyVal[i].showNr == 1) {
				if((head.direction == 1 && body[i].x > 3220) || (head.direction == -1 && body[i].x < 2760 && body[i].x > 100)) {
					bodyVal[i].showNr = 2;
					body[i].SetActive(false);
				}
			}
		}

	}

	/// <summary>
	/// Alternates between the two effect objects, so an "out" effect on one side can still be
	/// running when an "in" effect starts on the other.
	/// </summary>
	void StartInEffect(float inX, float inY, string inVer) {

		snakeEffectNr++;

		if(snakeEffectNr == 1) {
			snakeEffect1.Start(inX, inY, inVer);
		} else {
			snakeEffect2.Start(inX, inY, inVer);
			snakeEffectNr = 0;
		}
	}

	/// <summary>
	/// Counts frames once the segment is inside the band and sets its ball sprite on the second
	/// such frame.
	/// </summary>
	void CheckFadeInBody(int i) {
		if((body[i].direction == -1 && body[i].x < 3250) || (body[i].direction == 1 && body[i].x > 2760)) {
			body[i].time++;
			if(body[i].time == 2) {
				body[i].SetSprite(BallFrame(body[i].version));
			}
		}
	}

	string runStatus = "start";

	void DoRun() {

		// The comment timer runs only while the owner's voice is silent. Every 121 silent frames
		// it plays the next of the four shuffled comments; after the fourth, none are played.
		if(!cyra.voice.IsPlaying()) {
			commentTime++;
		}

		if(commentTime > 120) {
			commentTime = 0;
			commentNr++;

			if(commentNr <= 4) {
				cyra.PlayVoice("CommentSnakeA" + commentArray[commentNr-1]);
			}
		}

		if(status == "run") {
			curlTime++;
		}

		CheckShot();

		moveY = 0;

		if(runStatus == "in") {

			MoveSnake();

			// The phase ends only after an exit to the right, once the last segment is past 3260,
			// and either five entries have happened or the owner's health is at or below 35.5%.
			if(head.direction == 1 && (moves >= 5 || cyra.GetHealthPercentage() <= 0.355f)) {
				if(body[79].x > 3260) {
					status = "fadeoutsnake";
					time = 0;
					return;
				}
			} else if(body[79].x > 0) {

					// When the player is up at or above the top lane, a left exit waits until the
					// tail is 100 px further left (2670 instead of 2770). The next entry uses the
					// side the head left on, so the snake alternates sides.
					if((head.direction == -1 && body[79].x < 2770 - (cyra.player.locY <= levelYarray[0] ? 100 : 0)) || (head.direction == 1 && body[79].x > 3210)) {

						if(x < cyra.middleX) {
							levelNr = ChooseLevelIn(1);
						} else {
							levelNr = ChooseLevelIn(-1);
						}

						levelInNr = levelNr;

						runStatus = "effect";
						head.time = 0;
						StartInEffect(x < cyra.middleX ? 2757 : 3210, levelYarray[levelNr] - 24, "in");
					}
			}
		} else if(runStatus == "effect") {
			MoveSnake();

			// The head restarts 31 frames after its portal opens.
			head.time++;

			if(head.time > 30) {
				head.time = 0;

				if(x < cyra.middleX) {
					StartHead(1, 2700, levelYarray[levelNr] - 24);
				} else {
					StartHead(-1, 3220, levelYarray[levelNr] - 24);
				}

				runStatus = "in";

				rumbleTime = 0;
			}

		}

		// After 4 hidden frames the head fades in, changing frame every 4 frames: 103 at 4, 104 at
		// 8, and so on, up to the run frame 107 at 20.
		if(head.status == "wait") {
			head.time++;
			
			if(head.time >= 4) {
				head.time = 0;
				head.status = "fadein";
				head.SetActive(true);
			}				
		}

		if(head.status == "fadein") {
			head.time++;
			if(head.time % 4 == 0) {
				
				if(head.time >= 20) {
					head.status = "run";
					head.SetSprite(frames[107]);
				} else {
					head.SetSprite(frames[102 + (head.time / 4)]);
				}
			
			}
		} else if(head.status == "run") {
			// Near the exit side the head switches to frame 106 and opens an "out" portal. No
			// branch here handles "fadeout".
			if(((head.direction == -1 && x < 2850))
				|| ((head.direction == 1 && x > 3150))) {
				head.status = "fadeout";
				head.time = 0;
				head.SetSprite(frames[106]);

				StartInEffect(x < cyra.middleX ? 2757 : 3210, levelYarray[levelNr] - 24, "out");

			}
		}

		DoRumble();

		CheckHitPlayers();

		DoSnakeLoop();
	}

	void DoSnakeLoop() {
		if(audiosource.isPlaying) {

			// Pans by the head's distance from the player's centre: 125 px to the right gives 0.5,
			// and anything beyond 150 px is clamped to ±0.6.
			float audioPan = Mathf.Clamp((head.x - os.GetPlayerCenterX()) / 250f, -0.6f, 0.6f);

			audiosource.panStereo = audioPan;

			if(loopStatus == "fadein") {
				loopVol += 0.6f;
				if(loopVol >= 1) {
					loopVol = 1;
					loopStatus = "idle";
				}
				audiosource.volume = loopVol;
			} else if(loopStatus == "fadeout") {
				loopVol -= 0.02f;
				if(loopVol <= 0) {
					loopVol = 0;
					loopStatus = "idle";
				}
				audiosource.volume = loopVol;
			}
		}
	}

	/// <summary>
	/// Ramps in with rumbleTime / 100 while time is under 100; for example, rumbleTime 50 gives
	/// half strength. While time is under 200 it scales by 1 - (rumbleTime - 100) / 100, and from
	/// 200 on there is no shake.
	/// </summary>
	void DoRumble() {
		rumbleTime++;

		float rumbleRatio;

		if(time < 100) {
			rumbleRatio = rumbleTime / 100f;
		} else if(time < 200) {
			rumbleRatio = 1 - Mathf.Max(0, (rumbleTime - 100) / 100f);
		} else {
			return;
		}

		os.BounceCam(0, camShake.FrameEvent() * rumbleRatio);
	}

	void CheckHitPlayers() {

		Player player = os.player;
		Player playerB = os.playerB;

		bool play = os.playerOnA && os.player.InPlay(true, true);
		bool playB = os.playerOnB && os.playerB.InPlay(true, true);

		for(int i = 0; i < tailLength; i++) {
			// A segment hits a player within ±10 px horizontally, from 10 px above to 40 px below
			// it; the head's box is ±16 px wide.
			if(play && player.locX > body[i].x - 10 && player.locX < body[i].x + 10 &&
				player.locY > body[i].y - 10 && player.locY < body[i].y + 40) {

				player.SetHit(body[i].direction, 1, -3, 20, false, Hurt.Source.hostile);
			}

			if(playB && playerB.locX > body[i].x - 10 && playerB.locX < body[i].x + 10 &&
				playerB.locY > body[i].y - 10 && playerB.locY < body[i].y + 40) {

				playerB.SetHit(body[i].direction, 1, -3, 20, false, Hurt.Source.hostile);
			}

		}

		//head
		if(play && player.locX > head.x - 16 && player.locX < head.x + 16 &&
				player.locY > head.y - 10 && player.locY < head.y + 40) {

			player.SetHit(head.direction, 1, -3, 20, false, Hurt.Source.hostile);
		}

		if(playB && playerB.locX > head.x - 16 && playerB.locX < head.x + 16 &&
				playerB.locY > head.y - 10 && playerB.locY < head.y + 40) {

			playerB.SetHit(head.direction, 1, -3, 20, false, Hurt.Source.hostile);
		}

	}

	/// <summary>
	/// Maps time to a 60-frame cycle that rises from 0 to 1 and falls back. t = 0 gives 0, t = 15
	/// gives 0.5, and t = 30 gives 1.
	/// </summary>
	float Curl(float inTime) {
		inTime = 60 - inTime % 60;
		if(inTime <= 30) {
			return EaseInOut(inTime, 0, 1, 30);
		} else {
			inTime = inTime - 30;
			return 1 - EaseInOut(inTime, 0, 1, 30);
		}
	}

	/// <summary>
	/// Quadratic ease in and out, with inEnd used as the amount of change; halfway through
	/// inDuration it returns inStart + inEnd / 2.
	/// </summary>
	float EaseInOut(float inTime, float inStart, float inEnd, float inDuration) {
		float easedTime = inTime / (inDuration / 2f);

		if(easedTime < 1) {
			return (inEnd / 2f) * easedTime * easedTime + inStart;
		} else {

			return -inEnd / 2 * ((easedTime - 1) * (easedTime - 3) - 1) + inStart;
		}
	}

	/// <summary>
	/// Tests the head (i == -1, using logical x and head.y) and then segments up to index 78.
	/// </summary>
	protected override bool CheckShot() {
		if(!CheckIfShootable()) {
			return false;
		}

		int lastWeapon = -1;
		int hits = 0;
		int[] shot = null;

		for(int i = -1; i < 79; i++) {
			// Asks again for each part until no shot remains, so several bullets can land on one
			// part in the same frame.
			do {
				if(i == -1) {
					shot = os.CheckGotShot(1, x - 16, x + 16, head.y - 26, head.y + 26, true, 0, false);
				} else {
					shot = os.CheckGotShot(1, body[i].x - 16, body[i].x + 16, body[i].y - 26, body[i].y + 26, true, 0, false);
				}

				if(shot != null) {
					hits++;

					// When a hit comes from the same weapon id as the previous one, its damage is
					// divided by the total hit count. For example, a third hit gives shot[0] / 3.
					if(lastWeapon == shot[6]) {
						shot[0] = shot[0] / hits;
					}

					lastWeapon = shot[6];
					killSource = (Hurt.Source)shot[8];
					killType = "bullet";
					killWeapon = shot[6];
					HurtSnake(i, "bullet", shot);
				}
			} while(shot != null);
		}

		// Returns whether any hit set lastWeapon to a non-negative id.
		return lastWeapon >= 0;
	}

	/// <summary>
	/// Returns the direction from the first part hit; 0 means no part was hit.
	/// </summary>
	protected override int CheckHitMelee(Hurt.Melee inHurt) {
		for(int i = -1; i < 79; i++) {
			int hitDir;

			if(i == -1) {
				hitDir = CheckHitShakePart(inHurt.x, inHurt.y, x, y);
			} else {
				hitDir = CheckHitShakePart(inHurt.x, inHurt.y, body[i].x, body[i].y);
			}

			if(hitDir != 0) {
				return hitDir;
			}
		}

		return 0;
	}

	/// <summary>
	/// A hit counts within ±40 px horizontally and ±30 px vertically; the result is 1 if the hit
	/// point is left of the part, otherwise -1.
	/// </summary>
	int CheckHitShakePart(float inHitX, float inHitY, float inX, float inY) {
		if(inHitX < inX - 40) { return 0; }
		if(inHitX > inX + 40) { return 0; }
		if(inHitY < inY - 30) { return 0; }
		if(inHitY > inY + 30) { return 0; }

		return (inHitX < inX) ? 1 : -1;
	}

	/// <summary>
	/// Damage goes to the owner. Weapon ids 18 and 5000 use buzz variant 0 and id 19 uses variant
	/// 1; any other weapon flashes the hit colour on the body and head for 3 frames.
	/// </summary>
	void HurtSnake(int i, string inVer, int[] inArray) {
		if(cyra.DoGetHurtSnake(inVer, inArray[0], 1)) {
			if(inArray[6] == 18 || inArray[6] == 5000) {
				StartBzz(0);
				return;
			}

			if(inArray[6] == 19) {
				StartBzz(1);
				return;
			}

			for(int j = 0; j < 79; j++) {
				gfx.SetHitColor(body[j].renderer);
				bodyVal[j].hitInt = 3;
			}
			gfx.SetHitColor(head.renderer);
			hitInt = 3;
		}
	}

	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0) {
		// When this hit would take the owner's health to zero or below, health is first set to
		// inVal + 1.
		if(cyra.health - inVal <= 0) {
			cyra.health = inVal + 1;
		}

		if(cyra.DoGetHurtSnake(inVer, inVal, inDir)) {
			for(int i = 0; i < 79; i++) {
				gfx.SetHitColor(body[i].renderer);
				bodyVal[i].hitInt = 3;
			}
			gfx.SetHitColor(head.renderer);
			hitInt = 3;
		}

		return true;
	}

	/// <summary>
	/// Always returns 1, whatever the arguments.
	/// </summary>
	public override int GetAim(int inDir, float inX, float inY, bool inNotClose = false) {
		return 1;
	}

	/// <summary>
	/// Tests each body segment against a 52 px square around it.
	/// </summary>
	protected override bool CheckStandardHit(float inX, float inY) {

		for(int i = 0; i < tailLength; i++) {

			if(inX >= body[i].x - 26
				&& inX <= body[i].x + 26
				&& inY >= body[i].y - 26
				&& inY <= body[i].y + 26) {
				return true;
			}
		}

		return false;
	}

	protected override bool CheckHurtBomb(Hurt.Bomb inHurt) {

		bool hit = false;

		for(int i = 0; i < tailLength; i++) {
			// The distance from the blast to the segment's hit box, which is 0 when inside the
			// box. The first segment in range decides the result; the head is tested only when no
			// segment is in range.
			float tempDX = Mathf.Max(
				body[i].x - hitLeft - inHurt.x,
				0,
				inHurt.x - (body[i].x + hitRight)
			);

			float tempDY = Mathf.Max(
				body[i].y - hitTop - inHurt.y,
				0,
				inHurt.y - (body[i].y + hitBottom)
			);

			float tempDistance = Mathf.Sqrt((tempDY * tempDY) + (tempDX * tempDX));

			if(tempDistance < inHurt.range) {

				// Full strength up to a third of the range, falling linearly to 0 at the range:
				// distance = range × 2/3 gives 0.5.
				float strength = os.LimitVal(1.5f - (tempDistance / inHurt.range) * 1.5f, 0, 1);
				return DoHurtBomb(inHurt, strength, tempDistance);
			}

		}

		float dx = Mathf.Max(
			x - hitLeft - inHurt.x,
			0,
			inHurt.x - (x + hitRight)
		);

		float dy = Mathf.Max(
			y - hitTop - inHurt.y,
			0,
			inHurt.y - (y + hitBottom)
		);

		float distance = Mathf.Sqrt((dy * dy) + (dx * dx));

		if(distance < inHurt.range) {
			float strength = os.LimitVal(1.5f - (distance / inHurt.range) * 1.5f, 0, 1);
			return DoHurtBomb(inHurt, strength, distance);
		}

		return hit;
	}

	/// <summary>
	/// A segment is hit when the laser's x span overlaps its hit box and the laser's y falls
	/// strictly inside it; the head is tested last.
	/// </summary>
	protected override bool CheckHurtLaser(Hurt.Laser inHurt) {

		for(int i = 0; i < tailLength; i++) {
			if(body[i].x - xOffset + hitRight >= inHurt.minX && body[i].x - xOffset - hitLeft <= inHurt.maxX
				&& inHurt.y < body[i].y - yOffset + hitBottom && inHurt.y > body[i].y - yOffset - hitTop) {
				return DoHurtLaser(inHurt);
			}
		}

		return (x - xOffset + hitRight >= inHurt.minX && x - xOffset - hitLeft <= inHurt.maxX
					&& inHurt.y < y - yOffset + hitBottom && inHurt.y > y - yOffset - hitTop) && DoHurtLaser(inHurt);
	}

	protected override void StartBzz(int inVer = 0) {
		// Returns early once Kill has cleared body.
		if(body == null) { return; }

		for(int i = 0; i < tailLength; i++) {
			gfx.SetBzzColor(body[i].renderer, inVer);
			bodyVal[i].hitInt = 3;
		}
		gfx.SetBzzColor(head.renderer, inVer);
		hitInt = 3;
	}

	/// <summary>
	/// Same 52 px square as CheckStandardHit, with the head tested at logical x and head.y after
	/// the segments.
	/// </summary>
	protected override bool CheckHurtFlame(Hurt.Flame inHurt) {
		for(int i = 0; i < tailLength; i++) {
			if(inHurt.x >= body[i].x - 26
				&& inHurt.x <= body[i].x + 26
				&& inHurt.y >= body[i].y - 26
				&& inHurt.y <= body[i].y + 26) {
				DoHurtFlame(inHurt);
				return true;
			}
		}

		if(inHurt.x >= x - 26 &&
				inHurt.x <= x + 26 &&
				inHurt.y >= head.y - 26 &&
				inHurt.y <= head.y + 26) {
			DoHurtFlame(inHurt);
			return true;
		}
		return false;
	}

	protected override bool CheckHurtThrowableAsBullet(Hurt.Throwable inHurt) {

		for(int i = 0; i < tailLength; i++) {
			int[] array = inHurt.throwable.GetBulletHurtArray(isHostile ? 1 : -1,
				body[i].x - bulletCollider.hitLeft, body[i].x + bulletCollider.hitRight,
			body[i].y - bulletCollider.hitTop, body[i].y + bulletCollider.hitBottom,
			true, bulletCollider.minDistance);

			if(array != null) {
				// Registers this enemy as hit when the throwable keeps a list, then runs the
				// collider's reaction with the hurt array.
				if(inHurt.throwable.targetsHit != null) {
					inHurt.throwable.targetsHit.Add(this);
				}

				bulletCollider.reactionAction(array);
				return true;
			}
		}

		{
			int[] array = inHurt.throwable.GetBulletHurtArray(isHostile ? 1 : -1,
				x - bulletCollider.hitLeft, x + bulletCollider.hitRight,
			head.y - bulletCollider.hitTop, head.y + bulletCollider.hitBottom,
			true, bulletCollider.minDistance);

			if(array != null) {
				if(inHurt.throwable.targetsHit != null) {
					inHurt.throwable.targetsHit.Add(this);
				}

				bulletCollider.reactionAction(array);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Returns the source to the pool and clears the field, so a second call does nothing.
	/// </summary>
	void StopAudioLoop() {
		if(audiosource != null) {
			snd.ReturnEnemyLoop(audiosource, true);
			audiosource = null;
		}
	}
	

	/// <summary>
	/// Releases every sprite, effect, wall and the audio loop, and disables damage.
	/// </summary>
	public override void Kill() {

		frames = null;

		if(body != null) {
			for(int i = 0; i < tailLength; i++) {
				body[i].Kill();
				body[i] = null;
			}
			body = null;
		}

		if(head != null) {
			head.Kill();
			head = null;
		}

		if(bodyVal != null) {
			for(int i = 0; i < tailLength; i++) {
				bodyVal[i].xArray = null;
				bodyVal[i].yArray = null;
			}
			bodyVal = null;
		}

		if(snakeEffect1 != null) {
			snakeEffect1.Kill();
			snakeEffect1 = null;
		}

		if(snakeEffect2 != null) {
			snakeEffect2.Kill();
			snakeEffect2 = null;
		}

		if(wall1 != null) {
			wall1.Kill();
			wall2.Kill();

			wall1 = null;
			wall2 = null;
		}

		StopAudioLoop();

		SetCanBeHurt(false);

	}

	/// <summary>
	/// A portal sprite at a fixed spot. "fadein" steps through frames 0 to 2, "show" cycles frames
	/// 3, 4, 2 until the snake's tail passes, and "fadeout" steps back through frames 1 and 0
	/// before hiding.
	/// </summary>
	private class SnakeEffect {

		Main main;
		Game game;
		Gfx gfx;

		SpriteObject sprite;
		Sprite[] effectSprites;

		int time = 0;
		string status;
		string ver;
		EnemyCyraSnake cyraSnake;

		public SnakeEffect(EnemyCyraSnake inCyra, Main inMain, int inX, int inY, Sprite[] inFrames) {
			main = inMain;
			game = main.game;
			gfx = main.gfx;

			effectSprites = inFrames;

			sprite = new SpriteObject(main, "SnakeEffect", effectSprites[4], inX, inY, null, "Enemies2", 0);

			cyraSnake = inCyra;

			// Starts in "show" with no ver, so it loops its frames and never calls Stop until
			// Start is called.
			status = "show";
		}

		public void Start(float inX, float inY, string inVer) {

			sprite.SetPos(inX, inY);

			status = "fadein";
			time = 0;
			sprite.SetSprite(effectSprites[0]);
			sprite.SetActive(true);

			ver = inVer;
		}

		/// <summary>
		/// Shows frame 2 at once; FrameEvent then shows 1 at 6 frames and 0 at 12, and hides the
		/// sprite at 18.
		/// </summary>
		public void Stop() {
			status = "fadeout";
			time = 0;

			sprite.SetSprite(effectSprites[2]); 
		}

		public void FrameEvent() {
			if(status == "show") {

				time++;

				// addNr runs 1, 2, 3; at 3 it wraps to 0, so the frames shown are 3, 4, 2
				// repeating.
				if(time % 6 == 0) {
					int addNr = time / 6;

					if(addNr > 2) {
						addNr = 0;
						time = 0;
					}

					sprite.SetSprite(effectSprites[2 + addNr]);
				}

				// An "in" portal closes once the last segment is inside 2785 to 3188.
				float checkVal = cyraSnake.GetLastTailPosX();

				if(ver == "in") {
					if(checkVal > 2785 && checkVal < 3188) {
						Stop();
					}
				} else if(ver == "out") {
					// An "out" portal closes once the last segment has passed beyond its own side,
					// using x 2990 to tell left from right; x > 100 skips zeroed tail positions.
					if(checkVal > 100 && ((checkVal < 2740 && sprite.x < 2990) || (checkVal > 3247 && sprite.x > 2990))) {
						Stop();
					}
				}

			} else if(status == "fadein") {
				// Frame 1 at 6 frames, then frame 2 at 12, which hands over to "show".
				time++;
				if(time % 6 == 0) {

					int addNr = time / 6;

					sprite.SetSprite(effectSprites[addNr]);

					if(addNr == 2) {
						status = "show";
						time = 0;
					}

				}
			} else if(status == "fadeout") {

				time++;

				if(time % 6 == 0) {

					int addNr = 2 - (time / 6);

					if(addNr < 0) {
						sprite.SetActive(false);
						status = "idle";
						time = 0;
					} else {
						sprite.SetSprite(effectSprites[addNr]);
					}
				}
			}
		}

		/// <summary>
		/// Also clears its references to the shared game objects so nothing is kept alive through
		/// this effect.
		/// </summary>
		public void Kill() {
			if(sprite != null) {
				sprite.Kill();
				sprite = null;
			}

			effectSprites = null;
			gfx = null;
			game = null;
			main = null;
		}
	}
}
