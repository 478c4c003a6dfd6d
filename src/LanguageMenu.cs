/*
 * A language picker: entries 0–4 show text names, entries 5 and 6 show glyph sprites, and 7 is
 * "back". Picking a different language loads its texts, stores it and rebuilds the surrounding
 * menu stack. Which menus are rebuilt depends on whether the root page is the pause menu, the
 * computer map, or something else.
 */
using UnityEngine;

public class LanguageMenu : MenuPage {

	/// <summary>
	/// Index i names the language for entry i of se; 5 and 6 have blank text and are drawn from
	/// LanguageChars sprites.
	/// </summary>
	string[] languages = new string[] {
		"english",
		"french",
		"german",
		"italian",
		"spanish",
		"chinese",
		"japanese"
	};
	
	Sprite[] langSprites;
	
	public override void Init(Main inMain) {
		menuId = "LanguageMenu";
		outlineEnabled = true;
		// Sprites 0/1 and 2/3 become the normal/highlighted pairs for entries 5 and 6, stored at
		// selectionSprites 10–13 (two per entry).
		langSprites = Resources.LoadAll<Sprite>("GUI/LanguageChars");
		headlineString = inMain.gameText.GetString("language");
		se = new string[]{
			"english",
			"français",
			"deutsch",
			"italiano",
			"español",
			"",
			"",
			inMain.gameText.GetString("back")
		};
		// Preselects the current language; if none matches, sf keeps its previous value.
		for(int i = 0; i < se.Length-1; i++) {
			if(languages[i] == inMain.gameText.language) {
				sf=i;
				break;
			}
		}
		menuWidth = 2;
		menuSeperationWidth = 110;
		menuMinWidth = 230;
		base.Init(inMain);
		selectionSprites[10] = langSprites[0];
		selectionSprites[11] = langSprites[1];
		selectionSprites[12] = langSprites[2];
		selectionSprites[13] = langSprites[3];
		selectionObjects[5].SetSprite(selectionSprites[10]);
		selectionObjects[6].SetSprite(selectionSprites[12]);
		selectionObjects[5].SetPosX(44);
		selectionObjects[6].SetPosX(-71);
		
		UpdateList();
	}
	
	public override bool ClickStart(int player, int button) {
		if(InputDenied(player) || button != 0) {
			return false;
		}
		if(sf == se.Length-1) {
			ClickBack(player);
			return true;
		}
		else {
			// Changes language only once preferences and global audio are ready and the choice
			// differs; picking the current language returns false.
			if(main.preferences.preferencesInitialized && main.loadManager.globalAudioLoaded && main.gameText.language != languages[sf]) {
				if(main.gameText.Load(languages[sf])) {
					Translate(languages[sf]);
					// The page is reopened inside a rebuilt stack. References are copied into
					// locals because the calls that follow tear down this page.
					if(mainMenu.paused[0].menuId == "PauseMenu") {
						gfx.ReGenerateSigns();
						Main mainRef = main;
						mainMenu.CompleteResume();
						if(mainRef.game.PauseGame(false)) {
							mainRef.mainMenu.AddSubMenu(new SubOptionMenu(),true);
							mainRef.mainMenu.AddSubMenu(new LanguageMenu(),true);
						}		
					}
					else if(mainMenu.paused[0].menuId == "ComputerMap") {
						// The map's callback state is saved first so restarting the map keeps it.
						main.gameData.SetMapStatus((mainMenu.paused[0] as ComputerMap).GetCallbackState());				
						MainMenu mainRef = mainMenu;
						mainMenu.StartComputerMap(true);
						mainRef.AddSubMenu(new SubOptionMenu(),true);
						mainRef.AddSubMenu(new LanguageMenu(),true);
					}
					else {
						Main mainRef = main;
						mainMenu.StartOptionMenu();
						mainRef.mainMenu.AddSubMenu(new LanguageMenu(),true);	
						mainRef.GetFade().FadeOut(null,40);
					}
					return true;
				}
			}
		}
		return false;
	}
	
	public override bool ClickBack(int player) {
		if(InputDenied(player)) {
			return false;
		}
		Resume();
		return true;
	}
	
	/// <summary>
	/// Saves the choice, switches graphics to it, and re-renders in-game message and revive texts
	/// when a game exists.
	/// </summary>
	public void Translate(string inLanguage) {
		preferences.SetString("Language",inLanguage);
		main.gfx.SetLanguage(inLanguage);
		if(main.game != null) {
			main.game.showMessage.RenderMessages();
			main.game.revivePlayer.ReGenerateText();
		}
	}
}
