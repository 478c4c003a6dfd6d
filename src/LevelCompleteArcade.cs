/*
 * Runs the arcade-mode end-of-level score screen. CalculateResults gathers the player scores, a
 * time score and bonus totals, SetDisplayText builds eight labelled rows, and DoShow, called once
 * per frame, reveals the rows one at a time. Each of rows 0 to 5 counts its score up over 70
 * frames into the running level and total counters, and completed kill, stash and survive goals
 * also animate a trophy. The level row then flashes, and ShowFinish writes the score into game
 * data and saves highscores. ClickStart can fast-forward the reveal silently and, once it has
 * finished, starts a fade-out that also fades the counters.
 */
using UnityEngine;

//score counter, shows how many points you earned in each task
public class LevelCompleteArcade : LevelCompleteBase
{
    /// <summary>
    /// Values 0 to 7 double as row indices into displayText, rowY and counters; bounty and
    /// continues sit outside that range, so the eight-row loops never reach them.
    /// </summary>
    private enum Stat
    {
        kills,
        stash,
        survive,
        time,
        tokens,
        special,
        level,
        total,
        bounty = 100,
        continues = 101,
    }

    /// <summary>
    /// Row whose score is currently counting, or -1 when no count is running.
    /// </summary>
    int printRow = -1;
    /// <summary>
    /// Frames since the current count started, or since its white highlight began once animateRow
    /// is set.
    /// </summary>
    int printTime = 0;
    /// <summary>
    /// printValue is the amount already counted into the row and printLeft is what remains; their
    /// sum stays equal to the row's full score for the whole count.
    /// </summary>
    int printValue = 0;
    int printLeft = 0;
    bool animateRow = false;

    /// <summary>
    /// Sum of every amount counted so far on this screen; ShowFinish adds it to the stored total
    /// score.
    /// </summary>
    int newScore = 0;
    int oldScore = 0;

    /// <summary>
    /// Index of the trophy being animated alongside the current count, or -1.
    /// </summary>
    int trophyEnter = -1;
    /// <summary>
    /// Frames until the next row starts. DoShow acts only when this reaches exactly 0, so while a
    /// count runs it drops below zero and the reveal pauses until the count sets it back to 3.
    /// </summary>
    int nextLineTime = 0;

    AudioClip scorePing;

    /// <summary>
    /// One counter per display row, indexed the same way as displayText.
    /// </summary>
    Counter[] counters;

    int pl1Score = 0;
    int pl2Score = 0;

    int specialScore = 0;
    int timeScore = 0;

    int rowScore = 0;

    /// <summary>
    /// Height of each row above the bottom of the text texture.
    /// </summary>
    int[] rowY;

    public override void Init(Main inMain)
    {
        menuId = "LevelCompleteArcade";
        // DetermineBaseInfo runs before the trophy positions are set because those positions read
        // showKills.
        DetermineBaseInfo(inMain);

		displayTextX = 0;
        texHeight = 140;
        // Trophies sit 10 pixels higher when showKills is set, leaving room for the player score
        // line.
        trophyPos[0] = new Vector2Int(118, showKills ? 25 : 15);
        trophyPos[1] = new Vector2Int(153, showKills ? 25 : 15);
        trophyPos[2] = new Vector2Int(188, showKills ? 25 : 15);
        base.Init(inMain);

        scorePing = Resources.Load<AudioClip>("Audio/GUI/ScorePing");
        scorePing.LoadAudioData();
        scoreSource.clip = snd.audioClips["ScoreCounter"];

        // Eight counters, one per row, all attached to the text sprite so they move with it.
        counters = new Counter[8];
        for(int i = 0; i < counters.Length; i++)
        {
            counters[i] = new Counter(main, 7, 0);
            counters[i].Attach(textSprite.GetTransform(), 0, 0);
            counters[i].SetLayer("Menu", 2);
        }

        // The first row starts counting 10 frames after the screen opens.
        nextLineTime = 10;
    }

