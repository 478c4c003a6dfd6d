/*
 * Shows up to ten scores for one area, sorted high to low and drawn as text into a 135 by 96
 * texture, with the row of a new score blinking. Two side-by-side buttons follow. World ranking
 * opens the leaderboard UI. Continue, which is preselected, and back both set map status "area"
 * and return to the computer map or the logo menu, depending on how the page was opened.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;


public class HighscoreMenu : MenuPage {
	
	int area = 0;
	/// <summary>
	/// Row index of a just-made score, or -1 for none; it chooses the highlight colour and whether
	/// the blinking blocker is made.
	/// </summary>
	int newScorePos = -1;
	const int ListMaxCount = 10;
	List<AreaScore> highscore;
	
	protected Texture2D tex;
	protected SpriteObject textSprite;
	protected SpriteObject textBlocker;
	
	bool globalRankingButton = false;
	
	bool fromComputerMap = false;
	
    public HighscoreMenu(int inArea, int inNewScore = -1, bool inFromComputerMap = false) {
		area = inArea;
		newScorePos = inNewScore;
		
		fromComputerMap = inFromComputerMap;
	}
	
	public override void Init(Main inMain) {
		menuId = "HighscoreMenu";
		
		headlineString = inMain.gameText.GetString("highscoreTitle");
		
		menuSubSeperation = 7;
		subheading = new string[1] {
			inMain.gameData.GetGangName(area)
		};
		subheadingVer = 2;
		
		highscore = inMain.gameData.GetCompleteHighScoreData(area);
		highscore.Sort(
			delegate(AreaScore x, AreaScore y) {
		    	// The result is negative when y scores lower, so the list ends up highest first.
		    	return y.score - x.score;
		   	}
		);
		
		globalRankingButton = true;
		
		se = new string[2];
		se[0] = inMain.gameText.GetString("worldRanking"); 
		se[1] = inMain.gameText.GetString("continue");
		
		tex = new Texture2D(135, 96, TextureFormat.RGBA32, false);
		tex.filterMode = FilterMode.Point;
		tex.wrapMode = TextureWrapMode.Clamp;
		
		// Reserves the texture height plus 10 above the buttons, so it must be set before
		// base.Init lays them out.
		menuSelectionTopSeperation += tex.height + ListMaxCount;

		base.Init(inMain);
		
		tex.SetPixels(gfx.GetClearPixels(tex.width, tex.height, Color.clear));
		
		for (int i = 0; i < Mathf.Min(highscore.Count, ListMaxCount); i++) {
			
			int col = (i == newScorePos) ? 4 : 2;
			
			// Rows are 10 pixels apart from the top, so row 0 is at y 90 and row 9 at y 0.
			int y = tex.height - ((i+1) * ListMaxCount) + 4;
			
			// Ranks 1 to 9 start at x 3 and rank 10 at x 0, to fit two digits.
			gfx.AddSmallText(tex, (i+1).ToString(), ((i+1) >= ListMaxCount) ? 0 : 3, y, col, "left");
			
			gfx.AddSmallText(tex, highscore[i].name1, 19, y, col, "left");
			// The score is zero-padded to seven digits and drawn at x 93.
			gfx.AddSmallText(tex, highscore[i].score.ToString("0000000"), tex.width - 42, y, col, "left");
			
			if (highscore[i].name2 != "") {
				gfx.AddSmallText(tex, highscore[i].name2, 43, y, col, "left");
			}
		}
		
		tex.Apply();
		

		textSprite = new SpriteObject(main, "TextTexture", null, -(int)(tex.width / 2), -6, content.transform, "Menu", 2, 1.0f, 1.0f, true);
		textSprite.SetSprite(Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0f, 1f), 1.0f));
		
		if (newScorePos != -1) {
			// Parented to textSprite at the new score's row offset; Update toggles it so that row
			// blinks.
			textBlocker = new SpriteObject(main, "TextBlocker", mainMenu.hudSprites[65], 0, (int)(newScorePos * ListMaxCount), textSprite.GetTransform(), "Menu", 3, tex.width / 7f, (6 / 7f), false);
		}
		
		if (globalRankingButton) {
			
			// Moves the two buttons onto one row, left and right, and preselects continue.
			selectionObjects[1].SetPosY(selectionObjects[0].y);
			
			selectionObjects[0].SetPosX(-141);
			selectionObjects[1].SetPosX(62);
			
			sf = 1;
			
			UpdateList();
		}
		
		if (fromComputerMap) {
			main.GetFade().FadeOut(null, 40);
		}
	}

	/// <summary>
	/// The buttons sit side by side, so left and right reuse the vertical moves; input is refused
	/// while the current entry is inactive.
	/// </summary>
	public override bool ClickLeft(int player) {
		if (!selectionObjects[sf].isActive) {
			return false;
		}
		return base.ClickUp(player);
	}
	
	public override bool ClickRight(int player) {
		if (!selectionObjects[sf].isActive) {
			return false;
		}
		return base.ClickDown(player);
	}
	
	public override bool ClickUp(int player) {
		if (!selectionObjects[sf].isActive) {
			return false;
		}
		return base.ClickUp(player);
	}
	
	public override bool ClickDown(int player) {
		if (!selectionObjects[sf].isActive) {
			return false;
		}
		return base.ClickDown(player);
	}
	
	public override void Update(bool inUpdateControls) {
		time++;
		
		if (textBlocker != null) {
			// Visible for 15 frames, then hidden for 15.
			textBlocker.SetActive((time % 30 >= 15));	
		}
	}
	
	public override bool ClickStart(int player, int button) {
		if (InputDenied(player)) {
			return false;
		}
		
		if (button != 0) return false;
		
		// Any other selection confirms like back.
		if (globalRankingButton && sf == 0) {
			main.gameData.ShowLeaderboardUI();
			return true;
		}
		
		ClickBack(player);
		
		return true;
	}
	
	public override bool ClickBack(int player) {
		if (InputDenied(player)) {
			return false;
		}
		
		if (fromComputerMap) {
			main.gameData.SetMapStatus("area");
			mainMenu.StartComputerMap(false);
		} else {
			main.gameData.SetMapStatus("area");
			mainMenu.StartLogoMenu(false);
		}
		
		return true;
	}
	
	public override void Kill() {	
		tex = null;
		if (textSprite != null) {
			textSprite.Kill();
			textSprite = null;
		}
		
		if (textBlocker != null) {
			textBlocker.Kill();
			textBlocker = null;
		}
		
		base.Kill();
	}
	
}
