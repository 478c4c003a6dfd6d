using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The graphics service. Main adds it to its object and calls Init; everything else reaches it as
/// main.gfx. World units are screen pixels: x grows to the right from the left edge of the view and
/// y grows upwards, so the view spans x 0..screenWidth and y -screenHeight..0. Game objects use game
/// pixels (y down) under the level roots, which are scaled by myRes; menus use menu pixels scaled by
/// maxRes. The text, sign and button drawing is in Gfx.Text.cs, the player animation tables in
/// Gfx.PlayerAnims.cs.
/// </summary>
public partial class Gfx : MonoBehaviour {
	Main main;

	// screen
	public int screenWidth;
	public int screenHeight;
	public int myRes;
	public int maxRes;
	public int viewWidth;
	public int viewHeight;
	public float screenXOffset;
	public float screenYOffset;
	public bool screenMaximized;
	public Vector3 myResVector;
	public Vector3 myMenuVector;
	public Vector3 resetVector;
	public float cm;

	// options
	public float cameraShake = 1;
	public int gore = 2;

	// scene roots
	public GameObject bgFixedSprite;
	public GameObject bgSprite;
	public GameObject midSprite;
	public GameObject levelSprite;
	public GameObject levelGfx;
	public GameObject[] levelFrame;
	public Sprite blackSprite;

	// level
	public int levelWidth;
	public int levelHeight;
	public bool useMidLevel;
	public int midLevelAddY;
	List<GameObject> levelImages = new List<GameObject>();

	// sheets
	public bool gameGfxInitiated;
	public Sprite[] effectSheet;
	Sprite[] effect2Sheet;
	Sprite[] ashSheet;
	Sprite[] bulletSheet;
	Sprite[] shellSheet;
	Dictionary<string, Dictionary<string, Sprite>> scoreGfx = new Dictionary<string, Dictionary<string, Sprite>>();
	Dictionary<string, Sprite[]> gameSheets = new Dictionary<string, Sprite[]>();
	Dictionary<string, Sprite[]> levelSheets = new Dictionary<string, Sprite[]>();
	List<string> levelSheetsInUse = new List<string>();
	Dictionary<string, int[]> levelIntArrays = new Dictionary<string, int[]>();
	AnimValues animValues;

	// Bullet versions that alternate with a second frame every two ticks, and that frame's index in
	// the bullet sheet.
	Dictionary<int, int> bulletAltFrames = new Dictionary<int, int>() {
		{12, 30},
		{20, 31}
	};
	const int shellFrames = 4;
	// Values shown by ScorePopup as one graphic, in the order of the score popup sheet.
	readonly string[] scoreValues = new string[] {"100", "200", "250", "500", "1000", "2000", "2500", "5000", "10000", "Ammo", "Melee", "Life"};

	// Per top frame offset of the swap weapon from (23, 24), see PlayerAvatar.SetTopFrame.
	public int[][] swapWeaponPos;

	// materials
	Material defaultMaterial;
	public Material tintMaterial;
	Material hitMaterial;
	Material whiteMaterial;
	Material redMaterial;
	Material pickupMaterial;
	Material appearMaterial;
	Material[] bzzMaterials;

	// pools
	List<Bullet> bullets = new List<Bullet>();
	int bulletNr;
	Stack<Pickup> pickups = new Stack<Pickup>();
	Stack<PickupInactive> pickupsInactive = new Stack<PickupInactive>();
	Stack<SubAnimLoop> subAnims = new Stack<SubAnimLoop>();

	// controllers
	public string[] controllerButtonsVersion = new string[] {"ButtonsUnknown", "ButtonsUnknown"};
	string[] padButtonsVersion = new string[] {"ButtonsUnknown", "ButtonsUnknown"};
	IconographyType[] iconography = new IconographyType[] {IconographyType.Keyboard, IconographyType.Keyboard};
	Sprite[][] buttonSprites = new Sprite[2][];
	int buttonTexturePlayer = 1;
	float actionButtonVal;
	int throwButtonVal;
	Player player;