    public override void CalculateResults()
    {
        base.CalculateResults();

        pl1Score = main.game.player1Score + main.game.deadPlayer1Score;
        // When the A slot has no player and the revive player is number 1, the revive player's
        // score replaces the live and dead score sum.
        if(!main.game.playerOnA && main.game.revivePlayer.playerNr == 1)
        {
            pl1Score = main.game.revivePlayer.score;
        }
        pl2Score = main.game.player2Score + main.game.deadPlayer2Score;
        if(!main.game.playerOnB && main.game.revivePlayer.playerNr == 2)
        {
            pl2Score = main.game.revivePlayer.score;
        }

        int ltime = main.gameValues.levelTime[main.gameData.areaNr][main.gameData.levelNr];
        // t is game time divided by ltime * 60, and the result is rounded down to a multiple of
        // 10. With ltime 120 and t = 1, the factor is 1.0, so 14200 * 0.1 = 1420, which gives
        // 14200. With t = 0.5 the factor is 1.25, giving 17750.
        timeScore = Mathf.FloorToInt((13000 + (ltime * 10)) * GetTimePercentage(main.game.gameTime / (float)(ltime * 60)) * 0.1f) * 10;

        // Bonuses from both live and dead players are summed so they can be shown on their own
        // row.
        specialScore = main.game.player1ScoreBonus + main.game.player2ScoreBonus + main.game.deadPlayer1ScoreBonus + main.game.deadPlayer2ScoreBonus;

        newScore = 0;
        oldScore = main.gameData.highscoreData.levelTopScore[main.gameData.areaNr][main.gameData.levelNr];
    }

    public override void SetDisplayText()
    {
        GameText gtext = main.gameText;

        displayText = new string[8];

        rowY = new int[8];

        for(int i = 0 ; i < displayText.Length ; i ++)
        {
            string s = "";
            switch(i)
            {
                case (int)Stat.kills:
                    // The kill count is capped at killsNeeded, so extra kills still read as, for
                    // example, 12/12.
                    s =  gtext.GetString("kills")+" ("+Mathf.Min(pl1Kills + pl2Kills, killsNeeded)+"/"+killsNeeded+"):";
                    break;
                case (int)Stat.stash:
                    s = gtext.GetString("stashCollected")+" ("+stashes+"/"+3+"):";
                    break;
                case (int)Stat.survive:
                    s = gtext.GetString("survivalBonus")+" ("+(surviveComplete ? gtext.GetString("succeeded") : gtext.GetString("failed"))+"):";
                    break;
                case (int)Stat.time:
                    s = gtext.GetString("time")+" ("+mainMenu.ToTimeString(timeAchieved)+"):";
                    break;
                case (int)Stat.tokens:
                    s = gtext.GetString("creditsCollected")+":";
                    break;
                case (int)Stat.bounty:
                    s = gtext.GetString("bountyReward")+":";
                    break;
                case (int)Stat.continues:
                    s = gtext.GetString("continueBonus")+" ("+gameData.continues+"):";
                    break;
                case (int)Stat.special:
                    s = gtext.GetString("specialBonus")+":";
                    break;
                case (int)Stat.level:
                    s = gtext.GetString("levelScore")+":";
                    break;
                case (int)Stat.total:
                    s = gtext.GetString("totalScore")+":";
                    break;
                default:
                    s = "error:";
                    Debug.LogError("Undefined stat text");
                    break;
            }
            displayText[i] = s;
            // The general formula gives row 0 a height of 72, down to row 5 at 27. Rows 6 and 7
            // are then moved down to 9 and 0, leaving a gap above the level and total rows.
            rowY[i] = (rowY.Length - i) * 9;
        }

        rowY[6] = 9;
        rowY[7] = 0;

        displayTextSize = new int[displayText.Length][];
        for(int i = 0 ; i < displayTextSize.Length ; i ++)
        {
            displayTextSize[i] = gfx.GetSmallTextSize(displayText[i]);
        }
    }

    /// <summary>
    /// Returns the amount a row counts up to. Each of the three goals is worth a flat 15000 if met
    /// and 0 otherwise. Level and total have no case, because DoShow never counts those rows; any
    /// other unlisted id logs a warning and returns 0.
    /// </summary>
    public int GetStatScore(int inId)
    {
        switch(inId)
        {
            case (int)Stat.kills:
                if(!killComplete)
                {
                    return 0;
                }
                return 15000;
            case (int)Stat.survive:
                if(!surviveComplete)
                {
                    return 0;
                }
                return 15000;
            case (int)Stat.stash:
                if(!stashComplete)
                {
                    return 0;
                }
                return 15000;
            case (int)Stat.time:
                return timeScore;
            case (int)Stat.tokens:
                // Bonus points are included in the player scores and also get their own special
                // row, so they are subtracted here to avoid counting them twice.
                return pl1Score + pl2Score - specialScore;
            case (int)Stat.special:
                return specialScore;
            case (int)Stat.bounty:
                return 10;
            case (int)Stat.continues:
                return gameData.continues * 5000;
        }
        Debug.LogWarning("Undefined getStatScore: "+inId);
        return 0;
    }

