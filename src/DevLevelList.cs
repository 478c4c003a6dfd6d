/*
 * Shows a paged, two-column developer list of level names drawn into a texture, and loads the
 * entry the player picks. Init builds a background and a 300x200 texture sprite, starts
 * downloading the list when levels load online, and sets status to waitList; StartMenu then
 * enables Update. Update waits for the list, or parses an embedded JSON list when offline, and
 * then switches to showList. In that state, mouse, gamepad and keyboard input move selectedNr, and
 * UpdateList redraws the current page. ClickStart derives area and level indexes from the chosen
 * name, destroys the menu and starts the level.
 */
using UnityEngine;
using System.Collections.Generic;

public class DevLevelList : MonoBehaviour {

	private Main main;
	private Gfx gfx;
	private GamePad gamepad;
	private GameObject background;
	private GameObject menuObject;
	private SpriteRenderer sr;
	private Texture2D tex;
	private int texWidth;
	private int texHeight;
	private bool isActive;
	private string status;
	/// <summary>
	/// Black buffer the size of the texture, copied over it before each redraw.
	/// </summary>
	private Color[] clearPixels;
	/// <summary>
	/// Created only when main.loadLevelsOnline is set, and DoWaitList reads it only in that case.
	/// </summary>
	private WWW www;
	private DevListData devListData;
	private int listLength;
	/// <summary>
	/// Index into devListData.objects of the highlighted entry.
	/// </summary>
	private int selectedNr;
	private int pageNr;
	/// <summary>
	/// Entries per page, drawn as two columns of pageSize/2 rows each.
	/// </summary>
	private int pageSize = 20;
	/// <summary>
	/// Last step passed to SelectList; an equal step is ignored until a frame with no gamepad input
	/// resets this to 0, so a held direction moves only once.
	/// </summary>
	private int lastGamePadPress;
	/// <summary>
	/// Stays true once the left button is first pressed, so from then on every frame maps the mouse
	/// position to a selection.
	/// </summary>
	private bool mousedown;

	[System.Serializable]
	public class DevListData {
		public List<DevListObject> objects;
	}

	[System.Serializable]
	public struct DevListObject {
		public string n;
		public string d;
	}

