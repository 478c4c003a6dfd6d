/*
 * Stands in for a dead player as a body lying in the level that the other player can revive before
 * a timer runs out. FrameEvent runs once per frame and dispatches on the status string:
 * waitPlayer, then waitReviving once a rescuer stands still nearby, startReviving from the first
 * action press, finishReviving after twelve presses, then playerFlying; the timesup and fadeOut
 * paths end it instead. Interact adds progress on each fresh press, gated by the clickDown latch
 * that InteractOff releases, while DoStartReviving drains it over time. The two signs are owned
 * here, started and cleared on state changes, and ticked from FrameEvent. StartRevivedPlayer
 * rebuilds the real player with the saved score.
 */
using UnityEngine;

public class RevivePlayer : PlayObject {

	Gfx				gfx;
	Game			game;

	public float	x;
	public float	y;

	float			toX;
	float			toY;
	float			speedY;

	Easing			easeX;
	Easing			easeY;
	
	/// <summary>
	/// State machine key. "idle" means not registered with the game, so Start registers the object
	/// only from this state, and Kill returns early from it.
	/// </summary>
	string			status = "idle";

	public int		dir;
	public int		time;
	public int		score;
	public int		bonusScore;

	GameObject		avatar;
	SpriteRenderer	avatarR;
	Vector3			pos;

	Sprite[]		frames;

	ReviveTimeSign	timeSign;
	ReviveSign		reviveSign;
	
	Player			player;
	public Player	deadPlayer;

	Emoticon		emoticon;

	public int		playerNr;
	public int		reviveTime;
	/// <summary>
	/// Revive presses collected so far, from 0 to 12. It decays in DoStartReviving, and reaching 12
	/// in Interact finishes the revive.
	/// </summary>
	int				reviveProgress;
	/// <summary>
	/// Frames since the last accepted press. Interact resets it and needs it above 3, so presses
	/// closer than four frames apart do not count.
	/// </summary>
	int				clickTime;
	bool			clickDown;
	int				bzzTime;
	/// <summary>
	/// Grace frames after a cancelled revive before DoWaitPlayer accepts the rescuer again.
	/// CancelReviving sets it to 10.
	/// </summary>
	int				startAgain;

	bool			interactOn;

	AudioSource		beepLoop;
	int				beepVersion = 1;
	float			beepPitch;

	int				showTime;
	Rect			moveRect;

	/// <summary>
	/// Limit on the Manhattan distance (|dx| + |dy|) between the body and the closest player, used
	/// both to start and to keep a revive.
	/// </summary>
	int				minDist = 50;
	bool			paused;
	float			lastHelpless;

	bool			animate;
	int				animTime;
	int				animVer;


// ---------------------------------------------

	public RevivePlayer(Main inMain) {
		
		main		= inMain;
		gfx			= main.gfx;
		game		= main.game;
		avatar		= gfx.MakeGameObject("RevivePlayer", null, 0, 0, gfx.levelSprite.transform, "Player", 1000);
		avatarR		= avatar.GetComponent<SpriteRenderer>();
		
		avatar.SetActive(false);
		
		emoticon	= new Emoticon(main, null, 2);

		timeSign	= new ReviveTimeSign(main, this);
		reviveSign	= new ReviveSign(main, this);
		
		easeX		= new Easing(0);
		easeY		= new Easing(0);
	}

// ---------------------------------------------

