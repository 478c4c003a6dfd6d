using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Bitmap-font text of Gfx. The glyph tables come from the current Language: each glyph is
/// {x, y, width, height, y offset} on the language's font sheet, and text version n (its colour)
/// reads the glyph versionHeight * n pixels further down the sheet. Sizes are
/// {width, height, drop, rise}: rise is how far glyphs reach above the line top and drop how far
/// they reach below the tallest glyph, both in pixels. Texture positions (AddText) are the bottom
/// left corner of the text box, as textures count y upwards. Text can hold tokens: #b?# a gamepad
/// button, #k..# a key cap, #A# to #E# and #L# #R# #U# #N# an action in the icons of the player
/// set by SetPlayerButtonTexture.
/// </summary>
public partial class Gfx {
	const int smallFont = 0;
	const int normalFont = 1;
	const int titleFont = 2;

	Language language;
	Language fallbackLanguage;
	Dictionary<string, Sprite> signs = new Dictionary<string, Sprite>();
	Dictionary<string, string[]> signSources = new Dictionary<string, string[]>();

	// One drawable part of a text: a glyph, a button icon or a key cap.
	class TextPiece {
		public int[] glyph;
		public Language font;
		public Sprite icon;
		public List<TextPiece> cap;
		public int width;
		public int top;
		public int bottom;
	}

	public void SetLanguage(string inLanguage) {
		if (language == null) language = new Language(main, inLanguage);
		else language.SetLanguage(inLanguage);
		// GameText shows English strings where a language has no text of its own, so characters the
		// language's font lacks are drawn with the English font.
		if (inLanguage != "english" && fallbackLanguage == null) fallbackLanguage = new Language(main, "english");
	}

	Language GetLanguage() {
		if (language == null) {
			SetLanguage(main.gameText != null && main.gameText.language != null ? main.gameText.language : "english");
		}
		return language;
	}

	// #####################
	// Sizes
	// #####################

	public int[] GetTextSize(string inText, int inVer = 0, bool inTrim = false) {
		return GetSize(normalFont, inText, inTrim);
	}

	public int[] GetSmallTextSize(string inText, int inVer = 0, bool inTrim = false) {
		return GetSize(smallFont, inText, inTrim);
	}

	public int[] GetTitleSize(string inText) {
		return GetSize(titleFont, inText, false);
	}

	int[] GetSize(int inFont, string inText, bool inTrim) {
		return MeasurePieces(GetPieces(inFont, inTrim ? inText.Trim() : inText));
	}

	int[] MeasurePieces(List<TextPiece> inPieces) {
		int width = 0;
		int rise = 0;
		int bottom = 0;
		int tallest = 0;
		foreach (TextPiece p in inPieces) {
			width += p.width;
			if (p.top < rise) rise = p.top;
			if (p.bottom > bottom) bottom = p.bottom;
			if (p.bottom - p.top > tallest) tallest = p.bottom - p.top;
		}
		int drop = Mathf.Max(0, bottom - tallest);
		return new int[] {width, bottom - rise, drop, -rise};
	}

	List<TextPiece> GetPieces(int inFont, string inText) {
		Language l = GetLanguage();
		List<TextPiece> pieces = new List<TextPiece>();
		int i = 0;
		while (i < inText.Length) {
			char c = inText[i];
			int end = c == '#' ? inText.IndexOf('#', i + 1) : -1;
			if (end > i + 1 && inFont != titleFont) {
				TextPiece token = GetToken(inText.Substring(i + 1, end - i - 1));
				if (token != null) {
					pieces.Add(token);
					i = end + 1;
					continue;
				}
			}
			Language f = l;
			int[] g = GetGlyph(l, inFont, c);
			if (g == null && fallbackLanguage != null && l != fallbackLanguage) {
				f = fallbackLanguage;
				g = GetGlyph(f, inFont, c);
			}
			// A character neither font has is left out.
			if (g != null) {
				TextPiece p = new TextPiece();
				p.glyph = g;
				p.font = f;
				p.width = g[2];
				p.top = g[4];
				p.bottom = g[4] + g[3];
				pieces.Add(p);
			}
			i++;
		}
		return pieces;
	}

	int[] GetGlyph(Language inLanguage, int inFont, char inChar) {
		if (inFont == smallFont) return inLanguage.SmallCharsValContains(inChar) ? inLanguage.GetSmallCharsVal(inChar) : null;
		if (inFont == normalFont) return inLanguage.CharsValContains(inChar) ? inLanguage.GetCharsVal(inChar) : null;
		return inLanguage.TitleCharsValContains(inChar) ? inLanguage.GetTitleCharsVal(inChar) : null;
	}

