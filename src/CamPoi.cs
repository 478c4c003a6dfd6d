/*
 * Drives camera offsets from points of interest. Rectangles loaded by Add wait in an idle list.
 * FrameEvent scans a slice of that list each frame and moves any rectangle containing the player,
 * or both players, to an active list. Position and timed entries ease an X/Y offset that is
 * combined into game.camPoiX and camPoiY. Wall entries reveal a hidden strip, either through the
 * game's hidden-area lists or by easing game.camLimitY. InitLevel must run before bottom walls
 * trigger, since it caches the base limit they ease from and restore.
 */
using UnityEngine;
using System.Collections.Generic;

public class CamPoi {
	
	// Object references
	Main main;
	Game game;
	Gfx gfx;
	/// <summary>
	/// Resolution multiplier copied from gfx; it scales X offsets only.
	/// </summary>
	int myRes;

	/// <summary>
	/// The Length counters mirror the list counts and must be kept in step on every Add and
	/// RemoveAt.
	/// </summary>
	List<Poi> poiIdle;
	int poiIdleLength = 0;
	/// <summary>
	/// Round-robin cursor into poiIdle, kept across frames so each frame resumes the scan where the
	/// last one stopped.
	/// </summary>
	int poiIdleNr = 0;
	List<Poi> poiActive;
	int poiActiveLength = 0;
	Vector2 playerPos = new Vector2(0, 0);
	Vector2 player2Pos = new Vector2(0, 0);
	Vector2 playerCenterPos;
	bool twoPlayers;
	bool active = false;
	/// <summary>
	/// Scratch offsets written by RunPosition and RunTimed, then overwritten with the combined
	/// result; minX to maxY collect the extremes over all active entries in one frame.
	/// </summary>
	float poiX;
	float poiY;
	float minX;
	float maxX;
	float minY;
	float maxY;
	float maxYpart = 1;
	
	/// <summary>
	/// Shared loop index: the Run methods remove the current entry with RemoveAt(i) and step i
	/// back, so they must only be called from the FrameEvent loop.
	/// </summary>
	int i;
	
	/// <summary>
	/// Base camera limit cached on level load; bottom walls ease away from it and restore
	/// game.camLimitY to it.
	/// </summary>
	float camLimitY;
	int camTopLimit;
	/// <summary>
	/// Start point of the current bottom wall's ease in; it can be lowered to the camera's Y when
	/// the ease restarts.
	/// </summary>
	float runCamLimitY;
	public bool touchOn;
	
	const int DEFAULT_STARTTIME = 120;
	
	public CamPoi(Main inMain) {
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		myRes = gfx.myRes;
		poiIdle = new List<Poi>();
		poiActive = new List<Poi>();
	}
	
	// Clear device-independent data between levels
	public void Clear() {
		poiIdle.Clear();
		poiIdleLength = 0;
		poiIdleNr = 0;
		poiActive.Clear();
		poiActiveLength = 0;
	}
	
	// Initialize/reset device-dependent data (runs on level load)
	public void InitLevel() {
		camLimitY = game.camLimitY;
		camTopLimit = game.camTopLimit;
		
		game.hud.UpdateTouchPauseButton();
	}
	
	// Add a camera action to list
	public void Add(Rect inRect, string inMode, float inMoveX, float inMoveY, int inVersion, int inDuration, int inStartTime, float inX1, float inX2, int inAlt, bool inForced) {
		Poi newPoi = new Poi();
		
		// Mode arrives as a numeric string; int.Parse throws on anything else.
		newPoi.mode = int.Parse(inMode);
		newPoi.rect = inRect;
		newPoi.version = inVersion;
		newPoi.x = inMoveX;
		newPoi.y = inMoveY;
		newPoi.run = true;
		newPoi.x1 = inX1;
		newPoi.x2 = inX2;
		newPoi.alt = inAlt;
		newPoi.forced = inForced;
		
		// Walls default to the bottom side and are always version 1.
		if (newPoi.mode == 3) {
			if (newPoi.alt == 0) {
				newPoi.alt = 4;
			}
			SetHiddenRect(newPoi);
			newPoi.version = 1;
		}
		
		// A zero start time means 120 frames; for timed entries this is both the ease length and
		// the counter's cap.
		if (inStartTime == 0) {
			inStartTime = DEFAULT_STARTTIME;
		}
		
		newPoi.duration = inDuration;
		newPoi.startTime = inStartTime;
		newPoi.endTime = inStartTime;
		newPoi.time = 0;
		
		poiIdle.Add(newPoi);
		poiIdleLength ++;
	}
	
