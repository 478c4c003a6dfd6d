/*
 * Handles damage, hit testing, scoring, player joining and leaving, and pooled visual effects for
 * the game. Damage flows from a Hurt.Standard or Hurt.Bomb through DoBeHurt into every hurtable
 * object and each active player, and the objects' CheckBeHurt results decide whether it landed.
 * The move, aim, bullet and object lists are each paired with a length counter that the add and
 * remove methods keep in step with the list, and the loops here bound themselves by those
 * counters. Score, kill and multiplier state is shared between AddKill, ScoreCounterAdd and the
 * HUD. Score popups and big explosions reuse fixed pools in rotation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public partial class Game : MonoBehaviour {
			
	/// <summary>
	/// Returns true if at least one target reported a hit. Non-player targets are tested before
	/// players, and a target in ignoreTargets is skipped without being tested.
	/// </summary>
	public bool DoBeHurt(Hurt.Standard inHurt) {
		var hit = false;
		if (inHurt.target == Hurt.Target.everyone || inHurt.target == Hurt.Target.nonPlayers) {
			
			// The loop index is a shared field, so a nested DoBeHurt started from inside a
			// CheckBeHurt call would overwrite it. Pushing the running index here and popping it
			// after the inner loop lets the outer pass resume where it stopped.
			if (hurtLoopIndex >= 0) {
				hurtLoopIndexStack.Add(hurtLoopIndex);
			}

			// Walks the list from the end down to index 0, so the loop leaves hurtLoopIndex at -1
			// when no outer pass is waiting to be restored.
			for (hurtLoopIndex = canBeHurtLength-1; hurtLoopIndex >= 0; hurtLoopIndex--) {
				if (inHurt.ignoreTargets != null && inHurt.ignoreTargets.Contains(canBeHurtArray[hurtLoopIndex])) {
					continue;
				}

				if (canBeHurtArray[hurtLoopIndex].CheckBeHurt(inHurt)) {
					hit = true;
				}
			}

			if (hurtLoopIndexStack.Count > 0) {
				hurtLoopIndex = hurtLoopIndexStack[hurtLoopIndexStack.Count-1];
				hurtLoopIndexStack.RemoveAt(hurtLoopIndexStack.Count-1);
			}
		}
		
		if (inHurt.target == Hurt.Target.everyone || inHurt.target == Hurt.Target.players) {
			if (playerOnA) if (player.CheckBeHurt(inHurt)) hit = true;
			if (playerOnB) if (playerB.CheckBeHurt(inHurt)) hit = true;
		}
		
		return hit;
	}
	
	/// <summary>
	/// Wraps the loose arguments in a Hurt.Standard and discards the hit result.
	/// </summary>
	public void DoBeHurt(float inX, float inY, string inVer, Hurt.Source inSource = Hurt.Source.undefined, Hurt.Target inTarget = Hurt.Target.everyone, bool inAlwaysHurt = false, List<GeneralObject> inIgnoreTargets = null) {
		Hurt.Standard standardHurt = new Hurt.Standard(inVer, inX, inY, inTarget, inSource, inAlwaysHurt, inIgnoreTargets);
		DoBeHurt(standardHurt);
	}
	
	/// <summary>
	/// Unlike DoBeHurt, this stops at the first target that reports a hit. Later targets and the
	/// players are then not tested at all.
	/// </summary>
	public bool CheckIfDoBeHurt(Hurt.Standard inHurt) {
		if (inHurt.target == Hurt.Target.everyone || inHurt.target == Hurt.Target.nonPlayers) {
			for (var i = 0; i < canBeHurtLength; i++) {
				if (canBeHurtArray[i].CheckBeHurt(inHurt)) return true;
			}
		}
		
		if (inHurt.target == Hurt.Target.everyone || inHurt.target == Hurt.Target.players) {
			if (playerOnA) if (player.CheckBeHurt(inHurt)) return true;
			if (playerOnB) if (playerB.CheckBeHurt(inHurt)) return true;
		}
		
		return false;
	}
	
	public bool CheckIfDoBeHurt(float inX, float inY, string inVer = "checkhit") {
		var standardHurt = new Hurt.Standard(inVer, inX, inY);
		return CheckIfDoBeHurt(standardHurt);
	}
	
	/// <summary>
	/// Returns only the first non-player object hit at the point and never tests the players. It
	/// returns null when nothing is hit.
	/// </summary>
	public GeneralObject GetCheckHitObject(float inX, float inY) {
		var standardHurt = new Hurt.Standard("checkhit", inX, inY);
		for (var i = 0; i < canBeHurtLength; i++) {
			if (canBeHurtArray[i].CheckBeHurt(standardHurt)) {
				// Logs when the counter and the list size disagree or the slot is empty. It still
				// returns the slot afterwards.
				if (canBeHurtLength > canBeHurtArray.Count || i >= canBeHurtArray.Count || canBeHurtArray[i] == null) Debug.LogError("CheckBeHurt error " + i + ", length:" + canBeHurtLength); 
				return canBeHurtArray[i];
			}
		}
		return null;
	}
	
	public void AddHitFlash(float inX, float inY) {		
		effects.AddEffect("hitflash", 2, inX, inY);
	}
	
	/// <summary>
	/// Same as AddLandEffect except for the smoke effect name and its placement. Here the "land"
	/// effect sits on the exact point with no offset.
	/// </summary>
	public void AddLandEffect2(int inX, int inY, int inDir = 1, bool inSplash = false, bool inSmoke = true) {		
		if (inSmoke) {
			effects.AddEffect("land", 5, inX, inY);
		}
		if (inSplash) {
			for (var i = 0; i < 2; i++) {
				// Each pass launches one debris piece to the left and one to the right, with a
				// horizontal speed of 0.25 to 0.75 and an upward speed of -2 to -0.5. The loop
				// runs twice, giving four pieces.
				flyingObjects.StartDebris(6, inX, inY, -0.5f * (0.5f + UnityEngine.Random.value * 1), -2 + UnityEngine.Random.value * 1.5f);
				flyingObjects.StartDebris(6, inX, inY, 0.5f * (0.5f + UnityEngine.Random.value * 1), -2 + UnityEngine.Random.value * 1.5f);
			}
			// Random.value*100 must exceed 70, so about three times in ten a type 5 piece is also
			// thrown in the inDir direction.
			if (UnityEngine.Random.value*100 > 70) flyingObjects.StartDebris(5, inX, inY, inDir * (0.5f + UnityEngine.Random.value * 1), -2 + UnityEngine.Random.value * 1.5f);
		}
	}
	
	public void AddLandEffect(int inX, int inY, int inDir = 1, bool inSplash = false, bool inSmoke = true) {		
		if (inSmoke) {
			// The smoke is shifted 8 left and 10 up from the landing point.
			effects.AddEffect("smoke2", 4, inX-8, inY-10);
		}
		if (inSplash) {
			for (var i = 0; i < 2; i++) {
				flyingObjects.StartDebris(6, inX, inY, -0.5f * (0.5f + UnityEngine.Random.value * 1), -2 + UnityEngine.Random.value * 1.5f);
				flyingObjects.StartDebris(6, inX, inY, 0.5f * (0.5f + UnityEngine.Random.value * 1), -2 + UnityEngine.Random.value * 1.5f);
			}
			if (UnityEngine.Random.value*100 > 70) flyingObjects.StartDebris(5, inX, inY, inDir * (0.5f + UnityEngine.Random.value * 1), -2 + UnityEngine.Random.value * 1.5f);
		}
	}
	
	public void AddSlideEffect(int inX, int inY, int inDir = 1, bool inSplash = false, bool inSmoke = true) {		
		if (inSmoke) {
			// Only this effect passes inDir on to the effect itself, so the slide puff can face
			// the direction of travel.
			effects.AddEffect("slide", 4, inX, inY, 0, 0, inDir);
		}
		if (inSplash) {
			for (var i = 0; i < 2; i++) {
				flyingObjects.StartDebris(6, inX, inY, -0.5f * (0.5f + UnityEngine.Random.value * 1), -2 + UnityEngine.Random.value * 1.5f);
				flyingObjects.StartDebris(6, inX, inY, 0.5f * (0.5f + UnityEngine.Random.value * 1), -2 + UnityEngine.Random.value * 1.5f);
			}
			if (UnityEngine.Random.value*100 > 70) flyingObjects.StartDebris(5, inX, inY, inDir * (0.5f + UnityEngine.Random.value * 1), -2 + UnityEngine.Random.value * 1.5f);
		}
	}
	
	/// <summary>
	/// A duplicate add is ignored, so the counter only grows when the list grows.
	/// </summary>
	public void AddMoveObject(GeneralObject inObj) {		
		if (moveObjectArray.IndexOf(inObj) > -1) return;
		moveObjectArray.Add(inObj);
		moveObjectLength++;
	}
	
	/// <summary>
	/// Objects that are not in the list are ignored. The counter drops only when an item was
	/// actually removed.
	/// </summary>
	public void RemoveMoveObject(GeneralObject inObj) {
		var tempNr = moveObjectArray.IndexOf(inObj);
		if (tempNr > -1) {
			moveObjectArray.RemoveAt(tempNr);
			moveObjectLength--;
		}
	}

	public void AddMovePlayObject(PlayObject inObj) {		
		if (movePlayObjectArray.IndexOf(inObj) > -1) return;
		movePlayObjectArray.Add(inObj);
		movePlayObjectLength++;
	}
	
	public void RemoveMovePlayObject(PlayObject inObj) {
		var tempNr = movePlayObjectArray.IndexOf(inObj);
		if (tempNr > -1) {
			movePlayObjectArray.RemoveAt(tempNr);
			movePlayObjectLength--;
		}
	}
	
	/// <summary>
	/// Every moving object and moving play object gets the player's previous and current positions.
	/// General move objects are processed first.
	/// </summary>
	public void CheckMoveObjects(float inTempX, float inTempY, float inLocX, float inLocY, Player inPlayer) {
		for (var i = 0; i < moveObjectLength; i++) {
			moveObjectArray[i].CheckMoveObject(inTempX, inTempY, inLocX, inLocY, inPlayer);
		}
		for (var i = 0; i < movePlayObjectLength; i++) {
			movePlayObjectArray[i].CheckMoveObject(inTempX, inTempY, inLocX, inLocY, inPlayer);
		}
	}
	
	/// <summary>
	/// Returns the moveVersion of the first move object whose hitRect contains the point, or null
	/// if none does.
	/// </summary>
	public string GetMoveObjectType(float inX, float inY) {
		for (var i = 0; i < moveObjectLength; i++) {
			if (moveObjectArray[i].hitRect.Contains(new Vector2(inX, inY))) return moveObjectArray[i].moveVersion;
		}
		return null;
	}
	
	/// <summary>
	/// slimX narrows a candidate rect on both sides before the test, but elevators are never
	/// narrowed. For example, x=100, width=32 and slimX=4 gives x=104, width=24. Rect is a struct,
	/// so the object's own hitRect is left unchanged.
	/// </summary>
	public Rect GetMoveObjectRect(float inX, float inY, int slimX = 0) {
		for (var i = 0; i < moveObjectLength; i++) {
			var tempRect = moveObjectArray[i].hitRect;
			if (slimX != 0 && moveObjectArray[i].moveVersion != "elevator") {
				tempRect.x += slimX;
				tempRect.width -= slimX*2;
			}
			if (tempRect.Contains(new Vector2(inX, inY))) return tempRect;
		}
		// nullRect is returned when no rect contains the point.
		return nullRect;
	}
	
	public void PlayerSlideToCover(Player inPlayer, float inX, float inY) {
		for (var i = 0; i < moveObjectLength; i++) {
			moveObjectArray[i].PlayerSlideToCover(inPlayer, inX, inY);
		}
	}
	
	/// <summary>
	/// inVer 1 adjusts player one against player two, and inVer 2 does the reverse. Player one is
	/// lifted two layers above a covering player two, while player two is lifted only one layer
	/// above a covering player one. When the other player is not in cover, the adjusted player's
	/// layer is reset to 0.
	/// </summary>
	public void checkCoverLocZ(int inVer) {
		if (inVer == 1 && playerOnB) {
			if (playerB.animCurrent == "cover") {
				player.avatar.SetLayerNr(playerB.avatar.GetLayerNr()+2);
			} else {
				player.avatar.SetLayerNr(0);
			}
		}
		if (inVer == 2 && playerOnA) {
			if (player.animCurrent == "cover") {
				playerB.avatar.SetLayerNr(player.avatar.GetLayerNr()+1);
			} else {
				playerB.avatar.SetLayerNr(0);
			}
		}
	}
	
	public void AddEnemyBullet(int inBulletId, float inX, float inY, float inSpeedX, float inSpeedY, int inDir, int inWeaponId, int inHurt = 1, bool inLiveOffScreen = false, int inHitMaterialVersion = 1, bool inShow = true) {
		var tempBullet = gfx.GetBullet();
		// Enemy bullets fly at 60 percent of the requested speed. For example, a speed of 10
		// becomes 6.
		inSpeedX *= 0.6f;
		inSpeedY *= 0.6f;
		tempBullet.Start(inBulletId, inX, inY, inSpeedX, inSpeedY,inDir, 0, inHurt, null, inWeaponId, multiplierMaxTime, inHitMaterialVersion, 0, 0, inShow);
		if (inLiveOffScreen) tempBullet.SetLiveOffScreen();
		bulletArray.Add(tempBullet);
		bulletLength++;
	}
	
	public void AddAimObject(GeneralObject inObj) {
		if (!aimObjectArray.Contains(inObj)) {
			aimObjectArray.Add(inObj);
			aimObjectLength++;
		}
	}
	
	public void RemoveAimObject(GeneralObject inObj) {
		var tempNr = aimObjectArray.IndexOf(inObj);
		if (tempNr == -1) return;
		aimObjectArray.RemoveAt(tempNr);
		aimObjectLength--;
	}
	
	/// <summary>
	/// Codes from all aim objects are combined into one result. A 1 overrides a 2 or 4, and codes 2
	/// and 4 both map to 2. Codes 3 and 5 are taken only when the player is not ducking, and once
	/// taken they lock the result. For example, the codes 2, 1, 3 give 3 when standing but 1 when
	/// inDuck is 1.
	/// </summary>
	public int CheckAimAtObject(int inPlayerDir, float inPlayerX, float inPlayerY, bool inNotClose = true, int inDuck = 0) {
		var tempVar = 0;
		var tempVer = 0;
		for (var i = 0; i < aimObjectLength; i++) {
			// GetAim is still called for every object, even after the result has been locked.
			tempVar = aimObjectArray[i].GetAim(inPlayerDir, inPlayerX, inPlayerY, inNotClose);
			// do nothing if 3 (safe) or 5 (safe_for_duck) is already confirmed
			if (tempVer == 3 || tempVer == 5) continue;
			// confirm 1 if 1
			if (tempVar == 1) tempVer = 1;
			// confirm 2 if not 1
			if (tempVar == 2 && tempVer != 1) tempVer = 2;
			// confirm 2 if not 1 (aim_slight)
			if (tempVar == 4 && tempVer != 1) tempVer = 2;
			// confirm 3 except if player is ducking
			if (tempVar == 3 && inDuck != 1) tempVer = 3;
			// confirm 5 except if player is ducking
			if (tempVar == 5 && inDuck != 1) tempVer = 5;
		}
		return tempVer;
	}
	
	// #####################
	// KillPlayerTwo
	// #####################
	
	private void KillPlayerTwo() {
		if (! playerOnB) return;
		
		// Health is capped at 1 first so the 100-power bomb below is enough to finish the player.
		if (playerB.health > 1) playerB.health = 1;
		// The bomb centre sits 2 units behind the player's facing direction, with the final flag
		// set to true.
		playerB.CheckBeHurt(new Hurt.Bomb(playerB.locX - (2 * playerB.playerDir), playerB.locY, 100, Hurt.Source.hostile, Hurt.Target.everyone, -1, true));
	}
	
	// #####################
	// KillPlayerOne
	// #####################
	
	private void KillPlayerOne() {
		if (! playerOnA) return;
		
		if (player.health > 1) player.health = 1;
		player.CheckBeHurt(new Hurt.Bomb(player.locX - (2 * player.playerDir), player.locY, 100, Hurt.Source.hostile, Hurt.Target.everyone, -1, true));
	}
	
	// #####################
	// PauseGame
	// #####################
	
	public bool PauseGame(bool inForce = false) {
		// Returns true if a menu is already open, without playing the sound or resetting keys
		// again.
		if (main.mainMenu.active != null) return true;
		
		if (main.mainMenu.StartPauseMenu(inForce)) {
			snd.PlayMenuSound(main.mainMenu.startSound,1.0f);
			PauseSoundObjects();
			ResetKeys();
			return true;
		}
		return false;
	}
	
	public void PauseSoundObjects() {
		for (var i = 0; i < objectLength; i++) {
			// The test compares the exact runtime type name, so a subclass of SoundObject would
			// not be matched.
			if (objectArray[i].GetType().Name == "SoundObject") objectArray[i].InteractOff();
		}
	}
	
	// #####################
	// RemoveCover
	// #####################
	
	public void RemoveCover(int inX, int inY) {
		for (var i = 0; i < objectLength; i++) {
			var tempObj = objectArray[i];
			if (tempObj.GetType().Name == "Cover" && (int)tempObj.x == inX && (int)tempObj.y == inY) {
				tempObj.InactivateObject();
				tempObj.Kill();
				// i is stepped back after RemoveAt so the element that slides into this slot is
				// still checked. Every Cover at the given whole-number position is removed.
				objectArray.RemoveAt(i);
				i--;
				objectLength--;
			}
		}
	}
	
	// #####################
	// JoinPlayerTwo
	// #####################
	
	public void JoinPlayerTwo(float inX = 0, float inY = 0) {
		if (playerOnB) return;
		
		var tempData = main.gameData.GetPlayerData(1);
		// A player-two record with no health is refilled to the start health and the HUD
		// refreshed, but player two is not added on this call.
		if (tempData.health <= 0) {
			tempData.health = player.startHealth;
			hud.UpdateHud();
			return;
		}
		
		AddPlayerTwo(inX, inY);
		// A stored health of 100 is replaced by player one's startHealth. Any other stored value
		// is used as it is.
		playerB.SetHealth(tempData.health == 100 ? player.startHealth : tempData.health);
	}
	
	// #####################
	// AddPlayerTwo
	// #####################
	
	public void AddPlayerTwo(float inX = 0, float inY = 0, bool inRevived = false) {
		if (playerOnB) return;
		
		playerOnB = true;
		playerB = new Player(main, 2);
		playerB.InitLevel(inX, inY, inRevived, true);

		// A score saved when player two left is restored only if it is positive, and the saved
		// copy is then cleared.
		if(this.deadPlayer2Score > 0) {
			this.player2Score = this.deadPlayer2Score;
			this.player2ScoreBonus = this.deadPlayer2ScoreBonus;
			this.deadPlayer2Score = this.deadPlayer2ScoreBonus = 0;
		}
		
		actionButton.UpdatePlayers();
		ResetPlayerKeys(2);
		hud.UpdateHud();
		
		// Only in Arcade mode are active objects told that player two has joined.
		if (main.gameData.gameMode == GameMode.Arcade) EventCallActiveObjects("p2added");
	}
	
	public void RemovePlayerTwo() {
		if (!playerOnB) {
			// When player two is not in play, any revive that is pending for player two is reset
			// instead.
			if (revivePlayer.playerNr == 2) revivePlayer.Reset();
			hud.UpdateHud();
			return;
		}
		playerOnB = false;
		playerB.Kill();
		playerALimitX = 0;
		playerBLimitX = 0;
		player2Score = 0;
		player2ScoreBonus = 0;
		actionButton.UpdatePlayers();
		hud.UpdateHud();
		CheckGameOver(false);
	}
	
	// #####################
	// AddPlayerOne
	// #####################
	
	public void RemovePlayerOne() {
		// Player one is removed only while player two is in play, so this method never leaves the
		// game with no player.
		if (!playerOnB) return;
		if (!playerOnA) return;
		playerOnA = false;
		player.Kill();
		playerALimitX = 0;
		playerBLimitX = 0;
		player1Score = 0;
		player1ScoreBonus = 0;
		actionButton.UpdatePlayers();
		hud.UpdateHud();
	}
	
	public void AddPlayerOne(float inX = 0, float inY = 0, bool inRevived = false) {
		if (playerOnA) return;
		playerOnA = true;
		player = new Player(main, 1);
		player.InitLevel(inX, inY, inRevived);

		if(this.deadPlayer1Score > 0) {
			this.player1Score = this.deadPlayer1Score;
			this.player1ScoreBonus = this.deadPlayer1ScoreBonus;
			this.deadPlayer1Score = this.deadPlayer1ScoreBonus = 0;
		}
		
		actionButton.UpdatePlayers();
		ResetPlayerKeys(1);
		hud.UpdateHud();
	}
	
	/// <summary>
	/// Both active and idle objects are told the new player count. Player-two signs are added only
	/// when the count becomes 2.
	/// </summary>
	public void PlayerChange() {
		for (var i = 0; i < objectLength; i++) {
			objectArray[i].ChangedPlayerNumber(main.gameData.players);
		}
		for (var i = 0; i < idleObjectLength; i++) {
			idleObjectArray[i].ChangedPlayerNumber(main.gameData.players);
		}
		if (main.gameData.players == 2) {
			gfx.AddPlayerTwoSigns();
		}
	}
	
	// #####################
	// IsShooting
	// #####################
	
	public bool IsShooting() {
		// Held fire counts only when the player's weapon is automatic and the player is in play.
		if (playerOnA && player.weaponAutomatic) {
			if (shootKey || shootHold > 0) return true;
		}
		if (playerOnB && playerB.weaponAutomatic) {
			if (shootKeyB || shootHoldB > 0) return true;
		}
		return false;
	}
	
	// #####################
	// Score
	// #####################
	
	public void ScoreFromPickup(int inPlayerNr, ScoreType inId, float inX, float inY) {
		// A Life pickup adds a continue instead of score and shows the text "Life".
		if (inId == ScoreType.Life) {
			main.gameData.continues++;
			hud.ShowContinues(true);
			ShowScorePopup("Life", inX, inY);
		} else {
			var tempVal = GetScoreValue(inId);
			AddToGameScore(inPlayerNr, tempVal);
			ShowScorePopup(tempVal.ToString(), inX, inY);
		}
	}
	
	/// <summary>
	/// Any type that is not listed, including Life, falls back to 250 points.
	/// </summary>
	public int GetScoreValue(ScoreType inId) {
		switch (inId) {
			case ScoreType.BronzeSkull: return 250;
			case ScoreType.SilverSkull: return 500;
			case ScoreType.SilverCoins: return 500;
			case ScoreType.SilverDollar: return 500;
			case ScoreType.SilverDonkey: return 500;
			case ScoreType.SilverWatch: return 500;
			case ScoreType.SilverCircuit: return 500;
			case ScoreType.GoldSkull: return 1000;
			case ScoreType.GoldCircuit: return 1000;
			case ScoreType.GoldCoins: return 1000;
			case ScoreType.GoldDollar: return 1000;
			case ScoreType.GoldWatch: return 1000;
			case ScoreType.GoldDonkey: return 1000;
			case ScoreType.BronzeCash: return 250;
			case ScoreType.SilverCash: return 500;
			case ScoreType.GoldBar: return 1000;
			case ScoreType.PearlNecklace: return 2000;
		}
		return 250;
	}
	
	public void AddToGameScore(int inPlayerNr, int inVal, int inBonus = 0) {
		if (inPlayerNr == 1) {
			// The bonus counts toward the total score and is also tracked on its own.
			player1Score += inVal + inBonus;
			player1ScoreBonus += inBonus;
			hud.ShowGameScore(1, player1Score, true);
		} else {
			player2Score += inVal + inBonus;
			player2ScoreBonus += inBonus;
			hud.ShowGameScore(2, player2Score, true);
		}
	}
		
	// #####################
	// Kill
	// #####################
	
	public void AddKill(int inPlayerNr = 0, int inVal = 1) {
		// The goal test uses the totals after this kill, and killsComplete makes it fire only
		// once. For example, with 9 of 10 kills, one more kill completes it.
		if (player1Kills + player2Kills + inVal >= killsNeeded && !killsComplete) {
			killsComplete = true;
			hud.ShowGameKills((inPlayerNr == 1 ? 2 : 1), false);
		}
		if (inPlayerNr == 1) {
			player1Kills += inVal;
			hud.ShowGameKills(1, true);
		} else if (inPlayerNr == 2) {
			player2Kills += inVal;
			hud.ShowGameKills(2, true);
		} else {
			// A player number other than 1 or 2 still adds the kill, but to the unclaimed count.
			// The goal test above already included it.
			unclaimedKills += inVal;
			Debug.LogWarning("Warning: Unclaimed kill recorded attributed to: " + inPlayerNr);
		}
		if (timerActive && gameStatus == "play") {
			// The player number is cast to Hurt.Source, so the kill is recorded under the matching
			// source value.
			killHistory.Add(new KillPoint((Hurt.Source) inPlayerNr, inVal, levelTime));
		}
		if (main.gameData.gameMode == GameMode.Arcade) hud.StartMultikillPopup(GetPlayersKillHistory(30), inPlayerNr);
	}
	
	// #####################
	// ScoreCounter
	// #####################
	
	public int ScoreCounterAdd(int inPlayerNr, string inkillType, int inKillWeapon, int inVal = 1) {
		var tempVal = 0;
		
		// The streak resets when more than multiplierMaxTime has passed since the last scored
		// kill. Otherwise inVal is added to the running streak.
		if (levelTime > recentMultiTime + multiplierMaxTime) {
			recentMultiCounter = 0;
		}
		recentMultiCounter += inVal;
		recentMultiTime = levelTime;
		var tempNr = scoreMultiplier;
		scoreMultiplier = Mathf.Clamp(recentMultiCounter, 1, 99);
		hud.ShowKillCounter(scoreMultiplier > tempNr);
		if (scoreMultiplier > 1) {
			// The streak bonus is 100 for each step above x1. For example, a third kill in the
			// chain gives multiplier 3 and a bonus of 200.
			tempVal += Mathf.Min((scoreMultiplier-1)*100,10000);
		}
		// A non-positive inVal still updates the multiplier state, but it returns 0 and skips the
		// combo checks.
		if (inVal <= 0) return 0;

		//hot swap
		var comboCount = CheckSwapCombo(new KillPoint((Hurt.Source) inPlayerNr, inkillType, inKillWeapon, inVal, levelTime));
		if (comboCount > 2) {
			hud.StartPopup(Popup.HotSwap); //combos of 3 or more
			tempVal += gameValues.GetBonusScore(Popup.HotSwap);
			// The history is indexed by player number minus one, so inPlayerNr must be 1 or 2
			// here.
			playerSwapHistory[inPlayerNr - 1].Clear();
		}

		//explosion kill
		if (inkillType == "bomb") {
			comboCount = CheckBombCombo(new KillPoint((Hurt.Source) inPlayerNr, inkillType, inKillWeapon, inVal, levelTime));
			if (comboCount >= 2) {
				// The popup is held back for one second after barrelKicked, but the bonus is still
				// added.
				if(Time.time - barrelKicked > 1f){ //combos of 2 or more
					hud.StartPopup(Popup.ExplosionKill);
				}
				tempVal += gameValues.GetBonusScore(Popup.ExplosionKill);
				playerBombHistory[inPlayerNr - 1].Clear();
			}
		} else if (inkillType == "fire" || inkillType == "flame") {
			hud.StartPopup(Popup.FireKill);
			tempVal += gameValues.GetBonusScore(Popup.FireKill);

		}
		
		return tempVal;
	}
	
	public void ResetScoreCounter() {
		recentMultiCounter = 0;
		var tempNr = scoreMultiplier;
		scoreMultiplier = 1;
		// The HUD is told the counter changed only when the multiplier was above 1 before the
		// reset.
		hud.ShowKillCounter(tempNr == scoreMultiplier ? false : true);
	}
	
	// #####################
	// ScorePopups
	// #####################
	
	private void SetScorePopups() {
		// Sets up 16 popups that are reused in rotation. The index starts at -1 so the first
		// ShowScorePopup uses slot 0.
		scorePopupLength = 16;
		scorePopupArray = new ScorePopup[scorePopupLength];
		for (var i = 0; i < scorePopupLength; i++) scorePopupArray[i] = new ScorePopup(main, i);
		scorePopupNr = -1;
	}
	
	public void ShowScorePopup(string inVal, float inX, float inY, int inVer = 1, bool inQuick = false, Transform inParent = null, int inBaseSortingOrder = 10000) {
		// The slot index wraps to 0 after 15, so the oldest popup is overwritten.
		scorePopupNr++;
		if (scorePopupNr >= scorePopupLength) scorePopupNr = 0;
		// The popup's y is clamped so it is never placed more than camY+camHeight-10.
		if (inY > camY+camHeight-10) inY = camY+camHeight-10;
		if (Time.time - scorePopupTime < 1) {
			// Popups shown less than a second apart are spread sideways using the scorePopupPos
			// table times 4. The table index cycles through 0 to 8.
			inX += scorePopupPos[scorePopupPosNr] * 4;
			scorePopupPosNr++;
			if (scorePopupPosNr > 8) scorePopupPosNr = 0;
		} else if (scorePopupPosNr > 0) scorePopupPosNr = 0;
		scorePopupArray[scorePopupNr].ShowScore(inVal, inX, inY, inVer, inQuick, inParent, inBaseSortingOrder);
		scorePopupTime = Time.time;
		for (var i = 0; i < scorePopupLength; i++) {
			if (i != scorePopupNr) {
				var tempScore = scorePopupArray[i];
				// reposition score
				if (Mathf.Abs(tempScore.x - inX) < 22 && tempScore.y < inY + 4) {
					tempScore.AddBoostY(1.6f);
				}
			}
		}
	}
	
	private void SetExplosions() {
		bigExplosionLength = 8;
		bigExplosionArray = new BigExplosion[bigExplosionLength];
		for (var i = 0; i < bigExplosionLength; i++) bigExplosionArray[i] = new BigExplosion(main);
		bigExplosionNr = -1;
	}
	
	public void StartBigExplosion(float inX, float inY, int inVer, float inSpeedX = 0, float inSpeedY = 0, string inLayer = "Effects", bool inSound = true, int inRotation = 0, int inWaitTime = 0, float inBouncePower = 1f, bool inDebris = true) {
		// Explosions come from a pool of 8 reused in rotation, so a ninth one restarts the oldest.
		bigExplosionNr++;
		if (bigExplosionNr >= bigExplosionLength) bigExplosionNr = 0;
		bigExplosionArray[bigExplosionNr].Start(inX, inY, inVer, inSpeedX, inSpeedY, inLayer, inDebris, inSound, inRotation, inWaitTime, inBouncePower);
	}
	
	public void StartBigExplosion(Hurt.Bomb inHurt, int inVer, float inSpeedX = 0, float inSpeedY = 0, string inLayer = "Effects", bool inSound = true, int inRotation = 0, int inWaitTime = 0, float inBouncePower = 1f, bool inDebris = true) {
		// The visual explosion is started at the bomb's original point. The damage point is
		// shifted only after that.
		StartBigExplosion((int)inHurt.x, (int)inHurt.y, inVer, inSpeedX, inSpeedY, inLayer, inSound, inRotation, inWaitTime, inBouncePower, inDebris);
		// Moving bombs push the damage point along their travel. For example, speedX>0 gives
		// rotation 90-90=0, so inVer 1 moves x by +16. With speedX 0 and rotation 0, rotation
		// becomes -90, so y moves by -16.
		if (inSpeedX > 0) inRotation = 90;
		else if (inSpeedX < 0) inRotation = -90;
		inRotation -= 90;
		if (inVer == 1) {
			inHurt.x += Mathf.Cos(inRotation * Mathf.Deg2Rad) * 16;
			inHurt.y += Mathf.Sin(inRotation * Mathf.Deg2Rad) * 16;
		} else if (inVer == 2) {
			inHurt.x += Mathf.Cos(inRotation * Mathf.Deg2Rad) * 8;
			inHurt.y += Mathf.Sin(inRotation * Mathf.Deg2Rad) * 8;
		} else if (inVer == 3) {
			// inVer 3 ignores the rotation and moves the damage point straight 24 up.
			inHurt.y -= 24;
		}
		DoBeHurt(inHurt);
	}
	
	// #####################
	// CheckBulletComing
	// #####################
	
	public bool CheckBulletComing(float inX, float inY, float inHeight) {
		for (var i = 0; i < bulletLength; i++) {
			var tempObj = bulletArray[i];
			// A bullet counts as coming when it is on one side of inX and moving toward it. Its y
			// must also lie strictly between inY-inHeight and inY.
			if ((tempObj.x < inX && tempObj.direction == 1) || (tempObj.x > inX && tempObj.direction == -1)) {
				if (tempObj.y < inY && tempObj.y > inY-inHeight) {
					return true;
				}
			}
		}
		return false;	
	}
	
	private void ClearBullets() {
		// The count is taken before the loop, so KillBullet(0) is called exactly once for each
		// bullet counted at the start.
		int tempInt = bulletLength;
		for (var i = 0; i < tempInt; i++) {
			KillBullet(0);
		}
	}
}
