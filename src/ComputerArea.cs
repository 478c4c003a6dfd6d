/*
 * Runs the area-selection stage of the computer map. Start builds four area locations on a
 * scrolling area sprite plus their background animations, and FrameEvent, called once per frame,
 * dispatches on the status string between selecting, easing the view to another area and unlocking
 * a newly reached one. Keys, drags and arcade touch buttons all lead into StartMoveToArea, which
 * acts only while status is "selectStage" and no ease is running. The shared time counter is reset
 * on each status change and drives the timed steps inside each state. ClickStart either launches
 * the brief or the level and then calls Stop, or handles a refused entry.
 */
using UnityEngine;

public class ComputerArea {

	private Main main;
	private Gfx gfx;
	private Snd snd;
	private Transform parent;
	private SpriteObject screenOverlay;
	private SpriteObject area;
	private ComputerMap.BcAnim[] backgroundAnimations;
	private Easing easeX;
	private Easing easeY;
	/// <summary>
	/// Time.time of the last refused entry, used to ignore repeat clicks for one second.
	/// </summary>
	private float accessDeniedTime;
	/// <summary>
	/// Counts refused clicks; after the first, the next click moves to an unlocked lower area
	/// instead.
	/// </summary>
	private int accessAttempts;
	public string status;
	/// <summary>
	/// Frame counter within the current status; each state acts on specific values of it.
	/// </summary>
	private int time;
	private ComputerMap computerMap;
	private ComputerAreaWindow computerAreaWindow;
	public int areaNr;
	/// <summary>
	/// Area left most recently, whose darkening overlay FrameEvent fades back in until Fade reports
	/// it done.
	/// </summary>
	private ComputerAreaLocation fadingArea;
	private int areaLenght;
	private ComputerAreaLocation[] areas;
	private bool rightButtonActive;
	private bool leftButtonActive;
	private bool dragActive;
	private Vector2 dragStart;
	private int shineTime;
	private bool access = true;
	/// <summary>
	/// Arcade button currently under the touch, or -1 when there is none.
	/// </summary>
	private int arcadeButtonSelected = -1;

	/// <summary>
	/// Shorthand that supplies main and the map's sprite sheet to every background animation.
	/// </summary>
	private ComputerMap.BcAnim BcAnim(Transform inTransform, int inX, int inY, params int[] inAnim) {
		return new ComputerMap.BcAnim(main, computerMap.sprites, inTransform, inX, inY, inAnim);
	}

	public ComputerArea(Main inMain, ComputerMap inComputerMap) {
		main = inMain;
		gfx = main.gfx;
		snd = main.snd;
		computerMap = inComputerMap;
		parent = computerMap.screen.transform;
		easeX = new Easing(0);
		easeY = new Easing(0);
		computerAreaWindow = new ComputerAreaWindow(main, inComputerMap);
	}

	/// <summary>
	/// area is non-null only between Start and Stop, so Stop runs only while the screen is still
	/// built.
	/// </summary>
	public void Kill() {
		if (area != null) {
			Stop();
		}
		computerAreaWindow.Kill();
		computerAreaWindow = null;
		computerMap = null;
	}