    /// <summary>
    /// Maps t to a multiplier in falling linear pieces: 1.5 at t = 0, 1.0 at t = 1, 0.5 at t = 2,
    /// 0.25 at t = 3, 0 at t = 3.5 and beyond. The pieces meet at each boundary, so the score never
    /// jumps.
    /// </summary>
    public static float GetTimePercentage(float t)
    {
        if(t < 2)
        {
            return 1.5f - t * 0.5f;
        }
        if(t < 3)
        {
            return 0.5f - (t - 2) * 0.25f;
        }
        if(t < 3.5)
        {
            return 0.25f - (t - 3) * 0.5f;
        }
        return 0;
    }

    /// <summary>
    /// Draws the level and total rows at the start, before any other row is revealed.
    /// </summary>
    public override void PrintStartText()
    {
        PrintLineText(6,0);
        PrintLineText(7,1);

        if(showKills)
        {
            gfx.AddSmallText(tex, main.gameText.GetString("score")+": "+(pl1Score.ToString()), 0, tex.height - 14);
            string s =  main.gameText.GetString("score")+": "+(pl2Score.ToString());
            int[] size = gfx.GetSmallTextSize(s);
            // Right-aligns player 2's score so it ends at x = 199.
            gfx.AddSmallText(tex, s, 199 - size[0], tex.height - 14);
        }
    }

    /// <summary>
    /// Draws a row label and moves that row's counter to the same height, so label and digits stay
    /// level.
    /// </summary>
    public override void PrintLineText(int inRow, int inVer)
    {
        gfx.AddSmallText(tex, displayText[inRow], displayTextX, rowY[inRow], inVer);
        SetScorePos(inRow, rowY[inRow]);
    }

