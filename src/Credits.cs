/*
 * Builds and plays a scrolling credits screen. Init turns every CreditLine into a sprite, plus an
 * optional portrait, parented to one scrollText object and stacked by a running vertical offset.
 * Update runs a frame-counted state machine in status: "logo" shows a logo over black and then
 * swaps to the credits background, "show" scrolls the parent and fades each sprite by its screen
 * position, and "fadeout" fades music and screen before handing control to the main menu or the
 * difficulty-unlocked prompt. creditObjects and creditRenderers are filled in step, so index i
 * refers to the same sprite in both, and Kill destroys everything Init created.
 */
using System.Collections.Generic;
using UnityEngine;

public class Credits : MenuPage
{
	/// <summary>
	/// One entry of the credits list: its text, its style code (ver, using the constants below), an
	/// optional portrait index and the vertical spacing Init uses to lay it out.
	/// </summary>
	private class CreditLine
	{
		/// <summary>
		/// Style code, one of the constants below; Init uses it to pick the small or normal text
		/// sprite, the indent and the spacing after the line.
		/// </summary>
		public int ver;

		public string text;

		/// <summary>
		/// Index into the portraits array loaded in Init; any negative value means no portrait is
		/// drawn.
		/// </summary>
		public int portrait;

		/// <summary>
		/// Gap added to Init's running offset before this line is placed.
		/// </summary>
		public int marginTop;

		public int marginBottom;

		public const int headline = 0;

		public const int title = 1;

		public const int normal = 2;

		public const int logo = 3;

		public const int empty = 4;

		/// <summary>
		/// The default top margin comes from the style: for example ver 1 gives 28, and a call with
		/// inMarginTop 18 replaces that 28 with 18. Because 0 means "keep the default", a caller
		/// cannot force a margin of 0, and a ver outside 0 to 4 leaves marginTop at 0.
		/// </summary>
		public CreditLine(string inText, int inVer = 2, int inPortrait = -1, int inMarginTop = 0)
		{
			text = inText;
			ver = inVer;
			portrait = inPortrait;
			switch (inVer)
			{
			case 0:
				marginTop = 32;
				break;
			case 1:
				marginTop = 28;
				break;
			case 2:
				marginTop = 4;
				break;
			case 3:
				marginTop = 40;
				break;
			case 4:
				marginTop = 0;
				break;
			}
			if (inMarginTop != 0)
			{
				marginTop = inMarginTop;
			}
		}
	}

	private GameObject background;

	private GameObject scrollText;

	private GameObject easyLogo;

	/// <summary>
	/// Every text and portrait sprite created in Init, in creation order; the last entry is the
	/// lowest line and marks the end of the scroll.
	/// </summary>
	private List<GameObject> creditObjects = new List<GameObject>();

	/// <summary>
	/// Renderers for creditObjects at matching indexes, used by UpdateAlpha to set transparency.
	/// </summary>
	private List<SpriteRenderer> creditRenderers = new List<SpriteRenderer>();

	private Credits.CreditLine[] creditLines;

	private Sprite backgroundSprite;

	private Sprite[] portraits;

	private int textLength;

	/// <summary>
	/// Scroll position of scrollText kept as a float so the per-frame step of 0.33 times maxRes
	/// accumulates; it is truncated only when applied.
	/// </summary>
	private float scrollY;

	/// <summary>
	/// Compared with "GameComplete" to decide whether the speedrun time is shown and where Update
	/// goes when the credits end.
	/// </summary>
	private string callback;

	/// <summary>
	/// Optional build-version label; it stays null when buildVersion is not positive.
	/// </summary>
	private SpriteObject build;

	private SpriteObject speedTime;

	public Credits(string callBack)
	{
		callback = callBack;
	}

