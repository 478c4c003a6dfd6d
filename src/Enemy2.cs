/*
 * A boss-style enemy base built on Hurtable. SetEnemyVars loads sprites, voice clips, health,
 * healthbar, name plate and score pool. A trigger rect starts an intro sequence that moves the
 * camera, pauses the game, fills the healthbar and switches music; skipping the intro or
 * continuing from a checkpoint goes through StartFromCheckpoint instead. During play, frame-table
 * animations in anims drive sprites and can call subclass hooks, while incoming damage is scaled,
 * scored, optionally throttled and subtracted from health. At zero health the dying sequence
 * plays, then starts level completion. Much of the flow is keyed to tick values of the shared time
 * counter and to string states in status and introStatus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Enemy2 : Hurtable {

	protected GameValues gameValues;
	public SpriteObject enemy;
	public Sprite[] frames;
	public Player player;
	/// <summary>
	/// Tick counter that every staged sequence here (intro, dying, landing) compares against; each
	/// state change resets it to 0.
	/// </summary>
	protected int time;
	/// <summary>
	/// Top-level state string; "intro", "startPlay", "dying" and "killed" are tested here, and
	/// damage reactions only fire when it equals PLAY.
	/// </summary>
	protected string status;
	public int startHealth;
	protected int difficulty;
	protected int hitInt;
	protected int healthbarTime;
	protected bool isActive;
	public Rect entranceRect;
	protected Vector2 entrancePoint;
	protected float toCamX;
	protected float toCamY;
	protected Easing easeX;
	protected Easing easeY;
	protected AudioSource audiosource;
	protected string introStatus;
	protected bool runPlayersDuringIntro;
	public BountyName bountyName;
	public EnemyHealthbar enemyHealthbar;
	/// <summary>
	/// Animation tables keyed by name, each a flat list of (sprite frame, duration) pairs; see
	/// UpdateAnim for how the values are read.
	/// </summary>
	protected Dictionary<string, int[]> anims;
	protected string animVer;
	protected int[] animArray;
	protected int animLength;
	protected int animTime;
	protected int animFrame;
	protected int animFrameNr;
	protected bool animate;
	protected bool introDone;
	/// <summary>
	/// Damage still to take before the next ReactFromHurt; it refills by startHealthToAttack, which
	/// is a twentieth of max health unless SetHealthToAttack overrides it.
	/// </summary>
	protected int healthToAttack;
	protected int startHealthToAttack;
	public string voiceAddress;
	protected int hurtNr;
	protected float voiceTime;
	protected float toX;
	protected float toY;
	protected float speedX;
	protected float speedY;
	protected bool dontDie;
	protected AudioSource loopSource;
	protected bool audioLoop;
	protected string loopEndSound;
	public Voice voice;
	/// <summary>
	/// Voice/emoticon positions keyed by sprite frame number; SetAnim and UpdateAnim move the voice
	/// there whenever that frame is shown.
	/// </summary>
	protected Dictionary<int, Vector2> emoPos;
	protected Vector2 camPos;
	protected Vector2 smoothCamPos;
	/// <summary>
	/// Area blocked to players while the fight runs; Rect.zero means none, and Kill and
	/// AddStartWall both test for that value.
	/// </summary>
	protected Rect hiddenRect;
	protected float playerStartX;
	protected float playerStartY;
	protected int playerStartDir;
	protected int lastBulletOwner;
	public int checkpointId;
	protected string enemyVersion;
	public bool isBoss;
	private bool introPlayed;
	/// <summary>
	/// Spark effect state: bzzVer picks the effect, bzzLength counts down from 60 and bzzTime
	/// spaces the sparks 10 ticks apart.
	/// </summary>
	protected int bzzVer;
	protected int bzzLength;
	protected int bzzTime;
	protected bool controlCam;
	protected int extraIntroTime;
	protected int extraOutroTime;
	protected bool panVoice;
	protected Easing landEaseX;
	protected Easing landEaseY;
	protected int introCamOffSetX;
	protected int introCamOffSetY;
	protected int BossCamCenterX;
	protected int BossCamCenterY;
	protected int BossIntroDiffX;
	protected int BossIntroDiffY;
	protected bool useHurtControl;
	/// <summary>
	/// Hurt-control state: hcSum is recent raw damage, decaying by hcFrame each tick and capped at
	/// hcBase.
	/// </summary>
	protected float hcSum;
	protected float hcBase;
	protected float hcFrame;
	/// <summary>
	/// Damage multiplier from hurt control, kept between 0.5 and 1 by DoHurtControlFrameEvent.
	/// </summary>
	public float hurtPercent;
	protected ScorePool score;

	protected float healthModifier = 1f;
	protected int dir = 1;
	protected int hurtCount = 2;
	protected bool blinkKill = true;
	private bool tellEnemiesMyHealth = true;
	protected int healthbarY = 60;
	protected string playStatus = "idle";
	/// <summary>
	/// Tick in the dying sequence where the victory sound plays; CalculateVictorySoundStart
	/// replaces this default.
	/// </summary>
	protected int victoryStartTime = 145;
	protected bool landOnDeath = true;
	protected int moveInX = -100;
	protected int moveInY = 100;

	/// <summary>
	/// Shared by DoGetHurt so damage reactions only happen in the "play" state.
	/// </summary>
	protected static string PLAY = "play";

	/// <summary>
	/// Setup order matters: the sprite, easing, anims and voice clips must exist before health is
	/// read, and health must be known before the score pool is sized. A null name falls back to the
	/// level's bounty name text.
	/// </summary>
	protected void SetEnemyVars(Main inMain, int inX, int inY, string inVer, string inName = null, bool inIsBoss = false, int inHurtCount = 2, int inHealthbarY = 60, float inArmorPercent = 0f) {
		SetGeneralVars(inMain, inX, inY);
		isBoss = inIsBoss;
		enemyVersion = inVer;
		isHostile = true;
		gameValues = os.gameValues;
		frames = gfx.GetLevelGfx("Enemies/" + enemyVersion);
		enemy = new SpriteObject(main, enemyVersion);
		enemy.SetLayer("Enemies2");
		enemy.SetPos(inX, inY);
		enemy.SetActive(false);
		easeX = new Easing(0f);
		easeY = new Easing(0f);
		healthbarY = inHealthbarY;
		anims = new Dictionary<string, int[]>();
		hurtCount = inHurtCount;
		if (inName == null) {
			inName = main.gameText.bountyName[main.gameData.areaNr][main.gameData.levelNr];
		}
		bountyName = new BountyName(main, inName, (int)x, (int)y - (healthbarY + 10));
		voiceAddress = "Audio/Voices/" + enemyVersion + "/";
		snd.AddLevelClip("Intro" + enemyVersion, voiceAddress + "Intro");
		snd.AddLevelClip("Dying" + enemyVersion, voiceAddress + "Dying");
		for (int i = 1; i <= hurtCount; i++) {
			snd.AddLevelClip("Hurt" + i + enemyVersion, voiceAddress + "Hurt" + i);
		}
		// The dynamic health multiplier applies only when the game is continuing from this enemy's
		// own checkpoint; otherwise healthModifier stays 1.
		checkpointId = os.AddCheckpoint(this);
		if (os.checkpointId == checkpointId) {
			healthModifier = gameValues.GetDynamicMultiplier(os.continueDeaths, os.continueTime);
			Debug.Log("Boss health modified: " + healthModifier);
		}
		// "Enemy" is stripped from the version to form the lookup key, and the base HP is scaled
		// by healthModifier and truncated.
		startHealth = (int)(main.gameValues.GetEnemyHP(enemyVersion.Replace("Enemy", ""), true) * healthModifier);
		health = startHealth;
		startHealthToAttack = startHealth / 20;
		healthToAttack = startHealthToAttack;
		enemyHealthbar = new EnemyHealthbar(main, 0, inArmorPercent);
		StartBossHealthbar(true);
		// The score pool is max health rounded down to a multiple of 10, e.g. 2345 gives 2340.
		score = new ScorePool(main, (int)(startHealth / 10f) * 10, new ScorePool.ScorePopup(ShowScorePopup));
		voice = new Voice(main, this, os.hud.GetPortrait(main.gameData.levelNr + main.gameData.areaNr * 5), 2);
		// Replace and ToLower keep the length, so dropping the last character removes only the
		// trailing slash: "Audio/Voices/Enemy3/" becomes "/audio/voices/enemy3".
		voice.asyncPath = "/" + voiceAddress.Replace('I', 'i').ToLower().Substring(0, voiceAddress.Length - 1);
		voice.voiceLayer = true;
		emoPos = new Dictionary<int, Vector2>();
		appear = true;
		difficulty = main.gameData.Difficulty;
	}

	public void StartBossHealthbar(bool inTop) {
		enemyHealthbar.StartBossBar(inTop);
		bountyName.SetBossPos(inTop);
	}

	/// <summary>
	/// Pans the voice by horizontal distance from the players' centre over 150, clamped to ±0.5; an
	/// enemy 30 px to the right pans 0.2, and 75 px or more pans 0.5.
	/// </summary>
	public void PanVoice() {
		if (voice != null && voice.source != null) {
			voice.source.panStereo = os.LimitVal((x - os.GetPlayerCenterX()) / 150f, -0.5f, 0.5f);
		}
	}

	/// <summary>
	/// Shows the bar and name immediately at the non-top position with a full bar. In arcade mode
	/// with two active players the name is hidden straight away.
	/// </summary>
	public void StartBossContinueHealthbar() {
		StartBossHealthbar(false);
		bountyName.StartMessageInstant();
		bountyName.SetBossPos(false);
		if (main.gameData.gameMode == GameMode.Arcade && os.TwoActivePlayers()) {
			bountyName.SetAlpha(0f);
		}
		enemyHealthbar.SetHealth(1f, false);
	}

	public void SetTellEnemiesMyHealth(bool inVal) {
		tellEnemiesMyHealth = inVal;
	}

	/// <summary>
	/// Releases owned objects and nulls them, so later calls that use enemy, voice, anims or the
	/// healthbar must not run after this. A hidden area is only removed if one was set.
	/// </summary>
	public override void Kill() {
		SetCanBeHurt(false);
		frames = null;
		if (hiddenRect != Rect.zero) {
			os.RemoveHiddenAreaX(hiddenRect, 0);
			hiddenRect = Rect.zero;
			hitRect = Rect.zero;
		}
		if (enemy != null) {
			enemy.Kill();
			enemy = null;
		}
		easeX = null;
		easeY = null;
		anims = null;
		if (bountyName != null) {
			bountyName.Kill();
			bountyName = null;
		}
		if (enemyHealthbar != null) {
			enemyHealthbar.Kill();
			enemyHealthbar = null;
		}
		StopSoundLoopInstant(true);
		if (voice != null) {
			voice.Kill();
			voice = null;
		}
		if (audiosource != null) {
			snd.ReturnEnemyLoop(audiosource, true);
			audiosource = null;
		}
	}

	public void SetHealthToAttack(int inHealth) {
		startHealthToAttack = inHealth;
		healthToAttack = startHealthToAttack;
	}

	public void SetEmoticonVars(float inPosX, float inPosY, int inTime = 200) {
		voice.SetPos(inPosX, inPosY);
	}

	protected void SetHiddenRect(Rect inRect) {
		hiddenRect = inRect;
		// Hit area is the hidden rect widened by 32 px on each side, same height.
		hitRect = new Rect(inRect.x - 32f, inRect.y, inRect.width + 64f, inRect.height);
	}

	protected void SetPlayerStartPos(float inX, float inY, int inDir = 1) {
		playerStartX = inX;
		playerStartY = inY;
		playerStartDir = inDir;
	}

	public override void ActivateObject() {
		// Reports the current health fraction first, so a bar elsewhere is right when the enemy
		// reappears.
		os.SetBountyHurt("bounty", health / (startHealth * 1f));
		isActive = true;
		enemy.SetActive(true);
	}

	public override void InactivateObject() {
		isActive = false;
		enemy.SetActive(false);
	}

	/// <summary>
	/// Reuses entrancePoint as a scratch point; the intro starts once the current player stands
	/// inside entranceRect and is in play.
	/// </summary>
	protected virtual void DoWaitEntrance() {
		entrancePoint.x = player.locX;
		entrancePoint.y = player.locY;
		if (entranceRect.Contains(entrancePoint) && player.InPlay(false, true)) {
			EntranceActivate();
		}
	}

	/// <summary>
	/// Sets the states DoIntro reads first; DoIntro then performs IntroStart at tick 1 of the
	/// "fadeOut" stage.
	/// </summary>
	public virtual void EntranceActivate() {
		status = "intro";
		introStatus = "fadeOut";
		time = 0;
		os.StopEnemiesHuntMode();
		os.revivePlayer.Reset();
		main.analytics.StartBoss();
	}

	/// <summary>
	/// Takes an enemy audio source for the intro jingle, which DoIntro or Kill later returns. The
	/// camera eases over 50 ticks toward the enemy, with x clamped so the view never passes the
	/// level's right edge.
	/// </summary>
	protected virtual void IntroStart() {
		audiosource = snd.GetEnemyAudioSource();
		if (os.playerOnA) {
			os.player.gameStatus = "tobounty";
		}
		if (os.playerOnB) {
			os.playerB.gameStatus = "tobounty";
		}
		os.objectMoveCam = true;
		toCamX = os.camX;
		toCamY = os.camY;
		easeX.Start((int)os.camX, Mathf.Min((int)((x - BossIntroDiffX) * myRes - gfx.screenWidth / 2), gfx.levelWidth * myRes - gfx.screenWidth) + introCamOffSetX * myRes, 50, false, false, false);
		easeY.Start((int)os.camY, (int)(y - BossIntroDiffY - 48f - os.camHeight / 2) + introCamOffSetY, 50, false, false, false);
	}

	protected void IntroMoveInCamera() {
		// Slows the music linearly to a stop: speed 1 at tick 0, 0.5 at tick 25, 0 at tick 50.
		snd.SetMusicSpeed(1f - time / 50f);
		os.camX = easeX.FrameEvent();
		os.camY = easeY.FrameEvent();
	}

	/// <summary>
	/// Guarded by introPlayed so the jingle plays at most once, even if both intro branches reach
	/// this call.
	/// </summary>
	protected void IntroStartBountyFound(int inVer) {
		if (introPlayed) {
			return;
		}
		introPlayed = true;
		snd.PreloadBountyMusic(inVer);
		AudioClip clip = Resources.Load<AudioClip>("Audio/Music/BountyArea" + inVer + "/BountyIntro");
		audiosource.clip = clip;
		audiosource.volume = snd.GetBaseMusicVolume();
		audiosource.Play();
	}

	/// <summary>
	/// Starts animation inVer at its first pair; asking again for the running animation is ignored
	/// unless restartAnim is true. An unknown name throws from the dictionary lookup.
	/// </summary>
	public virtual void SetAnim(string inVer, bool restartAnim = false) {
		if (animVer == inVer && !restartAnim) {
			return;
		}
		animVer = inVer;
		animArray = anims[inVer];
		animLength = animArray.Length / 2;
		animTime = animArray[1];
		animFrame = 0;
		animFrameNr = animArray[animFrame];
		enemy.SetSprite(frames[animFrameNr]);
		if (emoPos.ContainsKey(animFrameNr)) {
			voice.SetPos(emoPos[animFrameNr].x, emoPos[animFrameNr].y);
		}
	}

	/// <summary>
	/// Counts down the current pair's duration and then steps to the next pair, wrapping to 0 after
	/// the last. A frame value above 899 in the last pair is a command instead of a sprite: 900
	/// returns to idle, 901 calls ReturnFromAttackAnim, 902 switches to idle2 and falls through so
	/// timing comes from idle2's first pair, and any other value goes to ControlFromAnim. For
	/// {3,5,4,5,901,0}, frame 3 shows for 5 ticks, frame 4 for 5, then ReturnFromAttackAnim runs.
	/// </summary>
	public virtual void UpdateAnim() {
		animTime--;
		if (animTime <= 0) {
			animFrame++;
			if (animFrame >= animLength) {
				animFrame = 0;
			} else if (animFrame == animLength - 1) {
				int command = animArray[animFrame * 2];
				if (command > 899) {
					if (command == 900) {
						SetAnim("idle", false);
						return;
					}
					if (command == 901) {
						ReturnFromAttackAnim();
						return;
					}
					if (command == 902) {
						SetAnim("idle2", false);
					} else {
						ControlFromAnim(command);
						return;
					}
				}
			}
			animTime = animArray[animFrame * 2 + 1];
			// A duration of 1000 holds the frame for 100000 ticks, so the animation in effect
			// stops there.
			if (animTime == 1000) {
				animTime = 100000;
			}
			animFrameNr = animArray[animFrame * 2];
			// Frame -1 hides the sprite instead of indexing frames.
			if (animFrameNr == -1) {
				enemy.SetSprite(null);
			} else {
				enemy.SetSprite(frames[animFrameNr]);
			}
			if (emoPos.ContainsKey(animFrameNr)) {
				voice.SetPos(emoPos[animFrameNr].x, emoPos[animFrameNr].y);
			}
		}
	}

	protected virtual void ControlFromAnim(int inNr) {
	}

	protected virtual void ReturnFromAttackAnim() {
	}

	/// <summary>
	/// Camera start offset for the "moveIn" pan: the pan begins moveInX (scaled by myRes) and
	/// moveInY away from the target and eases back in.
	/// </summary>
	protected void SetIntroMoveIn(int inX, int inY, int inCamOffSetX = 0, int inCamOffSetY = 0) {
		moveInX = inX;
		moveInY = inY;
		introCamOffSetX = inCamOffSetX;
		introCamOffSetY = inCamOffSetY;
	}

	protected void SetIntroCenterDiff(int inDiffX = 0, int inDiffY = 0) {
		BossIntroDiffX = inDiffX;
		BossIntroDiffY = inDiffY;
	}

	/// <summary>
	/// Jumps straight to the fight state: sprite placed, bar full, game unpaused, players moved
	/// next to the start point, fades cleared. AddContinue comes before StartFromCheckpoint, which
	/// calls RemoveContinue.
	/// </summary>
	protected virtual void SkipIntro() {
		enemy.SetPos(x, y - yOffset);
		StartBossContinueHealthbar();
		enemyHealthbar.SetAlpha(1f);
		os.UnPauseGame();
		SetCanBeHurt(true);
		os.objectMoveCam = controlCam;
		if (os.playerOnA) {
			os.player.MoveToPoint(GetX() + 10f, GetY(), GetDir());
		}
		if (os.playerOnB) {
			os.playerB.MoveToPoint(GetX() - 10f, GetY(), GetDir());
		}
		main.GetBlackbars().FadeOut(null, 30);
		main.GetFade().Kill();
		os.AddContinue();
		StartFromCheckpoint();
	}

	/// <summary>
	/// Runs one intro tick according to introStatus: "fadeOut" → "moveIn" → "bountyFound" →
	/// "startBountyMusic", or the shorter "start" → "bountyFound" path. The skip button is checked
	/// at the end of every tick.
	/// </summary>
	protected virtual void DoIntro() {
		if (introStatus == "fadeOut") {
			if (time == 1) {
				IntroStart();
			}
			// Fade to black begins at tick 90 over 30 ticks, while the music volume falls to 0 by
			// tick 120.
			if (time == 90) {
				main.GetFade().FadeIn(null, 30, 0);
			}
			if (time < 120) {
				snd.SetMusicVolume(1f - time / 120f);
			}
			// Behind the black screen the camera is set to the offset start of a 200-tick pan,
			// players are placed and the game is paused before the fade back in over 120 ticks.
			if (time >= 150) {
				float camTargetX = Mathf.Min((int)((x + BossIntroDiffX) * myRes - gfx.screenWidth / 2), gfx.levelWidth * myRes - gfx.screenWidth);
				float camTargetY = y + BossIntroDiffY - 48f - os.camHeight / 2;
				easeX.Start(camTargetX + moveInX * myRes, (int)camTargetX + introCamOffSetX * myRes, 200, false, false, false);
				easeY.Start(camTargetY + moveInY, (int)camTargetY + introCamOffSetY, 200, false, false, false);
				os.CheckStartDeadSecondPlayer();
				if (os.playerOnA) {
					os.player.MoveToPoint(GetX() + 10f, GetY(), GetDir());
					os.player.gameStatus = "play";
				}
				if (os.playerOnB) {
					os.playerB.MoveToPoint(GetX() - 10f, GetY(), GetDir());
					os.playerB.gameStatus = "play";
				}
				os.PauseGame(this, runPlayersDuringIntro);
				main.GetBlackbars().ShowBars();
				SetupPlayersAndWall();
				main.GetFade().FadeOut(null, 120, 0);
				introStatus = "moveIn";
				time = 0;
				os.camX = easeX.FrameEvent();
				os.camY = easeY.FrameEvent();
				os.hud.skipButton.Enable();
			}
		} else if (introStatus == "moveIn") {
			os.camX = easeX.FrameEvent();
			os.camY = easeY.FrameEvent();
			if (time >= 140) {
				IntroStartBountyFound(main.gameData.GetAreaNr() + 1);
				introStatus = "bountyFound";
				time = 0;
			}
		} else if (introStatus == "start") {
			if (time == 1) {
				IntroStart();
			} else if (time < 51) {
				IntroMoveInCamera();
			} else if (time >= 52) {
				SetupPlayersAndWall();
				IntroStartBountyFound(main.gameData.GetAreaNr() + 1);
				introStatus = "bountyFound";
				time = 0;
			}
		} else if (introStatus == "bountyFound") {
			os.camX = easeX.FrameEvent();
			os.camY = easeY.FrameEvent();
			// Continues once the intro jingle is 1 s in, or after 240 ticks if playback time never
			// gets that far.
			if (audiosource.time >= 1f || time > 240) {
				os.showMessage.Show("BountyFound", 0);
				SetAnim("intro", false);
				animate = true;
				introStatus = "startBountyMusic";
				time = 0;
			}
		} else if (introStatus == "startBountyMusic") {
			if (time <= 50) {
				os.camX = easeX.FrameEvent();
				os.camY = easeY.FrameEvent();
			}
			if (time == 29) {
				enemy.SetPos(x, y - yOffset);
				snd.PlayMenuSound("BountyFound", 1f);
			}
			if (time == 120) {
				bountyName.StartMessage();
			}
			if (time == 180) {
				enemyHealthbar.Show(0f, x, y - healthbarY, false);
				enemyHealthbar.SetAlpha(0f);
			}
			// Healthbar fades in over ticks 181–190 (alpha 0.1 up to 1.0). Then every 4 ticks from
			// 194 to 270 it fills to (time−190)/80, from 0.05 up to 1.0 at tick 270.
			if (time > 180 && time < 191) {
				enemyHealthbar.SetAlpha((time - 180) / 10f);
			}
			if (time == 191) {
				StartHealthBoostSound();
			}
			if (time > 190 && time < 271 && (time - 190) % 4 == 0) {
				enemyHealthbar.SetPart((time - 190) / 80f, 25, true);
			}
			bountyName.FrameEvent();
			enemyHealthbar.BossFrameEvent();
			if (time == 310) {
				PlayVoice("Intro" + enemyVersion, true, false, main.gameText.GetSubtitle("bounty" + (main.gameData.areaNr + 1) + "-" + (main.gameData.levelNr + 1)));
				if (anims.ContainsKey("introtalk")) {
					SetAnim("introtalk", false);
				}
			}
			if (time == 470 + extraIntroTime) {
				main.GetBlackbars().FadeOut(null, 30);
				if (main.gameData.gameMode == GameMode.Arcade && os.TwoActivePlayers()) {
					bountyName.StartFadeOut();
				}
			}
			// The fight becomes live here; the camera eases over 80 ticks to the gameplay
			// position.
			if (time == 500 + extraIntroTime) {
				os.UnPauseGame();
				SetCanBeHurt(true);
				os.hud.skipButton.Disable();
				camPos = GetCamPos(true);
				smoothCamPos = camPos;
				easeX.Start((int)os.camX, (int)camPos.x, 80, false, false, false);
				easeY.Start((int)os.camY, (int)camPos.y, 80, false, false, false);
			}
			// The gameplay camera target can move, so the ease's end value is updated every tick
			// instead of using a fixed target.
			if (time > 500 + extraIntroTime) {
				camPos = GetCamPos(true);
				easeX.UpdateEndValue(camPos.x);
				easeY.UpdateEndValue(camPos.y);
				os.camX = easeX.FrameEvent();
				os.camY = easeY.FrameEvent();
			}
			if (!introDone) {
				// Bounty music starts when the jingle reaches 9 s, or after tick 400 once it has
				// stopped.
				if (audiosource.time >= 9f || (time > 400 && !audiosource.isPlaying)) {
					introDone = true;
					snd.StartBountyMusic(false, 1);
				}
			}
			// Play starts only after both the timed intro and the music handover have finished;
			// the jingle's audio source is then given back.
			if (time > 580 + extraIntroTime && introDone) {
				os.objectMoveCam = controlCam;
				StartPlay();
				appear = false;
				snd.ReturnEnemyLoop(audiosource, true);
				audiosource = null;
			}
		}
		if (animate) {
			UpdateAnim();
		}
		if (main.gameData.canSkipCutscenes && os.hud.skipButton.FrameEvent(false)) {
			SkipIntro();
		}
	}

	/// <summary>
	/// Places player A 10 px right and player B 10 px left of the stored start point, refills
	/// health, adds the wall and records this enemy's checkpoint.
	/// </summary>
	protected virtual void SetupPlayersAndWall() {
		os.hud.HideKills();
		os.CheckStartDeadSecondPlayer();
		if (os.playerOnA) {
			os.player.MovePausedPlayerToPoint(playerStartX + 10f, playerStartY, playerStartDir);
		}
		if (os.playerOnB) {
			os.playerB.MovePausedPlayerToPoint(playerStartX - 10f, playerStartY, playerStartDir);
		}
		os.CheckpointFullHealth();
		AddStartWall();
		os.SetCheckpoint(checkpointId, true, true);
	}

	protected virtual Vector2 GetCamPos(bool inInstant = false) {
		return os.GetCamValues(1, 0f, 0f, false, 1f, -1f);
	}

	public void StartHealthBoostSound() {
		snd.PlayMenuSound("HealthBoost", 1f);
	}

	public void StopHealthBoostSound() {
	}

	/// <summary>
	/// Returns the player start point, not the enemy's own position; the intro and SkipIntro pass
	/// these to MoveToPoint to place the players.
	/// </summary>
	public override float GetX() {
		return playerStartX;
	}

	public override float GetY() {
		return playerStartY;
	}

	public override int GetDir() {
		return playerStartDir;
	}

	public void SetPos(float inX, float inY) {
		x = inX;
		y = inY;
		enemy.SetPos(x, y);
	}

	/// <summary>
	/// Resets camera walls, animation and play state, then shows the continue healthbar. A restart
	/// voice line plays on exactly 2 continue deaths, and with a 50% chance above 2. Bounty music
	/// starts if it is not already playing; otherwise game music volume is restored to 1.
	/// </summary>
	public override void StartFromCheckpoint() {
		os.InstantCamWalls();
		SetAnim("idle", false);
		StartPlay();
		enemy.SetPos(x, y);
		AddStartWall();
		appear = false;
		os.RemoveContinue();
		main.mainMenu.canChangePlayers = true;
		os.timerActive = true;
		StartBossContinueHealthbar();
		if ((os.continueDeaths > 2 && UnityEngine.Random.value > 0.5f) || os.continueDeaths == 2) {
			os.GetRandomPlayer().StartVoiceDelayed("RestartBoss", 40, false, 10f, 0.5f);
		}
		if (!snd.playingBountyMusic) {
			snd.StartBountyMusic(true, main.gameData.GetAreaNr() + 1);
			return;
		}
		snd.SetGameMusicVolume(1f);
	}

	public virtual void StartPlay() {
		status = "startPlay";
		time = 0;
		SetCanBeHurt(true);
		os.bountyDead = false;
	}

	public override void ChangedPlayerNumber(int inCount) {
		UpdateMaxHp();
	}

	/// <summary>
	/// Recomputes max health when the player count changes and keeps the same fraction: 600/1000
	/// with a new max of 1500 gives 900. healthToAttack is only lowered, never raised.
	/// </summary>
	public virtual void UpdateMaxHp() {
		float healthRatio = (float)health / startHealth;
		startHealth = (int)(main.gameValues.GetEnemyHP(enemyVersion.Replace("Enemy", ""), os.AllPlayersAlive()) * healthModifier);
		health = Mathf.RoundToInt(startHealth * healthRatio);
		startHealthToAttack = startHealth / 20;
		healthToAttack = Mathf.Min(healthToAttack, startHealthToAttack);
	}

	/// <summary>
	/// playStatus takes inStatus when given, otherwise the animation name, and time is reset for
	/// the new state.
	/// </summary>
	protected void SetAnimAndStatus(string inAnim, string inStatus = null, bool inRestartAnim = false) {
		SetAnim(inAnim, inRestartAnim);
		if (inStatus != null) {
			inAnim = inStatus;
		}
		playStatus = inAnim;
		time = 0;
	}

	protected virtual void AddStartWall() {
		if (hiddenRect != Rect.zero) {
			os.AddHiddenAreaX(hiddenRect);
		}
	}

	public void SetDir(int inDir, bool inForce = false) {
		if (dir == inDir && !inForce) {
			return;
		}
		dir = inDir;
		enemy.SetDir(dir, false);
	}

	protected void SetEntranceRect(Rect inRect) {
		entranceRect = inRect;
		entrancePoint = new Vector2(0f, 0f);
		// The trigger sits at the rect's left edge, halfway down.
		SetTrigger((int)entranceRect.x, (int)entranceRect.y + (int)entranceRect.height / 2);
	}

	/// <summary>
	/// Faces left (-1) when the player is to the left; equal x counts as right.
	/// </summary>
	protected virtual void LookAtPlayer() {
		if (x > player.locX) {
			SetDir(-1, false);
			return;
		}
		SetDir(1, false);
	}

	protected void LookAwayFromPlayer() {
		if (x > player.locX) {
			SetDir(1, false);
			return;
		}
		SetDir(-1, false);
	}

	/// <summary>
	/// A player counts as seen within 42 px vertically and inLengthX horizontally. Player A is
	/// tested first, so A wins when both qualify, and the match is stored in player.
	/// </summary>
	protected virtual bool PlayerInSight(bool groundOnly = true, int inLengthX = 300) {
		if (os.playerOnA) {
			if (!groundOnly || os.player.status == "ground") {
				if (Mathf.Abs(y - os.player.locY) < 42f && Mathf.Abs(x - os.player.locX) < inLengthX) {
					player = os.player;
					return true;
				}
			}
		}
		if (os.playerOnB) {
			if (!groundOnly || os.playerB.status == "ground") {
				if (Mathf.Abs(y - os.playerB.locY) < 42f && Mathf.Abs(x - os.playerB.locX) < inLengthX) {
					player = os.playerB;
					return true;
				}
			}
		}
		return false;
	}

	public void StartSoundLoop(string inStart, string inLoop, string inEnd) {
		// Pan comes from the offset to the players' centre when the loop starts; loopEndSound is
		// saved for the stop call.
		loopSource = snd.StartEnemyLoop(inLoop, x - os.GetPlayerCenterX(), "level", 1f, inStart);
		loopEndSound = inEnd;
		audioLoop = true;
	}

	public void StartSoundLoop(string inLoop, string inEnd) {
		loopSource = snd.StartEnemyLoop(inLoop, x - os.GetPlayerCenterX(), "level", 1f, null);
		loopEndSound = inEnd;
		audioLoop = true;
	}

	public virtual void StopSoundLoop() {
		if (!audioLoop) {
			return;
		}
		snd.StopEnemyLoop(loopSource, loopEndSound);
		audioLoop = false;
		loopSource = null;
		loopEndSound = "";
	}

	/// <summary>
	/// Stops without the end sound's normal handling and, by default, also silences the voice; Kill
	/// relies on this.
	/// </summary>
	public virtual void StopSoundLoopInstant(bool inStopVoice = true) {
		if (audioLoop) {
			snd.StopEnemyLoopInstant(loopSource, loopEndSound);
			audioLoop = false;
			loopSource = null;
			loopEndSound = "";
		}
		if (inStopVoice) {
			StopVoice();
		}
	}

	public bool PlayVoice(string inAudio, bool showEmoji = false, bool inStereo = true, GameText.Subtitle[] inSubtitle = null) {
		panVoice = inStereo;
		return snd.PlayVoice(inAudio, voice, showEmoji, inSubtitle);
	}

	public bool PlayVoiceAsync(string inName, bool showEmoji = false, bool inStereo = true, GameText.Subtitle[] inSubtitle = null) {
		panVoice = inStereo;
		return snd.PlayVoiceAsync(inName, voice, showEmoji, inSubtitle);
	}

	protected void StopVoice() {
		if (voice != null) {
			voice.Stop();
		}
	}

	/// <summary>
	/// Covered enemies ignore bullets but can still be hurt by other means unless CheckHit blocks
	/// it.
	/// </summary>
	public override bool CheckIfShootable() {
		if (status == "killed" || status == "dying" || InCover) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Drains every bullet hit reported this tick. When a hit has the same weapon as the hit before
	/// it, its damage [0] is divided by the hit count so far: three 30-damage hits give 30, 15, 10.
	/// Index [6] is the weapon, [8] the source. Returns true once any hit set lastWeapon to zero or
	/// more.
	/// </summary>
	protected override bool CheckShot() {
		if (!CheckIfShootable()) {
			return false;
		}
		int lastWeapon = -1;
		int hitCount = 0;
		int[] hurtArray = null;
		do {
			hurtArray = os.CheckGotShot(isHostile ? 1 : -1, x - xOffset - bulletCollider.hitLeft, x - xOffset + bulletCollider.hitRight, y - yOffset - bulletCollider.hitTop, y - yOffset + bulletCollider.hitBottom, true, bulletCollider.minDistance, bulletCollider.crate);
			if (hurtArray != null) {
				hitCount++;
				if (lastWeapon == hurtArray[6]) {
					hurtArray[0] = hurtArray[0] / hitCount;
				}
				lastWeapon = hurtArray[6];
				killSource = (Hurt.Source)hurtArray[8];
				killType = "bullet";
				killWeapon = hurtArray[6];
				bulletCollider.reactionAction(hurtArray);
			}
		} while (hurtArray != null);
		if (lastWeapon >= 0) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// On difficulty 0, damage is raised when the closest player is low: ×1.4 at 1 health, ×1.2 at
	/// 2 (50 becomes 70 or 60). Weapon 19 starts the green sparks, and 18 or 5000 start the normal
	/// sparks.
	/// </summary>
	protected override void DoHurtShot(int[] inHurtArray) {
		lastBulletOwner = inHurtArray[8];
		if (difficulty == 0) {
			int playerHealth = os.GetClosestPlayer(x, y, true).health;
			if (playerHealth == 1) {
				inHurtArray[0] = (int)(inHurtArray[0] * 1.4f);
			} else if (playerHealth == 2) {
				inHurtArray[0] = (int)(inHurtArray[0] * 1.2f);
			}
		}
		ReactToShot(inHurtArray);
		DoGetHurt("bullet", inHurtArray[0], 0);
		if (inHurtArray[6] == 19) {
			StartBzz(1);
			return;
		}
		if (inHurtArray[6] == 18 || inHurtArray[6] == 5000) {
			StartBzz(0);
		}
	}

	/// <summary>
	/// Sets bzzTime to 10 only when not already sparking, so the first spark appears on the next
	/// CheckHitFlash. A repeat call just extends the effect to 60 ticks.
	/// </summary>
	protected override void StartBzz(int inVer = 0) {
		bzzVer = inVer;
		if (bzzLength == 0) {
			bzzTime = 10;
		}
		if (health > 0) {
			gfx.SetBzzColor(enemy.renderer, bzzVer);
		}
		bzzLength = 60;
	}

	protected virtual void ReactToShot(int[] inHurtArray) {
		os.StartBlood(x, inHurtArray[3], inHurtArray[1], inHurtArray[0], 1000, false);
	}

	public override bool CheckIfHurtable() {
		if (status == "dying" || status == "killed") {
			return false;
		}
		return true;
	}

	protected override bool CheckHit(Hurt.Standard inHurt) {
		if (InCover) {
			return false;
		}
		return base.CheckHit(inHurt);
	}

	/// <summary>
	/// Speaks at most once every 3000 ms of Time.time, cycling clips by hurtNr % hurtCount + 1;
	/// with hurtCount 2 that is Hurt2, Hurt1, Hurt2… The timer advances even when a busy voice
	/// skips the clip.
	/// </summary>
	protected virtual void CommentHurt(string inVer, int inVal) {
		float now = Time.time * 1000f;
		if (now > voiceTime + 3000f) {
			voiceTime = now;
			hurtNr++;
			int hurtVoice = hurtNr % hurtCount + 1;
			if (!voice.IsPlaying()) {
				PlayVoice("Hurt" + hurtVoice + enemyVersion, false, true, null);
			}
		}
	}

	/// <summary>
	/// Picks the closest player and tests a box around a point 15 px above their locY, e.g. inX 100
	/// and inDistX 40 accept locX 60–140.
	/// </summary>
	protected bool CheckPlayerHit(float inX, float inY, float inDistX, float inDistY, bool inCheckInPlay = false) {
		player = os.GetClosestPlayer(inX, inY, true);
		if (inCheckInPlay && !player.InPlay(false, true)) {
			return false;
		}
		float distX = Mathf.Abs(inX - player.locX);
		if (Mathf.Abs(inY - (player.locY - 15f)) > inDistY) {
			return false;
		}
		if (distX > inDistX) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Uses the player already stored, not the closest one; the enemy's reference point is shifted
	/// by inMidX/inMidY first.
	/// </summary>
	protected bool CheckCloseAttack(int inDistX = 50, int inDistY = 30, int inMidY = -15, int inMidX = 0) {
		float distX = Mathf.Abs(x + inMidX - player.locX);
		if (Mathf.Abs(y + inMidY - (player.locY - 15f)) > inDistY) {
			return false;
		}
		if (distX > inDistX) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Bullet damage above 40 is compressed to 35 + (v−35)^0.8, so 100 becomes 63 and 41 becomes
	/// 39; laser and fire are halved. The score records damage before hurt control scales it.
	/// </summary>
	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0) {
		if (status == "killed" || status == "dying") {
			return false;
		}
		if (inVer == "bullet") {
			if (inVal > 40) {
				inVal = 35 + (int)Mathf.Pow(inVal - 35, 0.8f);
			}
		} else if (inVer == "laser" || inVer == "fire") {
			inVal /= 2;
		}
		score.AddDamage(killSource, inVal);
		if (useHurtControl) {
			inVal = GetControlledHurt(inVal);
		}
		health -= inVal;
		if (tellEnemiesMyHealth) {
			os.SetBountyHurt("bounty", health / (startHealth * 1f));
		}
		// If no player is left alive, health is held at 1 so the enemy cannot die; otherwise it is
		// clamped to 0 and the bounty is flagged dead.
		if (health <= 0) {
			if (os.playersNotDead()) {
				health = 0;
				os.bountyDead = true;
			} else {
				health = 1;
			}
		}
		if (health > 0) {
			gfx.SetHitColor(enemy.renderer);
			hitInt = 10;
			enemyHealthbar.Show(Mathf.Clamp(health / (startHealth * 1f), 0f, 1f), x, y - healthbarY, true);
			healthToAttack -= inVal;
			// Excess damage carries over because the meter is refilled with += rather than reset.
			if (healthToAttack <= 0 && status == PLAY) {
				healthToAttack += startHealthToAttack;
				ReactFromHurt(inVer, inVal);
				CommentHurt(inVer, inVal);
			} else {
				CommentHurt(inVer, inVal);
			}
		} else {
			// dontDie keeps the enemy alive at zero health; bosses still get ReactFromHurt.
			if (dontDie && isBoss) {
				ReactFromHurt(inVer, inVal);
				return true;
			}
			if (dontDie) {
				return true;
			}
			StopSoundLoopInstant(true);
			CalculateVictorySoundStart();
			SetCanBeHurt(false);
			status = "dying";
			time = 0;
			enemyHealthbar.HideBar();
			os.StopEnemiesHuntMode();
			if ((killSource == Hurt.Source.player1 && os.playerOnA && os.player.health == 1) || (killSource == Hurt.Source.player2 && os.playerOnB && os.playerB.health == 1)) {
				main.gameData.UnlockAchievement(Achievement.BossLastLife, 100u);
			}
		}
		return true;
	}

	/// <summary>
	/// Sums the durations of every dying pair except the last and starts victory 60 ticks before
	/// that point: {0,40,1,40,2,1000} gives 80, so 20.
	/// </summary>
	protected void CalculateVictorySoundStart() {
		int[] dyingAnim = anims["dying"];
		int duration = 0;
		for (int i = 0; i < dyingAnim.Length - 3; i += 2) {
			duration += dyingAnim[i + 1];
		}
		victoryStartTime = duration - 60;
	}

	protected override void FlameEffect() {
		// Flames are scattered across half the sprite width, centred, and up to 0.7 of its height.
		float width = enemy.renderer.bounds.size.x / myRes * 0.5f;
		float height = enemy.renderer.bounds.size.y / myRes * 0.7f;
		os.effects.AddEffect("flame", 3, -width / 2f + UnityEngine.Random.Range(0f, width), -UnityEngine.Random.Range(0f, height), 0f, 0f, 1, enemy.sprite, "Effects", 0, 0, null, 0, 1f, 1f);
	}

	protected override void StopBurning() {
		if (status != "dead") {
			gfx.SetNormalColor(enemy.renderer);
		}
	}

	/// <summary>
	/// Each tick advances burning, sparks and the hit flash. Sparks lose their tint at 30 ticks
	/// left; the hit tint set with hitInt 10 clears at 7, a three-tick flash.
	/// </summary>
	protected virtual void CheckHitFlash() {
		DoBurning();
		if (bzzLength > 0) {
			bzzLength--;
			if (bzzLength == 30) {
				gfx.SetNormalColor(enemy.renderer);
			}
			bzzTime++;
			if (bzzTime >= 10) {
				bzzTime = 0;
				float width = enemy.renderer.bounds.size.x / myRes * 0.3f;
				float height = enemy.renderer.bounds.size.y / myRes * 0.5f;
				os.effects.AddEffect(bzzVer == 0 ? "bzz" : "greenBzz", 3, -width / 2f + UnityEngine.Random.Range(0f, width), -UnityEngine.Random.Range(height - height * 0.5f, height * 2f), 0f, 0f, 1, enemy.sprite, "Effects", 0, 0, null, 0, 1f, 1f);
			}
		}
		if (hitInt > 0) {
			hitInt--;
			if (hitInt == 7 || hitInt == 0) {
				gfx.SetNormalColor(enemy.renderer);
			}
		}
	}

	protected virtual void ReactFromHurt(string inVer, int inVal) {
	}

	/// <summary>
	/// At tick 1, an enemy already standing on ground skips landing. Otherwise it scans 10 rows of
	/// 16 px down from y rounded down to 16, at x, x−10 and x+10, for ground with free space above.
	/// The ease takes |y−groundY|/2 ticks clamped to 20–28: y 100 landing at 144 takes 22. Landing
	/// movement starts after tick 100.
	/// </summary>
	protected virtual void DoLandOnDeath() {
		if (time == 1) {
			if (os.IsLocGround((int)x, (int)y + 1, false) && !os.IsLocGround((int)x, (int)y - 1, false)) {
				landOnDeath = false;
				return;
			}
			int startRow = (int)(y / 16f) * 16;
			for (int row = 0; row < 10; row++) {
				int groundY = startRow + row * 16;
				for (int side = 0; side < 3; side++) {
					int offset;
					if (side == 0) {
						offset = 0;
					} else if (side == 1) {
						offset = -1;
					} else {
						offset = 1;
					}
					if (os.IsLocGround((int)x + 10 * offset, groundY + 1, false) && !os.IsLocGround((int)x + 10 * offset, groundY - 2, false)) {
						int duration = (int)os.LimitVal(Mathf.Abs(y - groundY) / 2f, 20f, 28f);
						landEaseY = new Easing(0f);
						landEaseY.Start(y, groundY, duration, false, true, false);
						landEaseX = new Easing(0f);
						landEaseX.Start(x, (int)x + 10 * offset, duration, true, false, false);
						return;
					}
				}
			}
			landOnDeath = false;
			return;
		}
		if (time > 100 && enemy != null) {
			SetPos(landEaseX.FrameEvent(), landEaseY.FrameEvent());
			if (time == landEaseY.duration) {
				os.AddLandEffect((int)x - 15, (int)y, 1, false, true);
				os.AddLandEffect((int)x, (int)y, 1, false, true);
				os.AddLandEffect((int)x + 15, (int)y, 1, false, true);
			}
		}
	}

	/// <summary>
	/// Tick 1 plays the dying clip, pauses the game and sets up the camera ease. Later ticks run
	/// landing, blinking, victory and fades, and at tick 300 (boss) or 225, plus extraOutroTime,
	/// level completion starts.
	/// </summary>
	protected virtual void DoDying() {
		if (time == 1) {
			snd.PlayMenuSound(snd.levelClips["Dying" + enemyVersion], 1f);
			os.PauseGame(this, true);
			os.revivePlayer.Kill();
			if (IsBoss()) {
				enemy.SetLayer("Menu");
				enemy.SetSortingOrder(1002);
			}
			x = enemy.x;
			y = enemy.y;
			os.GetCamValues(0, x, y, false, 1f, -1f);
			os.objectMoveCam = true;
			if (IsBoss()) {
				main.GetFade().FadeIn(null, 90, 0);
				easeX.Start((int)os.camX, (int)((x + BossCamCenterX) * myRes - gfx.screenWidth / 2), 60, false, false, false);
				easeY.Start((int)os.camY, (int)(y + BossCamCenterY - os.camHeight / 2), 60, false, false, false);
			} else {
				float camTargetX, camTargetY;
				// An enemy outside the visible range moves the camera a third of the way toward
				// it; otherwise the camera holds still.
				if (!os.IsObjectInVisibleScreenRange(x, y, 30, 50)) {
					camTargetX = os.camX + (x * myRes - gfx.screenWidth / 2 - os.camX) / 3f;
					camTargetY = os.camY + (y - os.camHeight / 2) / 3f;
				} else {
					camTargetX = os.camX;
					camTargetY = os.camY;
				}
				easeX.Start((int)os.camX, (int)camTargetX, 60, false, false, false);
				easeY.Start((int)os.camY, (int)camTargetY, 60, false, false, false);
			}
			SetAnim("dying", false);
			snd.StopMusic();
		}
		if (landOnDeath) {
			DoLandOnDeath();
		}
		if (IsBoss() || os.objectMoveCam) {
			if (time > 0) {
				os.camX = easeX.FrameEvent();
				os.camY = easeY.FrameEvent();
			}
		}
		// For the first 100 ticks the sprite blinks: hit colour on ticks ending in 1, normal on
		// ticks ending in 5.
		if (blinkKill && time < 100) {
			if (time % 10 == 1) {
				gfx.SetHitColor(enemy.renderer);
			}
			if (time % 10 == 5) {
				gfx.SetNormalColor(enemy.renderer);
			}
		}
		if (time == victoryStartTime) {
			snd.PlayMenuSound(snd.audioClips["Victory"], 1f);
			os.TryStartVictoryAnim();
		}
		if (time == 180 && !IsBoss()) {
			os.TryStartVictoryAnim();
		}
		if (time > 245 + extraOutroTime && IsBoss()) {
			enemy.SetAlpha(1f - (time - (245f + extraOutroTime)) / 40f);
		}
		if (time == 196) {
			os.hud.StartFade(0, 30);
		}
		if (time > 195 && time <= 225 + extraOutroTime) {
			float fade = 1f - (time - (195 + extraOutroTime)) / 30f;
			enemyHealthbar.SetAlpha(fade);
			bountyName.SetAlpha(fade);
		}
		if (time == (IsBoss() ? 300 : 225) + extraOutroTime) {
			os.StartLevelDone();
			os.objectMoveCam = false;
		}
		UpdateAnim();
	}

	/// <summary>
	/// Boss handling here depends on the level number being 4, not on the isBoss field.
	/// </summary>
	private bool IsBoss() {
		return main.gameData.levelNr == 4;
	}

	/// <summary>
	/// Feeds current health to the score pool each frame and returns isOK.
	/// </summary>
	public override bool FrameEvent() {
		score.FrameEvent(health);
		return isOK;
	}

	protected void DoHurtControlFrameEvent() {
		hcSum = Mathf.Clamp(hcSum - hcFrame, 0f, hcBase);
		// Full multiplier with no recent damage (1.04 clamped to 1); 0.74 when hcSum is half of
		// hcBase; the 0.5 floor at full hcBase.
		hurtPercent = Mathf.Clamp(1.04f - hcSum / hcBase * 0.6f, 0.5f, 1f);
	}

	/// <summary>
	/// Adds the raw damage to hcSum but scales it by the multiplier from the last frame event, so
	/// the new damage only takes effect next tick.
	/// </summary>
	private int GetControlledHurt(int inVal) {
		hcSum += inVal;
		return (int)(inVal * hurtPercent);
	}

	/// <summary>
	/// hcBase ends up equal to the per-second amount, so SetHurtControl(120) decays 2 per tick and
	/// saturates at 120.
	/// </summary>
	protected void SetHurtControl(float inMaxHurtPerSecond) {
		hcFrame = inMaxHurtPerSecond / 60f;
		hcBase = hcFrame * 60f;
		useHurtControl = true;
	}

	protected virtual void ShowScorePopup(int inVal) {
		// -1000 marks an unset voice position; the popup then uses 0 horizontally and 30 px up.
		os.ShowScorePopup(inVal.ToString(), x + (voice.posX == -1000f ? 0f : voice.posX), y + (voice.posY == -1000f ? -30f : voice.posY), 1, true, null, 10000);
	}

	/// <summary>
	/// Hides the name plate when a second player joins, and always returns false.
	/// </summary>
	public override bool EventCall(string inVer, params float[] inVal) {
		if (inVer == "p2added" && bountyName != null) {
			bountyName.SetAlpha(0f);
		}
		return false;
	}
}