	/// <summary>
	/// Must run before FrameEvent; the constructor only creates the eases and the window.
	/// </summary>
	public void Start() {
		areaLenght = 4;
		area = new SpriteObject(main, "area", computerMap.sprites[22], -111, 21, parent, "Menu", 0, 1f, 1f, false);
		screenOverlay = new SpriteObject(main, "overlay", computerMap.sprites[29], 0, 0, parent, "Menu", 50, 1f, 1f, false);
		// In arcade mode the second and third locations sit 10 units lower, and each location also
		// shifts itself 24 units left in its constructor.
		areas = new ComputerAreaLocation[] {
			new ComputerAreaLocation(main, area.sprite.transform, 29, 14, 73, -15, computerMap.sprites[25], 58, 183, main.gameData.GetAreaState(0), computerMap.arcade),
			new ComputerAreaLocation(main, area.sprite.transform, 175, computerMap.arcade ? 86 : 76, -57, -52, computerMap.sprites[26], 155, 81, main.gameData.GetAreaState(1), computerMap.arcade),
			new ComputerAreaLocation(main, area.sprite.transform, 288, computerMap.arcade ? 34 : 24, -182, -19, computerMap.sprites[27], 275, 183, main.gameData.GetAreaState(2), computerMap.arcade),
			new ComputerAreaLocation(main, area.sprite.transform, 514, 207, -335, -29, computerMap.sprites[28], 359, 85, main.gameData.GetAreaState(3), computerMap.arcade)
		};
		backgroundAnimations = new ComputerMap.BcAnim[] {
			BcAnim(areas[0].sprite.GetTransform(), 92, 109, new int[] {
				-1, 26, 129, 2, 128, 5, 129, 3, -1, 6, 127, 2, 19, 5, 127, 3
			}).SetOrder(9),
			
			BcAnim(areas[0].sprite.GetTransform(), 38, 115, new int[] {
				132, 2, 133, 5, 132, 3, -1, 6, 130, 2, 131, 5, 130, 3, -1, 25
			}),
			BcAnim(areas[0].sprite.GetTransform(), 55, 58, new int[] {
				249, 3, 250, 3, 251, 3
			}),
			BcAnim(areas[0].sprite.GetTransform(), 77, 67, new int[] {
				252, 3, 253, 3
			}),

			BcAnim(areas[1].sprite.GetTransform(), 5, 59, new int[] {
				188, 3, 189, 3, 190, 3, 191, 3, 192, 3, 193, 3, 194, 3, 195, 3, 196, 3, 197, 3, 198, 3, 199, 3, 200, 3, 201, 3, 202, 3, 
				203, 3, 204, 3, 205, 3, 206, 3, 207, 3, 208, 3, 209, 3, 210, 3, 211, 3, 212, 3, 213, 3, 214, 3, 215, 3, 216, 3, 217, 3, 
				218, 3, 219, 3, 220, 3, 221, 3, 222, 3, 223, 3, 224, 3, 225, 3, 226, 3, 227, 3, 228, 3, 229, 3, 230, 3, 231, 3, 232, 3, 
				233, 3, 234, 3, 235, 3, 236, 3, 237, 3, 238, 3
			}),
			BcAnim(areas[1].sprite.GetTransform(), 81, 19, new int[] {
				239, 2, 240, 2, 239, 2, -1, 22, 239, 2, 240, 2, 239, 2, 240, 2, 239, 2, 240, 2, 239, 2, 240, 2, 239, 2, 240, 2, 239, 2, -1, 17, 
				239, 2, 240, 2, 239, 2, -1, 4, 239, 2, 240, 2, 239, 2, -1, 13, 239, 2, 240, 2, 239, 2, -1, 13, 239, 2, 240, 2, 239, 2,  240, 2, 
				239, 2, 240, 2, 239, 2, 240, 2, 239, 2, 240, 2, 239, 2, 240, 2, 239, 2, 240, 2, 239, 2, 240, 2, 239, 2, 240, 2, 239, 2, 240, 2, 
				239, 2, 240, 2, 239, 2, 240, 2, 239, 2, 240, 2, 239, 2, 240, 2, 239, 2, 240, 2, -1, 20
			}),
			BcAnim(areas[1].sprite.GetTransform(), 50, 125, new int[] {
				241, 6, 242, 6, 243, 6, 244, 6, 245, 6, 246, 6, 247, 6, 248, 6
			}),

			BcAnim(areas[2].sprite.GetTransform(), 67, 0, new int[] {
				254, 7, 255, 7, 256, 7, 257, 7
			}),
			BcAnim(areas[2].sprite.GetTransform(), 102, 109, new int[] {
				258, 4, 259, 4, 260, 4, 261, 4
			}),

			BcAnim(areas[3].sprite.GetTransform(), -27, -122, new int[] {
				262, 10, 263, 8, 264, 7, 265, 6, 266, 5, 267, 5, 268, 5, 269, 5, 270, 6, 271, 8, 272, 10, 271, 8, 270, 6, 269, 5, 268, 5, 267, 5, 266, 5, 265, 6, 264, 7, 263, 8
			}),
			BcAnim(areas[3].sprite.GetTransform(), -84, -117, new int[] {
				-1, 15, 273, 60, -1, 45
			}),
			BcAnim(areas[3].sprite.GetTransform(), 31, -98, new int[] {
				-1, 30, 274, 60, -1, 30
			}),
			BcAnim(areas[3].sprite.GetTransform(), 30, -55, new int[] {
				-1, 60, 275, 60
			}),
			BcAnim(areas[3].sprite.GetTransform(), 3, -133, new int[] {
				276, 60, -1, 60
			}),
			BcAnim(areas[3].sprite.GetTransform(), 11, -100, new int[] {
				-1, 40, 277, 20, 278, 20, 279, 20, 280, 20, 281, 20, 282, 20, -1, 20, 282, 20, -1, 20, 282, 20
			}),
			BcAnim(areas[3].sprite.GetTransform(), -52, -113, new int[] {
				283, 15, 284, 15, 285, 15, 286, 15, 287, 15, 288, 15, 289, 45, -1, 15
			}),
			BcAnim(areas[3].sprite.GetTransform(), -60, -45, new int[] {
				290, 20, 291, 20, 292, 20, 293, 20, 294, 60, -1, 20
			}),
			BcAnim(areas[3].sprite.GetTransform(), -77, -83, new int[] {
				295, 60, -1, 15, 295, 15, -1, 15
			}),
			BcAnim(areas[3].sprite.GetTransform(), -21, -42, new int[] {
				296, 30, -1, 30
			}),
			BcAnim(areas[3].sprite.GetTransform(), 29, -95, new int[] {
				297, 60, -1, 11, 297, 11, -1, 11, 297, 11, -1, 11, 297, 11, -1, 11
			}),
			BcAnim(areas[3].sprite.GetTransform(), 2, -126, new int[] {
				-1, 40, 298, 40
			}),
			BcAnim(areas[3].sprite.GetTransform(), -44, -75, new int[] {
				299, 20, 300, 20, 301, 40, -1, 40
			}),
			BcAnim(areas[3].sprite.GetTransform(), 37, -89, new int[] {
				302, 29, 303, 7, 304, 7, 305, 7, 306, 7, 305, 7, 304, 7, 303, 7
			}),
			BcAnim(areas[3].sprite.GetTransform(), -12, -169, new int[] {
				307, 8, 308, 8, 309, 8, 310, 8, 311, 8, 312, 8, 313, 8, 314, 8, 313, 8, 312, 8, 311, 8, 310, 8, 309, 8, 308, 8
			}),
			BcAnim(areas[3].sprite.GetTransform(), -14, -189, new int[] {
				315, 5, 316, 5, 315, 5
			})
		};
		area.SetActive(true);
		screenOverlay.SetActive(true);
		computerAreaWindow.Start();
		areaNr = main.gameData.GetAreaNr();
		area.SetPos(areas[areaNr].camX, areas[areaNr].camY);
		if (computerMap.arcade) {
			computerMap.UpdateArcadeButtons(areaNr);
		}
		// With four areas, area 0 disables the left button and area 3 disables the right one.
		rightButtonActive = (areaNr != (areaLenght - 1));
		leftButtonActive = (areaNr != 0);
		computerMap.computerKeys.SetActiveKeys(leftButtonActive, rightButtonActive, true, true, false, false);
		status = "selectStage";
		time = 0;

		area.SetPos(areas[areaNr].camX, areas[areaNr].camY);

		// When returning after an area was completed, the next area is relocked so the unlock
		// sequence can reveal it, and a move right starts. DoMoveToArea sees the same map status
		// on arrival and switches to unlockArea.
		if (main.gameData.GetMapStatus() == "areacomplete") {
			if (areaNr < areaLenght - 1) {
				areas[areaNr + 1].Lock();
			}
			StartMoveRight();
		} else {
			main.gameData.SetMapStatus("area");
		}
	}