	/// <summary>
	/// The piece of a #..# token, or null when it is no token.
	/// </summary>
	TextPiece GetToken(string inToken) {
		if (inToken.Length >= 2 && inToken[0] == 'k') {
			return GetKeyCap(inToken.Substring(1));
		}
		if (inToken.Length == 2 && inToken[0] == 'b') {
			return GetButtonIcon(inToken[1]);
		}
		if (inToken.Length == 1 && "ABCDELRUN".IndexOf(inToken[0]) >= 0) {
			// Actions show the key of the menu's player on a keyboard, else its pad button.
			int p = buttonTexturePlayer;
			IconographyType t = GetUsesIconography(p);
			if (t == IconographyType.Keyboard || t == IconographyType.KeyboardAndMouse) {
				return GetKeyCap(GetKeyName(p, inToken[0]));
			}
			return GetButtonIcon(inToken[0]);
		}
		return null;
	}

	string GetKeyName(int inPlayerNr, char inAction) {
		Keyboard k = main.keyboard;
		bool p0 = inPlayerNr != 2;
		KeyCode key;
		switch (inAction) {
			case 'A': key = p0 ? k.JumpKey_p0 : k.JumpKey_p1; break;
			case 'B': key = p0 ? k.ActionKey_p0 : k.ActionKey_p1; break;
			case 'C': key = p0 ? k.ShootKey_p0 : k.ShootKey_p1; break;
			case 'D': key = p0 ? k.ThrowKey_p0 : k.ThrowKey_p1; break;
			case 'E': key = p0 ? k.DashKey_p0 : k.DashKey_p1; break;
			case 'L': key = p0 ? k.LeftKey_p0 : k.LeftKey_p1; break;
			case 'R': key = p0 ? k.RightKey_p0 : k.RightKey_p1; break;
			case 'U': key = p0 ? k.UpKey_p0 : k.UpKey_p1; break;
			default: key = p0 ? k.DownKey_p0 : k.DownKey_p1; break;
		}
		// KeyCodeToString gives the #k..# token of a key.
		string s = main.mainMenu.KeyCodeToString(key);
		return s.Substring(2, s.Length - 3);
	}

	/// <summary>
	/// A key name in small letters inside a one pixel frame.
	/// </summary>
	TextPiece GetKeyCap(string inName) {
		TextPiece p = new TextPiece();
		p.cap = GetPieces(smallFont, inName);
		int[] size = MeasurePieces(p.cap);
		p.width = size[0] + 4;
		p.top = -1;
		p.bottom = size[1] + 1;
		return p;
	}

	/// <summary>
	/// Pad button icon inCode (A..H, X, Y and the others StringToButtonCode gives) from the icons of
	/// the menu's player.
	/// </summary>
	TextPiece GetButtonIcon(char inCode) {
		Sprite[] icons = GetButtonSprites(buttonTexturePlayer);
		int nr = "ABCDEFGHXYLRUN".IndexOf(inCode);
		if (nr < 0 || nr >= icons.Length) return GetKeyCap(inCode.ToString().ToLower());
		TextPiece p = new TextPiece();
		p.icon = icons[nr];
		p.width = (int)p.icon.rect.width;
		p.top = 0;
		p.bottom = (int)p.icon.rect.height;
		return p;
	}

	// #####################
	// Drawing into textures
	// #####################

	public void AddText(Texture2D inTex, string inText, int inX, int inY, int inVer = 0, string inAlign = "left", int[] inSize = null, bool inTrim = false) {
		DrawText(normalFont, inTex, inText, inX, inY, inVer, inAlign, inSize, inTrim);
	}

	public void AddSmallText(Texture2D inTex, string inText, int inX, int inY, int inVer = 0, string inAlign = "left", int[] inSize = null, bool inTrim = false) {
		DrawText(smallFont, inTex, inText, inX, inY, inVer, inAlign, inSize, inTrim);
	}

	void DrawText(int inFont, Texture2D inTex, string inText, int inX, int inY, int inVer, string inAlign, int[] inSize, bool inTrim) {
		List<TextPiece> pieces = GetPieces(inFont, inTrim ? inText.Trim() : inText);
		int[] size = inSize != null ? inSize : MeasurePieces(pieces);
		int x = inX;
		if (inAlign == "center") x -= size[0] / 2;
		else if (inAlign == "right") x -= size[0];
		// Texture row of the line top: the box is size[1] high with the line top size[3] below its top.
		int lineTop = inY + size[1] - 1 - size[3];
		DrawPieces(inFont, inTex, pieces, x, lineTop, inVer);
	}

