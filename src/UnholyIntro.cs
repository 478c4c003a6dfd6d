/*
 * Drives the boss's opening sequence as a per-frame state machine keyed on a status string. The
 * constructor picks one of three entries: a full intro timed against the speech music, a short
 * healthbar fill for arcade, or a direct jump to the final handover for continues. Each frame,
 * FrameEvent lets the skip button jump to that handover, then dispatches to the current phase.
 * Showname and arcadeintro both lead to gameon, which eases the camera to gameplay and unlocks
 * movement. Gameon then calls EndIntro on the system, which kills this object.
 */
using UnityEngine;

public class UnholyIntro {
	
	private Main main;
	private Gfx gfx;
	private Game game;
	private int myRes;
	private Snd snd;
	private UnholySystem unholySystem;
	private UnholyGoalie unholyGoalie;
	private UnholyCrowd unholyCrowd;
	private bool arcade;
	
	private string status;
	/// <summary>
	/// Frame counter for the current phase. Phases may start it negative so their events fall a set
	/// number of frames after entry.
	/// </summary>
	private int time;
	
	private Easing camEaseX;
	private Easing camEaseY;
	private float toCamX;
	private float toCamY;
	
	private int introNr;
	/// <summary>
	/// Frame times, on the speech music's clock at 60 frames per second, at which the matching
	/// anims entry starts. The null anim at the end closes the sequence.
	/// </summary>
	private int[] timeSync;
	private string[] anims;
	
	private int subtitleIndex;
	private GameText.Subtitle[] subtitles;
	
	private Boing camBoingX;
	private Boing camBoingY;
	
	private Vector2 camPos;
	private Easing unholyEaseX;
	private Easing unholyEaseY;
	
	public UnholyIntro(Main inMain, UnholySystem inUnholySystem, bool inContinue) {
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		myRes = gfx.myRes;
		snd = main.snd;
		unholySystem = inUnholySystem;
		unholyGoalie = unholySystem.unholyGoalie;
		unholyCrowd = unholySystem.crowd;
		
		arcade = main.gameData.gameMode == GameMode.Arcade;
		

		main.GetBlackbars().ShowBars();

		game.SetMoveOK(false, true);
		game.objectMoveCam = true;
		
		camBoingX = new Boing(0.2f, 0.9f);
		camBoingY = new Boing(0.4f, 0.8f);
		
		// Centres the camera horizontally on x 300 scaled by the resolution factor.
		int startX = 300 * myRes - gfx.screenWidth/2;
		int startY = 246 - game.camHeight/2;
		
		camEaseX = new Easing(startX);
		
		game.ResetPlayersKeys();
		
		if (inContinue || arcade) {
			camEaseY = new Easing(320 - game.camHeight/2);
			game.camX = camEaseX.FrameEvent();
			game.camY = camEaseY.FrameEvent();
			
			unholyGoalie.StartBossContinueHealthbar();
			
			unholyGoalie.SetDir(-1, false);
			unholyGoalie.SetPos(440f, 400f);
			unholyGoalie.SetAnim("idle", false);
			unholyGoalie.enemy.SetLayer("Enemies1");
			
			if (!inContinue && arcade) {
				status = "arcadeintro";
				// Starting at -20 puts the first arcade event, at time 10, thirty frames after
				// entry.
				time = -20;
				
				game.camX = camEaseX.FrameEvent();
				game.camY = camEaseY.FrameEvent();
				
			} else {
				status = "gameon";
				// DoGameOn increments before checking, so -90 makes its first frame -89. That
				// frame activates the goalie and walks the players to their start points.
				time = -90;
			}
			
			game.hud.skipButton.Disable();
			
		} else {
			game.hud.skipButton.Enable();
			
			camEaseY = new Easing(0);
			
			unholyEaseX = new Easing(300);
			unholyEaseY = new Easing(315);
			
			status = "intro";
			time = 0;
			
			game.camX = startX;
			game.camY = -100 - game.camHeight/2;
			
			float musicTime = snd.GetMusicTime();
			
			// Clamping the music time to 51 keeps the camera descent at least 60 frames long. With
			// the music at 30 s, it lasts 22 × 60 = 1320 frames and ends as the music reaches 52
			// s.
			float musicEnd = 52;
			if (musicTime > musicEnd) {
				musicTime = musicEnd-1;
			}
			
			camEaseY.Start(game.camY, startY, (int)((musicEnd - musicTime) * 60), false, false, true);
			
			subtitles = main.gameText.GetSubtitle("bounty2-5");
			subtitleIndex = 0;
			
			timeSync = new int[] {1800, 2298, 2895, 3375, 3745, 4591, 4890, 5286, 5622, 5868, 6282, 6450, 6732, 6924};
			
			anims = new string[] {"intro0","intro1","intro2","intro3","intro4","intro5","introidle","intro6","intro7","idle","intro8","idle","intro9", null};
			introNr = 0;
			
			unholySystem.unholyGoalie.StartBossHealthbar(true);
		}
	}
	