	/// <summary>
	/// Tears down what Start built. Status becomes "idle", which also makes StartMoveToArea refuse
	/// until Start runs again.
	/// </summary>
	public void Stop() {
		computerAreaWindow.Stop();
		screenOverlay.Kill();
		screenOverlay = null;
		for (int i = 0; i < areaLenght; i++) {
			areas[i].Kill();
			areas[i] = null;
		}
		areas = null;
		areaLenght = 0;
		if (backgroundAnimations != null) {
			for (int i = 0, j = backgroundAnimations.Length; i < j; i++) {
				if (backgroundAnimations[i].obj != null) {
					backgroundAnimations[i].obj.Kill();
				}
			}
			backgroundAnimations = null;
		}
		area.Kill();
		area = null;

		status = "idle";
	}

	public void FrameEvent() {

		computerAreaWindow.FrameEvent();

		// Keys are checked before the state step, so a move they start is eased by DoMoveToArea in
		// this same frame.
		if (computerMap.rightKeyDown) {
			StartMoveRight();
		}
		if (computerMap.leftKeyDown) {
			StartMoveLeft();
		}

		if (status == "selectStage") {
			DoSelectStage();
		} else
		if (status == "moveToArea") {
			DoMoveToArea();
		} else
		if (status == "unlockArea") {
			DoUnlockArea();
		}
		if (backgroundAnimations != null) {
			for (int i = 0; i < backgroundAnimations.Length; i++) {
				backgroundAnimations[i].Update();
			}
		}
		if (fadingArea != null) {
			if (fadingArea.Fade()) {
				fadingArea = null;
			}
		}
	}