	public void FrameEvent(bool instant = false) {
		twoPlayers = game.TwoActivePlayers();
		
		// Only a tenth of the idle list, rounded up, is tested per frame: with 25 idle entries, 3
		// are checked, so all are visited over 9 frames. Instant mode tests all of them and sets
		// the cursor to the end, so the first increment wraps it to 0.
		int checkAmount = Mathf.CeilToInt(poiIdleLength / 10f);
		if (instant) {
			checkAmount = poiIdleLength;
			poiIdleNr = poiIdleLength;
		}
		
		if (twoPlayers) {
			playerPos.x = game.player.locX;
			playerPos.y = game.player.locY;
			player2Pos.x = game.playerB.locX;
			player2Pos.y = game.playerB.locY;
			
			playerCenterPos.x = game.GetPlayerCenterX();
			playerCenterPos.y = game.GetPlayerCenterY();
		}
		else {
			playerPos.x = game.GetPlayerCenterX();
			playerPos.y = game.GetPlayerCenterY();
		}
		
		// During the intro the active player's start point stands in for the current location.
		if (game.levelIntro) {
			if (game.playerOnA) {
				playerPos.x = game.player.startX;
				playerPos.y = game.player.startY;
			}
			else {
				playerPos.x = game.playerB.startX;
				playerPos.y = game.playerB.startY;
			}
		}
		
		// Check if POI is triggered
		for (i = 0; i < checkAmount; i++) {
			
			if (++poiIdleNr >= poiIdleLength) {
				poiIdleNr = 0;
			}
			
			if (poiIdle[poiIdleNr].rect.Contains(playerPos)) {
				if (!twoPlayers || poiIdle[poiIdleNr].rect.Contains(player2Pos)) {
					//-- Start PointOfInterest
					StartPoi(poiIdle[poiIdleNr]);
					poiIdle.RemoveAt(poiIdleNr);
					poiIdleLength--;
					// Stepping the cursor back makes the next increment revisit the index that the
					// following entry has shifted into.
					poiIdleNr--;
				}
			}
		}
		
		if (active) {
			// Accumulators start at zero, so minX never rises above 0 and maxX never drops below
			// 0.
			poiX = poiY = minX = maxX = minY = maxY = 0;
			
			float poiActiveCount = 0;
			//-- Run PointOfInterests
			for (i = 0; i < poiActiveLength; i++) {
				Poi p = poiActive[i];
				
				if (p.mode == 1) {
					//-- Position
					RunPosition(p, instant);
					poiActiveCount++;
				}
				else if (p.mode == 2) {
					//-- Timed
					RunTimed(p, instant);
					poiActiveCount++;
				}
				else if (p.mode == 3) {
					//-- Wall
					RunWall(p, instant);
				}
			}
			
			// Wall entries are not counted; with only walls active, the offsets stay zero from the
			// reset above.
			if (poiActiveCount > 0) {
				// Sums the most negative and most positive offsets and passes those extremes as
				// the bounds: maxX 100 and minX -40 give 60.
				poiX = game.LimitVal(minX + maxX, minX, maxX);
				poiY = game.LimitVal(minY + maxY, minY, maxY);
			}
			else {
				if (poiActiveLength == 0) {
					active = false;
				}
			}
			
			// Offsets shrink as the players spread apart on an axis: a gap of 150 gives 0.5.
			float mul = game.LimitVal(1 - game.GetPlayersDistX() / 300f, 0, 1);
			float muly = game.LimitVal(1 - game.GetPlayersDistY() / 300f, 0, 1);
			
			game.camPoiX = poiX * mul;
			game.camPoiY = poiY * muly * (poiY > 0 ? maxYpart : 1);
		}
	}

	public void UpdateTouch(bool inTouch) {
		touchOn = inTouch;
		
		game.hud.UpdateTouchPauseButton();
		
		if (!active) return;
		// if touch on, Hidden areas can stop to a earlier time
		for (i = 0; i < poiActiveLength; i++) {
			Poi p = poiActive[i];
			if (p.mode == 3 && p.rect.Contains(playerPos)) {
				if (!twoPlayers || p.rect.Contains(player2Pos)) {
					// Time 1 restarts a bottom wall's ease in RunWall, where the start limit is
					// reset to the camera's Y if the camera sits above it.
					p.time = 1;
				}
			}
		}
	}
	