	public void Start(Player inPlayer) {

		showTime	= 0;
		bzzTime		= 0;

		beepPitch	= 0;
		beepVersion	= 2;

		frames		= inPlayer.avatar.legsSprites;
		x			= inPlayer.locX;
		y			= inPlayer.locY;
		dir			= inPlayer.playerDir;
		speedY		= 0;
		
		// Flips the stored direction when the dead player's legs are not showing frame 46, the
		// frame this body starts on.
		if (inPlayer.avatar.legsRenderer.sprite != frames[46]) dir = -dir;

		gfx.SetDirX(avatar, dir);

		playerNr		= inPlayer.playerNr;
		deadPlayer		= inPlayer;

		if (playerNr == 1) {
			score		= game.player1Score;
			bonusScore	= game.player1ScoreBonus;
		}
		else {
			score		= game.player2Score;
			bonusScore	= game.player2ScoreBonus;
		}

		animVer			= 1;
		animTime		= -30;
		Anim(46);
		animate			= true;

		avatar.transform.localPosition = inPlayer.avatar.playerPos;

		avatar.SetActive(true);
		SetAvatarAlpha(1);
		
		// Timer in frames. DoShowTime shows whole seconds, so the first displayed value is
		// floor(1259 / 60) = 20.
		reviveTime		= 1260;
		
		timeSign.StartSign();
		
		if (status == "idle") game.ActivatePlayObject(this);
		
		// The body is drawn on the Effects layer when a wall cell lies 8 pixels below it, and on
		// the Player layer otherwise.
		if (game.IsLocWall(x, y + 8, true, false, false)) {
			avatarR.sortingLayerName = "Effects";
		}
		else {
			avatarR.sortingLayerName = "Player";
		}
		
		game.EventCallActiveObjects("moveitemsforrevive", new float[]{inPlayer.locX, inPlayer.locY});
		
		status = "waitPlayer";
		isOK = true;
	}

// ---------------------------------------------

	void Anim(int inNr) {

		avatarR.sprite = frames[inNr];
	}

// ---------------------------------------------

	public override void Kill() {
	
		// Kill is also reached through Reset, so an already idle body skips the teardown a second
		// time.
		if (status == "idle") return;
		
		frames = null;

		timeSign.Clear();
		reviveSign.Clear();

		isOK = false;
		status = "idle";
		playerNr = 0;

		StopBeepLoop();
	}

// ---------------------------------------------

	void StopBeepLoop() {

		if (beepLoop) {
			// The pitch is set back before the loop goes back to the sound pool, because
			// DoStartReviving changes it.
			beepLoop.pitch = 1;
			main.snd.ReturnEnemyLoop(beepLoop, true);
			beepLoop = null;
		}
	}

// ---------------------------------------------

	public void StartFadeOut() {
		
		if (status == "idle" || status == "fadeOut") return;
		
		playerNr = 0;

		StopBeepLoop();

		timeSign.Clear();
		reviveSign.Clear();
		
		status = "fadeOut";
		time = 0;

		paused = false;
	}

// ---------------------------------------------

	void DoFadeOut() {
		
		time++;
		
		// The alpha holds at 1 until frame 80, then falls linearly to 0 at frame 140. For example,
		// time 110 gives 1 - 30 / 60 = 0.5.
		if (time > 80 && time <= 140) SetAvatarAlpha(1 - ((time - 80) / 60f));

		if (time == 140) {
			
			Reset();
		}
	}

// ---------------------------------------------

	void SetAvatarAlpha(float inVal) {

		Color	col = avatarR.color;
		col.a = inVal;
		avatarR.color = col;
	}

// ---------------------------------------------

	public void Reset() {

		// Scores are cleared before Kill, so a later StartRevivedPlayer cannot bring back stale
		// values. Kill still runs its teardown only when the status is not idle.
		playerNr		= 0;
		score			= 0;
		bonusScore		= 0;

		avatar.SetActive(false);
		SetAvatarAlpha(1);

		Kill();

		paused = false;
	}

// ---------------------------------------------

	public void Pause() {
		
		paused = true;
	}

// ---------------------------------------------

	public void Unpause() {
		
		paused = false;
	}

// ---------------------------------------------