	/// <summary>
	/// On the first frame in this state it refreshes access for the current area, clears the
	/// refusal counters and lifts the area's overlay. The info window follows at frame 2 in arcade
	/// mode, or at frame 30 otherwise.
	/// </summary>
	public void DoSelectStage() {
		time++;
		if (time == 1) {
			access = areas[areaNr].areaState != "locked";
			accessDeniedTime = 0f;
			accessAttempts = 0;
			computerMap.computerKeys.SetActiveKeys(leftButtonActive, rightButtonActive, true, access, false, false);
			areas[areaNr].Show();
		} else if (time == (computerMap.arcade ? 2 : 30)) {
			computerAreaWindow.Show(this.areaNr, areas[areaNr].areaState == "locked");
		}
		// shineTime cycles through 1 to 9.
		if (shineTime > 8) {
			shineTime = 0;
		}
		shineTime++;
	}

	/// <summary>
	/// Timed unlock: the area is revealed at frame 1, the window and access sound come at 30, and
	/// the granted voice and key refresh come at 44.
	/// </summary>
	private void DoUnlockArea() {
		time++;
		if (time == 1) {
			areas[areaNr].Unlock();
			accessDeniedTime = 0f;
			accessAttempts = 0;
		} else
		if (time == 30) {
			computerAreaWindow.Show(this.areaNr, false);
			snd.PlayMenuSound("MapAccess", 1f);
			return;
		} else
		if (time == 44) {
			access = true;
			snd.PlaySoundFromAssetBundle("Audio/GUI/ComputerMap/Voice", "AccessGranted", 1f, true);
			computerMap.computerKeys.SetActiveKeys(leftButtonActive, rightButtonActive, true, access, false, false);
			status = "selectStage";
			// Jumping to 100 makes DoSelectStage continue from 101, so it skips its frame-1 and
			// window steps, which this sequence has already done.
			time = 100;
		}
	}