	void DrawPieces(int inFont, Texture2D inTex, List<TextPiece> inPieces, int inX, int inLineTop, int inVer) {
		int x = inX;
		foreach (TextPiece p in inPieces) {
			if (p.glyph != null) {
				Language l = p.font;
				Texture2D font = inFont == titleFont ? l.GetFontTitle() : (inFont == smallFont ? l.GetFontSmall() : l.GetFontNormal());
				int versionY = inFont == titleFont ? 0 : inVer * (inFont == smallFont ? l.GetSmallVersionHeight() : l.GetVersionHeight());
				CopyPixels(font, p.glyph[0], p.glyph[1] + versionY, p.glyph[2], p.glyph[3], inTex, x, inLineTop - p.glyph[4]);
			} else if (p.icon != null) {
				Rect r = p.icon.textureRect;
				Texture2D t = p.icon.texture;
				CopyPixels(t, (int)r.x, t.height - (int)(r.y + r.height), (int)r.width, (int)r.height, inTex, x, inLineTop);
			} else if (p.cap != null) {
				DrawFrame(inTex, x, inLineTop + 1, p.width, p.bottom - p.top);
				DrawPieces(smallFont, inTex, p.cap, x + 2, inLineTop, inVer);
			}
			x += p.width;
		}
	}

	/// <summary>
	/// Copies a w x h block whose top left is (inSrcX, inSrcY) counted from the top of inSrc to
	/// inDst with its top left at column inX, row inTopY (textures count rows upwards). Only
	/// visible pixels are copied, and pixels outside either texture are skipped.
	/// </summary>
	void CopyPixels(Texture2D inSrc, int inSrcX, int inSrcY, int inW, int inH, Texture2D inDst, int inX, int inTopY) {
		if (inSrc == null) return;
		for (int r = 0; r < inH; r++) {
			int sy = inSrc.height - 1 - (inSrcY + r);
			int dy = inTopY - r;
			if (sy < 0 || sy >= inSrc.height || dy < 0 || dy >= inDst.height) continue;
			for (int c = 0; c < inW; c++) {
				int sx = inSrcX + c;
				int dx = inX + c;
				if (sx < 0 || sx >= inSrc.width || dx < 0 || dx >= inDst.width) continue;
				Color col = inSrc.GetPixel(sx, sy);
				if (col.a > 0) inDst.SetPixel(dx, dy, col);
			}
		}
	}

	void DrawFrame(Texture2D inTex, int inX, int inTopY, int inW, int inH) {
		Color col = Color.white;
		for (int c = 0; c < inW; c++) {
			SetPixelIn(inTex, inX + c, inTopY, col);
			SetPixelIn(inTex, inX + c, inTopY - inH + 1, col);
		}
		for (int r = 0; r < inH; r++) {
			SetPixelIn(inTex, inX, inTopY - r, col);
			SetPixelIn(inTex, inX + inW - 1, inTopY - r, col);
		}
	}

	void SetPixelIn(Texture2D inTex, int inX, int inY, Color inColor) {
		if (inX >= 0 && inX < inTex.width && inY >= 0 && inY < inTex.height) inTex.SetPixel(inX, inY, inColor);
	}

	// #####################
	// Sprites
	// #####################

	Texture2D MakeTextTexture(int inWidth, int inHeight, Color inClear) {
		int w = Mathf.Max(1, inWidth);
		int h = Mathf.Max(1, inHeight);
		Texture2D tex = new Texture2D(w, h, TextureFormat.RGBA32, false);
		tex.SetPixels(GetClearPixels(w, h, inClear));
		tex.filterMode = FilterMode.Point;
		tex.wrapMode = TextureWrapMode.Clamp;
		return tex;
	}

	/// <summary>
	/// The sprite and its texture are named after the text, so a screen listing shows it.
	/// </summary>
	Sprite MakeTextSprite(Texture2D inTex, string inText, Vector2 inPivot) {
		inTex.Apply();
		inTex.name = inText;
		Sprite s = Sprite.Create(inTex, new Rect(0, 0, inTex.width, inTex.height), inPivot, 1);
		s.name = inText;
		return s;
	}