	public override bool FrameEvent() {

		// A paused body returns true so the game keeps it registered without advancing it.
		if (paused) return true;

		if (player != null && player.gameStatus == "kill") {
			
			// If the rescuer dies while the revive animation is finishing, the dead player is
			// still brought back before this body is removed.
			if (status == "finishReviving") StartRevivedPlayer();

			Reset();
			return false;
		}

		if (status == "waitPlayer") {
			DoWaitPlayer();
		}
		else if (status == "waitReviving") {
			DoWaitReviving();
		}
		else if (status == "startReviving") {
			DoStartReviving();
		}
		else if (status == "finishReviving") {
			DoFinishReviving();
		}
		else if (status == "playerFlying") {
			DoPlayerFlying();
		}
		else if (status == "timesup") {
			DoTimesUp();
		}
		else if (status == "fadeOut") {
			DoFadeOut();
		}

		// Presses by the dead player's own keys make it call for help, at most once every two
		// seconds and only while no player voice is playing.
		if ((playerNr == 1 && (game.actionKey || game.jumpKey || game.duckKey || game.throwKey)) ||
			(playerNr == 2 && (game.actionKeyB || game.jumpKeyB || game.duckKeyB || game.throwKeyB))) {
			
			if (!main.snd.PlayerVoiceIsPlaying() && Time.time > lastHelpless + 2 && game.okMove) {
				
				lastHelpless = Time.time;
				main.snd.PlayPlayerLevelClip(game.GetPlayerFromNr(playerNr), "Helpless", false, true, true);
				emoticon.Start("P!", avatar, -13, -6, 90);
			}
		}
		
		// A state handler may have ended the body (DoTimesUp calls Kill, DoPlayerFlying calls
		// Reset), so physics and signs are skipped then.
		if (!isOK) return false;
		
		CheckFall();

		timeSign.FrameEvent();
		reviveSign.FrameEvent();
		
		return isOK;
	}

// ---------------------------------------------

	void CheckFall() {
		
		float	oldY = y;
		
		// Gravity adds 0.1 per frame. Landing on ground snaps y down to a multiple of 16. For
		// example, y 37.3 becomes 32.
		speedY += 0.1f;
		y += speedY;

		if (game.IsLocGround((int)x, (int)y)) {
			y = Mathf.FloorToInt(y / 16) * 16;
			speedY = 0;
		}
		
		moveRect = game.GetMoveObjectRect(x, y, 0);
		
		// Standing on a moving object puts the body on that object's top edge.
		if (moveRect != game.nullRect) {
			y = moveRect.yMin;
			speedY = 0;
		}

		// The sprite is drawn 4 pixels above the logical y, and it is only moved when y changed.
		if (y != oldY) gfx.SetPosY(avatar, y - 4);

	}

// ---------------------------------------------

	bool CheckMovingAway() {
		
		Player		closestP = game.GetClosestPlayer(x, y, true);
		float		dist = Mathf.Abs(closestP.locX - x) + Mathf.Abs(closestP.locY - y);

		// The revive is cancelled when the closest player leaves the range or moves sideways at
		// all. The return value tells the caller about the cancel.
		if (dist > minDist || closestP.speedX != 0) {

			CancelReviving();
			return true;
		}
		
		return false;
	}

// ---------------------------------------------

	void CancelReviving() {
		
		// These states are already past the point where a revive can be undone.
		if (status == "timesup" || status == "playerFlying") return;
		
		StopBeepLoop();

		time		= 0;
		bzzTime		= 0;
		beepPitch	= 0;
		status		= "waitPlayer";

		animate		= true;

		reviveSign.StartFadeOut();
		timeSign.StartSign();
		
		if (interactOn) EndInteract();

		// Uses the rescuer stored by StartInteract, so it needs a prior interaction.
		player.EndRevive(false);
		
		startAgain = 10;
	}

// ---------------------------------------------

	void DoShowTime() {

		// Turns frames into whole seconds, clamped at 0. The sound and HUD flash fire only when
		// the second changes; the third sound argument runs from 0 at 20 seconds to 1 at 0.
		int		val = Mathf.FloorToInt(reviveTime / 60f);
		if (val < 0) val = 0;
		
		if (showTime != val) {
			
			showTime = val;
			main.snd.PlayGameSound("TimeUp", 0, 1 - (showTime / 20f));
			main.game.hud.FlashCritical(deadPlayer.playerNr);

		}
	
	}

// ---------------------------------------------