	public void Init(Main inMain) {
		main = inMain;

		SetScreen();

		resetVector = new Vector3(1, 1, 1);
		myResVector = new Vector3(myRes, myRes, 1);
		myMenuVector = new Vector3(maxRes, maxRes, 1);

		// The level roots: the fixed background, the parallax background and mid layer, and the
		// level itself with its graphics container. All are in game pixels scaled by myRes.
		bgFixedSprite = MakeRoot("BgFixed");
		bgSprite = MakeRoot("Bg");
		midSprite = MakeRoot("Mid");
		levelSprite = MakeRoot("Level");
		levelGfx = new GameObject("LevelGfx");
		levelGfx.transform.SetParent(levelSprite.transform, false);

		// One black pixel with its pivot at the top left; callers scale it into bars and frames.
		Texture2D blackTex = new Texture2D(1, 1, TextureFormat.RGBA32, false);
		blackTex.SetPixel(0, 0, Color.black);
		blackTex.filterMode = FilterMode.Point;
		blackTex.Apply();
		blackSprite = Sprite.Create(blackTex, new Rect(0, 0, 1, 1), new Vector2(0, 1), 1);
		blackSprite.name = "Black";

		defaultMaterial = new Material(Shader.Find("Sprites/Default"));
		defaultMaterial.name = "Default";
		// The tint shader doubles the renderer colour, so the grey of Game.SetTint (0.5) is untinted.
		tintMaterial = new Material(Shader.Find("Custom/SpriteTint"));
		tintMaterial.name = "Tint";
		hitMaterial = MakeFlatMaterial("Hit", new Color(1, 1, 1, 1));
		whiteMaterial = MakeFlatMaterial("White", new Color(1, 1, 1, 1));
		redMaterial = MakeFlatMaterial("Red", new Color(1, 0.2f, 0.2f, 1));
		pickupMaterial = MakeFlatMaterial("Pickup", new Color(1, 0.9f, 0.4f, 1));
		appearMaterial = MakeFlatMaterial("Appear", new Color(0, 0, 0, 1));
		// Version 0 is the blue "bzz" shock, 1 the green one.
		bzzMaterials = new Material[] {
			MakeFlatMaterial("Bzz", new Color(0.4f, 0.8f, 1, 1)),
			MakeFlatMaterial("GreenBzz", new Color(0.5f, 1, 0.4f, 1))
		};

		swapWeaponPos = new int[64][];
		for (int i = 0; i < swapWeaponPos.Length; i++) {
			swapWeaponPos[i] = new int[] {0, 0};
		}

		animValues = new AnimValues(main);
		InitPlayerAnims();
	}

	// #####################
	// Screen
	// #####################

	/// <summary>
	/// Returns the view in screen pixels and its scale: {width, height, scale}. A maximized view
	/// shows the whole 480x270 area at the largest whole scale that fits, with borders. Otherwise
	/// the smallest whole scale that fills the screen is used and the view is cropped to at most
	/// 480x270 game pixels, so a wider or taller screen gets bars.
	/// </summary>
	public static int[] GetViewSize(int inWidth, int inHeight, bool inMaxView) {
		int scale;
		int w;
		int h;
		if (inMaxView) {
			scale = Mathf.Max(1, Mathf.Min(inWidth / 480, inHeight / 270));
			w = 480 * scale;
			h = 270 * scale;
		} else {
			scale = Mathf.Max(1, Mathf.CeilToInt(Mathf.Min(inWidth / 480f, inHeight / 270f)));
			w = Mathf.Min(inWidth, 480 * scale);
			h = Mathf.Min(inHeight, 270 * scale);
		}
		return new int[] {Mathf.Min(w, inWidth), Mathf.Min(h, inHeight), scale};
	}

	void SetScreen() {
		screenMaximized = PlayerPrefs.HasKey("screenMaximized") && PlayerPrefs.GetInt("screenMaximized") == 1;
		int[] view = GetViewSize(Screen.width, Screen.height, screenMaximized);
		screenWidth = view[0];
		screenHeight = view[1];
		myRes = view[2];
		viewWidth = screenWidth / myRes;
		viewHeight = screenHeight / myRes;
		// Menus keep the whole 480x270 area in view, so their scale may be below myRes.
		maxRes = Mathf.Max(1, Mathf.Min(myRes, Mathf.Min(screenWidth / 480, screenHeight / 270)));
		screenXOffset = (Screen.width - screenWidth) / 2f;
		screenYOffset = (Screen.height - screenHeight) / 2f;
		cm = (Screen.dpi > 0 ? Screen.dpi : 96f) / 2.54f;

		// The camera looks at the view: its top left corner is the world origin.
		if (main.cam != null) {
			main.cam.orthographic = true;
			main.cam.orthographicSize = Screen.height / 2f;
			main.cam.transform.position = new Vector3(screenWidth / 2f, -screenHeight / 2f, -10);
		}
	}

	GameObject MakeRoot(string inName) {
		GameObject go = new GameObject(inName);
		go.AddComponent<SpriteRenderer>();
		go.transform.localScale = myResVector;
		return go;
	}

