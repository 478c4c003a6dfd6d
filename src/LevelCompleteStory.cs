/*
 * Story-mode results screen that reveals the three goals (kills, stashes, survival) one after
 * another, then the bounty, before writing progress. DoShow runs a small state machine: in line
 * state it checks the next goal every 40 updates, skips unmet goals, and hands each met goal to a
 * 70-update trophy sequence; the bounty gets its own short flash. After the bounty ShowFinish
 * records completion and saves. ClickStart can skip the reveal by running DoShow in a muted loop,
 * and afterwards either restarts the level or starts the fade-out.
 */
using UnityEngine;
using System;

public class LevelCompleteStory : LevelCompleteBase
{
	protected enum AnimationState {line,trophy,bounty,done};
	protected AnimationState animateState;
	private class Stat {
		public const int hunter = 0;
		public const int collector = 1;
		public const int survivor = 2;
		public const int bounty = 3;
	}
		

	public override void Init (Main inMain)
	{
		menuId = "LevelCompleteStory";
		DetermineBaseInfo (inMain);
		// Must be set before base.Init, which only fills the single proceed entry when none was
		// given.
		if (inMain.gameData.GetCurrentLevelState()=="killed") {
			se = new string[2]{ inMain.gameText.GetString("restart"), inMain.gameText.GetString("proceed")};
			sf = 1;
		}
		// Trophies sit just left of the text column and move up 10 when there is no kills row;
		// base.Init creates them from these positions.
		trophyPos [0] = new Vector2Int (displayTextX-22, showKills?15:5);
		trophyPos [1] = new Vector2Int (displayTextX-22, showKills?51:51-10);
		trophyPos [2] = new Vector2Int (displayTextX-21, showKills?86:86-10);

		base.Init (inMain);
	}

	public override void SetDisplayText ()
	{
		// Holds a heading then a detail for each goal. The kill count is capped at the target, so
		// 14 of 10 reads "10/10", and exactly one death takes the singular word.
		displayText = new string[] { 
			main.gameText.GetString("killAllEnemies"), Mathf.Min (pl1Kills+pl2Kills, killsNeeded)+"/"+killsNeeded + " " + main.gameText.GetString("kills"), 
			main.gameText.GetString("collectStash"),  stashes+"/3 "+main.gameText.GetString("stashes"), 
			main.gameText.GetString("survivalBonus"), surviveComplete?main.gameText.GetString("succeeded"):deaths+" " + main.gameText.GetString(deaths==1?"death":"deaths")
		} ;

		displayTextSize = new int[displayText.Length][];
		// Even entries are headings measured in the large font, odd ones details in the small
		// font.
		for (int i = 0; i < 3; i++) {
			displayTextSize [i*2]   = gfx.GetTextSize (displayText [i*2],0);
			displayTextSize [i*2+1] = gfx.GetSmallTextSize (displayText [i*2+1],0);
		}
	}

	/// <summary>
	/// All rows start in variant 0; the timer sprite and play time are drawn beside them.
	/// </summary>
	public override void PrintStartText ()
	{
		PrintLineText (0, 0);
		PrintLineText (1, 0);
		PrintLineText (2, 0);

		guiObjects[1].SetSprite (sprites[39]);
		gfx.AddSmallText(tex, mainMenu.ToTimeString (timeAchieved), 11, texHeight-69, 0, "left");
	}

	public override void PrintLineText (int inRow, int inVer)
	{
		// Rows sit at texture heights 79/70, 44/35 and 9/0; a failed survival detail is always
		// drawn with variant 7.
		switch (inRow) {
		case 0: 
			gfx.AddText (tex, displayText [0], displayTextX, 79, inVer, "left");
			gfx.AddSmallText (tex, displayText[1], displayTextX, 70, inVer, "left");
			break;
		case 1: 
			gfx.AddText (tex, displayText [2], displayTextX, 44, inVer, "left");
			gfx.AddSmallText (tex, displayText[3], displayTextX, 35, inVer, "left");
			break;
		case 2: 
			gfx.AddText (tex, displayText [4], displayTextX, 9, inVer, "left");
			gfx.AddSmallText (tex, displayText[5], displayTextX, 0, surviveComplete?inVer:7, "left");
			break;
		}
	}