	void DoWaitPlayer() {

		if (reviveTime > 0) {

			reviveTime--;
			
			DoShowTime();

			Player		closestP = game.GetClosestPlayer(x, y, true);
			float		dist = Mathf.Abs(closestP.locX - x) + Mathf.Abs(closestP.locY - y);

			// The closest player must be within range, standing still and alive. Within range but
			// moving only shows the action prompt, and out of range hides it.
			if (dist < minDist && closestP.speedX == 0 && closestP.health > 0) {

				if (startAgain > 0) {
					
					startAgain--;
					return;
				}
				
				StopAnim();
		
				status			= "waitReviving";
				time			= 0;
				timeSign.StartFadeOut();
				reviveSign.StartSign();
				reviveProgress	= 0;
				reviveSign.ShowReviveProgress(0);
				
				if (!interactOn) StartInteract(closestP);
				
				return;
			}
			else if (dist < minDist) {
				
				if (!interactOn) StartInteract(closestP);
			}
			else {
				
				if (interactOn) EndInteract();
			}
			
			if (animate) DoAnimate();
			
		}
		else {

			// When the time runs out the body freezes, the dead player's retirement message and
			// die clip play, and DoTimesUp ends it.
			StopAnim();

			timeSign.StartFadeOut();
			time = 0;
			status = "timesup";
			
			if (interactOn) EndInteract();
			
			PlayDieSound();
		}
	}

// ---------------------------------------------

	void StartIdleAnim() {
		
		Anim(46);
		// Chooses version 1 or 2, since the upper bound is exclusive, and waits 60 to 119 frames
		// before the next gesture.
		animVer = Random.Range(1, 3);
		animTime = -Random.Range(60, 120);
	}

// ---------------------------------------------

	void StopAnim() {
		
		Anim(46);
		animate = false;
	}

// ---------------------------------------------

	void DoAnimate() {
		
		// animTime starts negative, so the frames below play only after the delay. Version 1 ends
		// at 24 and version 2 ends at 60, each then scheduling the next idle wait.
		animTime++;
		
		if (animVer == 1) {
			
			switch (animTime) {
				
				case 0:		{ Anim(104);	break; }
				case 8:		{ Anim(105);	break; }
				case 16:	{ Anim(104);	break; }
				case 24:	{ StartIdleAnim();	break; }
			}
		}
		else
		if (animVer == 2) {
			
			switch (animTime) {
				
				case 0:		{ Anim(104);	break; }
				case 8:		{ Anim(105);	break; }
				case 15:	{ Anim(106);	break; }
				case 21:	{ Anim(107);	break; }
				case 27:	{ Anim(108);	break; }
				case 33:	{ Anim(107);	break; }
				case 39:	{ Anim(106);	break; }
				case 45:	{ Anim(105);	break; }
				case 52:	{ Anim(104);	break; }
				case 60:	{ StartIdleAnim();	break; }
			}
		}
	}

// ---------------------------------------------

	void StartInteract(Player inPlayer) {
		
		// Stores the rescuer. EndInteract, CancelReviving and the revive states all use this
		// reference later.
		player		= inPlayer;
		
		interactOn = true;
		game.actionButton.StartInteractObject(this, player.playerNr);
		
	}

// ---------------------------------------------

	void EndInteract() {
		
		interactOn = false;
		game.actionButton.EndInteractObject(player.playerNr);
	}

// ---------------------------------------------

	void DoTimesUp() {

		time++;

		// Ten frames after time runs out, the body is removed and the game moves on to the other
		// player.
		if (time == 10) {

			Kill();

			game.PlayerChange();
			game.hud.UpdateHud();
		}
		
	}

// ---------------------------------------------

	void PlayDieSound() {

		if (playerNr == 1) {
			game.showMessage.Show("Player1Retired");
		}
		else {
			game.showMessage.Show("Player2Retired");
		}

		main.snd.PlayPlayerLevelClip(game.GetPlayerFromNr(playerNr), "Die", true, false, false);
	}

// ---------------------------------------------

	void DoWaitReviving() {

		reviveTime--;

		DoShowTime();

		reviveSign.ShowReviveTime();

		if (reviveTime < 1) {

			reviveSign.StartFadeOut();

			time = 0;
			status = "timesup";
			PlayDieSound();

			emoticon.Stop();
			if (interactOn) EndInteract();
		}
		else {
			CheckMovingAway();
		}
	}

// ---------------------------------------------