	public void StartMoveLeft() {
		StartMoveToArea(areaNr - 1);
	}
	public void StartMoveRight() {
		StartMoveToArea(areaNr + 1);
	}
	/// <summary>
	/// Rejects out-of-range or current targets, a move still easing and any state other than
	/// selectStage; returns whether the move started.
	/// </summary>
	private bool StartMoveToArea(int inTarget) {
		if (inTarget < 0 || inTarget > areaLenght - 1 || inTarget == areaNr || !easeX.IsDone() || status != "selectStage") {
			return false;
		}
		computerMap.StopPrint();
		access = false;
		areas[areaNr].Hide();
		computerAreaWindow.Hide();
		// The old area's overlay is shown again by Hide and faded back up by FrameEvent.
		fadingArea = areas[areaNr];
		areaNr = inTarget;
		main.gameData.SetAreaNr(this.areaNr);
		leftButtonActive = (areaNr != 0);
		rightButtonActive = (areaNr != (areaLenght - 1));
		status = "moveToArea";
		time = 0;
		// areaNr already points at the target here. After a drag, the duration is 0.3 frames per
		// unit of remaining distance, capped at 40; for example, 50 units left gives 15 frames.
		// Otherwise it is always 40.
		int duration = (dragActive ? Mathf.Min((int) (Mathf.Sqrt(Mathf.Pow(area.x - areas[areaNr].camX, 2f) + Mathf.Pow(area.y - areas[areaNr].camY, 2f)) * 0.3f), 40) : 40);
		easeX.Start(area.x, areas[areaNr].camX, duration, true, false, false);
		easeY.Start(area.y, areas[areaNr].camY, duration, true, false, false);
		computerMap.computerKeys.InActivateKeys();
		if (computerMap.arcade) {
			computerMap.UpdateArcadeButtons(areaNr);
		}
		return true;
	}

	private void DoMoveToArea() {
		time++;
		// Both eases share one duration, so easeX finishing marks arrival.
		area.SetPos(easeX.FrameEvent(), easeY.FrameEvent());
		if (!easeX.IsDone()) {
			return;
		}
		snd.PlayMenuSound("MapSelectionBeep", 1f);
		status = "selectStage";
		// time 0 makes DoSelectStage redo its first-frame setup for the new area.
		time = 0;
		
		if (main.gameData.GetMapStatus() == "areacomplete") {
			main.gameData.SetMapStatus("area");
			status = "unlockArea";
			time = 0;
			return;
		}
	}

	public bool StartDrag() {
		if (status != "selectStage") {
			return false;
		}
		dragActive = true;
		dragStart = new Vector2(area.x, area.y);
		return true;
	}

	/// <summary>
	/// pos is the drag offset in screen units; dividing by gfx.myRes brings it into area-sprite
	/// units.
	/// </summary>
	public bool Drag(Vector2 pos) {
		if (!dragActive) {
			return false;
		}
		// A leftward drag heads to the next area unless already at the last one; area 0 always
		// heads to area 1; otherwise the drag heads to the previous area.
		int offsetArea = (pos.x < 0f && areaNr < areas.Length - 1) || areaNr == 0
			? areaNr + 1
			: areaNr - 1;
		Vector2 targetPos = new Vector2(areas[offsetArea].camX, areas[offsetArea].camY);
		Vector2 draggedPos = dragStart + pos / gfx.myRes;
		// Once the drag passes the neighbour's camX, in whichever direction it lies, the sprite
		// stays where it is and true is returned.
		if (targetPos.x > dragStart.x ? draggedPos.x > targetPos.x : draggedPos.x < targetPos.x) {
			return true;
		}
		// The Lerp factor is the remaining x distance over the full gap. Example from area 0 (73,
		// -15) toward area 1 (-57, -52): a dragged x of 8 gives 65/130 = 0.5, placing the sprite
		// at (8, -33.5). Dragging away from the neighbour pushes the factor above 1, which
		// Vector2.Lerp clamps to dragStart.
		Vector2 dragPos = Vector2.Lerp(targetPos, dragStart, Mathf.Abs(targetPos.x - draggedPos.x) / Mathf.Abs(targetPos.x - dragStart.x));
		area.SetPos(dragPos.x, dragPos.y);
		return false;
	}