	/// <summary>
	/// The texture shows a loading line until UpdateList first draws the list. The sprite's pivot
	/// is its top-left corner, and the position centres the 300x200 area on screen in units of
	/// gfx.maxRes.
	/// </summary>
	public void Init (Main inMain) {
		main = inMain;
		gfx = main.gfx;
		gamepad = main.gamepad;
		background = gfx.MakeMenuObject("Background", "Menu/Black", gfx.screenWidth/2, gfx.screenHeight/2, main.go.transform, "Menu", -2);

		menuObject = new GameObject ("LevelList");
		sr = menuObject.AddComponent<SpriteRenderer>();
		sr.sortingLayerName = "Menu";				
		texWidth = 300;
		texHeight = 200;
		tex = new Texture2D (texWidth, texHeight, TextureFormat.RGBA32, false, false);
		clearPixels = gfx.GetClearPixels (texWidth, texHeight, Color.black);
		tex.SetPixels (clearPixels);
		gfx.AddText (tex, "loading levels...",0,texHeight-8);
		tex.filterMode = FilterMode.Point;
		tex.wrapMode = TextureWrapMode.Clamp;
		tex.Apply ();
		sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0f, 1f), 1f);
		main.GetFade ().FadeOut ("DevLevelListStart", 40, 0);
		menuObject.transform.localScale = gfx.myMenuVector;
		Vector3 tPos = menuObject.transform.position;
		tPos.x = (gfx.screenWidth/gfx.maxRes/2-150) * gfx.maxRes;
		tPos.y = -(gfx.screenHeight/gfx.maxRes/2-100)*gfx.maxRes;
		menuObject.transform.position = tPos;
		if (main.loadLevelsOnline) {
			// Arcade mode fetches its list from a path prefixed with arcade_.
			www = new WWW (main.serveraddress + (main.gameData.gameMode == GameMode.Arcade ? "arcade_" : "") + "clientlist/");
		}
		status = "waitList";
		if (!main.gameData.highscoreData.loaded) {
			main.gameData.StartLoadHighscore ();			
		}
	}

	public void StartMenu () {
		isActive = true;
	}

	/// <summary>
	/// Does nothing until StartMenu is called, and status only ever moves from waitList to
	/// showList.
	/// </summary>
	private void Update () {
		if (!isActive) { return; }
		if (status == "waitList") {
			DoWaitList ();
			return;
		}
		if (status == "showList") {
			DoShowList ();
		}
	}

	/// <summary>
	/// Offline mode parses the embedded list immediately, while online mode polls each frame until
	/// the request is done. Both paths select the first entry on page 0, clear the gamepad and draw
	/// before switching to showList.
	/// </summary>
	private void DoWaitList () {
		if (!main.loadLevelsOnline) {
			
			string dummyList = "{ \"objects\":[{\"n\":\"1-1_hoodlum\",\"d\":\"2019-12-10 10:47:35\"},{\"n\":\"1-2_hoodlum\",\"d\":\"2019-12-10 15:28:44\"},{\"n\":\"1-3_hoodlum\",\"d\":\"2019-12-06 17:39:10\"},{\"n\":\"1-4_hoodlum\",\"d\":\"2019-12-10 15:34:45\"},{\"n\":\"1-5a_hoodlum\",\"d\":\"2019-11-11 15:23:15\"},{\"n\":\"1-5_hoodlum\",\"d\":\"2019-12-10 17:18:15\"},{\"n\":\"2-1_misconducts\",\"d\":\"2019-12-10 15:04:38\"},{\"n\":\"2-2_misconducts\",\"d\":\"2019-12-09 14:29:22\"},{\"n\":\"2-3_misconducts\",\"d\":\"2019-12-05 12:50:54\"},{\"n\":\"2-4_misconducts\",\"d\":\"2019-12-09 16:43:32\"},{\"n\":\"2-5a_misconducts\",\"d\":\"2019-11-12 18:08:32\"},{\"n\":\"2-5_misconducts\",\"d\":\"2019-12-09 17:07:57\"},{\"n\":\"3-1_heatseekers\",\"d\":\"2019-12-02 15:03:43\"},{\"n\":\"3-2_heatseekers\",\"d\":\"2019-12-05 12:39:36\"},{\"n\":\"3-3_heatseekers\",\"d\":\"2019-12-04 20:48:12\"},{\"n\":\"3-4_heatseekers\",\"d\":\"2019-12-04 20:51:28\"},{\"n\":\"3-5a_heatseekers\",\"d\":\"2019-10-30 19:27:36\"},{\"n\":\"3-5_heatseekers\",\"d\":\"2019-12-04 16:41:45\"},{\"n\":\"4-1_no1_suspects\",\"d\":\"2019-12-11 11:49:06\"},{\"n\":\"4-2_no1_suspects\",\"d\":\"2019-12-04 13:23:21\"},{\"n\":\"4-3_no1_suspects\",\"d\":\"2019-12-09 10:21:41\"},{\"n\":\"4-4_no1_suspects\",\"d\":\"2019-12-04 13:29:51\"},{\"n\":\"4-5a_no1_suspects\",\"d\":\"2019-12-04 13:31:23\"},{\"n\":\"4-5b_no1_suspects\",\"d\":\"2019-12-09 11:58:18\"},{\"n\":\"4-5_no1_suspects\",\"d\":\"2019-12-04 13:30:42\"},{\"n\":\"5-1_warlords\",\"d\":\"2017-11-24 20:34:16\"},{\"n\":\"5-2_warlords\",\"d\":\"2017-11-15 13:20:18\"},{\"n\":\"5-3_warlords\",\"d\":\"2017-11-15 13:20:08\"},{\"n\":\"5-4_warlords\",\"d\":\"2017-11-15 13:19:57\"},{\"n\":\"5-5a_warlords\",\"d\":\"2017-12-13 12:07:06\"},{\"n\":\"5-5_warlords\",\"d\":\"2017-12-13 12:06:46\"},{\"n\":\"devone_test1\",\"d\":\"2019-12-06 17:32:59\"},{\"n\":\"cs_1-1_hoodlum\",\"d\":\"2018-06-08 21:00:58\"},{\"n\":\"cs_1-2_hoodlum\",\"d\":\"2018-06-08 20:53:52\"},{\"n\":\"cs_1-3_hoodlum\",\"d\":\"2018-06-11 10:39:27\"},{\"n\":\"devtwo_test1\",\"d\":\"2019-10-16 16:00:36\"},{\"n\":\"devtwo_test2\",\"d\":\"2019-11-04 11:25:17\"},{\"n\":\"shogun_falling\",\"d\":\"2019-11-14 15:13:03\"},{\"n\":\"devthree_test1\",\"d\":\"2019-05-31 17:38:18\"},{\"n\":\"devfour_test1\",\"d\":\"2019-10-16 11:02:40\"}]}";
			devListData = JsonUtility.FromJson<DevListData> (dummyList);
			listLength = devListData.objects.Count;
			pageNr = 0;
			selectedNr = 0;
			gamepad.Reset ();
			UpdateList ();
			status = "showList";
			return;
		}
		if (www.isDone){ 
			devListData = JsonUtility.FromJson<DevListData> (www.text);
			www.Dispose();
			listLength = devListData.objects.Count;
			pageNr = 0;
			selectedNr = 0;
			gamepad.Reset ();
			UpdateList ();
			status = "showList";			
		}
	}

	/// <summary>
	/// Handles at most one movement per frame, checked in order: mouse, gamepad, then keyboard. Up
	/// and down move one entry, and left and right jump pageSize/2 entries, one column over.
	/// </summary>
	private void DoShowList () {
		gamepad.GetInput ();

		// Mouse
		if (Input.GetMouseButtonDown (0)) {
			mousedown = true;
		}
		if (mousedown) {
			int mx = (int)((Input.mousePosition.x - gfx.screenXOffset - menuObject.transform.position.x)/gfx.maxRes);
			int my = (int)((gfx.screenHeight - Input.mousePosition.y - gfx.screenYOffset)/gfx.maxRes);
			int yOffset = (gfx.screenHeight/gfx.maxRes - texHeight)/2;
			// Example: col 1 and row 3 on page 0 with pageSize 20 give entry 13.
			int col = mx/150;
			int row = (my-yOffset)/20;
			main.Trace ("x:"+col+", y:"+row);
			// Column 1 starts at entry pageSize/2, matching UpdateList's layout; the page offset
			// is added.
			int listRow = row + col*(pageSize/2) + pageNr*pageSize;
			SelectListNr (listRow);
		}

		if (gamepad.DoUp ()) {
			SelectList (-1);
			return;
		}
		if (gamepad.DoDown ()) {
			SelectList (1);
			return;
		}
		if (gamepad.DoLeft ()) {
			SelectList (-pageSize/2);
			return;
		}
		if (gamepad.DoRight ()) {
			SelectList (pageSize/2);
			return;
		}
		if (gamepad.DoStart ()) {
			ClickStart ();
			return;
		}

		// Reached only when no gamepad input fired this frame, so it clears the repeat guard.
		lastGamePadPress = 0;
		if (GetKeysDown (KeyCode.UpArrow, KeyCode.R)) {
			SelectList (-1);
			return;
		}
		if (GetKeysDown (KeyCode.DownArrow, KeyCode.F)) {
			SelectList (1);
			return;
		}
		if (GetKeysDown (KeyCode.LeftArrow, KeyCode.D)) {
			SelectList (-pageSize/2);
			return;
		}
		if (GetKeysDown (KeyCode.RightArrow, KeyCode.G)) {
			SelectList (pageSize/2);
			return;
		}
		// Any of these keys, or releasing the left mouse button, loads the selected entry.
		if (GetKeysDown (KeyCode.Alpha5, KeyCode.C, KeyCode.Z, KeyCode.LeftControl, KeyCode.LeftAlt, KeyCode.LeftShift,
				KeyCode.A, KeyCode.S, KeyCode.W, KeyCode.E, KeyCode.Space, KeyCode.Return)) {
			ClickStart ();
		}
		if (Input.GetMouseButtonUp(0)) {
			ClickStart ();
		}
	}

	/// <summary>
	/// areaNr comes from words in the name and levelNr from its third character. Example:
	/// "2-3_misconducts" gives main.levelNr 2, areaNr 1 and levelNr 2. A name with no matching word
	/// or digit leaves the previous values in place. The menu is destroyed first, and the entry
	/// "Demo Levels" turns devMode off and opens the demo select instead.
	/// </summary>
	private void ClickStart () {
		string tListLevel = devListData.objects [selectedNr].n;
		main.devLevelName = tListLevel;
		if (tListLevel.Contains ("misconducts")) {
			main.levelNr = 2;
		} else if (tListLevel.Contains ("devone")) {
			main.levelNr = 2;
		} else {
			main.levelNr = 1;
		}
		if (tListLevel.Contains ("hoodlum")) {
			main.gameData.areaNr = 0;
		} else if (tListLevel.Contains ("misconducts")) {
			main.gameData.areaNr = 1;
		} else if (tListLevel.Contains ("heatseekers")) {
			main.gameData.areaNr = 2;
		} else if (tListLevel.Contains ("no1")) {
			main.gameData.areaNr = 3;
		} else if (tListLevel.Contains ("warlords")) {
			main.gameData.areaNr = 4;
		} else if (tListLevel.Contains ("devthree")) {
			main.gameData.areaNr = 3;
		} else if (tListLevel.Contains ("test")) {
			main.gameData.areaNr = 3;
		}
		switch (tListLevel [2]) {
			case '1':
			main.gameData.levelNr = 0;
			break;
			case '2':
			main.gameData.levelNr = 1;
			break;
			case '3':
			main.gameData.levelNr = 2;
			break;
			case '4':
			main.gameData.levelNr = 3;
			break;
			case '5':
			main.gameData.levelNr = 4;
			break;
		}
		gamepad.Reset ();
		Kill ();
		if (tListLevel == "Demo Levels") {
			main.devMode = false;
			main.StartDemoSelect ();			
		} else {
			main.devMode = true;
			main.mainMenu.StartReloadLevel ();
		}
		main.EndDevLevelList ();
	}

	/// <summary>
	/// Clamps the selection to the list and turns the page by one when the selection leaves it.
	/// Example: on page 0 with selectedNr 15, a right jump of 10 gives 25, which is past the page
	/// end of 20, so pageNr becomes 1.
	/// </summary>
	private void SelectList (int inVal) {
		if (lastGamePadPress == inVal) { return; }
		lastGamePadPress = inVal;
		selectedNr += inVal;
		if (selectedNr < 0) {
			selectedNr = 0;
		}
		if (selectedNr >= listLength) {
			selectedNr = listLength-1;
		}
		if (selectedNr < pageNr * pageSize && pageNr > 0) {
			pageNr--;
		} else if (selectedNr >= pageNr * pageSize + pageSize) {
			pageNr++;
		}
		UpdateList ();
	}

	/// <summary>
	/// Same clamping and paging as SelectList, but for an absolute index; an unchanged index skips
	/// the redraw.
	/// </summary>
	private void SelectListNr (int inVal) {
		if (inVal == selectedNr) { return;}
		selectedNr = inVal;
		if (selectedNr < 0) {
			selectedNr = 0;
		}
		if (selectedNr >= listLength) {
			selectedNr = listLength-1;
		}
		if (selectedNr < pageNr * pageSize && pageNr > 0) {
			pageNr--;
		} else if (selectedNr >= pageNr * pageSize + pageSize) {
			pageNr++;
		}
		UpdateList ();
	}

	/// <summary>
	/// Entry i of the page is drawn in column i/(pageSize/2), 150 pixels apart, and row
	/// i%(pageSize/2), 20 pixels down from the top line, with the selected entry in mode 1. The
	/// last page draws only the entries that remain: on page 1 of a 25-entry list, stopNr is 5.
	/// </summary>
	private void UpdateList () {
		tex.SetPixels (clearPixels);
		int mode;
		int startNr = pageNr * pageSize;
		int stopNr = pageSize;
		if (listLength - startNr < stopNr) {
			stopNr = listLength - startNr;
		}
		for (int i = 0; i < stopNr; i++) {
			mode = 0;
			if (selectedNr == startNr + i) {
				mode = 1;
			}
			// Only the drawn text is lower-cased; ClickStart reads the stored name with its
			// original case.
			gfx.AddText (tex, devListData.objects [startNr + i].n.Replace ('I', 'i').ToLower(), (i/(pageSize/2)) * 150, texHeight - 8 - (i % (pageSize/2))*20, mode);
		}
		tex.Apply ();
	}

	/// <summary>
	/// Stops at the first key that went down this frame.
	/// </summary>
	private bool GetKeysDown(params KeyCode[] inKeys) {
		foreach(var key in inKeys) {
			if (Input.GetKeyDown(key)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes both menu objects; isActive and status are left unchanged.
	/// </summary>
	private void Kill () {
		Destroy (menuObject);
		menuObject = null;
		Destroy (background);
		background = null;
	}
}