	public override void Init(Main inMain)
	{
		menuId = "Credits";
		base.Init(inMain);
		main.GetFade().FadeOut(null, 40, 0);
		status = "logo";
		// Array order is display order. Lines built from GetString are localized. For English the
		// dedication is split over three lines; other languages use one localized string followed
		// by two style-4 lines with null text, which add no height.
		creditLines = new Credits.CreditLine[]
		{
			new Credits.CreditLine("DalsaTra", 0, -1, 0),
			new Credits.CreditLine("разбор ресурсов, редактор", 1, -1, 0),
			new Credits.CreditLine("Аркадий Лампочкин", 2, 29),
			new Credits.CreditLine("переводчик, редактор", 1, -1, 0),
			new Credits.CreditLine("тестирование, шрифт, текстуры", 1, 30, 4),
			new Credits.CreditLine("Григорий Пряников"),
			new Credits.CreditLine("переводчик, редактор, тестирование", 1, -1, 0),
			new Credits.CreditLine("Тимур Облачков", 2, 13),
			new Credits.CreditLine("переводчик, тестирование", 1, -1, 0),
			new Credits.CreditLine("Oleg Marshev", 2, 17),
			new Credits.CreditLine("сборка в IS", 1, -1, 0),
			new Credits.CreditLine("Семён Комаров Bytewise", 2, 8),
			new Credits.CreditLine("переводчик", 1, -1, 0),
			new Credits.CreditLine("Pavel Zhukin", 2, 12),
			new Credits.CreditLine("ElveFen Games", 0, -1, 0),
			new Credits.CreditLine(main.gameText.GetString("credits1"), 1, -1, 0),
			new Credits.CreditLine("Nils Vangard"),
			new Credits.CreditLine(main.gameText.GetString("credits2"), 1, -1, 0),
			new Credits.CreditLine("Peter Lindqvale"),
			new Credits.CreditLine(main.gameText.GetString("credits3"), 1, -1, 0),
			new Credits.CreditLine("Henrik Dalmark"),
			new Credits.CreditLine(main.gameText.GetString("credits4"), 1, -1, 0),
			new Credits.CreditLine("Lars Grenfelt"),
			new Credits.CreditLine(main.gameText.GetString("productionManager"), 1, -1, 0),
			new Credits.CreditLine("Erik Sundvall"),
			new Credits.CreditLine(main.gameText.GetString("credits5"), 1, -1, 0),
			new Credits.CreditLine("Peter Lindqvale"),
			new Credits.CreditLine("Henrik Dalmark"),
			new Credits.CreditLine(main.gameText.GetString("credits6"), 1, -1, 0),
			new Credits.CreditLine("Rune Ekwall"),
			new Credits.CreditLine("Bengt Norrby"),
			new Credits.CreditLine(main.gameText.GetString("credits7"), 1, -1, 0),
			new Credits.CreditLine("Yusuf Tarrant"),
			new Credits.CreditLine("Peter Lindqvale"),
			new Credits.CreditLine(main.gameText.GetString("credits8"), 1, -1, 0),
			new Credits.CreditLine("Leon Marchetti"),
			new Credits.CreditLine("Dwight Fenner"),
			new Credits.CreditLine(main.gameText.GetString("credits9"), 1, -1, 0),
			new Credits.CreditLine("Ingvar Brolin"),
			new Credits.CreditLine("Ulf Västlund"),
			new Credits.CreditLine("EvteFen Publishing", 0, -1, 0),
			new Credits.CreditLine(main.gameText.GetString("exclusiveproducer"), 1, -1, 18),
			new Credits.CreditLine("Kalle Mossberg"),
			new Credits.CreditLine(main.gameText.GetString("productionmarketing"), 1, -1, 18),
			new Credits.CreditLine("Gunnar Ekdahl"),
			new Credits.CreditLine("Ruben Haldane"),
			new Credits.CreditLine("Jerzy Wiecek"),
			new Credits.CreditLine(main.gameText.GetString("assistantproduction"), 1, -1, 18),
			new Credits.CreditLine("Linnea Backstrom"),
			new Credits.CreditLine("Axel Fjellner"),
			new Credits.CreditLine("Sixten Strandell"),
			new Credits.CreditLine(main.gameText.GetString("ideaguy"), 1, -1, 18),
			new Credits.CreditLine("Borys Wiecek"),
			new Credits.CreditLine(main.gameText.GetString("credits10"), 0, -1, 0),
			new Credits.CreditLine("Anna Conda", 1, 25),
			new Credits.CreditLine("Ruby Ann Calloway"),
			new Credits.CreditLine("John Sawyer", 1, 26),
			new Credits.CreditLine("Wade Harmon"),
			new Credits.CreditLine("Mow Man", 1, 27),
			new Credits.CreditLine("Gus Pellman"),
			new Credits.CreditLine("Mrs. Rose 'Wolfmother'", 1, 28),
			new Credits.CreditLine("Dora Finch"),
			new Credits.CreditLine("Antonio 'Tony' Salazar", 1, 29),
			new Credits.CreditLine("Glen Whitacre"),
			new Credits.CreditLine("The Hoodlum Dolls", 0, -1, 0),
			new Credits.CreditLine("Sweet Angel", 1, 0),
			new Credits.CreditLine("Rod Ironside"),
			new Credits.CreditLine("Sid Handsome", 1, 1),
			new Credits.CreditLine("Darnell Upton"),
			new Credits.CreditLine("Bad Boy Bob", 1, 2),
			new Credits.CreditLine("Vince Castellano"),
			new Credits.CreditLine("Psychonaught", 1, 3),
			new Credits.CreditLine("Peter Lindqvale"),
			new Credits.CreditLine("Troy Lawman", 1, 4),
			new Credits.CreditLine("Hank Pollard"),
			new Credits.CreditLine("The Misconducts", 0, -1, 0),
			new Credits.CreditLine("TNT Randy", 1, 5),
			new Credits.CreditLine("Earl Bratton"),
			new Credits.CreditLine("Nadja Drago", 1, 6),
			new Credits.CreditLine("Tessa Varney"),
			new Credits.CreditLine("Hard-knock Murdoch", 1, 7),
			new Credits.CreditLine("Rod Ironside"),
			new Credits.CreditLine("Teddy Taxman", 1, 8),
			new Credits.CreditLine("Lyle Fontaine"),
			new Credits.CreditLine("Unholy Goalie", 1, 9),
			new Credits.CreditLine("Vince Castellano"),
			new Credits.CreditLine("The Heatseekers", 0, -1, 0),
			new Credits.CreditLine("Dean Dandy", 1, 10),
			new Credits.CreditLine("Dorian Vance"),
			new Credits.CreditLine("T-Bird the Sniper", 1, 11),
			new Credits.CreditLine("Mira Holloway"),
			new Credits.CreditLine("The Overseer", 1, 12),
			new Credits.CreditLine("Vince Castellano"),
			new Credits.CreditLine("Sonny Rooster", 1, 13),
			new Credits.CreditLine("Reid Gallagher"),
			new Credits.CreditLine("Ringo Road Rage", 1, 14),
			new Credits.CreditLine("Vince Castellano"),
			new Credits.CreditLine("Jeff the Cannon Loader", 1, 34),
			new Credits.CreditLine("Lars Grenfelt"),
			new Credits.CreditLine("Dean's Hang Around", 1, 36),
			new Credits.CreditLine("Pixel Duchess"),
			new Credits.CreditLine("The NO.1 Suspects", 0, -1, 0),
			new Credits.CreditLine("The Dudson Twins", 1, 15),
			new Credits.CreditLine("Nora Ashby & Mira Holloway"),
			new Credits.CreditLine("Marlo the Mutant", 1, 16),
			new Credits.CreditLine("Brent Colfax"),
			new Credits.CreditLine("Grandmaster Yuudai", 1, 17),
			new Credits.CreditLine("Haru Kimura"),
			new Credits.CreditLine("Cyra Rhodes", 1, 18),
			new Credits.CreditLine("Gina Lombardo"),
			new Credits.CreditLine("The Shogun", 1, 19),
			new Credits.CreditLine("Cornelius Bragg Jr."),
			new Credits.CreditLine(main.gameText.GetString("helicopterpilot"), 1, 41),
			new Credits.CreditLine("Roland Kesser"),
			new Credits.CreditLine(main.gameText.GetString("credits11"), 1, -1, 0),
			new Credits.CreditLine("Gus Pellman"),
			new Credits.CreditLine(main.gameText.GetString("credits12"), 1, -1, 0),
			new Credits.CreditLine("Polly Marsh"),
			new Credits.CreditLine("Dez Carter"),
			new Credits.CreditLine(main.gameText.GetString("credits13"), 1, -1, 0),
			new Credits.CreditLine("Selma Rourke"),
			new Credits.CreditLine(main.gameText.GetString("credits14"), 1, -1, 0),
			new Credits.CreditLine("Hilde Ragnars"),
			new Credits.CreditLine(main.gameText.GetString("credits15"), 1, -1, 0),
			new Credits.CreditLine("Ylva Maja Lindblad"),
			new Credits.CreditLine("Arvid Kjellgren"),
			new Credits.CreditLine("Torbjörn Kjellgren"),
			new Credits.CreditLine("Sigurd Frostell"),
			new Credits.CreditLine("Bengt Norrby"),
			new Credits.CreditLine("Peter Lindqvale"),
			new Credits.CreditLine("Holger Nyman"),
			new Credits.CreditLine("Edvin Ståhl"),
			new Credits.CreditLine("Frida Ekholm"),
			new Credits.CreditLine("Tove Berglin Aho"),
			new Credits.CreditLine("Saga Aho Lundell"),
			new Credits.CreditLine("Göran Wikström"),
			new Credits.CreditLine("Rune Ekwall"),
			new Credits.CreditLine("Kjell Bodin"),
			new Credits.CreditLine("Agnes Hellqvist"),
			new Credits.CreditLine("Sune Tallberg"),
			new Credits.CreditLine(main.gameText.GetString("credits16"), 1, -1, 0),
			new Credits.CreditLine("Rune Ekwall"),
			new Credits.CreditLine(main.gameText.GetString("credits17"), 1, -1, 0),
			new Credits.CreditLine("Preston Kirby"),
			new Credits.CreditLine("Nora Ashby"),
			new Credits.CreditLine("Dale Rutkowski"),
			new Credits.CreditLine("Hank Pollard"),
			new Credits.CreditLine(main.gameText.GetString("credits18"), 1, -1, 0),
			new Credits.CreditLine("Preston Kirby"),
			new Credits.CreditLine("Calvin Dressler"),
			new Credits.CreditLine("Nora Ashby"),
			new Credits.CreditLine("Walter Pembry"),
			new Credits.CreditLine("Peter Lindqvale"),
			new Credits.CreditLine("Neil Stratton"),
			new Credits.CreditLine("Grant B. Mercer"),
			new Credits.CreditLine("Colin Ashworth"),
			new Credits.CreditLine("Ebba Lindmark"),
			new Credits.CreditLine("Dale Rutkowski"),
			new Credits.CreditLine("Hank Pollard"),
			new Credits.CreditLine("Fenna Dekker"),
			new Credits.CreditLine(main.gameText.GetString("credits19"), 1, -1, 0),
			new Credits.CreditLine("Neil Stratton"),
			new Credits.CreditLine("Stu Pickering"),
			new Credits.CreditLine(main.gameText.GetString("credits25"), 1, -1, 0),
			new Credits.CreditLine("Lucia Bellandi"),
			new Credits.CreditLine(main.gameText.GetString("credits20"), 0, -1, 0),
			new Credits.CreditLine(main.gameText.GetString("credits21"), 1, -1, 0),
			new Credits.CreditLine("Samir Haddad"),
			new Credits.CreditLine("Linus Granlund"),
			new Credits.CreditLine("Torsten Ekberg"),
			new Credits.CreditLine("Elias Ekberg"),
			new Credits.CreditLine("Kagiso Moller"),
			new Credits.CreditLine("Tendai Moyo"),
			new Credits.CreditLine("Aino Persson Koskinen"),
			new Credits.CreditLine("Egil Sandin"),
			new Credits.CreditLine("Rémi Lacroix"),
			new Credits.CreditLine("Jakob Forsell"),
			new Credits.CreditLine("Lerato Mokoena"),
			new Credits.CreditLine("Vilgot Dahlin"),
			new Credits.CreditLine("Ludvig Eklund"),
			new Credits.CreditLine("Toomas Kask"),
			new Credits.CreditLine("Jari Nieminen"),
			new Credits.CreditLine("Loke Brandt"),
			new Credits.CreditLine("Birger Holm"),
			new Credits.CreditLine("Staffan Lind"),
			new Credits.CreditLine("Hugo Vangard"),
			new Credits.CreditLine("Otto Vangard"),
			new Credits.CreditLine("Wilhelm Adlerstam"),
			new Credits.CreditLine("Måns Törnqvist"),
			new Credits.CreditLine("Pontus Raskin"),
			new Credits.CreditLine(main.gameText.GetString("credits22"), 1, -1, 0),
			new Credits.CreditLine("Alvar Sjögren"),
			new Credits.CreditLine("Conny Sjögren"),
			new Credits.CreditLine("Arvid Kjellgren"),
			new Credits.CreditLine("Filip Norén"),
			new Credits.CreditLine("Karl Steinhoff"),
			new Credits.CreditLine(main.gameText.GetString("credits23"), 1, -1, 0),
			new Credits.CreditLine("Leon Marchetti"),
			new Credits.CreditLine("Innovatum Startup"),
			new Credits.CreditLine("Roger Bjurholm"),
			new Credits.CreditLine("Dieter Lindauer"),
			new Credits.CreditLine(main.gameText.language == "english" ? "To all our friends and families" : main.gameText.GetString("friendsfamily"), 2, -1, 0),
			main.gameText.language == "english" ? new Credits.CreditLine("who supported us during the", 2, -1, 0) : new Credits.CreditLine(null, 4, -1, 0),
			main.gameText.language == "english" ? new Credits.CreditLine("development of this game.", 2, -1, 0) : new Credits.CreditLine(null, 4, -1, 0),
			new Credits.CreditLine(main.gameText.GetString("marketingpr"), 0, -1, 0),
			new Credits.CreditLine("Swipe Right", 1, -1, 0),
			new Credits.CreditLine("Fiona Latham"),
			new Credits.CreditLine("Yasmin Kader"),
			new Credits.CreditLine("Zoe Pritchard"),
			new Credits.CreditLine("Archie Dunmore"),
			new Credits.CreditLine("Quantic Lab", 0, -1, 0),
			new Credits.CreditLine(main.gameText.GetString("qa"), 1, -1, 0),
			new Credits.CreditLine("Mihai Dobrescu"),
			new Credits.CreditLine("Sorin Lupu"),
			new Credits.CreditLine("Oana Barbu"),
			new Credits.CreditLine("Zsolt Kovács"),
			new Credits.CreditLine("Piroska Tóth"),
			new Credits.CreditLine("Csaba Fekete"),
			new Credits.CreditLine("Neagu Cornel Valentin"),
			new Credits.CreditLine("Bianca Florentina Dinu"),
			new Credits.CreditLine("Enikő Balogh Réka"),
			new Credits.CreditLine("Petru Cristian Matei"),
			new Credits.CreditLine("Dezső Kertész"),
			new Credits.CreditLine("Béla Halász"),
			new Credits.CreditLine("Gyula Robert Bartha"),
			new Credits.CreditLine("Dan-Ovidiu Mocanu"),
			new Credits.CreditLine("Tivadar-Ákos Fodor"),
			new Credits.CreditLine("Radu Schuller"),
			new Credits.CreditLine("Munteanu Sergiu Paul"),
			new Credits.CreditLine("Tarek-Sami Al-Masri"),
			new Credits.CreditLine("Irina Simona Lazar"),
			new Credits.CreditLine("Ottó Major"),
			new Credits.CreditLine("Cosmin Ardeleanu"),
			new Credits.CreditLine("Horia Vasilescu"),
			new Credits.CreditLine("Emil Stoica"),
			new Credits.CreditLine(main.gameText.GetString("localization"), 1, -1, 12),
			new Credits.CreditLine("Iker Ruiz Etxeberria"),
			new Credits.CreditLine("Daria Kuzmina"),
			new Credits.CreditLine("Roxana Ilie"),
			new Credits.CreditLine("Tiago Carvalho"),
			new Credits.CreditLine("Lukas Hartwig"),
			new Credits.CreditLine("Emre Yilmazer"),
			new Credits.CreditLine("Margaux Petrosyan"),
			new Credits.CreditLine("Giulia Esposito"),
			new Credits.CreditLine("Owain Pryce-Evans Moreno"),
			new Credits.CreditLine("Olivier Bernard Mercier"),
			new Credits.CreditLine("Jonas Kessler"),
			new Credits.CreditLine("Tomasz Wolański"),
			new Credits.CreditLine("Artem Volkov"),
			new Credits.CreditLine("Beatriz Pinto"),
			new Credits.CreditLine("Xiaolin Zhou"),
			new Credits.CreditLine("Thierry Beaumont"),
			new Credits.CreditLine("Marco Bellucci"),
			new Credits.CreditLine("Liviu Eugen Pop"),
			new Credits.CreditLine("Anouk Visser"),
			new Credits.CreditLine(main.gameText.GetString("credits24"), 1, -1, 0),
			new Credits.CreditLine("'Out on the Streets'"),
			new Credits.CreditLine("by Twisted Sister"),
			new Credits.CreditLine(main.gameText.GetString("published") + " EvteFen Publishing", 1, -1, 0),
			new Credits.CreditLine(main.gameText.GetString("madeby") + " ElveFen Games", 1, -1, 4),
			new Credits.CreditLine("© 2020 ElveFen AB. " + main.gameText.GetString("allrightsreserved"), 1, -1, 4)
		};

		// Portrait indexes in creditLines are positions in the array returned here, so a line with
		// an index past its end would throw in the layout loop.
		portraits = Resources.LoadAll<Sprite>("GUI/Portraits");
		backgroundSprite = Resources.Load<Sprite>("Menu/CreditsBG");
		// The background starts as plain black at depth -2, under the centered logo at -1; Update
		// later swaps in backgroundSprite and hides the logo.
		background = gfx.MakeMenuObject("Background", "Menu/Black", gfx.screenWidth / 2, gfx.screenHeight / 2, main.go.transform, "Menu", -2);
		easyLogo = gfx.MakeMenuObject("ElveFenLogo", "Menu/ElveFen", gfx.screenWidth / 2, gfx.screenHeight / 2, main.go.transform, "Menu", -1);
		gfx.SetScale(easyLogo, 0.1f * (float)maxRes, 0.1f * (float)maxRes);
		// Parent for all credit sprites, so moving this one object scrolls the whole list.
		scrollText = new GameObject("scrollText");
		textLength = creditLines.Length;
		// Running vertical offset in unscaled units. Trace of the first three lines: headline
		// margin 32 gives y 32 and then adds 8 (40); title margin 28 gives y 68 and then 76; a
		// normal line with a portrait, margin 4, gives y 80, the portrait at (156, 72), and then
		// 92.
		int num = 0;
		for (int i = 0; i < creditLines.Length; i++)
		{
			// Per line: flag selects the small text sprite, num2 is passed to the sprite builder
			// (4 unless headline), num3 is the horizontal shift and num4 is the space added after
			// the line (12 normal, 8 small, 0 when there is no text).
			bool flag = false;
			int num2 = 4;
			int num3 = 0;
			int num4 = 12;
			string inString = null;
			if (creditLines[i].text == null)
			{
				num4 = 0;
			}
			else
			{
				inString = creditLines[i].text.Replace('I', 'i').ToLower();
			}
			if (creditLines[i].ver == 0)
			{
				flag = true;
				num2 = 0;
				num3 -= 9;
				num4 = 8;
			}
			else if (creditLines[i].ver == 1)
			{
				flag = true;
				num4 = 8;
			}
			num += creditLines[i].marginTop;
			GameObject gameObject = new GameObject("textline");
			SpriteRenderer spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
			gameObject.transform.parent = scrollText.transform;
			if (flag)
			{
				spriteRenderer.sprite = gfx.GetSmallTextSprite(inString, num2);
			}
			else
			{
				spriteRenderer.sprite = gfx.GetTextSprite(inString, num2);
			}
			// Style 3 replaces the text sprite already built with a logo image at quarter scale.
			if (creditLines[i].ver == 3)
			{
				spriteRenderer.sprite = Resources.Load<Sprite>("GUI/Unity");
				gfx.SetScale(gameObject, 0.25f, 0.25f);
			}
			spriteRenderer.sortingLayerName = "Menu";
			// Every sprite starts fully transparent; UpdateAlpha makes it visible once it scrolls
			// near the reveal point.
			Color color = spriteRenderer.color;
			color.a = 0f;
			spriteRenderer.color = color;
			creditObjects.Add(gameObject);
			creditRenderers.Add(spriteRenderer);
			gfx.SetPos(gameObject, 200 + num3, num);
			if (creditLines[i].portrait >= 0)
			{
				gameObject = new GameObject("Portrait");
				spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
				gameObject.transform.parent = scrollText.transform;
				spriteRenderer.sprite = portraits[creditLines[i].portrait];
				spriteRenderer.sortingLayerName = "Menu";
				color = spriteRenderer.color;
				color.a = 0f;
				spriteRenderer.color = color;
				creditObjects.Add(gameObject);
				creditRenderers.Add(spriteRenderer);
				// The portrait sits 44 units to the left of the text and 8 units before it on the
				// vertical axis.
				gfx.SetPos(gameObject, 200 + num3 - 44, num - 8);
			}
			// Style-4 lines add no height after themselves, so the placeholder dedication lines
			// take up no space.
			if (creditLines[i].ver != 4)
			{
				num += creditLines[i].marginBottom + num4;
			}
		}
		scrollText.transform.localScale = gfx.myMenuVector;
		Vector3 position = scrollText.transform.position;
		// Puts the column's left edge 250 unscaled units left of screen center; for example
		// screenWidth 1920 and maxRes 4 give (240 - 250) * 4 = -40.
		position.x = ((float)(gfx.screenWidth / gfx.maxRes / 2) - 250f) * (float)gfx.maxRes;
		position.y = gfx.screenHeight;
		scrollText.transform.position = position;
		// Starts at 80% of the screen height, rounded down to a whole multiple of maxRes: 1080 and
		// maxRes 4 give 216 * 4 = 864.
		scrollY = (int)((float)gfx.screenHeight * 0.8f / (float)maxRes) * maxRes;
		time = 0;
		gfx.SetPosY(scrollText, scrollY);

		if (main.buildVersion > 0)
		{
			// The label sits 10 scaled units in from the right edge at half opacity; Update
			// activates it when the logo phase ends and fades it out later.
			Sprite sprite = gfx.GetSmallTextSprite("v 1." + main.buildVersion, 3);
			build = new SpriteObject(main, "build", sprite, gfx.screenWidth - (sprite.texture.width + 10) * maxRes, gfx.screenHeight - 12 * maxRes, main.go.transform, "Menu", 100, maxRes, maxRes, false);
			build.SetAlpha(0.5f);
		}
		// The speedrun time is shown only after a completed game with the timer on and a positive
		// time. It is placed 22 units in when the build label exists, so the two stack, and 12
		// units otherwise.
		if (mainMenu.speedrunTimerActive && mainMenu.speedrunTime > 0 && callback == "GameComplete")
		{
			Sprite sprite = gfx.GetSmallTextSprite(mainMenu.ToTimeString((float)mainMenu.speedrunTime / 60f), 3);
			speedTime = new SpriteObject(main, "speedrunTimer", sprite, gfx.screenWidth - (sprite.texture.width + 10) * maxRes, gfx.screenHeight - ((build == null) ? 12 : 22) * maxRes, main.go.transform, "Menu", 100, maxRes, maxRes, false);
			speedTime.SetAlpha(0.5f);
		}
	}