	void DoStartReviving() {

		clickTime++;

		// With no accepted press, one point of progress drains every 40 frames, because Interact
		// resets clickTime on each press. Draining to 0 returns to waitReviving.
		if (clickTime % 40 == 39) {

			reviveProgress--;

			reviveSign.ShowReviveProgress(reviveProgress / 12f);

			if (reviveProgress < 1) {

				reviveProgress	= 0;
				player.EndRevive(true);

				bzzTime			= 0;
				time			= 0;
				status			= "waitReviving";

				StopBeepLoop();
				return;
			}
		}

		// The beep pitch steps by 0.5 per frame toward twice the progress. At progress 6 it
		// settles at 12, a pitch of 1 + 12 / 26 ≈ 1.46. Rising and falling use different clips,
		// and each switch keeps the playback position.
		if (beepPitch < reviveProgress * 2) {
			
			if (beepVersion == 2) {

				float	statTime			= beepLoop.time;
				beepVersion					= 1;

				beepLoop.clip				= main.snd.audioClips["ReviveBeep"];
				beepLoop.Play();
				beepLoop.time				= statTime;
			}

			beepPitch += 0.5f;
			beepLoop.pitch = 1 + (beepPitch / 26f);
		}
		else if (beepPitch > reviveProgress * 2) {
			
			if (beepVersion == 1) {

				float	statTime			= beepLoop.time;
				beepVersion					= 2;
				beepLoop.clip				= main.snd.audioClips["ReviveBeep2"];
				beepLoop.Play();
				beepLoop.time				= statTime;
			}

			beepPitch -= 0.5f;
			beepLoop.pitch = 1 + (beepPitch / 26f);
		}
		
		// Slides the rescuer toward a spot 3 pixels behind the body's facing.
		player.SetPlayerPos(game.SmoothTo(player.locX, x - (3 * dir), 4, 0.2f), y, 0);
		
		bzzTime++;
		
		// Once 30 frames have passed, each sixth frame has a 40% chance of a buzz effect and
		// sound.
		if (bzzTime > 30 && bzzTime % 6 == 0 && Random.value > 0.6f) {

			game.effects.AddEffect("revivebzz", 2, -2 * dir, -17, 0, 0, dir, player.avatar.playerLegs);
			
			main.snd.PlayGameSound("ReviveBuzz", 0, 1);
		}
		
		CheckMovingAway();
	}

// ---------------------------------------------

	void DoFinishReviving() {
		
		time++;

		// Scripted get-up timeline: sprites at frames 26 and 43, the get-up voice of the other
		// player number at frame 40, and the kick at frame 103.
		if (time == 26) avatarR.sprite = frames[48];
		if (time == 43) avatarR.sprite = frames[46];
		if (time == 40) main.snd.PlayPlayerLevelClip(game.GetPlayerFromNr(playerNr == 2 ? 1 : 2), "GetUp", false, true, true);

		if (time >= 103) {
			
			main.snd.PlayPunch();
			game.effects.AddEffect("smoke2", 4, x, y - 12, -dir, 0, dir);
			status = "playerFlying";
			time = 0;
			StartPlayerFlying();
		}
	}

// ---------------------------------------------

	void StartPlayerFlying() {

		toX			= x;
		toY			= y;
		
		float		kickX = 0;
		float		kickY = -3;
		
		// The kick strength depends on a clear landing spot: 2 for 60 pixels ahead, 1 for 30
		// pixels, otherwise 0 (straight up, with kickY -3).
		if (IsOkToLand(toX + 60 * dir, toY) && !game.CheckWallBetweenPoints(x, y, toX + 60 * dir, toY, false)) {

			kickX = 2;
		}
		else
		if (IsOkToLand(toX + 30 * dir, toY) && !game.CheckWallBetweenPoints(x, y, toX + 30 * dir, toY, false)) {
			
			kickX = 1;
		}
		
		StartRevivedPlayer(true, kickX, kickY);
	}

// ---------------------------------------------

	bool IsOkToLand(float inX, float inY) {

		// A spot is usable when there is ground 6 pixels below it and no wall 6 pixels above it.
		if (!game.IsLocGround((int)inX, (int)inY + 6)) return false;
		if (game.IsLocWall((int)inX, (int)inY - 6, true, false, false)) return false;

		return true;
	}

// ---------------------------------------------