    /// <summary>
    /// Per-frame step. When nextLineTime reaches 0, the next row starts: rows 0 to 5 count, row 6
    /// flashes for 69 frames and row 7 calls ShowFinish. displayLine then advances, and 8 marks the
    /// finished screen.
    /// </summary>
    protected override void DoShow()
    {
        nextLineTime --;
        if(nextLineTime == 0)
        {
            if(displayLine == 0)
            {
                SetScorePos(6,9);
                SetScorePos(7,0);
            }
            switch(displayLine)
            {
                case 6:
                    PrintLineText(displayLine, 4);
                    SetScoreWhite(displayLine);
                    nextLineTime = 60 + 9;
                    snd.PlayMenuSound("IconSkull", 1f);

                    gfx.SetWhiteColor(guiObjects[(int)Goi.bountyMarkIcon].renderer);
                    gfx.SetWhiteColor(guiObjects[(int)Goi.bountyAlive].renderer);

                    guiObjects[(int)Goi.bountyAlive].SetSprite(bountySprite[4]);
                    animateBounty = false;
                    break;
                case 7:
                    ShowFinish();
                    break;
                default:
                    StartPrint(displayLine, GetStatScore(displayLine));
                    break;
            }

            // Only a goal that was met starts a trophy, and such a goal is worth 15000, so a
            // trophy row is never skipped by the zero-score shortcut below.
            if((displayLine == 0 && killComplete) || (displayLine == 1 && stashComplete) || (displayLine == 2 && surviveComplete))
            {
                trophyEnter = displayLine;
            }

            displayLine ++;

            // A row worth 0 is not counted: it shows 0 straight away, and the next row starts on
            // the following frame.
            if(rowScore == 0 && displayLine < 7)
            {
                base.DoShow();

                SetScore(printRow, 0);
                PrintLineText(printRow, 0);
                nextLineTime = 1;
                return;
            }
        }
        // Runs during the 69-frame wait after the level row. Every second frame the level row
        // alternates between white and normal, and at 61 frames left the bounty icons return to
        // normal colour.
        if(displayLine == 7)
        {
            if(nextLineTime == 70 - 9)
            {   //grow grey
                gfx.SetNormalColor(guiObjects[(int)Goi.bountyMarkIcon].renderer);
                gfx.SetNormalColor(guiObjects[(int)Goi.bountyAlive].renderer);
            }

            if(nextLineTime % 2 == 0)
            {
                if((nextLineTime/2) % 2 == 0)
                {
                    SetScoreWhite(6);
                    PrintLineText(6, 4);
                }
                else
                {
                    SetScoreNormal(6);
                    PrintLineText(6, 1);
                }
            }
        }

        if(printRow != -1)
        {
            printTime ++;
            // After a count ends, the row stays white for 8 frames. The next row then starts 3
            // frames later.
            if(animateRow)
            {
                if(printTime == 8)
                {
                    SetScoreNormal(printRow);
                    PrintLineText(printRow, 0);
                    printRow = -1;
                    nextLineTime = 3;
                    animateRow = false;
                }
            }
            else
            {
                if(trophyEnter != -1)
                {
                    // From frame 9 to 29 of the count, the trophy scale shrinks from 21 to 1. Its
                    // sprite toggles every 2 frames until frame 25, it flashes white between
                    // frames 30 and 60, and at frame 60 its idle animation takes over.
                    if(printTime >= 9 && printTime <= 29)
                    {
                        SetTrophyScale(trophyEnter, 30 - printTime);
                    }
                    if(printTime < 20 + 5)
                    {
                        SetTrophySprite(trophyEnter, (printTime / 2) % 2 == 0 ? 0 : 1);
                    }
                    else if(printTime == 20 + 5)
                    {
                        SetTrophySprite(trophyEnter, 2);
                    }
                    else if(printTime == 20 + 9 && !muteAudio)
                    {
                        snd.PlayMenuSound(snd.audioClips["ScoreReward"], 1f);
                    }
                    else if(printTime == 20 + 10)
                    {
                        gfx.SetNormalColor(trophies[trophyEnter].renderer);
                        SetTrophySprite(trophyEnter, 1);
                    }
                    else if(printTime < 60)
                    {
                        if((printTime - 20) % 2 == 1)
                        {
                            gfx.SetWhiteColor(trophies[trophyEnter].renderer);
                        }
                        else
                        {
                            gfx.SetNormalColor(trophies[trophyEnter].renderer);
                        }
                    }
                    else if(printTime == 60)
                    {
                        SetTrophySprite(trophyEnter, 2);
                        animateTrophy[trophyEnter] = true;
                        gfx.SetNormalColor(trophies[trophyEnter].renderer);
                        trophyEnter = -1;
                    }
                }

                // Each frame moves the row toward floor(full * printTime / 70), so any full amount
                // is reached in 70 frames. For 15000 at frame 7 the target is 1500; clamping to 0
                // and printLeft keeps each step non-negative and stops at the full value.
                int amount = Mathf.Min(Mathf.Max(Mathf.FloorToInt((printLeft + printValue) * (float)printTime / 70f) - printValue, 0), printLeft);
                printLeft -= amount;
                newScore    += amount;
                printValue += amount;

                SetScore(printRow, printValue, printLeft == 0 ? 0 : 1);
                SetScore((int)Stat.level, newScore);
                // The total row shows the stored total plus the points counted on this screen.
                SetScore(7, main.gameData.totalScore + newScore, 1);

                if(printLeft == 0)
                {
                    SetScoreWhite(printRow);
                    PrintLineText(printRow, 4);

                    if(printRow == (int)Stat.bounty)
                    {
                        guiObjects[(int)Goi.bountyMarkIcon].SetVisible(true);
                        guiObjects[(int)Goi.bountyAlive].SetSprite(bountySprite[1]);
                    }

                    animateRow = true;
                    printTime = 0;
                    scoreSource.Stop();

                    if(!muteAudio)
                    {
                        snd.PlayMenuSound(scorePing, 1f);
                    }
                }
            }
        }

        base.DoShow();
    }