	void RunWall(Poi p, bool instant) {
		if (p.rect.Contains(playerPos)) {
			if (!twoPlayers || p.rect.Contains(player2Pos)) {
				if (p.alt == 4 && p.time < 90) {
					float hideMove = p.hiddenRect.y - game.camHeight;
					
					if (p.time < 2 && runCamLimitY > game.camY) {
						runCamLimitY = game.camY;
					}
					
					// In instant mode, or when the target lies beyond the start limit, the ease is
					// skipped by jumping to frame 90.
					if (instant || hideMove > runCamLimitY) {
						p.time = 90;
					}
					else {
						p.time++;
					}
					
					if (touchOn) {
						// Touch input shifts the target by 40, or by 20 when skipTouchMove is set.
						hideMove += (game.skipTouchMove) ? 20 : 40;
					}
					
					float progress = game.EaseInOut(p.time, 0f, 1f, 90);
					// Interpolates from the start limit toward the target over 90 frames.
					game.camLimitY = runCamLimitY + (hideMove - runCamLimitY) * progress;
					
					return;
				}
				// Non-bottom walls stay active with no per-frame work while the players remain
				// inside.
				return;
			}
		}
		
		// After the players leave, a bottom wall counts down, easing between the base limit and
		// the target until time reaches 0.
		if (p.alt == 4 && p.time > 0) {
			if (instant) {
				p.time = 0;
			}
			else {
				p.time--;
			}
			
			float progress = game.EaseInOut(p.time, 0f, 1f, 90);
			
			float hideMove = p.hiddenRect.y - game.camHeight;
			
			if (touchOn) {
				hideMove += (game.skipTouchMove) ? 20 : 40;
			}
			
			game.camLimitY = camLimitY + (hideMove - camLimitY) * progress;
		}
		else {
			// Walls go back to idle unconditionally so they can trigger again.
			poiActive.RemoveAt(i);
			poiActiveLength--;
			i--;
			
			EndHiddenArea(p);
			
			poiIdle.Add(p);
			poiIdleLength++;
		}
	}
	
	/// <summary>
	/// Runs after one bottom wall restores the base limit. Dropping other fully eased bottom walls
	/// from 90 to 88 sends them back through the ease branch of RunWall. That branch then rewrites
	/// game.camLimitY with their own target.
	/// </summary>
	void ResetActiveBottomWalls() {
		for (int j = 0; j < poiActiveLength; j++) {
			Poi p = poiActive[j];
			
			if (p.mode == 3 && p.alt == 4) { // bottom alt
				if (p.time == 90) {
					p.time = 88;
				}
			}
		}
	}
	
	//-- Position
	void RunPosition(Poi p, bool instant) {
		// Outside the rect the fade counter runs down one per frame; at 0 the entry leaves, and
		// only version 1 returns to idle.
		if (!p.rect.Contains(playerPos) || (twoPlayers && !p.rect.Contains(player2Pos))) {
			if (p.time > 0) {
				p.time--;
			}
			else {
				poiActive.RemoveAt(i);
				poiActiveLength--;
				i--;
				
				if (p.version == 1) {
					poiIdle.Add(p);
					poiIdleLength++;
				}
				return;
			}
		}
		else {
			if (p.time < 60) {
				p.time++;
			}
		}
		
		// Full strength between x1 and x2, ramping linearly toward the rect's edges: with rect.x 0
		// and x1 100, a player at x 25 gives 0.25.
		float progress = 1;
		if (!twoPlayers) {
			if (playerPos.x < p.x1) {
				float range = p.x1 - p.rect.x;
				progress = (playerPos.x - p.rect.x) / range;
			}
			else if (playerPos.x > p.x2) {
				float range = (p.rect.x + p.rect.width) - p.x2;
				progress = 1 - (playerPos.x - p.x2) / range;
			}
		}
		else {
			if (playerCenterPos.x < p.x1) {
				float range = p.x1 - p.rect.x;
				progress = (playerCenterPos.x - p.rect.x) / range;
			}
			else if (playerCenterPos.x > p.x2) {
				float range = (p.rect.x + p.rect.width) - p.x2;
				progress = 1 - (playerCenterPos.x - p.x2) / range;
			}
		}
		
		if (instant && p.time < 60) {
			p.time = 60;
		}
		// Scales by the fade counter, giving half strength after 30 frames inside.
		progress *= p.time / 60f;
		
		float yy = p.y;
		// With touch on, unforced entries add no vertical offset.
		if (touchOn && !p.forced) yy = 0;
		
		poiX = p.x * myRes * game.EaseInOut(progress, 0f, 1f, 1f);
		poiY = yy * game.EaseInOut(progress, 0f, 1f, 1f);
		
		if (poiX > maxX) maxX = poiX;
		if (poiX < minX) minX = poiX;
		if (poiY > maxY) maxY = poiY;
		if (poiY < minY) minY = poiY;
	}