	public void Kill() {
		unholySystem = null;
		main = null;
		game = null;
		gfx = null;
		snd = null;
		
		camEaseY = null;
	}
	
	public void FrameEvent() {
		// Skipping jumps straight to the continue-style setup. Time -130 adds twenty frames of
		// music fade before the -89 activation in DoGameOn.
		if (game.hud.skipButton.FrameEvent(false)) {
			game.CheckpointFullHealth();
			game.SetCheckpoint(unholyGoalie.checkpointId, true, true);
			
			camEaseY = new Easing(320 - game.camHeight/2);
			game.camX = camEaseX.FrameEvent();
			game.camY = camEaseY.FrameEvent();
			main.GetFade().FadeOut(null, 40, 0);
			
			unholyGoalie.StartBossContinueHealthbar();

			unholyGoalie.SetDir(-1, false);
			unholyGoalie.SetPos(440f, 400f);
			unholyGoalie.SetAnim("idle", false);
			unholyGoalie.enemy.SetLayer("Enemies1");

			status = "gameon";
			time = -130;
		}

		if (status == "intro") {
			DoIntro();
			
		} else if (status == "showname") {
			DoShowName();
			
		} else if (status == "gameon") {
			DoGameOn();
			
		} else if (status == "arcadeintro") {
			DoArcadeIntro();
		}
	}
	