	Sprite GetFontSprite(int inFont, string inText, int inVer, int[] inSize, bool inTrim, Vector2 inPivot) {
		string s = inTrim ? inText.Trim() : inText;
		int[] size = inSize != null ? inSize : GetSize(inFont, s, false);
		Texture2D tex = MakeTextTexture(size[0], size[1], Color.clear);
		DrawText(inFont, tex, s, 0, 0, inVer, "left", size, false);
		return MakeTextSprite(tex, inText, inPivot);
	}

	/// <summary>
	/// Text sprites have their pivot at the top left.
	/// </summary>
	public Sprite GetTextSprite(string inText, int inPrintVer = 0, int[] inTextSize = null, bool inTrim = false) {
		return GetFontSprite(normalFont, inText, inPrintVer, inTextSize, inTrim, new Vector2(0, 1));
	}

	public Sprite GetSmallTextSprite(string inText, int inPrintVer = 0, int[] inSize = null, bool inTrim = false) {
		return GetFontSprite(smallFont, inText, inPrintVer, inSize, inTrim, new Vector2(0, 1));
	}

	/// <summary>
	/// Title text with its pivot at (inPivotX, inPivotY) of the sprite.
	/// </summary>
	public Sprite GetTitleSprite(string inText, int[] inSize, float inPivotX = 0, float inPivotY = 1) {
		return GetFontSprite(titleFont, inText, 0, inSize, false, new Vector2(inPivotX, inPivotY));
	}

	/// <summary>
	/// Small text in rows split at line breaks, inRowSpace pixels apart. inAlignRows lines the rows
	/// up left, center or right; inPivotH ("default" follows the rows) and inPivotV place the pivot.
	/// </summary>
	public Sprite GetSmallTextSpriteSplit(string inText, int inPrintVer, string inAlignRows, string inPivotH, string inPivotV, bool inTrim, int inRowSpace = 0) {
		float pivotX = GetPivot(inPivotH == "default" ? inAlignRows : inPivotH, 0);
		return GetRowsSprite(smallFont, inText, inPrintVer, inAlignRows, inTrim, inRowSpace, new Vector2(pivotX, GetPivot(inPivotV, 1)));
	}

	public Sprite GetSubtitleSprite(GameText.Subtitle inSubtitle, string inAlignH, string inAlignV) {
		return GetRowsSprite(smallFont, inSubtitle.text, 0, inAlignH, true, 2, new Vector2(GetPivot(inAlignH, 0), GetPivot(inAlignV, 0)));
	}

	float GetPivot(string inAlign, float inDefault) {
		switch (inAlign) {
			case "left": return 0;
			case "bottom": return 0;
			case "center": return 0.5f;
			case "right": return 1;
			case "top": return 1;
			default: return inDefault;
		}
	}

	Sprite GetRowsSprite(int inFont, string inText, int inVer, string inAlignRows, bool inTrim, int inRowSpace, Vector2 inPivot) {
		string[] rows = inText.Split('\n');
		int[][] sizes = new int[rows.Length][];
		int width = 0;
		int rowHeight = 0;
		for (int i = 0; i < rows.Length; i++) {
			if (inTrim) rows[i] = rows[i].Trim();
			sizes[i] = GetSize(inFont, rows[i], false);
			width = Mathf.Max(width, sizes[i][0]);
			rowHeight = Mathf.Max(rowHeight, sizes[i][1]);
		}
		int height = rows.Length * rowHeight + (rows.Length - 1) * inRowSpace;
		Texture2D tex = MakeTextTexture(width, height, Color.clear);
		for (int i = 0; i < rows.Length; i++) {
			int x = 0;
			if (inAlignRows == "center") x = (width - sizes[i][0]) / 2;
			else if (inAlignRows == "right") x = width - sizes[i][0];
			int y = height - (i + 1) * rowHeight - i * inRowSpace;
			DrawText(inFont, tex, rows[i], x, y, inVer, "left", sizes[i], false);
		}
		return MakeTextSprite(tex, inText, inPivot);
	}

	/// <summary>
	/// A touch button: the text on a dark plate, version 1 being the pressed look.
	/// </summary>
	public Sprite GetTextButtonSprite(string inText, int inState) {
		return GetPlateSprite(normalFont, inText, inState, inState == 1 ? new Color(1, 1, 1, 0.5f) : new Color(0, 0, 0, 0.6f), 6, 3);
	}

	public Sprite GetSmallTouchButton(string inText) {
		return GetPlateSprite(smallFont, inText, 0, new Color(0, 0, 0, 0.6f), 4, 2);
	}

