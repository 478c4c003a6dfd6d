/*
 * Holds shared tuning values and object lists for the game, plus helpers that other game code
 * calls each frame or on demand. GetRandomNumber walks a fixed table of values. GoReverb and
 * GoCamGuide each check one registered zone per call against the closest player, then keep
 * tracking the zone they entered until the player leaves. The cheat methods move the players or
 * the checkpoint and then refresh the camera or restart the game. The query and broadcast loops
 * run up to separate length counters, such as objectLength and canBeHurtLength, not the list
 * Count, so those counters must stay in step with their lists.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public partial class Game : MonoBehaviour
{
    public int tileSize = 16;

    public int kickPower = 1;

    /// <summary>
    /// One entry in a history list, holding who caused it, a value and a time. The constructor
    /// without a kill type sets killType to null and killWeapon to -1, so readers can tell the two
    /// kinds apart.
    /// </summary>
    private struct KillPoint
    {
        public int value;
        public int time;
        public Hurt.Source source;
        public string killType;
        public int killWeapon;

        public KillPoint(Hurt.Source inSource, int inValue, int inTime)
        {
            source = inSource;
            value = inValue;
            time = inTime;
            killType = null;
            killWeapon = -1;
        }

        public KillPoint(Hurt.Source inSource, string inKillType, int inKillWeapon, int inValue, int inTime)
        {
            source = inSource;
            value = inValue;
            time = inTime;
            killType = inKillType;
            killWeapon = inKillWeapon;
        }
    }
    private List<KillPoint> killHistory = new List<KillPoint>();
    private List<KillPoint>[] playerSwapHistory = new [] { new List<KillPoint>(), new List<KillPoint>() };
    private List<KillPoint>[] playerBombHistory = new [] { new List<KillPoint>(), new List<KillPoint>() };
    private List<int> medpackHistory = new List<int>();

    public bool timerActive = true;

    private static string PLAY = "play";

    public float camY = 480;
    public bool[] stashTaken = new bool[32];

    public List<string> levelPersistentFlags = new List<string>();
    public Dictionary<string, int> levelPersistentInt = new Dictionary<string, int>();

    public Rect nullRect = new Rect(0, 0, 0, 0);
    public int reverbIdDefault = 1;
    public bool playerOnA = true;
    public float enemyReactionTime = .5f;
    private List<PlayObject> playArray = new List<PlayObject>();
    public List<GeneralObject> objectArray = new List<GeneralObject>();
    public List<GeneralObject> idleObjectArray = new List<GeneralObject>();
    private List<GeneralObject> moveObjectArray = new List<GeneralObject>();
    private List<PlayObject> movePlayObjectArray = new List<PlayObject>();
    private List<int[]> hidePositionArray = new List<int[]>();
    private List<GeneralObject> aimObjectArray = new List<GeneralObject>();
    private List<GeneralObject> canBeHurtArray = new List<GeneralObject>();
    private List<int> hurtLoopIndexStack = new List<int>();
    private float[] scorePopupPos = new float[] { 3f, 2f, 0f, -.5f, -1f, -3f, -2f, .5f, 1f };

    public float[] randomAimArray = new float[] { .1f, .2f, .4f, .2f, .1f, .2f, .4f };
    public int randomAimLength = 7;

    public List<Bullet> bulletArray = new List<Bullet>();

    public float testSlowTime = 10;

    private List<Rect> hiddenAreasX = new List<Rect>();
    private List<Rect> hiddenAreasY = new List<Rect>();

    public int camTopLimit = -4000;

    public int checkpointId = -1;

    public int[] enemyJumpYArray = new int[] { 0, 1, -1, 2, -2, 3, -3, 4, -4, 5, 6, -5, -6, 7, -7, 8, -8 };

    /// <summary>
    /// A fixed table of fractions used as a repeatable sequence instead of a seeded generator.
    /// </summary>
    public readonly float[] rnd = new float[] { .84f, .01f, .17f, .69f, .18f, .76f, .35f, .27f, .87f, .06f, .83f, .65f, .91f, .1f, .78f, .96f, .81f, .53f, .86f, .45f, .29f, .11f, .55f, .67f, .09f, .94f, .42f, .54f, .51f, .33f, .98f, .5f, .58f, .15f, .9f, .46f, .05f, .03f, .02f, .95f, .23f, .36f, .8f, .44f, .3f, .64f, .4f, .62f, .31f, .2f, .63f, .37f, .99f, .28f, .88f, .39f, .68f, .89f, .04f, .49f, .6f, .38f, .82f, .21f, .77f, .56f, 0f, .41f, .61f, .72f, .75f, .24f, .12f, .66f, .85f, .19f, .48f, .52f, .08f, .92f, .74f, .25f, .13f, .71f, .47f, .57f, .07f, .7f, .22f, .26f, .43f, .79f, .14f, .59f, .93f, .97f, .73f, .34f, .32f, .16f };
    /// <summary>
    /// Starts at -1 so that the first call to GetRandomNumber returns rnd[0].
    /// </summary>
    private int rndNr = -1;

    /// <summary>
    /// Moves the shared cursor forward and wraps it to 0 once it reaches 100, so every caller draws
    /// from the same repeating sequence.
    /// </summary>
    public float GetRandomNumber()
    {
        rndNr++;
        if (rndNr >= 100) rndNr = 0;
        return rnd[rndNr];
    }

    public void AddGuideCamRect(Rect inRect)
    {
        guideCamArray.Add(inRect);
        guideCamLength++;
    }
    /// <summary>
    /// The rect list and the id list are added to in pairs, so index n in one matches index n in
    /// the other. reverbLength counts the pairs.
    /// </summary>
    public void AddReverbRect(Rect inRect, int inId)
    {
        reverbArray.Add(inRect);
        reverbIdArray.Add(inId);
        reverbLength++;
    }
    /// <summary>
    /// While no zone is active, each call tests just one rect, taking them in turn, so a player is
    /// noticed within reverbLength calls. Once a zone is active, only that rect is tested until the
    /// closest player leaves it, and then reverbIdDefault is restored.
    /// </summary>
    private void GoReverb()
    {
        if (reverbLength == 0)
            return;

        if (gameStatus == "pause")
            return;

        if (reverbOn)
        {
            Player charVersA = GetClosestPlayer(reverbRect.center.x, reverbRect.center.y, true);

            Vector2 charPos = new Vector2(charVersA.locX, charVersA.locY);

            if (!reverbRect.Contains(charPos))
            {
                reverbId = reverbIdDefault;
                reverbOn = false;
                snd.SetReverb(reverbId);
                return;
            }
        }
        else
        {
            reverbNr++;
            if (reverbNr >= reverbLength) reverbNr = 0;

            Rect rect = reverbArray[reverbNr];

            Player charVersA = GetClosestPlayer(rect.center.x, rect.center.y, true);
            Vector2 charPos = new Vector2(charVersA.locX, charVersA.locY);
            
            if (rect.Contains(charPos))
            {
                reverbRect = rect;
                reverbId = reverbIdArray[reverbNr];
                reverbOn = true;
                snd.SetReverb(reverbId);
            }
        }

    }

    /// <summary>
    /// Like GoReverb, this checks one guide rect per call when idle. Entering a rect eases
    /// guideCamY toward 1 over 120. Leaving it eases back toward 0 over 180. guideCamOn is cleared
    /// only after the ease back to 0 has finished.
    /// </summary>
    private void GoCamGuide()
    {
        if (camPoiOn)
        {
            camPoi.FrameEvent(false);
        }

        if (guideCamLength == 0)
            return;
        
        if (guideCamOn)
        {
            guideCamY = guideCamEase.FrameEvent();

            Player charVersA = GetClosestPlayer(guideCamRect.center.x, guideCamRect.center.y, true);

            Vector2 charPos = new Vector2(charVersA.locX, charVersA.locY);
            // endVal tells which way the ease runs. A non-zero value means easing in, so the code
            // watches for the player leaving. Zero means easing out, so re-entering the rect
            // restarts the ease in.
            if (guideCamEase.endVal != 0)
            {
                if (!guideCamRect.Contains(charPos))
                {
                    guideCamEase.Start(guideCamY, 0, 180);
                }
            }
            else
            {
                if (guideCamRect.Contains(charPos))
                {
                    guideCamEase.Start(guideCamY, 1, 120);
                }
                if (guideCamEase.IsDone())
                {
                    guideCamOn = false;
                }
            }
        }
        else
        {
            guideCamNr++;
            if (guideCamNr >= guideCamLength) guideCamNr = 0;

            Rect rect = guideCamArray[guideCamNr];

            Player charVersA = GetClosestPlayer(rect.center.x, rect.center.y, true);
            Vector2 charPos = new Vector2(charVersA.locX, charVersA.locY);

            if (rect.Contains(charPos))
            {
                guideCamRect = rect;
                guideCamEase.Start(guideCamY, 1, 120);
                guideCamOn = true;
            }
        }
    }

    /// <summary>
    /// Goes up from the current value and wraps to 1 at 3. Starting from 0 the calls return 1, 2,
    /// 1, 2 and so on.
    /// </summary>
    public int GetNext3()
    {
        next3++;
        if (next3 >= 3) next3 = 1;
        return next3;
    }

    /// <summary>
    /// The window is reset when more than 2 seconds have passed since the last reset, not since the
    /// last kick. Inside one window the calls return 1, 2, 3, 4, 0, 1 and so on.
    /// </summary>
    public int GetKickPower()
    {
        if (Time.time > lastKickTime + 2)
        {
            kickPower = 0;
            lastKickTime = Time.time;
        }
        kickPower++;
        return kickPower % 5;
    }

    /// <summary>
    /// Coroutine that calls Init with step 0, 1, 2 and so on, once per frame, until Init returns
    /// false.
    /// </summary>
    private IEnumerator ShowMessageInit(){
		int i = 0;

		while(showMessage.Init(i)){
			i++;
			yield return null;
		}
	}

	/// <summary>
	/// Returns false only when the player is not in the play state. Otherwise it returns true even
	/// when no target point was found. The first idle Enemy2 gives a default point 50 units left of
	/// its entrance rect. A few level names override that point with fixed coordinates.
	/// </summary>
	public bool CheatToBounty(){
		if(player.gameStatus != PLAY){
			return false;
		}
		
		float x = 0;
		float y = 0;

		for(int i = 0 ;i < idleObjectLength ; i++){
			Enemy2 e = idleObjectArray[i] as Enemy2;
			if(e != null){
				x = e.entranceRect.x - 50;
				y = e.entranceRect.center.y;
				break;
			}
		}

		if (main.devLevelName == "1-4_hoodlum") {
			x = 3416;
			y = 432;
		}
		if(main.devLevelName == "1-5_hoodlum"){
			x = 6900;
			y = 208;
		}

        if (main.devLevelName == "2-5_misconducts")
        {
            x = 2450; y = 832;
        }

        if(main.devLevelName == "3-4_heatseekers"){
			x = 3900;
			y = 96;
		}
		if(main.devLevelName == "3-5_heatseekers"){
			x = 7440;
			y = 240;
		}

        if (main.devLevelName == "4-5_no1_suspects") {
			x = 6802;
			y = 368;
		}
		if(main.devLevelName == "4-1_no1_suspects"){
			x = 7330;
			y = 310;
		}
        if (main.devLevelName == "4-5a_no1_suspects")
        {
            for (int i = 0; i < objectLength; i++)
            {
                objectArray[i].EventCall("cheat");
            }
            x = 380;
            y = 48;
        }

        // x == 0 means that no target was found. After moving the players, the camera is snapped
        // and the objects are stepped once, so the scene matches the new position.
        if (x != 0)
        {
            if (playerOnA)
            {
                player.MoveToPoint(x, y, 1);
                player.GoPlayer(0, 0, playerALimitX, 0);
            }
            if (playerOnB)
            {
                // The second player is placed 10 units to the left so the two players do not
                // overlap.
                playerB.MoveToPoint(x - 10, y, 1);
                playerB.GoPlayer(0, 0, playerBLimitX, 0);
            }

            InstantCam();
            GoObjects(true);
        }
        return true;
	}

	/// <summary>
	/// Picks the checkpoint with the smallest x that is still greater than the current checkpoint's
	/// x. If no checkpoint is set (-1), it picks the leftmost one. For example, with checkpoints at
	/// x 100, 400 and 250 and the current one at 100, it picks 250.
	/// </summary>
	public bool CheatToNextCheckpoint(){
		int nextCheckpoint = -1;
		float minX = float.MaxValue;
		for(int i = 0 ; i < checkpointList.Count ; i++){
			float x = checkpointList[i].GetX();
			if(x < minX){
				if(checkpointId == -1 || x > checkpointList[checkpointId].GetX()){
					nextCheckpoint = i;
					minX = x;
				}
			}
		}

		if(nextCheckpoint != -1){
			// The second flag is true when the entry is not a Checkpoint, and the third is true
			// when it is an Enemy2.
			SetCheckpoint(nextCheckpoint,(checkpointList[nextCheckpoint] as Checkpoint) == null, (checkpointList[nextCheckpoint] as Enemy2) != null);
			restartFromCheckpoint = true;
			ResetGame ("gameover");
			return true;
		}
		return false;
	}
    public void SyncAnims(int inSyncId)
    {
        for (int i = 0; i < idleObjectLength; i++)
        {
            idleObjectArray[i].EventCall("sync" + inSyncId);
        }
    }
    /// <summary>
    /// EventCall runs before hitAny is tested, so every object gets the event even after one has
    /// handled it. The result says whether any object did.
    /// </summary>
    public bool EventCallActiveObjects(string inVer, params float[] inVal)
    {
        bool hitAny = false;
        for (int i = 0; i < objectLength; i++)
        {
            if (objectArray[i].EventCall(inVer, inVal) && !hitAny)
            {
                hitAny = true;
            }
        }
        return hitAny;
    }

    public bool EventCallPlayObjects(string inVer, params float[] inVal)
    {
        bool hitAny = false;
        for (int i = 0; i < playLength; i++)
        {
            if (playArray[i].EventCall(inVer, inVal) && !hitAny)
            {
                hitAny = true;
            }
        }
        return hitAny;
    }
    /// <summary>
    /// Only objects on the side that inDir faces are considered. They must be aim-able, have
    /// "Enemy" in moveVersion, be under 280 units away on x, and have inY strictly between their y
    /// - 40 and y + 60. The score weights the vertical gap three times. For example, dx 100 and dy
    /// 20 give a score of 160, and the lowest score wins. No object can win with a score of 1000 or
    /// more.
    /// </summary>
    public GeneralObject GetBestAimTarget(float inX, float inY, int inDir)
    {
        float bestValue = 1000;
        float testValue;
        GeneralObject characterVerA;
        GeneralObject bestChar = null;
        for (int i = 0; i < canBeHurtLength; i++)
        {
            characterVerA = canBeHurtArray[i];
            
            if ((inDir == 1 && characterVerA.x > inX) || (inDir == -1 && characterVerA.x < inX))
            {
                if (!characterVerA.noAim && (characterVerA.moveVersion.Contains("Enemy")) && Mathf.Abs(inX - characterVerA.x) < 280 && inY < characterVerA.y + 60 && inY > characterVerA.y - 40)
                {
                    testValue = Mathf.Abs(inX - characterVerA.x) + Mathf.Abs(inY - characterVerA.y) * 3;
                    if (testValue < bestValue)
                    {
                        bestChar = characterVerA;
                        bestValue = testValue;
                    }
                }
            }
        }
        return bestChar;
    }

    /// <summary>
    /// Tests every object in canBeHurtArray, not only enemies. It stops at the first one whose
    /// position lies inside the rect, skipping inExcludeObject.
    /// </summary>
    public bool IsAnyEnemyInRect(Rect inRect, GeneralObject inExcludeObject = null)
    {
        Vector2 charPos = new Vector2(0, 0);
        GeneralObject characterVerA;
        for (int i = 0; i < canBeHurtLength; i++)
        {
            characterVerA = canBeHurtArray[i];
            charPos.x = characterVerA.x;
            charPos.y = characterVerA.y;

            if (inExcludeObject != null && characterVerA == inExcludeObject)
                continue;

            if (inRect.Contains(charPos))
            {
                return true;
            }
        }
        return false;
    }
    public bool IsPlayerReviving()
    {
        if (playerOnA && player.IsReviving() || playerOnB && playerB.IsReviving())
            return true;
        return false;
    }

    /// <summary>
    /// Shuffles the caller's array in place and returns that same array. Each index is swapped with
    /// a random index anywhere in the array.
    /// </summary>
    public int[] ShuffleIntArray(int[] inArray)
    {
        int temp;
        int rnd;

        for (int i = 0; i < inArray.Length; i++)
        {
            rnd = UnityEngine.Random.Range(0, inArray.Length);
            temp = inArray[rnd];
            inArray[rnd] = inArray[i];
            inArray[i] = temp;
        }
        return inArray;
    }
    public void AddCamPoi(UnityEngine.Rect inRect, string inMode, float inMoveX, float inMoveY, int inVersion, int inDuration, int inStartTime, float inX1, float inX2, int inAlt, bool inForced = false)
    {
        camPoi.Add(inRect, inMode, inMoveX, inMoveY, inVersion, inDuration, inStartTime, inX1, inX2, inAlt, inForced);
        // Setting camPoiOn makes GoCamGuide start calling camPoi.FrameEvent each frame.
        if (!camPoiOn)
            camPoiOn = true;
    }

    private int coverSorting = -20000;

    /// <summary>
    /// Gives back increasing sorting values from -19999 up to -100, then -20000, and then the cycle
    /// repeats. Covers created one after another therefore stack in order until the wrap.
    /// </summary>
    public int GetCoverSorting()
    {
        coverSorting++;
        if (coverSorting > -100)
        {
            coverSorting = -20000;
        }
        return coverSorting;
    }

    /// <summary>
    /// Looks for an exact float match on both coordinates. Active objects are searched before idle
    /// ones, so an active object wins when two share a point.
    /// </summary>
    public GeneralObject GetObjectAtPos(float inX, float inY, bool includeIdle = true)
    {
        foreach (GeneralObject g in objectArray)
        {
            if (g.x == inX && g.y == inY)
            {
                return g;
            }
        }
        if (includeIdle)
        {
            foreach (GeneralObject g in idleObjectArray)
            {
                if (g.x == inX && g.y == inY)
                {
                    return g;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Adds one spark effect, an optional sound placed by its offset from the players' center, and
    /// a 4 by 3 grid of debris (12 pieces). The debris start times grow by 2 for each row, so the
    /// rows burst one after another.
    /// </summary>
    public void StartBigSparkle(float inX, float inY, int inDir = 1, int inStartTime = 0, string inLayer = "Effects", int inSortingNr = 1000, bool inSound = true)
    {
        effects.AddEffect("bigsparkle", EffectType.Spark, inX, inY, 0, 0, inDir, null, inLayer, inSortingNr, 0, null, inStartTime);
        if (inSound)
            main.snd.PlaySpark(inX - GetPlayerCenterX());
        int rows, cols;
        float dx, dy;
        rows = 4;
        cols = 3;
        for (var r = 0; r < rows; r++)
        {
            for (var c = 0; c < cols; c++)
            {
                dx = UnityEngine.Random.Range(-5f, 5f);
                dy = UnityEngine.Random.Range(-5f, 5f);
                flyingObjects.StartDebris(12, inX + dx * inDir, inY + dy, UnityEngine.Random.Range(.4f, 1.2f) * inDir, -UnityEngine.Random.Range(1, 2.5f), UnityEngine.Random.Range(6, 30), 5 + inStartTime + r * 2, 120);
            }
        }
    }
}