	private void DoIntro() {
		if (time == 0) {
			// Resyncs the intro clock to where the speech music already is, capped at 2200 so at
			// most the first timeSync entry is already due. Music at 30 s gives 1800, so intro0
			// starts on the first frame.
			time = Mathf.Min((int)(snd.GetMusicTime() * 60), 2200);
		}
		time++;
		
		game.camX = camEaseX.FrameEvent() + camBoingX.FrameEvent();
		game.camY = camEaseY.FrameEvent() + camBoingY.FrameEvent();
		
		// Past the opening stretch, drift of more than 30 frames (half a second) seeks the music
		// back to the intro clock.
		if (time > 1740 && Mathf.Abs(snd.GetMusicTime() * 60 - time) > 30) {
			snd.SetMusicTime(time / 60f);
		}
		
		if (subtitleIndex < subtitles.Length && time >= subtitles[subtitleIndex].startTime * 60) {
			float originalTime = subtitles[subtitleIndex].startTime;
			// Start time is zeroed so the voice shows this line at once, then restored so the
			// entry keeps its real timing.
			subtitles[subtitleIndex].startTime = 0;
			unholyGoalie.voice.Start((int)(subtitles[subtitleIndex].displayTime * 60), new GameText.Subtitle[] { subtitles[subtitleIndex] });
			subtitles[subtitleIndex].startTime = originalTime;
			subtitleIndex++;
		}
		
		// Only one entry is handled per frame, so if the clock is ahead, later due entries fire on
		// the following frames.
		if (time >= timeSync[introNr]) {
			if (anims[introNr] != null) {
				unholySystem.unholyGoalie.SetAnim(anims[introNr], false);
				introNr++;

				unholyCrowd.SetCrowd2Anim("CrowdIdle", 0);
			} else {
				status = "showname";
				time = 0;
				unholyGoalie.bountyName.StartMessage();
				return;
			}
		}
		
		// boss introduction animation events
		switch (introNr) {
			// Offsets below count frames since anims[introNr-1] started. Intro0 starts at 1800, so
			// the crowd rises at 2152 and cheers at 2160, before intro1 at 2298.
			case 1 :
				switch (time - timeSync[introNr-1]) {
					case 352 : unholyCrowd.SetCrowd2Anim("CrowdUpHalf", 0); break;
					case 360 : unholyCrowd.SetCrowd2Anim("CrowdCheer", 0); break;
				}
				break;
			case 2 :
				switch (time - timeSync[introNr-1]) {
					case 538 : unholyCrowd.SetCrowd2Anim("CrowdUpHalf", 0); break;
					case 547 : unholyCrowd.SetCrowd2Anim("CrowdUpFull", 0); break;
					case 562 : unholyCrowd.SetCrowd2Anim("CrowdUpHalf", 0); break;
					case 571 : unholyCrowd.SetCrowd2Anim("CrowdUpFull", 0); break;
					case 598 : unholyCrowd.SetCrowd2Anim("CrowdUpHalf", 0); break;
				}
				break;
			case 3 :
				switch (time - timeSync[introNr-1]) {
					case 366 : unholyCrowd.SetCrowd2Anim("CrowdUpHalf", 0); break;
					case 377 : unholyCrowd.SetCrowd2Anim("CrowdUpFull", 0); break;
					case 388 : unholyCrowd.SetCrowd2Anim("CrowdUpHalf", 0); break;
					case 399 : unholyCrowd.SetCrowd2Anim("CrowdUpFull", 0); break;
					case 412 : unholyCrowd.SetCrowd2Anim("CrowdUpHalf", 0); break;
					case 420 : unholyCrowd.SetCrowd2Anim("CrowdIdle", 0); break;
				}
				break;
			case 4 :
				switch (time - timeSync[introNr-1]) {
					case 295 : unholyCrowd.SetCrowd2Anim("CrowdUpHalf", 0); break;
					case 305 : unholyCrowd.SetCrowd2Anim("CrowdUpFull", 0); break;
					case 315 : unholyCrowd.SetCrowd2Anim("CrowdUpHalf", 0); break;
					case 325 : unholyCrowd.SetCrowd2Anim("CrowdUpFull", 0); break;
					case 350 : unholyCrowd.SetCrowd2Anim("CrowdUpHalf", 0); break;
					case 360 : unholyCrowd.SetCrowd2Anim("CrowdIdle", 0); break;
				}
				break;
			case 5 :
				switch (time - timeSync[introNr-1]) {
					case 572 : unholyCrowd.SetCrowd2Anim("CrowdUpHalf", 0); break;
					case 581 : unholyCrowd.SetCrowd2Anim("CrowdCheer", 0); break;
					case 847 : unholyCrowd.SetCrowd2Anim("CrowdUpHalf", 0); break;
				}
				break;
			case 6 :
				// One frame into intro5, the camera eases down to arena height over 180 frames.
				if (time - timeSync[introNr-1] == 1) {
					camEaseY.Start(game.camY, 320 - game.camHeight/2, 180, false, false, false);
				}
				break;
			case 8 :
				// 255 frames into intro6, the goalie rises from y 300 to 100 over 40 frames while
				// sliding from x 300 to 440 over 70.
				if (time - timeSync[introNr-1] == 255) {
					unholyEaseY.Start(300f, 100f, 40, false, false, true);
					unholyEaseX.Start(300f, 440f, 70, true, false, false);
				}
				break;
			case 9 :
				switch (time - timeSync[introNr-1]) {
					// Drops the goalie to the floor at 400 over 30 frames; the camera bounce at 31
					// comes just after it lands.
					case 1 : unholyEaseY.Start(100f, 400f, 30, false, true, false); break;
					case 10 : unholyGoalie.enemy.SetLayer("Enemies1"); break;
					case 31 : BounceCam(2f, 10f); break;
					case 224 : unholySystem.unholyGoalie.SetDir(-1, false); break;
					case 240 :
						break;
				}
				break;
			case 12 :
				if (time - timeSync[introNr-1] == 30) {
					snd.PlayPlayerLevelClip(game.player, "PlayerComment", true, true, false, null, main.gameText.GetSubtitle("bounty2-5" + main.gameData.player1Character));
				}
				break;
		}
		
		// The goalie's position follows both eases on every intro frame, so any position set
		// elsewhere during this phase is overwritten.
		unholySystem.unholyGoalie.SetPos(unholyEaseX.FrameEvent(), unholyEaseY.FrameEvent());
	}
	
	private void DoArcadeIntro() {
		time++;
		game.camX = camEaseX.FrameEvent() + camBoingX.FrameEvent();
		game.camY = camEaseY.FrameEvent() + camBoingY.FrameEvent();
		
		if (time == 10) {
			unholyGoalie.enemyHealthbar.SetAlpha(0);
			unholyGoalie.enemyHealthbar.SetHealth(0f, false);
			unholyGoalie.enemyHealthbar.SetLayer("Menu");
			unholyGoalie.bountyName.SetBossPos(true);
		}
		
		if (time > 10 && time <= 20) {
			// Alpha rises in tenths, from 0.1 at time 11 to 1 at time 20.
			unholyGoalie.enemyHealthbar.SetAlpha((time - 10) / 10f);
		}
		
		if (time == 20) {
			unholyGoalie.StartHealthBoostSound();
		}
		
		// Sixteen steps, one every five frames, fill the bar from 5/80 at time 25 to 80/80 at time
		// 100.
		if (time > 20 && time <= 100 && ((time - 20) % 5 == 0)) {
			unholyGoalie.enemyHealthbar.SetPart((time - 20) / 80f, 25, true);
		}
		
		if (time >= 120) {
			game.hud.skipButton.Disable();
			game.CheckpointFullHealth();
			game.SetCheckpoint(unholyGoalie.checkpointId, true, true);
			
			status = "gameon";
			time = -90;
		}
	}
	