    /// <summary>
    /// Called once, when displayLine 7 comes due. It enables the menu selection and adds the level
    /// score to the total. It also records the best level score, and either marks the area complete
    /// or opens the next level before saving highscores.
    /// </summary>
    protected override void ShowFinish()
    {
        PrintLineText(6, 0);

        snd.PlayMenuSound(snd.audioClips["ScoreResult"], 1f);

        for(int i = 0 ; i < selectionObjects.Length ; i++)
        {
            selectionObjects[i].SetActive(true);
        }

        if(mainMenu.selectorSkull != null)
        {
            mainMenu.selectorSkull.SetActive(true);
        }

        // Keeps the continue count between 0 and 99.
        gameData.continues = Mathf.Clamp(gameData.continues, 0, 99);

        main.gameData.totalScore += newScore;
        main.gameData.SetCurrentLevelState("killed");
        main.gameData.SetBestCurrentLevelScore(newScore);
        if(areaComplete)
        {
            main.gameData.SetMapStatus("areacomplete");
        }
        else
        {
            main.gameData.SetLevelState(main.gameData.areaNr, main.gameData.levelNr + 1, "open", -1, false, false, false);
            main.gameData.SetMapStatus("stagecomplete");
        }

        main.gameData.StartSaveHighscore();
    }

    public override bool ClickStart(int player, int button)
    {
        if(InputDenied(player) || button != (int)Pts.b1)
        {
            return false;
        }
        // Skips the reveal by running DoShow in a loop with sounds muted until row 7 is reached.
        // The level-row flash and ShowFinish still follow at normal speed, and presses during that
        // wait do nothing.
        if(displayLine < 7)
        {
            muteAudio = true;
            while(displayLine < 7)
            {
                DoShow();
            }
            muteAudio = false;
        }
        else if(displayLine == 8)
        {
            time = 0;
            status = "fadeout";
        }
        return true;
    }

    protected override void DoFadeOut()
    {
        base.DoFadeOut();
        // Over the first 20 frames of the fade-out, counter alpha falls linearly from 1 to 0; time
        // 10 gives 0.5.
        if(time <= 20)
        {
            float amount = 1 - (time / 20f);
            if(counters != null)
            {
                for(int i = 0 ; i < counters.Length ; i ++)
                {
                    counters[i].SetAlpha(amount);
                }
            }
        }
    }

    void SetScoreWhite(int inRow)
    {
        counters[inRow].SetWhiteColor();
    }
    void SetScoreHurt(int inRow)
    {
        counters[inRow].SetHitColor();
    }
    void SetScoreNormal(int inRow)
    {
        counters[inRow].SetNormalColor();
    }

    void SetScorePos(int inRow, int inHeight)
    {
        if(counters != null)
        {
            // Counters start at x = 152, or 5 pixels past the widest label if that is further
            // right. Row heights are measured up from the bottom, so they are converted to a y
            // position down from the top of the texture.
            counters[inRow].SetPosition(Mathf.Max(152, displayTextWidth + 5), -inHeight+ tex.height - 6);
        }
    }

    /// <summary>
    /// inVer selects the counter's sprite set; DoShow uses 1 for the total row and for a row still
    /// counting.
    /// </summary>
    void SetScore(int inRow, int inValue, int inVer = 0, bool cullZero = false)
    {
        counters[inRow].SetActive(true);
        counters[inRow].SetSprites(inVer);
        counters[inRow].cullZero = cullZero;
        counters[inRow].SetValue(inValue);
    }

    /// <summary>
    /// Resets the count state for a row, with the label in variant 1 and the counter sound only for
    /// non-zero amounts. rowScore lets DoShow skip rows worth 0.
    /// </summary>
    void StartPrint(int inRow, int inValue)
    {
        PrintLineText(inRow,1);
        printRow  = inRow;
        printTime = 0;
        printValue = 0;
        printLeft = inValue;
        if(!muteAudio && inValue > 0)
        {
            scoreSource.Play();
        }
        rowScore = inValue;
    }

    /// <summary>
    /// Counters are set to null after being killed; SetScorePos and DoFadeOut check for null before
    /// using them.
    /// </summary>
    public override void Kill()
    {
        if(counters != null)
        {
            for(int i = 0 ; i < counters.Length ; i ++)
            {
                counters[i].Kill();
            }
            counters = null;
        }
        scorePing = null;
        base.Kill();
    }
}