	public void DragEnd() {
		if (!dragActive) {
			return;
		}
		dragActive = false;
		// A move started during the drag now controls the position, so the sprite is not snapped
		// back.
		if (status == "moveToArea") {
			return;
		}
		area.SetPos(dragStart.x, dragStart.y);
	}

	public void TouchMoveArcade(Touch touch) {
		if (status != "selectStage") {
			return;
		}
		int touchedArea = GetArcadeButtonNr(touch);
		if (arcadeButtonSelected != touchedArea) {
			arcadeButtonSelected = touchedArea;
			// Leaving all buttons restores the highlight of the current area; the touch sound
			// plays only on entering a button.
			if (touchedArea == -1) {
				computerMap.UpdateArcadeButtons(areaNr);
			} else {
				computerMap.UpdateArcadeButtons(arcadeButtonSelected);
				main.mainMenu.TouchStartSound();
			}
		}
	}

	/// <summary>
	/// Returns true only when the touch ends on a button other than the current area's.
	/// </summary>
	public bool TouchEnd(Touch touch) {
		arcadeButtonSelected = -1;
		if (status != "selectStage") {
			return false;
		}
		int buttonNr = GetArcadeButtonNr(touch);
		if (buttonNr == -1) {
			return false;
		}
		if (buttonNr == areaNr) {
			ClickStart();
			return false;
		} else {
			StartMoveToArea(buttonNr);
		}
		return true;
	}

	/// <summary>
	/// Converts the touch into screen-local units with y pointing down. Below y 130 and between x
	/// -10 and 342 lie four buttons 85 units wide. For example, x 200 gives 2, x -5 truncates to 0,
	/// and x 341 gives 4, clamped to 3.
	/// </summary>
	private int GetArcadeButtonNr(Touch touch) {
		Vector3 origin = computerMap.screen.transform.position;
		float x = (touch.position.x - origin.x) / gfx.maxRes;
		float y = -(touch.position.y - origin.y) / gfx.maxRes;
		if (y > 130f && x > -10f && x < 342f) {
			return Mathf.Clamp((int) (x / 85f), 0, 3);
		}
		return -1;
	}

	public void ClickStart() {
		if (access)
		{
			computerMap.StopPrint();
			main.gameData.SetLevelNr(0);
			computerMap.computerKeys.InActivateKeys();
			computerMap.computerKeys.SetExitButton(false);
			snd.PlayMenuSound(main.mainMenu.startSound, 1f);
			if (main.gameData.GetBriefPlayed())
			{
				if (computerMap.musicPlaying != "map") {
					computerMap.swapMusic = true;
				}
				computerMap.StartToLevel();
			}
			else
			{
				computerMap.StartToBrief();
				main.gameData.SetBriefPlayed();
			}
			// Runs after the brief or level has been started and tears down this screen.
			Stop();
		} else
		if (status == "selectStage") {
			// Clicks within one second of a refusal are ignored.
			if (Time.time - accessDeniedTime < 1f) {
				return;
			}
			if (accessAttempts > 0) {
				// On a later refused click, moves to the nearest lower area that is not locked; if
				// there is none, nothing happens.
				for (int i = areaNr - 1; i >= 0; i--) {
					if (main.gameData.GetAreaState(i) != "locked") {
						StartMoveToArea(i);
						break;
					}
				}
			} else {
				accessDeniedTime = Time.time;
				snd.PlaySoundFromAssetBundle("Audio/GUI/ComputerMap/Voice", "AccessDenied", 1f, true);
				accessAttempts++;
			}
		}
	}
}