	void DoPlayerFlying() {
		
		time++;

		if (time == 01) avatarR.sprite = frames[42];
		if (time == 08) avatarR.sprite = frames[41];
		// Starts a 20-frame vertical ease toward the stored target, and at frame 40 the rescuer is
		// released and the body reset.
		if (time == 20) easeY.Start(y, (int)toY, 20);
		
		x = easeX.FrameEvent();
		y = easeY.FrameEvent();
		
		gfx.SetPos(avatar, x, y);
		
		if (time == 40) {
			
			player.EndRevive(false);
			Reset();
		}
	}

// ---------------------------------------------

	public void StopReviving() {

		// Stopping during the finishing animation completes the revive at once. At any earlier
		// stage the revive is cancelled.
		if (status == "finishReviving") 	{
				
			StartRevivedPlayer();
			Reset();
		}
		else {
			
			CancelReviving();
		}
	}

// ---------------------------------------------

	void StartRevivedPlayer(bool inKick = false, float inSpeedX = 0, float inSpeedY = 0) {

		Player		p;
		
		if (playerNr == 1) {
			
			// The player is added off-screen at x -1000 and then moved onto the body, facing the
			// opposite direction. Health is half the start health rounded up, for example 5
			// becomes 3.
			game.AddPlayerOne(-1000, 0, true);
			
			game.player1Score		= score;
			game.player1ScoreBonus	= bonusScore;
			
			game.hud.ShowGameKills(1, false);
			game.hud.ShowGameScore(1, score, false);
			
			p = game.player;
		}
		else {
			
			game.AddPlayerTwo(-1000, 0, true);
			
			game.player2Score		= score;
			game.player2ScoreBonus	= bonusScore;

			game.hud.ShowGameKills(2, false);
			game.hud.ShowGameScore(2, score, false);

			p = game.playerB;
		}

		game.SetWeapon(p, "maingun", -1, false);
		p.SetPlayerPos(x, y, -dir);
		p.SetHealth(Mathf.CeilToInt(p.startHealth / 2f));
		p.StopFlash();

		if (inKick) {
			
			p.StartFromRevivedKick(dir, inSpeedX, inSpeedY);
			return;
		}
		
		p.StartFromRevivedGetUp(dir);
	}

// ---------------------------------------------

	public override bool Interact() {

		// Presses do nothing before a rescuer is in position or while the previous press is still
		// held.
		if (status == "waitPlayer") 		return true;
		if (clickDown)						return true;
		
		// The first press moves to startReviving and starts the beep loop.
		if (status == "waitReviving" && player.health > 0) {
			
			player.StartRevive(dir);
			
			status = "startReviving";

			StopBeepLoop();
			
			beepLoop = main.snd.StartEnemyLoop("ReviveBeep2", 0, "audio");
		}
		
		if (!clickDown && reviveProgress < 12 && clickTime > 3) {
			
			clickTime		= 0;
			reviveProgress++;
			
			reviveSign.ShowReviveProgress(reviveProgress / 12f);
			
			if (reviveProgress == 12) {

				reviveSign.StartFadeOut();

				player.StartReviveFinish();
				status	= "finishReviving";
				time	= 0;

				main.snd.PlayGameSound(deadPlayer.character == Character.MowMan ? "ReviveStartMowMan" : "ReviveStart", 0, 1);
				
				StopBeepLoop();
				
				interactOn = false;
				
				// Returning false here, with interactOn cleared, ends the interaction once
				// progress reaches 12.
				return false;
			}
		}
		
		clickDown = true;
		
		return true;
	}

// ---------------------------------------------

	public int GetActivePlayerSign() {

		// While the revive sign is showing, this returns the rescuer's number, the other player,
		// and -1 otherwise.
		if (!reviveSign.Showing()) return -1;

		if (playerNr == 1) 	return 2;

		return 1;
	}

// ---------------------------------------------

	public override bool InteractOff() {

		clickDown = false;
		
		return true;
	}

// ---------------------------------------------

	public void ReGenerateIconografy() {
		
		reviveSign.GenerateButtonArray();
	}

// ---------------------------------------------

	public void ReGenerateText() {
		
		reviveSign.GenerateText();
		timeSign.GenerateText();
	}

// ---------------------------------------------

}