	private void MoveScroll(int inY)
	{
		gfx.SetPosY(scrollText, inY);
	}

	/// <summary>
	/// Removes the page's own sprites first, then the optional labels, and only then runs the base
	/// cleanup.
	/// </summary>
	public override void Kill()
	{
		KillGfx();
		if (build != null)
		{
			build.Kill();
			build = null;
		}
		if (speedTime != null)
		{
			speedTime.Kill();
			speedTime = null;
		}
		base.Kill();
	}

	private void KillGfx()
	{
		// Destroys from the end while removing entries, so the count drops each pass and the loop
		// ends when the list is empty.
		for (; creditObjects.Count > 0; creditObjects.RemoveAt(creditObjects.Count - 1))
		{
			UnityEngine.Object.Destroy(creditObjects[creditObjects.Count - 1]);
		}
		creditObjects.Clear();
		creditRenderers.Clear();
		UnityEngine.Object.Destroy(easyLogo);
		easyLogo = null;
		UnityEngine.Object.Destroy(scrollText);
		scrollText = null;
		UnityEngine.Object.Destroy(background);
		background = null;
	}

	/// <summary>
	/// Alpha = clamp(1.5 - |d| / 75, 0, 1), where d is the object's world y over maxRes plus half
	/// the screen height over maxRes, so d is 0 when y equals minus half the screen height. It is
	/// fully opaque within 37.5 units of that point and gone at 112.5. Multiplying by 10 and
	/// truncating gives steps of 0.1: d = 50 gives 0.833, which becomes 8 and so alpha 0.8.
	/// </summary>
	private void UpdateAlpha()
	{
		for (int i = 0; i < creditObjects.Count; i++)
		{
			Color color = creditRenderers[i].color;
			int num = (int)(Mathf.Clamp(1.5f - Mathf.Abs(creditObjects[i].transform.position.y / (float)maxRes + (float)gfx.screenHeight * 0.5f / (float)maxRes) / 75f, 0f, 1f) * 10f);
			color.a = (float)num / 10f;
			creditRenderers[i].color = color;
		}
	}