	private void DoShowName() {
		time++;
		unholyGoalie.bountyName.FrameEvent();
		
		if (time == 50) {
			unholyGoalie.enemyHealthbar.SetAlpha(0);
			unholyGoalie.enemyHealthbar.SetHealth(0f, false);
		}
		if (time > 50 && time < 61) {
			unholyGoalie.enemyHealthbar.SetAlpha((time - 50) / 10f);
		}
		
		if (time == 60) {
			unholyGoalie.StartHealthBoostSound();
		}
		
		// Activation and voice happen here because gameon is entered at time 0, which skips its
		// own -89 activation.
		if (time == 110) {
			unholyGoalie.ActivateObject();
			unholyGoalie.PlayVoice("IntroEnemyUnholyGoalie", true, false, null);
		}
	
		// Sixteen steps fill the bar, from 0.0625 at time 65 up to 1 at time 140.
		if (time > 60 && time < 141 && ((time - 60) % 5 == 0)) {
			unholyGoalie.enemyHealthbar.SetPart((time - 60) / 80f, 25, true);
		}
		
		if (time == 160) {
			game.hud.skipButton.Disable();
			game.CheckpointFullHealth();
			game.SetCheckpoint(unholyGoalie.checkpointId, true, true);
			
			status = "gameon";
			time = 0;
		}
	}
	
	private void DoGameOn() {
		time++;
		
		game.camX = camEaseX.FrameEvent();
		game.camY = camEaseY.FrameEvent();
		
		if (time < -110) {
			// Runs only after a skip, for times -129 to -111, lowering volume from 0.95 to 0.05.
			snd.SetMusicVolume(1f - (time + 130) / 20f);
		}
		
		if (time == -89) {
			unholyGoalie.ActivateObject();
			unholyGoalie.PlayVoice("IntroEnemyUnholyGoalie", true, false, null);
			if (main.gameData.players == 2) {
				// With two players, player A's target is 10 units right of its start and player
				// B's 10 units left.
				if (game.playerOnA)
					game.player.MoveToPoint(game.player.startX + 10, game.player.startY, 1);
				if (game.playerOnB)
					game.playerB.MoveToPoint(game.playerB.startX - 10, game.playerB.startY, 1);
			} else {
				if (game.playerOnA)
					game.player.MoveToPoint(game.player.startX, game.player.startY, 1);
				if (game.playerOnB)
					game.playerB.MoveToPoint(game.playerB.startX, game.playerB.startY, 1);
			}
		}
		
		if (time == 1) {
			unholySystem.unholyGoalie.SetAnim("gameon", false);
			
			game.hud.HideKills();
		}
		
		// The camera eases to the gameplay framing over 60 frames. After that, the target is
		// refreshed every frame so the camera keeps following the players.
		if (time == 50) {
			camPos = game.GetCamValues(1, 0f, 0f, false, 1f, -1f);
			camEaseX.Start((int)game.camX, (int)camPos.x, 60, false, false, false);
			camEaseY.Start((int)game.camY, (int)camPos.y, 60, false, false, false);
		}
		
		if (time > 50) {
			camPos = game.GetCamValues(1, 0f, 0f, false, 1f, -1f);
			camEaseX.UpdateEndValue(camPos.x);
			camEaseY.UpdateEndValue(camPos.y);
		}
		
		if (time == 100) {
			main.GetBlackbars().FadeOut(null, 30);
			if (main.gameData.gameMode == GameMode.Arcade && game.TwoActivePlayers()) {
				unholyGoalie.bountyName.StartFadeOut();
			}
		}
		
		if (time >= 100) {
			unholyGoalie.bountyName.FrameEvent();
		}
		
		// Handover to gameplay. EndIntro kills this object and nulls its references, so it has to
		// stay the last call here.
		if (time == 130) {
			unholyGoalie.bountyName.SetBossPos(false);
			unholyGoalie.enemyHealthbar.SetBossBarTop(false);
			snd.SetMusicMixerGroup(snd.musicGroup);
			snd.StartGameMusicFromAddress("Audio/Music/UnholyLoop", 1, true, false, 0f);
			unholyCrowd.StartChant();
			game.SetMoveOK(true, true);
			game.timerActive = true;
			main.mainMenu.canChangePlayers = true;
			unholyGoalie.SetCanBeHurt(true);
			status = "done";
			unholySystem.EndIntro();
		}
	}
	
	private void BounceCam(float inX, float inY) {
		camBoingX.Start(inX);
		camBoingY.Start(inY);
	}
}