	Material MakeFlatMaterial(string inName, Color inColor) {
		// The text shader draws every visible pixel in the material colour, which gives the flashes.
		Material m = new Material(Shader.Find("GUI/Text Shader"));
		m.name = inName;
		m.color = inColor;
		return m;
	}

	// #####################
	// Level
	// #####################

	/// <summary>
	/// Sets up the level layers for area inNr before the level objects are added: the roots go back
	/// to the origin and the level pictures are built, from the textures DevLoader fetched when
	/// levels load online, else from Resources (the pictures LevelGfx/&lt;level&gt;/Level, Mid and
	/// Bg, and the area's fixed background LevelGfx/Area&lt;n&gt;/BgFixed).
	/// </summary>
	public void StartLevelGfx(int inNr) {
		ClearLevelGfx();

		MoveLevel(0, 0);
		MoveMid(0, 0);
		MoveBg(0, 0);
		bgFixedSprite.transform.localPosition = Vector3.zero;

		string path = "LevelGfx/" + main.devLevelName + "/";

		if (main.loadLevelsOnline && main.devLoader != null && main.devLoader.levelGfxTex != null) {
			// The online level picture comes in 1024 pixel wide strips.
			for (int i = 0; i < main.devLoader.levelGfxTex.Length; i++) {
				Texture2D tex = main.devLoader.levelGfxTex[i];
				if (tex == null) continue;
				Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 1), 1);
				s.name = "LevelGfx" + i;
				AddLevelImage(s.name, s, i * 1024, 0, levelGfx.transform, "Level", 0);
			}
		} else {
			AddLevelImage("LevelGfx", Resources.Load<Sprite>(path + "Level"), 0, 0, levelGfx.transform, "Level", 0);
		}

		Sprite mid = Resources.Load<Sprite>(path + "Mid");
		useMidLevel = mid != null;
		if (useMidLevel) AddLevelImage("MidGfx", mid, 0, 0, midSprite.transform, "MidGround", 0);
		AddLevelImage("BgGfx", Resources.Load<Sprite>(path + "Bg"), 0, 0, bgSprite.transform, "Background", 0);

		SpriteRenderer r = bgFixedSprite.GetComponent<SpriteRenderer>();
		r.sprite = Resources.Load<Sprite>("LevelGfx/Area" + inNr + "/BgFixed");
		r.sortingLayerName = "Background";
		r.sortingOrder = -100;
	}

	void AddLevelImage(string inName, Sprite inSprite, float inX, float inY, Transform inParent, string inLayer, int inSortingOrder) {
		GameObject go = MakeGameObject(inName, null, inX, inY, inParent, inLayer, inSortingOrder);
		go.GetComponent<SpriteRenderer>().sprite = inSprite;
		levelImages.Add(go);
	}

	/// <summary>
	/// Removes the level pictures and frame made by StartLevelGfx and SetLevelFrame, and the
	/// level's int arrays. Sheets stay cached until ClearUnusedLevelGfx.
	/// </summary>
	public void ClearLevelGfx() {
		foreach (GameObject go in levelImages) {
			Destroy(go);
		}
		levelImages.Clear();

		if (levelFrame != null) {
			foreach (GameObject go in levelFrame) {
				Destroy(go);
			}
			levelFrame = null;
		}

		if (bgFixedSprite != null) bgFixedSprite.GetComponent<SpriteRenderer>().sprite = null;
		useMidLevel = false;
		midLevelAddY = 0;
		levelIntArrays.Clear();
	}

	/// <summary>
	/// Black frame pieces just outside the level (0 left, 1 right, 2 bottom, 3 top), so nothing
	/// past the level edges shows when the camera reaches them.
	/// </summary>
	public void SetLevelFrame() {
		if (levelFrame != null) {
			foreach (GameObject go in levelFrame) {
				Destroy(go);
			}
		}
		int w = viewWidth;
		int h = viewHeight;
		levelFrame = new GameObject[4];
		levelFrame[0] = MakeFrame("LevelFrameLeft", -w, -h, w, levelHeight + h * 2);
		levelFrame[1] = MakeFrame("LevelFrameRight", levelWidth, -h, w, levelHeight + h * 2);
		levelFrame[2] = MakeFrame("LevelFrameBottom", 0, levelHeight, levelWidth, h);
		levelFrame[3] = MakeFrame("LevelFrameTop", 0, -h, levelWidth, h);
	}

	GameObject MakeFrame(string inName, float inX, float inY, float inWidth, float inHeight) {
		GameObject go = MakeGameObject(inName, null, inX, inY, levelSprite.transform, "GUI", -1000);
		go.GetComponent<SpriteRenderer>().sprite = blackSprite;
		SetScale(go, inWidth, inHeight);
		return go;
	}

	public void MoveLevel(float inX, float inY) {
		levelSprite.transform.localPosition = new Vector3(inX, inY, 0);
	}

	public void MoveMid(float inX, float inY) {
		midSprite.transform.localPosition = new Vector3(inX, inY, 0);
	}

	public void MoveBg(float inX, float inY) {
		bgSprite.transform.localPosition = new Vector3(inX, inY, 0);
	}

	/// <summary>
	/// Loads the sheets every game mode shares, once per run (the loading screen calls it each
	/// level).
	/// </summary>
	public void InitGameGfxOneTime() {
		if (gameGfxInitiated) return;

		effectSheet = Resources.LoadAll<Sprite>("Effects/Effects");
		effect2Sheet = Resources.LoadAll<Sprite>("Effects/Effects2");
		ashSheet = Resources.LoadAll<Sprite>("Effects/Ash");
		bulletSheet = Resources.LoadAll<Sprite>("Effects/Bullets");
		shellSheet = Resources.LoadAll<Sprite>("Effects/Shells");
		GetScoreGfxTable();

		gameGfxInitiated = true;
	}

	/// <summary>
	/// Arcade pickups and score popups show points, from sheets of their own: once the game mode
	/// has turned to arcade they are loaded here, so the first level does not wait for them.
	/// </summary>
	public void StartArcadeGfx() {
		GetScoreGfxTable();
	}

	/// <summary>
	/// The score values drawn as one graphic, for the current game mode.
	/// </summary>
	Dictionary<string, Sprite> GetScoreGfxTable() {
		string tPath = IsArcade() ? "GUI/Arcade/ScorePopups" : "GUI/ScorePopups";
		if (!scoreGfx.ContainsKey(tPath)) {
			Sprite[] tSheet = Resources.LoadAll<Sprite>(tPath);
			Dictionary<string, Sprite> tTable = new Dictionary<string, Sprite>();
			for (int i = 0; i < scoreValues.Length && i < tSheet.Length; i++) {
				tTable.Add(scoreValues[i], tSheet[i]);
			}
			scoreGfx.Add(tPath, tTable);
		}
		return scoreGfx[tPath];
	}

	bool IsArcade() {
		return main.gameData != null && main.gameData.gameMode == GameMode.Arcade;
	}

	// #####################
	// Sheets
	// #####################

	/// <summary>
	/// A level sheet from Resources, cached and marked in use for this level. inFirst and inCount
	/// pick a run of frames (0 = all), inFrameWidth and inFrameHeight cut a one-picture sheet into a
	/// grid of frames, inAtlas loads the sheet from that folder instead of the Resources root, and
	/// inReload loads it again even when cached.
	/// </summary>
	public Sprite[] GetLevelGfx(string inPath, int inFirst = 0, int inCount = 0, int inFrameWidth = 0, int inFrameHeight = 0, string inAtlas = null, bool inReload = false) {
		string tPath = string.IsNullOrEmpty(inAtlas) ? inPath : inAtlas + "/" + inPath;

		if (!levelSheetsInUse.Contains(tPath)) {
			levelSheetsInUse.Add(tPath);
		}

		if (inReload || !levelSheets.ContainsKey(tPath)) {
			Sprite[] tSprites = Resources.LoadAll<Sprite>(tPath);
			if (inFrameWidth > 0 && inFrameHeight > 0 && tSprites.Length > 0) {
				tSprites = CutSheet(tSprites[0], inFrameWidth, inFrameHeight);
			}
			levelSheets[tPath] = tSprites;
		}

		Sprite[] tSheet = levelSheets[tPath];
		if (inFirst == 0 && inCount == 0) return tSheet;

		int tCount = inCount > 0 ? inCount : tSheet.Length - inFirst;
		Sprite[] tFrames = new Sprite[tCount];
		System.Array.Copy(tSheet, inFirst, tFrames, 0, tCount);
		return tFrames;
	}

	Sprite[] CutSheet(Sprite inSheet, int inFrameWidth, int inFrameHeight) {
		Rect r = inSheet.textureRect;
		int cols = Mathf.Max(1, (int)r.width / inFrameWidth);
		int rows = Mathf.Max(1, (int)r.height / inFrameHeight);
		Sprite[] tFrames = new Sprite[cols * rows];
		// Frames are numbered left to right, top row first.
		for (int i = 0; i < tFrames.Length; i++) {
			int fx = (int)r.x + (i % cols) * inFrameWidth;
			int fy = (int)(r.y + r.height) - (i / cols + 1) * inFrameHeight;
			tFrames[i] = Sprite.Create(inSheet.texture, new Rect(fx, fy, inFrameWidth, inFrameHeight), new Vector2(0, 1), 1);
			tFrames[i].name = inSheet.name + "_" + i;
		}
		return tFrames;
	}

	/// <summary>
	/// Adds a sheet loaded from a level bundle under its file name, marked in use.
	/// </summary>
	public void AddLevelGfx(string inFile, Sprite[] inTSprites) {
		if (!levelSheetsInUse.Contains(inFile)) {
			levelSheetsInUse.Add(inFile);
		}
		levelSheets[inFile] = inTSprites;
	}

	/// <summary>
	/// Drops the sheets no level asked for since the last clear, then empties the in-use list. It
	/// runs once the new level has requested its sheets.
	/// </summary>
	public void ClearUnusedLevelGfx() {
		main.Trace("Gfx - Clear Level Gfx... ");

		List<string> tToRemove = new List<string>();
		foreach (string tKey in levelSheets.Keys) {
			if (!levelSheetsInUse.Contains(tKey)) {
				tToRemove.Add(tKey);
			}
		}
		foreach (string tKey in tToRemove) {
			levelSheets.Remove(tKey);
		}
		tToRemove.Clear();
		levelSheetsInUse.Clear();
	}

	public Sprite GetLevelGfxFrame(string inPath, int inFrame) {
		return GetLevelGfx(inPath)[inFrame];
	}

	public Sprite[] GetLevelGfxFrames(string inPath, params int[] inFrames) {
		return GetSpriteFrames(GetLevelGfx(inPath), inFrames);
	}

	public Sprite[] GetSpriteFrames(Sprite[] inSprites, params int[] inFrames) {
		Sprite[] tFrames = new Sprite[inFrames.Length];
		for (int i = 0; i < inFrames.Length; i++) {
			tFrames[i] = inFrames[i] < 0 ? null : inSprites[inFrames[i]];
		}
		return tFrames;
	}

	public Sprite GetEffectFrame(int inAnimNr) {
		return effectSheet[inAnimNr];
	}

	public Sprite[] GetEffectFrames(params int[] inFrames) {
		return GetSpriteFrames(effectSheet, inFrames);
	}

	public Sprite GetEffect2Frame(int inNr) {
		return effect2Sheet[inNr];
	}

	public Sprite[] GetEffect2Frames(int[] inFrames) {
		return GetSpriteFrames(effect2Sheet, inFrames);
	}

	public Sprite[] GetAshSheet() {
		return ashSheet;
	}

	/// <summary>
	/// A sheet of game graphics (signs, numbers, pickups) from Resources GUI/, cached for the run.
	/// Score pickups have arcade versions in GUI/Arcade/.
	/// </summary>
	public Sprite[] GetGameGfx(string inName) {
		string tPath = (inName.StartsWith("Score") && IsArcade()) ? "GUI/Arcade/" + inName : "GUI/" + inName;
		if (!gameSheets.ContainsKey(tPath)) {
			gameSheets.Add(tPath, Resources.LoadAll<Sprite>(tPath));
		}
		return gameSheets[tPath];
	}

	public Sprite GetGameGfxFrame(string inName, int inFrame) {
		return GetGameGfx(inName)[inFrame];
	}

	public Sprite GetBulletSprite(int inBulletVer) {
		return bulletSheet[inBulletVer];
	}

	public bool HasBulletAlt(int inBulletVer) {
		return bulletAltFrames.ContainsKey(inBulletVer);
	}

	public Sprite GetBulletSpriteAlt(int inNr) {
		return bulletSheet[bulletAltFrames[inNr]];
	}

	/// <summary>
	/// Each shell version has four spin frames in the shell sheet.
	/// </summary>
	public Sprite GetShellSprite(int inVersion, int inAnimNr) {
		return shellSheet[inVersion * shellFrames + inAnimNr];
	}

	public bool GetScoreGfxContains(string inVal) {
		return GetScoreGfxTable().ContainsKey(inVal);
	}

	public Sprite GetScoreGfx(string inVal) {
		return GetScoreGfxTable()[inVal];
	}

	// #####################
	// Animations
	// #####################

	public AnimValues.AnimData GetAnimData(string inAnim) {
		return animValues.GetAnimData(inAnim);
	}

	/// <summary>
	/// The frame shown at inTime in a looping (frame, duration) list.
	/// </summary>
	public int GetAnimFrame(int[] inAnim, int inTime) {
		int total = 0;
		for (int i = 1; i < inAnim.Length; i += 2) {
			total += inAnim[i];
		}
		if (total <= 0) return inAnim[0];
		int t = inTime % total;
		for (int i = 0; i < inAnim.Length; i += 2) {
			t -= inAnim[i + 1];
			if (t < 0) return inAnim[i];
		}
		return inAnim[inAnim.Length - 2];
	}

	/// <summary>
	/// Stores an animation list for this level; a second Add with the same name replaces it.
	/// </summary>
	public void AddLevelIntArray(string inName, int[] inArray) {
		levelIntArrays[inName] = inArray;
	}

	public int[] GetLevelIntArray(string inName) {
		return levelIntArrays[inName];
	}

	/// <summary>
	/// Frame time of a thrown object spinning after a bounce: 2 to 5 ticks a frame.
	/// </summary>
	public int GetRotationSpeed() {
		return Random.Range(2, 6);
	}

	/// <summary>
	/// 1 is male and 2 female, as Snd's attack and death clips are numbered.
	/// </summary>
	public int GetEnemyGender(string inEnemyAlternative) {
		if (inEnemyAlternative == "22" || inEnemyAlternative.StartsWith("22_")) return 2;
		return 1;
	}

	/// <summary>
	/// How far above an enemy's feet its comment sign starts: lower when ducking.
	/// </summary>
	public float GetCommentHeight(int inDuck, int inEnemyVersion, string inEnemyAlternative) {
		return inDuck == 1 ? 32 : 46;
	}

	// #####################
	// Objects
	// #####################

	/// <summary>
	/// A sprite object under inParent, placed in its parent's units (inY downwards) at scale 1.
	/// An empty or null path gives no sprite.
	/// </summary>
	public GameObject MakeGameObject(string inName, string inSpritePath, float inX, float inY, Transform inParent, string inLayer, int inSortingOrder) {
		GameObject go = new GameObject(inName);
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		if (!string.IsNullOrEmpty(inSpritePath)) r.sprite = Resources.Load<Sprite>(inSpritePath);
		r.sortingLayerName = inLayer;
		r.sortingOrder = inSortingOrder;
		go.transform.SetParent(inParent, false);
		go.transform.localScale = resetVector;
		go.transform.localPosition = new Vector3(inX, -inY, 0);
		return go;
	}

	/// <summary>
	/// A menu sprite object placed in screen pixels (inY downwards from the top of the view) at
	/// menu scale, whatever its parent; later SetPos calls use the parent's units.
	/// </summary>
	public GameObject MakeMenuObject(string inName, string inSpritePath, float inX, float inY, Transform inParent, string inLayer, int inSortingOrder) {
		GameObject go = new GameObject(inName);
		SpriteRenderer r = go.AddComponent<SpriteRenderer>();
		if (!string.IsNullOrEmpty(inSpritePath)) r.sprite = Resources.Load<Sprite>(inSpritePath);
		r.sortingLayerName = inLayer;
		r.sortingOrder = inSortingOrder;
		go.transform.localScale = myMenuVector;
		go.transform.position = new Vector3(inX, -inY, 0);
		// Keeps the world position and scale just set.
		go.transform.SetParent(inParent, true);
		return go;
	}

	public void SetPos(GameObject inGameObject, float inX, float inY) {
		Vector3 pos = inGameObject.transform.localPosition;
		pos.x = inX;
		pos.y = -inY;
		inGameObject.transform.localPosition = pos;
	}

	public void SetNewPos(GameObject inGameObject, float inX, float inY) {
		inGameObject.transform.localPosition = new Vector3(inX, -inY, 0);
	}

	public void SetPosX(GameObject inGameObject, float inX) {
		Vector3 pos = inGameObject.transform.localPosition;
		pos.x = inX;
		inGameObject.transform.localPosition = pos;
	}

	public void SetPosY(GameObject inGameObject, float inY) {
		Vector3 pos = inGameObject.transform.localPosition;
		pos.y = -inY;
		inGameObject.transform.localPosition = pos;
	}

	public void SetScale(GameObject inGameObject, float inScaleX, float inScaleY) {
		inGameObject.transform.localScale = new Vector3(inScaleX, inScaleY, 1);
	}

	public void SetScaleX(GameObject inGameObject, float inScaleX) {
		Vector3 scale = inGameObject.transform.localScale;
		scale.x = inScaleX;
		inGameObject.transform.localScale = scale;
	}

	/// <summary>
	/// Faces the object right (1) or left (-1) keeping the size of its x scale.
	/// </summary>
	public void SetDirX(GameObject inGameObject, int inDir) {
		Vector3 scale = inGameObject.transform.localScale;
		scale.x = Mathf.Abs(scale.x) * inDir;
		inGameObject.transform.localScale = scale;
	}

	public void SetSprite(GameObject inGameObject, Sprite inSprite) {
		inGameObject.GetComponent<SpriteRenderer>().sprite = inSprite;
	}

	public void SetMenuObjectFade(GameObject inGameObject, float inVal) {
		SetAlpha(inGameObject.GetComponent<SpriteRenderer>(), inVal);
	}

	public Color[] GetClearPixels(int inWidth, int inHeight, Color inClear) {
		Color[] colors = new Color[inWidth * inHeight];
		for (int i = 0; i < colors.Length; i++) {
			colors[i] = inClear;
		}
		return colors;
	}

	// #####################
	// Colours
	// #####################

	public void SetAlpha(SpriteRenderer inRenderer, float inAlpha) {
		Color c = inRenderer.color;
		c.a = inAlpha;
		inRenderer.color = c;
	}

	public void SetNormalColor(SpriteRenderer inRenderer) {
		inRenderer.material = defaultMaterial;
	}

	/// <summary>
	/// The level tint: Game.SetTint then sets the renderer colour.
	/// </summary>
	public void SetNormalTintColor(SpriteRenderer inRenderer) {
		inRenderer.material = tintMaterial;
	}

	public void ClearTint(SpriteRenderer inRenderer) {
		inRenderer.material = defaultMaterial;
		Color c = Color.white;
		c.a = inRenderer.color.a;
		inRenderer.color = c;
	}

	public void SetHitColor(SpriteRenderer inRenderer) {
		inRenderer.material = hitMaterial;
	}

	public void SetWhiteColor(SpriteRenderer inRenderer) {
		inRenderer.material = whiteMaterial;
	}

	public void SetRedColor(SpriteRenderer inRenderer) {
		inRenderer.material = redMaterial;
	}

	public void SetPickupColor(SpriteRenderer inRenderer) {
		inRenderer.material = pickupMaterial;
	}

	public void SetAppearColor(SpriteRenderer inRenderer) {
		inRenderer.material = appearMaterial;
	}

	public void SetBzzColor(SpriteRenderer inRenderer, int inBzzVer) {
		inRenderer.material = bzzMaterials[inBzzVer == 0 ? 0 : 1];
	}

	// #####################
	// Pools
	// #####################

	/// <summary>
	/// A bullet that is not flying: every live bullet is in game.bulletArray, and End takes it out.
	/// </summary>
	public Bullet GetBullet() {
		List<Bullet> live = main.game.bulletArray;
		for (int i = 0; i < bullets.Count; i++) {
			bulletNr = (bulletNr + 1) % bullets.Count;
			if (!live.Contains(bullets[bulletNr])) return bullets[bulletNr];
		}
		Bullet b = new Bullet(this);
		bullets.Add(b);
		bulletNr = bullets.Count - 1;
		return b;
	}

	public Pickup GetPickup(string inId, float inX, float inY, ScoreType inScore = ScoreType.None, string inStatus = "", int inAmmo = 0, int inDir = 1, float inThrowPart = 1f) {
		Pickup p = pickups.Count > 0 ? pickups.Pop() : new Pickup(main);
		p.Start(inId, inX, inY, inScore, inStatus, inAmmo, inDir, inThrowPart);
		return p;
	}

	public void ReturnPickup(Pickup inPickup) {
		inPickup.Clear();
		if (!pickups.Contains(inPickup)) pickups.Push(inPickup);
	}

	public void GetPickupInactive(string inMode, float inX, float inY, ScoreType inScore, string inStatus, int inAmmo = 0, int inDir = 1) {
		PickupInactive p = pickupsInactive.Count > 0 ? pickupsInactive.Pop() : new PickupInactive(main);
		p.Start(inMode, inX, inY, inScore, inStatus, inAmmo, inDir);
	}

	public void ReturnPickupInactive(PickupInactive inPickupInactive) {
		if (!pickupsInactive.Contains(inPickupInactive)) pickupsInactive.Push(inPickupInactive);
	}

	/// <summary>
	/// Throws inCount score pickups out of (inX, inY), alternating left and right and further each
	/// time, with the score types in turn.
	/// </summary>
	public void GetCashExplosion(float inX, float inY, int inCount, params ScoreType[] inScores) {
		for (int i = 0; i < inCount; i++) {
			int dir = i % 2 == 0 ? 1 : -1;
			float part = (i + 1) / (float)inCount;
			GetPickup("score", inX, inY, inScores[i % inScores.Length], "throw", 0, dir, part);
		}
	}

	public SubAnimLoop GetSubAnim(int[] inAnim, Sprite[] inFrames, float inX, float inY, string inLayerName, int inLayerOrder = 0, bool inMove = true, int inDir = 1, int inWait = 0, int inSorting = 0, bool inFirstTime = true, bool inUseTint = false) {
		SubAnimLoop s = subAnims.Count > 0 ? subAnims.Pop() : new SubAnimLoop(main);
		s.Start(inAnim, inFrames, inX, inY, inLayerName, inLayerOrder, inMove, inDir, inWait, inSorting, inFirstTime, inUseTint);
		return s;
	}

	public void ReturnSubAnim(SubAnimLoop inSubAnimLoop) {
		inSubAnimLoop.Clear();
		if (!subAnims.Contains(inSubAnimLoop)) subAnims.Push(inSubAnimLoop);
	}

	// #####################
	// Controllers
	// #####################

	public IconographyType GetUsesIconography(int inController) {
		return iconography[inController - 1];
	}

	/// <summary>
	/// Which glyphs player inPlayerNr's prompts show. Touch shows the touch buttons; going back to
	/// a gamepad brings back that pad's icons. The signs and open menus are drawn again when this
	/// changes.
	/// </summary>
	public void SetUsesIconography(int inPlayerNr, IconographyType inType) {
		int i = inPlayerNr - 1;
		IconographyType last = iconography[i];
		string lastButtons = controllerButtonsVersion[i];
		iconography[i] = inType;
		if (inType == IconographyType.Touch) {
			controllerButtonsVersion[i] = "ButtonsTouch";
		} else if (controllerButtonsVersion[i] == "ButtonsTouch") {
			controllerButtonsVersion[i] = padButtonsVersion[i];
		}
		if (last != inType || lastButtons != controllerButtonsVersion[i]) {
			buttonSprites[i] = null;
			ReGenerateSigns();
			// Open menus redraw their prompts (MainMenu exists once Main has made it).
			if (main.mainMenu != null) main.mainMenu.IconographyUpdated(inPlayerNr);
		}
	}

	/// <summary>
	/// Called when a pad is given to a player (p1 is 0 or 1): its kind of buttons, such as
	/// "ButtonsXboxOne", picks the icons.
	/// </summary>
	public void ChangeControllerButtonsSprite(string inButtons, int inPlayer) {
		padButtonsVersion[inPlayer] = inButtons;
		if (controllerButtonsVersion[inPlayer] != inButtons) {
			controllerButtonsVersion[inPlayer] = inButtons;
			buttonSprites[inPlayer] = null;
			ReGenerateSigns();
			if (main.mainMenu != null) main.mainMenu.IconographyUpdated(inPlayer + 1);
		}
	}

	/// <summary>
	/// Button icons of player inPlayerNr's controller kind, from Resources GUI/&lt;kind&gt;.
	/// </summary>
	Sprite[] GetButtonSprites(int inPlayerNr) {
		int i = inPlayerNr - 1;
		if (buttonSprites[i] == null) buttonSprites[i] = Resources.LoadAll<Sprite>("GUI/" + controllerButtonsVersion[i]);
		return buttonSprites[i];
	}

	/// <summary>
	/// Menus that set up one player's controls show that player's buttons until ResetButtonTexture.
	/// </summary>
	public void SetPlayerButtonTexture(int inPlayer) {
		buttonTexturePlayer = inPlayer;
	}

	public void ResetButtonTexture() {
		buttonTexturePlayer = 1;
	}

	/// <summary>
	/// How far the action prompt has faded in, 0 to 1.
	/// </summary>
	public void SetActionButtonVal(float inVal) {
		actionButtonVal = inVal;
	}

	/// <summary>
	/// 1 while player one has a throwable, else 0; the touch throw button shows that version.
	/// </summary>
	public void SetThrowButtonVal(int inVal) {
		throwButtonVal = inVal;
		main.touchButtons.SetThrowVersion(inVal);
	}

	public void SetPlayer(Player inPlayer) {
		player = inPlayer;
	}
}