	Sprite GetPlateSprite(int inFont, string inText, int inVer, Color inPlate, int inPadX, int inPadY) {
		int[] size = GetSize(inFont, inText, true);
		Texture2D tex = MakeTextTexture(size[0] + inPadX * 2, size[1] + inPadY * 2, inPlate);
		DrawText(inFont, tex, inText, inPadX, inPadY, inVer, "left", size, true);
		return MakeTextSprite(tex, inText, new Vector2(0, 1));
	}

	// #####################
	// Signs
	// #####################

	/// <summary>
	/// The sign over a player for text inTextId: the player's button for inButton (an action such as
	/// "Fire2", or an arrow) and the text. Signs are made once per text and player and kept; the
	/// first request's button and version are used.
	/// </summary>
	public Sprite GetSignGfx(string inTextId, int inPlayerNr, string inButton, int inVer = 0) {
		string key = inTextId + "_" + inPlayerNr;
		if (!signs.ContainsKey(key)) {
			signSources[key] = new string[] {"text", inTextId, inPlayerNr.ToString(), inButton, inVer.ToString()};
			signs[key] = MakeSign(main.gameText.GetString(inTextId), inPlayerNr, inButton, inVer);
		}
		return signs[key];
	}

	/// <summary>
	/// The sign for picking up weapon inVersion: the weapon's name and the player's action button.
	/// </summary>
	public Sprite GetWeaponSign(string inVersion, int inPlayerNr) {
		string key = "weapon_" + inVersion + "_" + inPlayerNr;
		if (!signs.ContainsKey(key)) {
			signSources[key] = new string[] {"weapon", inVersion, inPlayerNr.ToString(), GamePad.ACTION, "0"};
			signs[key] = MakeSign(main.gameText.GetWeaponName(inVersion).Replace("\n", " "), inPlayerNr, GamePad.ACTION, 0);
		}
		return signs[key];
	}

	Sprite MakeSign(string inText, int inPlayerNr, string inButton, int inVer) {
		int last = buttonTexturePlayer;
		buttonTexturePlayer = inPlayerNr;
		string text = GetButtonToken(inPlayerNr, inButton) + " " + inText;
		Sprite s = GetPlateSprite(smallFont, text, inVer, new Color(0, 0, 0, 0.6f), 3, 2);
		buttonTexturePlayer = last;
		return s;
	}

	/// <summary>
	/// The token that draws button inButton (GamePad action names, or an arrow) for the player.
	/// </summary>
	string GetButtonToken(int inPlayerNr, string inButton) {
		string action;
		switch (inButton) {
			case "↑": action = "U"; break;
			case "↓": action = "N"; break;
			case "←": action = "L"; break;
			case "→": action = "R"; break;
			case GamePad.JUMP: action = "A"; break;
			case GamePad.ACTION: action = "B"; break;
			case GamePad.FIRE: action = "C"; break;
			case GamePad.THROW: action = "D"; break;
			case GamePad.DASH: action = "E"; break;
			default: return inButton;
		}
		return "#" + action + "#";
	}

	/// <summary>
	/// Draws every kept sign again, after the language, the icons or the key bindings changed.
	/// </summary>
	public void ReGenerateSigns() {
		List<string> keys = new List<string>(signSources.Keys);
		foreach (string key in keys) {
			signs[key] = MakeSourceSign(signSources[key], int.Parse(signSources[key][2]));
		}
	}

	/// <summary>
	/// When player two joins, the signs player one has are made for player two as well.
	/// </summary>
	public void AddPlayerTwoSigns() {
		List<string> keys = new List<string>(signSources.Keys);
		foreach (string key in keys) {
			string[] src = signSources[key];
			if (src[2] != "1") continue;
			string key2 = key.Substring(0, key.Length - 1) + "2";
			if (signs.ContainsKey(key2)) continue;
			string[] src2 = new string[] {src[0], src[1], "2", src[3], src[4]};
			signSources[key2] = src2;
			signs[key2] = MakeSourceSign(src2, 2);
		}
	}

	Sprite MakeSourceSign(string[] inSource, int inPlayerNr) {
		string text = inSource[0] == "weapon" ? main.gameText.GetWeaponName(inSource[1]).Replace("\n", " ") : main.gameText.GetString(inSource[1]);
		return MakeSign(text, inPlayerNr, inSource[3], int.Parse(inSource[4]));
	}
}