	public override void Update(bool inUpdateControls)
	{
		// Logo phase: start the music on frame 1, fade the screen at 240, and at 280 (40 frames
		// later, matching the fade length) swap to the credits background and begin scrolling.
		if (status == "logo")
		{
			time++;
			switch (time)
			{
				case 1:
					snd.StartMusic("Audio/Music/Ending" + (snd.copyrightedMusic ? "" : "_1"));
					break;
				case 240:
					main.GetFade().FadeIn(null, 40, 0);
					break;
				case 280:
					gfx.SetSprite(background, backgroundSprite);
					easyLogo.SetActive(value: false);
					main.GetFade().FadeOut(null, 120, 0);
					time = 0;
					status = "show";
					// Jumps the scroll ahead by 100 frames' worth of the normal 0.33 * maxRes
					// step, so the list starts partly advanced.
					scrollY -= 0.33f * (float)maxRes * 100f;
					if (build != null)
					{
						build.SetActive(true);
					}
					if (speedTime != null)
					{
						speedTime.SetActive(true);
					}
					break;
			}
		}
		else if (status == "show" || status == "fadeout")
		{
			time++;
			// During frames 601 to 630 the labels fade linearly from 0.5 to 0 (frame 615 gives
			// 0.25) and are deactivated at 630.
			if (time > 600 && time <= 630)
			{
				if (build != null)
				{
					build.SetAlpha((1f - (float)(time - 600) / 30f) * 0.5f);
					if (time == 630)
					{
						build.SetActive(false);
					}
				}
				if (speedTime != null)
				{
					speedTime.SetAlpha((1f - (float)(time - 600) / 30f) * 0.5f);
					if (time == 630)
					{
						speedTime.SetActive(false);
					}
				}
			}
			scrollY -= 0.33f * (float)maxRes;
			// With an even maxRes the position snaps down to a multiple of maxRes / 2: maxRes 4
			// and scrollY 857.68 give 428 * 2 = 856. With an odd maxRes it is simply truncated to
			// a whole number.
			if (maxRes % 2 == 0)
			{
				MoveScroll((int)(scrollY / (float)(maxRes / 2))* (maxRes / 2));
			}
			else
			{
				MoveScroll((int)scrollY);
			}
			UpdateAlpha();
			// The end test runs only while in "show", so time is reset once when the lowest
			// sprite's world y first passes 0.
			if (status == "show" && creditObjects[creditObjects.Count - 1].transform.position.y > 0f)
			{
				status = "fadeout";
				time = 0;
			}
			if (status == "fadeout")
			{
				// In fadeout time advances twice per Update, so the 60-step volume ramp from 1 to
				// 0 and the page change take about 30 calls.
				time++;
				if (time == 1)
				{
					main.GetFade().FadeIn(null, 40, 0);
				}
				snd.SetMusicVolume(1f - (float)time / 60f);
				if (time >= 60)
				{
					snd.StopMusic();
					// The unlocked-difficulty prompt is shown once: its flag is cleared before the
					// prompt starts, and every other case returns to the main menu.
					if (callback == "GameComplete" && main.gameData.promptUnlockedDifficulty)
					{
						main.gameData.promptUnlockedDifficulty = false;
						mainMenu.StartDifficultyUnlocked();
					}
					else
					{
						main.StartMainMenu();
					}
				}
			}
		}
	}

	/// <summary>
	/// Skips the credits from any phase, including the logo, but only for button 0 and when the
	/// player's input is not denied. Returning true reports the press as handled.
	/// </summary>
	public override bool ClickStart(int player, int button)
	{
		if (InputDenied(player) || button != 0)
		{
			return false;
		}
		status = "fadeout";
		time = 0;
		return true;
	}

	/// <summary>
	/// Any key skips only while the list is scrolling; during the logo or an ongoing fadeout it is
	/// not handled.
	/// </summary>
	public override bool ClickAnykey()
	{
		if (status != "show")
		{
			return false;
		}
		status = "fadeout";
		time = 0;
		return true;
	}
}