	protected override void DoShow ()
	{
		// the animations
		if (animateState == AnimationState.line && (time % 40) == 0) {
			if (displayLine == Stat.hunter) {
				if (!killComplete) {
					displayLine++;
				} else {
					animateState = AnimationState.trophy;
					displayTime = 0;
				}
			}
			if (displayLine == Stat.collector) { 
				if (!stashComplete) {
					displayLine++;
				} else {
					animateState = AnimationState.trophy;
					displayTime = 0;
				}
			}
			if (displayLine == Stat.survivor) {
				if (!surviveComplete) {
					displayLine++;
				} else {
					animateState = AnimationState.trophy;
					displayTime = 0;
				}
			}
			if (displayLine == Stat.bounty) {
				animateState = AnimationState.bounty;
				displayTime = 0;
			}
			if (displayLine == 4) {
				ShowFinish ();
			}
		}

		// At 1 the counter sound starts and the row is redrawn; from 19 to 39 the scale shrinks
		// from 21 to 1; below 35 the sprite alternates every 2 updates; at 35 the row turns to
		// variant 4; at 39 the reward sound plays; from 41 to 69 the trophy flashes white on odd
		// steps; at 70 its loop starts and the next line follows.
		if (animateState == AnimationState.trophy) {
			displayTime++;
			if (displayTime==1) {
				if (!muteAudio) {
					scoreSource.clip = snd.audioClips["ScoreCounter"];
					scoreSource.Play ();
				}
				PrintLineText (displayLine, 1);
			}
			if (displayTime >= 19 && displayTime <= 39) {
				SetTrophyScale (displayLine, 40 - displayTime);
			}
			if (displayTime < 35) {
				SetTrophySprite(displayLine, displayTime/2%2);
			} else if (displayTime == 35) {
				PrintLineText (displayLine, 4);
				scoreSource.Stop ();
				SetTrophySprite(displayLine, 2);
			} else if (displayTime == 39 && !muteAudio) {
				snd.PlayMenuSound (snd.audioClips["ScoreReward"]);
			} else if (displayTime == 40) {
				PrintLineText (displayLine, 1);
				gfx.SetNormalColor (trophies [displayLine].renderer);
				SetTrophySprite(displayLine, 1);
			} else if (displayTime < 70) {
				if ((displayTime - 20)%2 == 1) {
					gfx.SetWhiteColor (trophies[displayLine].renderer);
				} else {
					gfx.SetNormalColor (trophies[displayLine].renderer);  
				}
			} else if (displayTime == 70) {
				SetTrophySprite(displayLine, 2);
				animateTrophy [displayLine] = true;
				gfx.SetNormalColor (trophies [displayLine].renderer);  
				animateState = AnimationState.line;

				displayLine += 1;
			}
		} else if (animateState == AnimationState.bounty) {
			displayTime+=1;
			// At 40 the portrait flashes and freezes on frame 4; at 48 the colours return and the
			// line count reaches 4.
			if (displayTime == 40) {
				snd.PlayMenuSound ("IconSkull");
				gfx.SetWhiteColor (guiObjects[2].renderer);
				gfx.SetWhiteColor (guiObjects[3].renderer);
				guiObjects [3].SetSprite (bountySprite[4]);
				animateBounty = false;
			} else if (displayTime == 48) {
				gfx.SetNormalColor (guiObjects[2].renderer);
				gfx.SetNormalColor (guiObjects[3].renderer);
				animateState = AnimationState.line;

				displayLine += 1;
			}

		}

		base.DoShow ();
	}
	protected override void ShowFinish ()
	{
		// Only awarded when no weapon was grabbed in the level.
		if ( !main.game.levelPersistentFlags.Contains("WeaponGrabbed")) {
			main.gameData.UnlockAchievement(Achievement.NoWeapons,100);
		}
		snd.PlayMenuSound (snd.audioClips["ScoreResult"]);
		for (int i=0; i<selectionObjects.Length; i++) {
			selectionObjects [i].SetActive (true);
		}
		if (mainMenu.selectorSkull != null && ShowSelection ()) {
			mainMenu.selectorSkull.SetActive (true);
		}
		if (gameComplete) {
			// save the completion
			main.gameData.SetCurrentLevelState ("killed");
			main.gameData.UnlockAchievement (Achievement.GameComplete, 100);
			main.gameData.SetMapStatus ("gamecomplete");

			// The first full completion prompts about the unlocked difficulty, and gameCompletion
			// only rises, to at least Difficulty+1.
			if (main.gameData.gameCompletion == 0) {
				main.gameData.promptUnlockedDifficulty = true;
			}
			main.gameData.gameCompletion = Mathf.Max (main.gameData.gameCompletion,main.gameData.Difficulty + 1);
		} else {
			// if the level wasn't already completed mark it as complete and open next level
			if (main.gameData.GetCurrentLevelState () == "open") {
				main.gameData.SetCurrentLevelState ("killed");
				// open the next level if there is one
				if (main.gameData.levelNr != 4) {
					main.gameData.SetLevelState (main.gameData.areaNr, main.gameData.levelNr + 1, "open");
					main.gameData.SetMapStatus ("stagecomplete");
				}

				// set area completion as well
				if (areaComplete) {
					main.gameData.SetAreaState (main.gameData.areaNr + 1, "open");
					main.gameData.SetMapStatus ("areacomplete");
				}
			} else {
				main.gameData.SetMapStatus ("stagealreadycomplete");
			}
		}

		main.gameData.SetBestCurrentLevelStats (timeFrameCount,killComplete, surviveComplete, stashComplete);

		main.gameData.StartSaveSlot();
		this.animateState = AnimationState.done;
		displayLine += 1;
	}

	/// <summary>
	/// Reset to 0 each time a trophy or bounty reveal starts.
	/// </summary>
	protected int displayTime = -1;
	public override bool ClickStart (int player, int button)
	{
		if (InputDenied (player) || button != 0) {
			return false;
		}
		if (displayLine <= Stat.bounty) {
			muteAudio = true;
			while (displayLine <= Stat.bounty) {
				time++;
				DoShow ();
			}
			muteAudio = false;
		} else if (displayLine > 4) {
			if (sf == 0 && se.Length > 1) {
				main.gameData.UnlockAchievement (Achievement.RetryLevel, 100);
				mainMenu.StartLoadLevel (-1, -1);
			} else {
				time = 0;
				status = "fadeout";
			}
		}
		return true; 
	}
}