	//-- Timed
	void RunTimed(Poi p, bool instant) {
		// While run is set and the players are inside, the counter climbs to startTime; otherwise
		// it counts down.
		if (p.run && p.rect.Contains(playerPos)) {
			if (!twoPlayers || p.rect.Contains(player2Pos)) {
				if (instant) {
					p.time = p.startTime;
				}
				else {
					if (p.time < p.startTime) {
						p.time++;
					}
				}
			}
			else {
				// Version 2 entries clear run on leaving, so re-entering no longer raises the
				// counter.
				if (p.run && p.version == 2)
					p.run = false;
				if (p.time > 0) p.time--;
			}
		}
		else {
			if (p.run && p.version == 2)
				p.run = false;
			if (p.time > 0) p.time--;
		}
		
		if (p.time > 0) {
			// Progress eases from 0 to 1 as time goes from 0 to startTime.
			float progress = game.EaseInOut(p.time, 0f, 1f, p.startTime);
			
			float yy = p.y;
			if (touchOn && !p.forced) yy = 0;
			
			poiX = p.x * progress * myRes;
			poiY = yy * progress;
			
			if (poiX > maxX) maxX = poiX;
			if (poiX < minX) minX = poiX;
			if (poiY > maxY) maxY = poiY;
			if (poiY < minY) minY = poiY;
		}
		else {
			// At zero the entry is removed; only version 1 returns to idle, and others are
			// dropped.
			poiActive.RemoveAt(i);
			poiActiveLength--;
			i--;
			
			if (p.version == 1) {
				poiIdle.Add(p);
				poiIdleLength++;
			}
		}
	}

	// Run event instantly
	public void Instant() {
		FrameEvent(true);
	}

	void StartPoi(Poi inPoi) {
		if (inPoi.mode == 3) {
			StartHiddenArea(inPoi);
		}
		poiActive.Add(inPoi);
		poiActiveLength ++;
		
		if (!active) active = true;
	}
	
	/// <summary>
	/// Builds a strip beyond one side of the rect: 64 units below, left or right, or 32 above. For
	/// example, rect (100, 200, 300, 50) with alt 4 gives (100, 250, 300, 64). Other alt values
	/// leave hiddenRect unset.
	/// </summary>
	void SetHiddenRect(Poi inPoi) {
		Rect r = inPoi.rect;
		
		if (inPoi.alt == 4) { // Bottom
			inPoi.hiddenRect = new Rect(r.x, r.y + r.height, r.width, 64);
		}
		else if (inPoi.alt == 2) { // Left
			inPoi.hiddenRect = new Rect(r.x - 64, r.y, 64, r.height);
		}
		else if (inPoi.alt == 3) { // Right
			inPoi.hiddenRect = new Rect(r.x + r.width, r.y, 64, r.height);
		}
		else if (inPoi.alt == 1) { // Top
			inPoi.hiddenRect = new Rect(r.x, r.y - 32, r.width, 32);
		}
	}
	
	/// <summary>
	/// Side walls and any non-bottom others register their strip with the game; bottom walls
	/// instead start from the cached base limit and drive camLimitY themselves.
	/// </summary>
	void StartHiddenArea(Poi inPoi) {
		if (inPoi.alt == 2 || inPoi.alt == 3) {
			game.AddHiddenAreaX(inPoi.hiddenRect);
		}
		else if (inPoi.alt == 4) {
			runCamLimitY = camLimitY;
		}
		else {
			game.AddHiddenAreaY(inPoi.hiddenRect);
		}
	}
	
	/// <summary>
	/// Mirrors StartHiddenArea; ending a bottom wall puts the base limit back, then re-arms other
	/// bottom walls so their limits are reapplied.
	/// </summary>
	void EndHiddenArea(Poi inPoi) {
		if (inPoi.alt == 2 || inPoi.alt == 3) {
			game.RemoveHiddenAreaX(inPoi.hiddenRect, inPoi.alt);
		}
		else if (inPoi.alt == 4) {
			game.camLimitY = camLimitY;
			ResetActiveBottomWalls();
		}
		else {
			game.RemoveHiddenAreaY(inPoi.hiddenRect);
		}
	}

	/// <summary>
	/// time is a frame counter whose range depends on mode: 0 to 60 for position, 0 to startTime
	/// for timed, 0 to 90 for bottom walls. x and y give the offset at full strength, and x1 and x2
	/// bound the span where position entries apply it fully.
	/// </summary>
	class Poi {
		public Rect rect;
		public int version; // 1 returns to idlePois and levels poi-logic upon leaving rect
		public int mode; // position = 1, timed = 2, wall = 3
		public float x;
		public float y;
		public int duration;
		public int startTime;
		public int endTime;
		public int time = 0;
		public bool run;
		public float x1; // edge max position
		public float x2; // edge max position
		public int alt;
		public Rect hiddenRect;
		public bool forced = false;
	}
}
