/*
 * Simulates pooled visual side effects: camera-scrolled weather (ash, rain, snow, wind) and
 * level-space shells, debris, blood, bullet holes and throwables. Each kind keeps an idle list and
 * an active list with hand-kept counters. A Start method moves an object from idle to active,
 * recycling the oldest active one when idle is empty, and its Do method moves it back when done.
 * FrameEvent, called once per frame, turns the camera's movement into speedX and speedY, then runs
 * at most one weather mode and every enabled group. StartLevel resets everything and picks the
 * weather, and many loops share the field i, which the Return helpers decrement.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlyingObjects
{
    Main main;
    Game game;
    Gfx gfx;
    Snd snd;

    /// <summary>
    /// Resolution multiplier copied from gfx. Weather code multiplies per-frame screen movement by
    /// it, and the hidden-area and rain-area checks divide pixel positions by it to get level
    /// units.
    /// </summary>
    int myRes;


    /// <summary>
    /// Status strings stored on sprites and compared with ==, which for C# strings compares text,
    /// so any string with the same content matches these states.
    /// </summary>
    private static string WAIT = "wait";
    private static string RUN = "run";
    private static string FADEOUT = "fadeout";


    /// <summary>
    /// Ash mode flag; FrameEvent tests it first, so while it is set no other weather mode runs.
    /// </summary>
    bool ashOn;

    /// <summary>
    /// Frames for the running ash or snow mode, indexed by ashAnim entries or snow frame numbers;
    /// Reset drops them.
    /// </summary>
    Sprite[] itemFrames;
    /// <summary>
    /// Flat list of pairs: frame index into itemFrames, then how many frames to show it. DoAsh
    /// reads entry n*2 and n*2+1 for step n.
    /// </summary>
    int[] ashAnim;
    /// <summary>
    /// Number of pairs in ashAnim, not the number of entries.
    /// </summary>
    int ashAnimLength;

    /// <summary>
    /// Extra sideways slant per frame for screen-wide rain; DoRain multiplies it by myRes, so -3
    /// with myRes 2 moves drops 6 pixels left each frame.
    /// </summary>
    float rainSpeedX;

    /// <summary>
    /// Items of whichever single weather mode is running. Each Start method replaces the array and
    /// sets itemLength, and StartLevel sets itemLength to 0 so loops over items do nothing when no
    /// weather starts.
    /// </summary>
    FlyingObject[] items;
    int itemLength;

    int screenWidth;
    int screenHeight;

    /// <summary>
    /// Camera position at the previous FrameEvent. FrameEvent subtracts it from the current camera
    /// position to get speedX and speedY, the per-frame camera movement that weather items are
    /// moved against to stay fixed in the world.
    /// </summary>
    float lastX;
    float lastY;
    float speedX;
    float speedY;

    /// <summary>
    /// Shared loop index used by most loops in this class. ReturnBlood and ReturnflyingBlood remove
    /// the entry at i and step i back, so they are only valid while the loop over their own active
    /// list owns i.
    /// </summary>
    int i;


    bool shellsOn;
    /// <summary>
    /// Shell pool: 24 objects that move between idle and active lists, with shellsIdleLength and
    /// shellsActiveLength kept in step by hand.
    /// </summary>
    List<SpriteObject> shellsIdle;
    List<SpriteObject> shellsActive;

    bool largeDebrisOn;
    List<LargeDebris> largeDebrisIdle;
    List<LargeDebris> largeDebrisActive;
    int largeDebrisIdleLength;
    int largeDebrisActiveLength;

    /// <summary>
    /// Grows by one for every blood decal placed, so each new decal gets sorting order 1000 +
    /// sortNr and is drawn above earlier ones; Reset sets it back to 0.
    /// </summary>
    int sortNr;
    /// <summary>
    /// Horizontal speeds for the five drops sprayed when a bloody large piece lands hard, read by
    /// index 0 to 4.
    /// </summary>
    float[] goreblood = { -0.5f, 0, 0.5f, -0.25f, 0.25f };
    /// <summary>
    /// Three six-frame sets for gore pieces; StartGore indexes them with inVer, which must be 0, 1
    /// or 2.
    /// </summary>
    Sprite[][] goreSprites;

    /// <summary>
    /// Pooled state for one large debris piece. The wrapped SpriteObject holds position, speed,
    /// status and time, while these fields drive collisions, bounce, animation, rotation and
    /// landing effects in DoLargeDebris. StartLargeDebris resets every field on reuse, and the Set
    /// methods return this so they chain after it.
    /// </summary>
    public class LargeDebris
    {
        /// <summary>
        /// Ground contacts left before collision checks stop. Each landing decrements it and at 0
        /// the piece falls through the floor; 1000 is never decremented and is the only value that
        /// lets a resting piece switch to FADEOUT.
        /// </summary>
        public int collides;
        /// <summary>
        /// Rebound factor: horizontal speed is multiplied by -bounce on wall and ceiling hits, and
        /// vertical speed by -bounce on landings that are not slow enough to stop.
        /// </summary>
        public float bounce;

        /// <summary>
        /// Offset from the sprite's y to the point tested for ground, so landings snap the piece's
        /// bottom, not its centre, onto the tile top.
        /// </summary>
        public int bottom;

        public bool animLoop;
        /// <summary>
        /// Frames left before the next animation step. It counts down and a step happens only when
        /// it reaches exactly 0.
        /// </summary>
        public int animFrame;
        public int animNr;
        public int animSpeed;

        /// <summary>
        /// When set, a non-looping piece that settles into FADEOUT is switched to its last frame.
        /// </summary>
        public bool animLandLock;

        /// <summary>
        /// Frames per quarter turn; 0 turns rotation off. rotationDir signs the angle.
        /// </summary>
        public int rotationTime;
        public int rotationDir;

        public string bounceSound;
        /// <summary>
        /// When equal to "level", the bounce sound plays through the level sound set; any other
        /// value uses the general set.
        /// </summary>
        public string soundVersion;

        public string bounceEffect;

        /// <summary>
        /// Marks gore pieces: enables landing sprays, a blood trail and a move to the Level layer
        /// after 20 frames.
        /// </summary>
        public bool blood;

        /// <summary>
        /// Set the first time the piece falls into water. It prevents further splashes and mutes
        /// the bounce sound, bounce effect and blood spray.
        /// </summary>
        public bool inWater;

        public SpriteObject sprite;
        public Sprite[] sprites;

        /// <summary>
        /// Sets up frame stepping. animFrame starts at inSpeed, so the first step comes inSpeed
        /// frames later; with inSpeed 0 the countdown goes 0, -1, -2 and never hits 0, so the
        /// sprite never changes. inRandomFrame picks a start index from 0 to sprites.Length - 1,
        /// since int Random.Range excludes its upper bound, so sprites must already be set, as
        /// StartLargeDebris does.
        /// </summary>
        public LargeDebris SetAnimation(int inSpeed = 0, bool inLoop = true, bool inRandomFrame = false, bool inLockOnLand = true)
        {
            animLoop = inLoop;
            animSpeed = inSpeed;
            animFrame = inSpeed;

            animLandLock = inLockOnLand;

            animNr = 0;
            if (inRandomFrame)
            {
                animNr = Random.Range(0, sprites.Length);
            }

            return this;
        }

        /// <summary>
        /// Stores the quarter-turn interval and direction; DoLargeDebris turns the piece every
        /// inTime frames.
        /// </summary>
        public LargeDebris SetRotation(int inTime = 0, int inDirection = 1)
        {
            rotationTime = inTime;
            rotationDir = inDirection;
            return this;
        }

        /// <summary>
        /// Null sound means silent landings; inVersion chooses between level and general sound
        /// sets.
        /// </summary>
        public LargeDebris SetBounceSound(string inSound = null, string inVersion = null)
        {
            bounceSound = inSound;
            soundVersion = inVersion;
            return this;
        }

        /// <summary>
        /// Null means no landing effect; otherwise the name is passed to game.effects on hard
        /// landings out of water.
        /// </summary>
        public LargeDebris SetBounceEffect(string inEffect = null)
        {
            bounceEffect = inEffect;
            return this;
        }

        public LargeDebris SetBlood(bool inBlood = true)
        {
            blood = inBlood;
            return this;
        }

        /// <summary>
        /// The layer and order setters pass through to the sprite and return this for chaining.
        /// They must run after StartLargeDebris, which sets both itself.
        /// </summary>
        public LargeDebris SetLayer(string inLayer)
        {
            sprite.SetLayer(inLayer);
            return this;
        }

        public LargeDebris SetSortingOrder(int inSortingOrder)
        {
            sprite.SetSortingOrder(inSortingOrder);
            return this;
        }

        public LargeDebris SetLayer(string inLayer, int inSortingOrder)
        {
            sprite.SetLayer(inLayer);
            sprite.SetSortingOrder(inSortingOrder);
            return this;
        }
    }

    /// <summary>
    /// Small debris pool of 256 sprites, each with status WAIT, RUN or FADEOUT handled by DoDebris.
    /// </summary>
    bool debrisOn;
    List<SpriteObject> debrisIdle;
    List<SpriteObject> debrisActive;
    int debrisIdleLength;
    int debrisActiveLength;

    /// <summary>
    /// Fixed ring of 32 bullet-hole sprites shared with AddObjectAsBulletHole. Each new hole takes
    /// the slot after bulletHoleNr, so the 33rd hole replaces the oldest one.
    /// </summary>
    SpriteObject[] bulletHoles;
    int bulletHoleLength = 32;
    int bulletHoleNr;
    /// <summary>
    /// Cycles 0, 1, 2 for stone holes so consecutive stone hits use different sprites.
    /// </summary>
    int bulletHoleVer;

    /// <summary>
    /// Throwable pool; unlike the other pools it grows when empty instead of recycling an active
    /// entry.
    /// </summary>
    bool throwablesOn;
    List<Throwable> throwablesIdle;
    List<Throwable> throwablesActive;
    int throwablesIdleLength;
    int throwablesActiveLength;

    /// <summary>
    /// Enemy throwable pool of 16; when all are busy the oldest active one is cleared and
    /// restarted.
    /// </summary>
    bool enemyThrowablesOn;
    List<EnemyThrowable> enemyThrowablesIdle;
    List<EnemyThrowable> enemyThrowablesActive;
    int enemyThrowablesIdleLength;
    int enemyThrowablesActiveLength;

    /// <summary>
    /// Blood decal pool. Released decals stay visible while idle, so this list holds what is drawn
    /// on the level as well as what is free.
    /// </summary>
    List<SpriteObject> bloodIdle;
    List<SpriteObject> bloodActive;
    int bloodIdleLength;
    int bloodActiveLength;
    bool bloodOn;
    /// <summary>
    /// Effect frame numbers from which every blood line, flow and small line picks one at random.
    /// </summary>
    int[] bloodSprites = { 394, 395, 175 };

    /// <summary>
    /// Airborne blood drops that fall, animate and leave ground stains; 32 in the pool.
    /// </summary>
    List<SpriteObject> flyingBloodIdle;
    List<SpriteObject> flyingBloodActive;
    int flyingBloodIdleLength;
    int flyingBloodActiveLength;
    bool flyingBloodOn;

    /// <summary>
    /// Gravity for small debris (times 0.6 and the piece's own gravity), shells (times the shell's
    /// gravity) and flying blood (times 0.25).
    /// </summary>
    float gravity = 0.3f;
    /// <summary>
    /// Multiplies a shell's horizontal speed on each floor bounce, halving it.
    /// </summary>
    float friction = 0.5f;
    /// <summary>
    /// Paired by index: each small-debris landing advances randomBounceNr through 0, 1, 2, using
    /// randomBounce for how much rebound turns sideways and randomAnimSpeed for the piece's new
    /// frame interval.
    /// </summary>
    float[] randomBounce = { 0.5f, 0.9f, 0.1f };
    int[] randomAnimSpeed = { 4, 2, 6 };
    int randomBounceNr;


    int shellsIdleLength;
    int shellsActiveLength;


    bool rainOn;
    bool snowOn;
    bool windOn;
    float windX;
    float windY;

    bool bounceOn;

    /// <summary>
    /// Level root; its local position converts screen coordinates to level coordinates in the
    /// hidden-area checks.
    /// </summary>
    GameObject levelSprite;


    /// <summary>
    /// Copied from game in StartLevel; landing code snaps y to multiples of it, so it must be set
    /// before any debris or shell lands.
    /// </summary>
    int tileSize;

    /// <summary>
    /// Read only by DoLargeDebris for water splashes; Reset clears it and SetCheckInWater sets it.
    /// </summary>
    bool checkInWater; //Be sure to turn off when a level begins that doesn't have water..

    /// <summary>
    /// Set by StartRain when rainAreas is not null. FrameEvent then runs DoRainAreas instead of
    /// DoRain; Reset clears both.
    /// </summary>
    bool useRainAreas;
    int rainAreasLength;
    Rect[] rainAreas;

    /// <summary>
    /// Camera rectangle compared with rainAreas: x and y are lastX and lastY divided by myRes,
    /// while width and height come from game.camWidth and camHeight as they are.
    /// </summary>
    Rect camRect;

    /// <summary>
    /// Fills every pool up front, with idle counters at pool size and active counters at 0. All
    /// later code trusts these counters rather than List.Count, so any add or remove must update
    /// both the list and its counter.
    /// </summary>
    public FlyingObjects(Main inMain, Game inGame)
    {
        main = inMain;
        game = inGame;

        snd = main.snd;
        gfx = main.gfx;
        myRes = gfx.myRes;
        levelSprite = gfx.levelSprite;

        screenWidth = gfx.screenWidth;
        screenHeight = gfx.screenHeight;

        // Pool sizes: 24 shells, 96 large debris, 256 debris, 96 blood, 32 flying blood, 16
        // throwables and 16 enemy throwables.
        shellsIdleLength = 24;
        shellsActiveLength = 0;
        shellsActive = new List<SpriteObject>();
        shellsIdle = new List<SpriteObject>();

        largeDebrisIdleLength = 96;
        largeDebrisActiveLength = 0;
        largeDebrisIdle = new List<LargeDebris>();
        largeDebrisActive = new List<LargeDebris>();

        debrisIdleLength = 256;
        debrisActiveLength = 0;
        debrisIdle = new List<SpriteObject>();
        debrisActive = new List<SpriteObject>();

        bloodIdleLength = 96;
        bloodActiveLength = 0;
        bloodIdle = new List<SpriteObject>();
        bloodActive = new List<SpriteObject>();

        flyingBloodIdleLength = 32;
        flyingBloodActiveLength = 0;
        flyingBloodIdle = new List<SpriteObject>();
        flyingBloodActive = new List<SpriteObject>();

        throwablesIdleLength = 16;
        throwablesActiveLength = 0;
        throwablesIdle = new List<Throwable>();
        throwablesActive = new List<Throwable>();

        enemyThrowablesIdleLength = 16;
        enemyThrowablesActiveLength = 0;
        enemyThrowablesIdle = new List<EnemyThrowable>();
        enemyThrowablesActive = new List<EnemyThrowable>();

        for (i = 0; i < shellsIdleLength; i++)
        {
            shellsIdle.Add(new SpriteObject(main, "Shell"));
        }

        for (i = 0; i < largeDebrisIdleLength; i++)
        {
            LargeDebris largeDebris = new LargeDebris();
            largeDebris.sprite = new SpriteObject(main, "LargeDebris");
            largeDebrisIdle.Add(largeDebris);
        }

        for (i = 0; i < debrisIdleLength; i++)
        {
            debrisIdle.Add(new SpriteObject(main, "Debris"));
        }

        for (i = 0; i < throwablesIdleLength; i++)
        {
            throwablesIdle.Add(new Throwable(main));
        }

        for (i = 0; i < enemyThrowablesIdleLength; i++)
        {
            enemyThrowablesIdle.Add(new EnemyThrowable(main));
        }

        for (i = 0; i < bloodIdleLength; i++)
        {
            // Blood sprites, unlike the other pools, are created with the level sprite's transform
            // and the "Level" layer with order 1000.
            bloodIdle.Add(new SpriteObject(main, "blood", null, 0, 0, gfx.levelSprite.transform, "Level", 1000, 1f, 1f, false));
        }

        for (i = 0; i < flyingBloodIdleLength; i++)
        {
            flyingBloodIdle.Add(new SpriteObject(main, "flyingBlood"));
        }

        bulletHoles = new SpriteObject[bulletHoleLength];
        for (i = 0; i < bulletHoleLength; i++)
        {
            bulletHoles[i] = new SpriteObject(main, "BulletHole");
        }

        // Three gore frame sets of six, selected by StartGore's inVer.
        goreSprites = new Sprite[][] {
            gfx.GetEffectFrames(new int[] { 510, 511, 512, 513, 514, 515 }),
            gfx.GetEffectFrames(new int[] { 516, 517, 518, 519, 520, 521 }),
            gfx.GetEffectFrames(new int[] { 522, 523, 524, 525, 526, 527 })
        };
    }

    /// <summary>
    /// Creates 60 sprites showing one effect frame, replacing any earlier pool list. Objects leave
    /// from the front and come back at the end, so reuse is first in, first out.
    /// </summary>
    public void StartRainPool(int inSpriteNr = 180)
    {
        rainPool = new List<SpriteObject>();

        SpriteObject spriteObject;

        Sprite rainBackSprite = gfx.GetEffectFrame(inSpriteNr);

        rainPoolLength = 60;
        for (i = 0; i < rainPoolLength; i++)
        {
            spriteObject = new SpriteObject(main, "SpriteObject");
            spriteObject.SetSprite(rainBackSprite);
            rainPool.Add(spriteObject);
        }
    }

    List<SpriteObject> rainPool;
    int rainPoolLength;

    public SpriteObject GetRainFromPool()
    {
        // An empty pool grows by one sprite using frame 180, whatever frame StartRainPool used,
        // and logs a warning, so a caller always receives an object.
        if (rainPoolLength == 0)
        {
            Debug.LogWarning("WARNING, Rain Pool empty!");
            SpriteObject spriteObjectTmp = new SpriteObject(main, "SpriteObject");
            spriteObjectTmp.SetSprite(gfx.GetEffectFrame(180));
            rainPool.Add(spriteObjectTmp);
            rainPoolLength = 1;
        }

        rainPoolLength--;
        SpriteObject spriteObject = rainPool[0];

        rainPool.RemoveAt(0);

        return spriteObject;
    }

    /// <summary>
    /// Hides the sprite and queues it behind those already idle.
    /// </summary>
    public void ReturnRainFromPool(SpriteObject inS)
    {
        inS.SetActive(false);
        rainPool.Add(inS);
        rainPoolLength++;
    }

    /// <summary>
    /// Kills only the sprites currently in the pool; sprites handed out by GetRainFromPool and not
    /// returned stay with their holders. It also clears rainOn.
    /// </summary>
    void ClearRainPool()
    {
        for (int pool = 0; pool < rainPoolLength; pool++)
        {
            rainPool[pool].Kill();
        }

        if (rainPool != null)
        {
            rainPool.Clear();
            rainPool = null;
        }

        rainPoolLength = 0;
        rainOn = false;
    }

    /// <summary>
    /// Creates 100 screen-space drops at random positions, each with a horizontal speed from -1 to
    /// 1. inRainSpeedX adds a shared slant in DoRain. If rainAreas is already set, useRainAreas is
    /// switched on and FrameEvent runs DoRainAreas instead.
    /// </summary>
    void StartRain(int inSpriteNr = 180, float inRainSpeedX = 0)
    {
        rainOn = true;
        rainSpeedX = inRainSpeedX;

        if (rainAreas != null)
        {
            rainAreasLength = rainAreas.Length;
            useRainAreas = true;
        }

        itemLength = 100;
        items = new FlyingObject[itemLength];
        FlyingObject flyingObject;

        Sprite rainSprite = gfx.GetEffectFrame(inSpriteNr);


        float tmpBackAlpha = 1f;

        for (i = 0; i < itemLength; i++)
        {
            flyingObject = new FlyingObject(main);

            // Every tenth drop (indices 0, 10 ... 90) is drawn at 0.8 alpha and the rest at 0.1 to
            // 0.5, so 10 bright drops mix with 90 faint ones.
            if (i % 10 == 0)
            {
                tmpBackAlpha = 0.8f;
            }
            else
            {
                tmpBackAlpha = Random.Range(0.1f, 0.5f);
            }

            flyingObject.StartRain(rainSprite, Random.value * screenWidth, Random.value * screenHeight, -1 + Random.value * 2, useRainAreas, tmpBackAlpha);
            items[i] = flyingObject;
        }
    }


    /// <summary>
    /// Screen-wide rain: drops fall 10*myRes pixels per frame, drift sideways and wrap on all edges
    /// so 100 drops always cover the screen.
    /// </summary>
    void DoRain()
    {
        FlyingObject flyingObject;

        for (i = 0; i < itemLength; i++)
        {
            flyingObject = items[i];

            // Subtracting the camera's per-frame x movement keeps drops fixed in the world
            // horizontally. Each drop adds its own drift and the shared slant times myRes.
            flyingObject.x = flyingObject.x + flyingObject.speedX - speedX + rainSpeedX * myRes;
            // Vertical fall is constant and ignores camera y movement.
            flyingObject.y = flyingObject.y + 10 * myRes;


            // Past the bottom margin a drop wraps to the top keeping its overshoot. With myRes 2
            // and screenHeight 360 the limit is 420, so y 425 becomes 5. It gets a new x from -1
            // to screenWidth - 1 and a new layer.
            if (flyingObject.y > screenHeight + 30 * myRes)
            {
                flyingObject.y -= (screenHeight + 30 * myRes);
                flyingObject.x = 1 + (Random.value * screenWidth - 2);
                SetRainLayerOrder(flyingObject);
            }

            // Horizontal wraps keep coverage while the camera pans; the layer is re-rolled so a
            // drop may change depth when it reappears.
            if (flyingObject.x < 0)
            {
                flyingObject.x += screenWidth;
                SetRainLayerOrder(flyingObject);
            }
            else if (flyingObject.x > screenWidth)
            {
                flyingObject.x -= screenWidth;
                SetRainLayerOrder(flyingObject);
            }

            flyingObject.UpdatePos();
        }
    }

    /// <summary>
    /// Area rain: drops fall 10*myRes per frame and only shift against camera x movement. There is
    /// no horizontal wrap; a drop that leaves a side is repositioned only when it wraps vertically.
    /// </summary>
    void DoRainAreas()
    {
        // Keeps camRect in level units so SetRainDropInVisibleAreaX can compare it with rainAreas.
        camRect.x = lastX / myRes;
        camRect.y = lastY / myRes;

        FlyingObject flyingObject;

        for (i = 0; i < itemLength; i++)
        {
            flyingObject = items[i];

            flyingObject.y = flyingObject.y + 10 * myRes;
            flyingObject.x = flyingObject.x - speedX;

            if (flyingObject.y > screenHeight + 30 * myRes)
            {
                flyingObject.y -= (screenHeight + 30 * myRes);
                SetRainDropInVisibleAreaX(flyingObject);
            }

            flyingObject.UpdatePos();
        }
    }

    /// <summary>
    /// Picks one rain area overlapping the camera, each with equal chance, and puts the drop at a
    /// random screen x across that area's width. With myRes 2, camRect.x 900 and an area at x 1000
    /// of width 200, x = 2000 - 1800 + 400*r, so 200 to 600 pixels.
    /// </summary>
    void SetRainDropInVisibleAreaX(FlyingObject f)
    {
        Rect r;

        List<int> areaAvailableNumbers = new List<int>();
        int areaAvailableTotal = 0;

        for (int rain = 0; rain < rainAreasLength; rain++)
        {
            r = rainAreas[rain];

            if (Intersect(camRect, r))
            {
                areaAvailableNumbers.Add(rain);
                areaAvailableTotal++;
            }
        }

        // With no area in view the drop is parked at -250*myRes, left of the screen, until its
        // next vertical wrap.
        if (areaAvailableTotal == 0)
        {
            f.x = -250 * myRes;
            return;
        }

        r = rainAreas[areaAvailableNumbers[Random.Range(0, areaAvailableTotal)]];

        f.x = r.x * myRes - camRect.x * myRes + r.width * myRes * Random.value;
    }

    //If two rectangles overlap, return true.
    bool Intersect(Rect a, Rect b)
    {
        // Edges are compared with >, so rectangles that only touch count as overlapping: one
        // spanning x 0 to 10 and one starting at x 10 pass the x tests.
        if (a.x > b.xMax) { return false; }
        if (b.x > a.xMax) { return false; }
        if (a.y > b.yMax) { return false; }
        if (b.y > a.yMax) { return false; }
        return true;
    }

    /// <summary>
    /// Creates 30 wind items in rows about screenHeight/30 apart with 0 to 2 pixels of jitter,
    /// starting anywhere from x -50 to screenWidth. The first two use their own frames and default
    /// look; the rest are scaled, faint streaks.
    /// </summary>
    void StartWind()
    {
        windOn = true;
        itemLength = 30;
        items = new FlyingObject[itemLength];
        FlyingObject flyingObject;

        int[] windSprites = new int[] { 82, 82, 82, 82, 72, 391, 390, 83 };

        for (i = 0; i < itemLength; i++)
        {
            flyingObject = new FlyingObject(main);
            // Index 0 uses frame 330 and index 1 frame 151.
            if (i < 2)
            {
                flyingObject.StartItem(gfx.GetEffectFrame(i == 0 ? 330 : 151), 0, Random.Range(-50, screenWidth), i * (screenHeight / 30f) + Random.Range(0, 3), Random.Range(90f, 120f), 0, "Effects");
            }
            else
            {
                // int Random.Range excludes its upper bound, so the index into windSprites is 0 to
                // 4.
                flyingObject.StartItem(gfx.GetEffectFrame(windSprites[Random.Range(0, 5)]), 0, Random.Range(-50, screenWidth), i * (screenHeight / 30f) + Random.Range(0, 3), Random.Range(90f, 120f), 0, "Effects");
                // Only the last two items, indices 28 and 29, get 2 as the second scale value; the
                // others get 1. Alpha is 0.01 to 0.3.
                flyingObject.SetScale(Random.Range(40, 50), (i > itemLength - 3) ? 2 : 1);
                flyingObject.SetAlpha(Random.Range(0.01f, 0.3f));
            }
            items[i] = flyingObject;
        }
    }

    /// <summary>
    /// Wind items move left by their own speed plus camera x movement and shift against camera y
    /// movement times myRes.
    /// </summary>
    void DoWind()
    {
        FlyingObject flyingObject;

        for (i = 0; i < itemLength; i++)
        {
            flyingObject = items[i];

            flyingObject.x -= flyingObject.speedX + speedX;
            flyingObject.y -= speedY * myRes;

            // Leaving the left edge sends the item to the right side with a fresh random row.
            if (flyingObject.x < 0)
            {
                flyingObject.x += screenWidth;
                flyingObject.y = Random.Range(0, screenHeight);
            }

            // Vertical wraps keep items on screen as the camera moves up or down.
            if (flyingObject.y > screenHeight)
            {
                flyingObject.y -= screenHeight;
            }
            else if (flyingObject.y < 0)
            {
                flyingObject.y += screenHeight;
            }

            flyingObject.UpdatePos();
        }
    }

    /// <summary>
    /// Ash mode: 50 flakes, each starting at a random step of the shared ashAnim cycle with that
    /// step's duration, so flakes animate out of phase. inLevel selects hidden rectangles in level
    /// units that SetLayerOrder tests; levels other than 2, 3 and 4 get none.
    /// </summary>
    void StartAsh(int inArea, int inLevel)
    {
        ashOn = true;
        itemLength = 50;
        items = new FlyingObject[itemLength];
        FlyingObject flyingObject;

        itemFrames = gfx.GetAshSheet();

        ashAnim = new int[] {
            2, 20,
            3, 8,
            4, 9,
            5, 10,
            6, 9,
            7, 8,
            0, 5,
            1, 8,
            16, 4,
            15, 20,
            14, 5,
            13, 5,
            12, 5,
            11, 20,
            10, 20,
            9, 20,
            8, 20,
            16, 4,
            15, 20,
            14, 60,
            13, 5,
            12, 5,
            11, 20,
            10, 20,
            9, 10,
            8, 40
        };

        // 52 entries make 26 pairs.
        ashAnimLength = ashAnim.Length / 2;

        switch (inLevel)
        {
            case 2:
                hiddenAreas = new Rect[] {
                    new Rect(1050, 0, 1510, 600),
                    new Rect(3320, 0, 1580, 600)
                };
                break;
            case 3:
                hiddenAreas = new Rect[] {
                    new Rect(912, 234, 660, 650),
                    new Rect(2410, 712, 1226, 320)
                };
                break;
            case 4:
                hiddenAreas = new Rect[] {
                    new Rect(770, 580, 1420, 450),
                    new Rect(1110, 364, 780, 240),
                    new Rect(1270, 0, 900, 310),
                    new Rect(3060, 0, 1000, 600)
                };
                break;
            default:
                hiddenAreas = new Rect[0];
                break;
        }


        hiddenAreasLength = hiddenAreas.Length;

        for (i = 0; i < itemLength; i++)
        {
            // Step index derived from Random.value times the number of pairs; the frame is the
            // pair's first value and the duration its second.
            int tmpAnim = (int)Mathf.Floor(Random.value * ashAnimLength);
            int tmpNr = ashAnim[tmpAnim * 2];

            flyingObject = new FlyingObject(main);
            flyingObject.StartAsh(itemFrames[tmpNr], ashAnim[tmpAnim * 2 + 1], tmpAnim, -100 - Mathf.Floor(Random.value * 300), 100 + Mathf.Floor(Random.value * 100), 1.3f * myRes);
            items[i] = flyingObject;
        }

    }

    /// <summary>
    /// Extra drift read only by DoSnow: windX is subtracted from x and windY added to y each frame.
    /// StartSnow resets both to 0, so set wind after snow starts.
    /// </summary>
    public void SetWind(float inX, float inY)
    {
        windX = inX;
        windY = inY;
    }

    /// <summary>
    /// Snow mode: 80 flakes at random screen positions cycling five frames by index, so each frame
    /// is used by 16 flakes. Only inArea 4 gets hidden areas: two rectangles on level 3, and on
    /// level 5 one rectangle from -1000 to 7000 on both axes plus the Enemies3 layer and a tint.
    /// </summary>
    void StartSnow(int inArea, int inLevel)
    {
        string tmpSortingLayer = "Walls";

        snowOn = true;
        itemLength = 80;
        items = new FlyingObject[itemLength];
        FlyingObject flyingObject;

        itemFrames = gfx.GetEffectFrames(new int[] { 174, 173, 172, 171, 170 });

        windX = 0;
        windY = 0;

        hiddenAreas = new Rect[0];
        // StartLevel also passes 6 as inArea; that area keeps the empty hidden-area list set
        // above.
        if (inArea == 4)
        {
            if (inLevel == 3)
            {
                hiddenAreas = new Rect[] {
                    new Rect(800, -100, 1966, 700),
                    new Rect(2960, -100, 1856, 700)
                };
            }
            else if (inLevel == 5)
            {
                hiddenAreas = new Rect[]{
                    new Rect(-1000, -1000, 8000, 8000)
                };

                tmpSortingLayer = "Enemies3";
            }
        }

        hiddenAreasLength = hiddenAreas.Length;

        for (i = 0; i < itemLength; i++)
        {
            flyingObject = new FlyingObject(main);
            // tmpFrame runs 1 to 5 and is passed along with the frame; the sprite index is
            // tmpFrame - 1.
            int tmpFrame = (i % 5) + 1;
            float xx = Random.Range(0f, (float)screenWidth);
            float yy = Random.Range(0f, (float)screenHeight);
            // -PI * r * PI with r from 0.02 to 0.1 gives about -0.197 to -0.987.
            float angle = -Mathf.PI * Random.Range(0.02f, 0.1f) * Mathf.PI;
            flyingObject.StartItem(itemFrames[tmpFrame - 1], tmpFrame, xx, yy, 0, angle, tmpSortingLayer);
            items[i] = flyingObject;

            if (inArea == 4 && inLevel == 5)
            {
                flyingObject.SetColor(220 / 255f, 93 / 255f, 84 / 255f, 1f);
            }
        }
    }

    /// <summary>
    /// Scales every live weather item; after a StartLevel with no weather itemLength is 0 and this
    /// does nothing.
    /// </summary>
    public void SetScale(float inScaleX, float inScaleY)
    {
        for (int i = 0; i < itemLength; i++)
        {
            items[i].SetScale(inScaleX, inScaleY);
        }
    }

    /// <summary>
    /// Chooses Enemies3 when the hidden-area check passes, and otherwise with 30% probability, else
    /// Walls; called when ash or snow items wrap.
    /// </summary>
    void SetLayerOrder(FlyingObject f)
    {
        if (CheckHiddenAreas(f.x, f.y) || Random.value < 0.3f)
        {
            f.objRenderer.sortingLayerName = "Enemies3";
        }
        else
        {
            f.objRenderer.sortingLayerName = "Walls";
        }
    }

    /// <summary>
    /// Same choice for rain, but the test point is the drop's own position converted to level
    /// units.
    /// </summary>
    void SetRainLayerOrder(FlyingObject f)
    {
        if (CheckHiddenRainAreas(f.x, f.y) || Random.value < 0.3f)
        {
            f.objRenderer.sortingLayerName = "Enemies3";
        }
        else
        {
            f.objRenderer.sortingLayerName = "Walls";
        }
    }

    /// <summary>
    /// Each flake's speedX is a sway phase: speedY is added to it after conversion from degrees to
    /// radians, and the cosine of the phase moves x by -1 to 1 per frame.
    /// </summary>
    void DoSnow()
    {
        FlyingObject flyingObject;

        for (i = 0; i < itemLength; i++)
        {
            flyingObject = items[i];

            flyingObject.speedX += ((flyingObject.speedY / 180f) * Mathf.PI);
            // Camera x movement and windX are subtracted so flakes stay in the world and drift
            // with wind.
            flyingObject.x -= Mathf.Cos(flyingObject.speedX) + speedX + windX;
            // Flakes fall 1.6 per frame plus windY, minus camera y movement times myRes.
            flyingObject.y += (windY + 1.6f - speedY * myRes);

            // Every edge wrap re-rolls the layer so a reappearing flake may change depth.
            if (flyingObject.x < 0)
            {
                flyingObject.x += screenWidth;
                SetLayerOrder(flyingObject);
            }
            else if (flyingObject.x > screenWidth)
            {
                flyingObject.x -= screenWidth;
                SetLayerOrder(flyingObject);
            }

            if (flyingObject.y > screenHeight)
            {
                flyingObject.y -= screenHeight;
                SetLayerOrder(flyingObject);

            }
            else if (flyingObject.y < 0)
            {
                flyingObject.y += screenHeight;
                SetLayerOrder(flyingObject);
            }

            flyingObject.UpdatePos();
        }
    }

    /// <summary>
    /// Nine horizontal speed factors, one per gore piece in AddGore, spreading pieces to both
    /// sides.
    /// </summary>
    float[] goreMove = new float[] { 0.05f,-0.25f,0.25f,-0.75f,0.75f,-0.5f,-0.5f,-0.9f,0.9f};

    /// <summary>
    /// Hides every idle shell, then hides each active one and moves it to idle. The first loop is
    /// bounded by the idle count from before the move, so each shell is cleared once.
    /// </summary>
    private void ClearShells()
    {
        //First all prepared ones
        for (i = 0; i < shellsIdleLength; i++)
        {
            SpriteObject spriteObject2 = shellsIdle[i];
            spriteObject2.Clear();
        }

        for (i = 0; i < shellsActiveLength; i++)
        {
            SpriteObject spriteObject = shellsActive[i];
            spriteObject.Clear();
            shellsIdle.Add(spriteObject);
            shellsIdleLength++;
        }
        shellsActive.Clear();
        shellsActiveLength = 0;

        shellsOn = false;
    }

    /// <summary>
    /// Clears shells, small debris and blood; large debris stays.
    /// </summary>
    public void ClearGroundObjects()
    {
        ClearShells();
        ClearDebris();
        ClearBlood();
    }

    /// <summary>
    /// Clears shells and small debris, and only those resting large pieces with no ground under
    /// them.
    /// </summary>
    public void ClearHoveringObjects()
    {
        ClearShells();
        ClearDebris();
        ClearHoveringLargeDebris();
    }

    /// <summary>
    /// Returns every pool to idle and tears down weather: weather items are killed rather than
    /// pooled, their arrays and frames dropped, rain areas and the rain pool removed, and decal
    /// order, water checks and the knife counter restarted. With nothing running, each clear loop
    /// does zero iterations.
    /// </summary>
    public void Reset()
    {
        ClearShells();
        ClearLargeDebris();
        ClearDebris();
        ClearThrowables();
        ClearEnemyThrowables();
        ClearBlood();
        ClearflyingBlood();
        ClearBulletHoles();
        // Weather items are created per mode instead of pooled, so they are killed here and the
        // flags cleared so FrameEvent stops touching items.
        if (ashOn || rainOn || snowOn || windOn)
        {
            ashOn = false;
            snowOn = false;
            rainOn = false;
            windOn = false;

            for (i = 0; i < itemLength; i++)
            {
                items[i].Kill();
            }
            items = null;
            itemFrames = null;
            ashAnim = null;
        }

        useRainAreas = false;
        rainAreas = null;

        // Also clears rainOn, which the block above may already have done.
        ClearRainPool();

        sortNr = 0;

        checkInWater = false;

        knifeNr = 0;
    }

    private void SetHiddenAreas(Rect[] inRects)
    {
        hiddenAreas = inRects;
        hiddenAreasLength = hiddenAreas.Length;
    }

    /// <summary>
    /// Resets everything, then chooses weather from the current game data and captures the camera
    /// state that the next FrameEvent measures movement against.
    /// </summary>
    public void StartLevel(int levelNr = 1)
    {
        //gotta clear up things first..
        Reset();

        // Zeroed before any Start call so that, when no weather starts, SetScale and the weather
        // loops run no iterations.
        itemLength = 0;

        // areaNr holds gameData.levelNr + 1 and levelNr2 holds gameData.areaNr + 1, both 1-based;
        // the chain below branches on levelNr2 first and on areaNr inside.
        int areaNr = main.gameData.levelNr + 1;
        int levelNr2 = main.gameData.areaNr + 1;

        // levelNr2 1 gets ash; 2 and 3 get rain or wind only for two exact developer level names;
        // 4 and 6 get snow on areaNr 3 and 5 and slanted rain with hidden areas on areaNr 1, 2 and
        // 4.
        if (levelNr2 == 1)
        {
            StartAsh(levelNr2, areaNr);
        }
        else if (levelNr2 == 2)
        {
            if (main.devLevelName == "2-5a_misconducts")
            {
                StartRain(180);
            }
        }
        else if (levelNr2 == 3)
        {
            if (main.devLevelName == "3-5a_heatseekers")
            {
                StartWind();
            }
        }
        else if (levelNr2 == 4 || levelNr2 == 6)
        {
            if (areaNr == 3 || areaNr == 5)
            {
                StartSnow(levelNr2, areaNr);
            }

            if (areaNr == 1)
            {
                // Hidden areas are set before the rain starts; DoRain consults them each time a
                // drop wraps.
                SetHiddenAreas(
                    new Rect[] {
                        new Rect(2850, -200, 1136, 1000),
                        new Rect(4650, 130, 1750, 1000),
                        new Rect(7240, -200, 1000, 1000)
                    }
                );

                StartRain(753, -3);
            }
            else if (areaNr == 2)
            {
                SetHiddenAreas(new Rect[]{
                    new Rect(2490, -200, 390, 1000),
                    new Rect(4300, -200, 400, 1000),
                    new Rect(5230, -200, 1020, 1000)
                });

                StartRain(753, -3);
            }
            else if (areaNr == 4)
            {
                SetHiddenAreas(new Rect[]{
                    new Rect(858, 314, 3000, 2000),
                    new Rect(1190, -200, 1800, 800),
                    new Rect(2640, -200, 2000, 2000)
                });

                StartRain(753, -3);
            }
        }

        // Camera state is captured after setup, so the first FrameEvent measures real camera
        // movement rather than a jump from the previous level.
        tileSize = game.tileSize;
        lastX = game.camX;
        lastY = game.camY;

        // x and y are in level units; width and height come from game as they are.
        camRect = new Rect(lastX / myRes, lastY / myRes, game.camWidth, game.camHeight);
    }

    /// <summary>
    /// Rectangles in level units; a test point inside any of them forces the Enemies3 layer.
    /// hiddenAreasPoint is reused scratch space for the tests.
    /// </summary>
    Rect[] hiddenAreas;
    int hiddenAreasLength;
    Vector2 hiddenAreasPoint;

    /// <summary>
    /// Converts a screen point to level units: x = (input x - level local x) / myRes. With myRes 2,
    /// local x -400 and input x 100 this gives (400 + 100) / 2 = 250. For y the local y is added
    /// before dividing.
    /// </summary>
    private bool CheckHiddenRainAreas(float inX, float inY)
    {
        hiddenAreasPoint.x = (-levelSprite.transform.localPosition.x + inX) / myRes;
        hiddenAreasPoint.y = (levelSprite.transform.localPosition.y + inY) / myRes;

        for (int i = 0; i < hiddenAreasLength; i++) if (hiddenAreas[i].Contains(hiddenAreasPoint)) return true;

        return false;
    }



    /// <summary>
    /// Empties the list so SetLayerOrder and SetRainLayerOrder fall back to the 30% random choice.
    /// </summary>
    public void ClearHiddenAreas()
    {
        hiddenAreasLength = 0;
        hiddenAreas = new Rect[0];
    }

    /// <summary>
    /// Same conversion, applied to the screen centre, so every item tested in one frame gets the
    /// same result.
    /// </summary>
    private bool CheckHiddenAreas(float inX, float inY)
    {
        hiddenAreasPoint.x = (-levelSprite.transform.localPosition.x + screenWidth / 2) / myRes;
        hiddenAreasPoint.y = (levelSprite.transform.localPosition.y + screenHeight / 2) / myRes;

        for (int i = 0; i < hiddenAreasLength; i++) if (hiddenAreas[i].Contains(hiddenAreasPoint)) return true;

        return false;
    }

    /// <summary>
    /// Ash moves against camera motion with its own small drift (speed / 300 * myRes). Items
    /// leaving a side by more than 10*myRes reappear at the opposite side up to 9*myRes beyond it;
    /// only the left-edge exit re-rolls the layer.
    /// </summary>
    void DoAsh()
    {
        FlyingObject flyingObject;

        for (i = 0; i < itemLength; i++)
        {
            flyingObject = items[i];

            flyingObject.x -= speedX - flyingObject.speedX / 300f * myRes;
            // Upward drift grows toward the left: (screenWidth - x) / screenWidth * 0.4 is 0.4 at
            // x 0, 0.2 at mid-screen and 0 at the right edge, then times myRes.
            flyingObject.y -= (speedY - flyingObject.speedY / 400f + ((screenWidth - flyingObject.x) / screenWidth * 0.4f)) * myRes;

            if (flyingObject.x < -10 * myRes)
            {
                flyingObject.x = screenWidth + Mathf.Floor(Random.value * 10) * myRes;
                SetLayerOrder(flyingObject);
            }

            if (flyingObject.x > screenWidth + 10 * myRes)
            {
                flyingObject.x -= screenWidth + Mathf.Floor(Random.value * 10) * myRes;
            }

            if (flyingObject.y < -10 * myRes)
            {
                flyingObject.y = screenHeight + Mathf.Floor(Random.value * 10) * myRes;
            }

            if (flyingObject.y > screenHeight + 10 * myRes)
            {
                flyingObject.y -= screenHeight + Mathf.Floor(Random.value * 10) * myRes;
            }

            flyingObject.UpdatePos();

            // time counts down the current step; below 1 the flake moves to the next ashAnim pair,
            // wrapping after the 26th, and shows that frame for that pair's number of frames.
            flyingObject.time--;
            if (flyingObject.time < 1)
            {

                flyingObject.animNr++;
                if (flyingObject.animNr >= ashAnimLength)
                {
                    flyingObject.animNr = 0;
                }

                flyingObject.time = ashAnim[flyingObject.animNr * 2 + 1];

                int spriteNr = ashAnim[flyingObject.animNr * 2];
                flyingObject.SetSprite(itemFrames[spriteNr]);
            }
        }
    }

    /// <summary>
    /// Takes an idle shell or, with all 24 busy, the oldest active one, so a burst never fails.
    /// DoShells later picks sprites by version and spin frame.
    /// </summary>
    public void StartShell(int inVer, float inX, float inY, float inSpeedX, float inSpeedY)
    {
        SpriteObject spriteObject;

        if (shellsIdleLength == 0)
        {
            spriteObject = shellsActive[0];
            shellsActive.RemoveAt(0);
            shellsActiveLength--;
        }
        else
        {
            spriteObject = shellsIdle[0];
            shellsIdle.RemoveAt(0);
            shellsIdleLength--;
        }

        float tmpAlpha = 1f;
        float tmpSpeedScale = 1f;

        // Versions 1, 4, 6 and 7 are drawn at 0.7 alpha and thrown at 0.8 of the given speed;
        // every other version uses full alpha and speed.
        switch (inVer)
        {
            case 1:
            case 4:
            case 6:
            case 7:
                tmpAlpha = 0.7f;
                tmpSpeedScale = 0.8f;
                break;
        }

        spriteObject.Start(inX, inY, inSpeedX * tmpSpeedScale, inSpeedY * tmpSpeedScale, inVer, "Effects", 0, 0, 0, 0, false, tmpAlpha, 1f, 480);
        spriteObject.SetSprite(gfx.GetShellSprite(inVer, 0));

        shellsActive.Add(spriteObject);
        shellsActiveLength++;

        if (!shellsOn)
        {
            shellsOn = true;
        }
    }

    /// <summary>
    /// Spawns one falling drop at 0.8 of the given speed with a random version 0 to 2, starting on
    /// frame inStartAnimNr and stepping toward inEndAnimFrameNr in DoflyingBlood.
    /// </summary>
    public void StartFlyingBlood(float inX, float inY, float inSpeedX, float inSpeedY, int inStartAnimNr = 188, int inEndAnimFrameNr = 193)
    {
        int inV = Random.Range(0, 3);

        SpriteObject spriteObjectflyingBlood;

        // With all 32 drops busy the oldest active one is restarted.
        if (flyingBloodIdleLength == 0)
        {
            spriteObjectflyingBlood = flyingBloodActive[0];
            flyingBloodActive.RemoveAt(0);
            flyingBloodActiveLength--;
        }
        else
        {
            spriteObjectflyingBlood = flyingBloodIdle[0];
            flyingBloodIdle.RemoveAt(0);
            flyingBloodIdleLength--;
        }

        int inAnimSpeed = 5;
        spriteObjectflyingBlood.Start(
            inX, inY,
            inSpeedX * 0.8f, inSpeedY * 0.8f,
            inV, "Effects",
            inStartAnimNr, inEndAnimFrameNr, inAnimSpeed, 4
        );

        spriteObjectflyingBlood.SetSprite(gfx.GetEffectFrame(inStartAnimNr));

        flyingBloodActive.Add(spriteObjectflyingBlood);
        flyingBloodActiveLength++;

        if (!flyingBloodOn)
        {
            flyingBloodOn = true;
        }
    }

    /// <summary>
    /// Removes flyingBloodActive[i] using the shared index, so only DoflyingBlood's loop may call
    /// it. i steps back so the entry that slides into slot i is not skipped; the hidden drop goes
    /// to the end of idle.
    /// </summary>
    private void ReturnflyingBlood(SpriteObject inflyingBlood)
    {
        inflyingBlood.SetActive(false);
        flyingBloodActive.RemoveAt(i);

        i--;

        flyingBloodActiveLength--;

        flyingBloodIdle.Add(inflyingBlood);
        flyingBloodIdleLength++;

        // Clearing the flag stops FrameEvent from calling DoflyingBlood until a new drop starts.
        if (flyingBloodActiveLength < 1) flyingBloodOn = false;
    }

    /// <summary>
    /// Throws nine gore pieces, one per goreMove entry, from the same point.
    /// </summary>
    public void AddGore(float inX, float inY, float inForceX, float inForceY)
    {
        for (int progressiveHitFromFront = 0; progressiveHitFromFront < 9; progressiveHitFromFront++)
        {
            // Horizontal speed is the entry times 2.5 to 3 plus inForceX, e.g. -0.75 * 2.8 + 1 =
            // -1.1. Vertical speed is -3 to -1.5 minus inForceY, so a larger inForceY throws
            // higher.
            float num = (goreMove[progressiveHitFromFront] * Random.Range(2.5f, 3f));
            StartGore(UnityEngine.Random.Range(0, 3), inX, inY, num + (inForceX), UnityEngine.Random.Range(-3, -1.5f) - (inForceY), 1);
        }
    }

    /// <summary>
    /// Gore pieces use collides 1000, so they rebound without limit and can settle into FADEOUT,
    /// with width 4, bottom 0 and bounce 0.15 to 0.3. They loop from a random frame every 4 to 6
    /// frames, start on Effects at order 10000 to 10299 and are marked bloody.
    /// </summary>
    public LargeDebris StartGore(int inVer, float inX, float inY, float inSpeedX, float inSpeedY, int inDirection)
    {
        return StartLargeDebris(goreSprites[inVer], inX, inY, inSpeedX, inSpeedY, inDirection, 1000, 4, 0, Random.Range(0.15f, 0.3f))
            .SetAnimation(Random.Range(4, 7), true, true, true)
            .SetLayer("Effects", Random.Range(10000, 10300))
            .SetBlood(true);
    }

    /// <summary>
    /// Takes an idle piece, or the oldest active one when all 96 are busy, and resets every field
    /// because a pooled piece keeps its previous settings. The returned piece has no animation
    /// stepping, rotation, sound, effect or blood until setters are chained onto it.
    /// </summary>
    public LargeDebris StartLargeDebris(Sprite[] inSprites, float inX, float inY, float inSpeedX = 0, float inSpeedY = 0, int inDirection = 1,
        int inCollision = 0, int inWidth = 8, int inBottom = 0, float inBounce = 0f)
    {
        LargeDebris largeDebris;
        if (largeDebrisIdleLength == 0)
        {
            largeDebris = largeDebrisActive[0];
            largeDebrisActive.RemoveAt(0);
            largeDebrisActiveLength--;
        }
        else
        {
            largeDebris = largeDebrisIdle[0];
            largeDebrisIdle.RemoveAt(0);
            largeDebrisIdleLength--;
        }

        largeDebris.collides = inCollision;
        largeDebris.bounce = inBounce;

        largeDebris.bottom = inBottom;

        largeDebris.animLoop = false;
        largeDebris.animSpeed = 0;
        largeDebris.animFrame = 0;
        largeDebris.animNr = 0;

        largeDebris.animLandLock = false;

        largeDebris.rotationTime = 0;
        largeDebris.rotationDir = 1;

        largeDebris.sprites = inSprites;
        // collides 1000 puts the sprite on the Level layer at order 600; any other value uses
        // Effects at -600.
        largeDebris.sprite.Start(inX, inY, inSpeedX, inSpeedY, 0, inCollision == 1000 ? "Level" : "Effects", 0, 0, 0, 4);
        largeDebris.sprite.SetSortingOrder(inCollision == 1000 ? 600 : -600);
        largeDebris.sprite.SetSprite(inSprites[0]);
        largeDebris.sprite.SetSize(inWidth);
        largeDebris.sprite.SetDir(inDirection);
        largeDebris.sprite.SetRotation(0);

        largeDebris.bounceSound = null;
        largeDebris.soundVersion = null;

        largeDebris.bounceEffect = null;

        largeDebris.blood = false;

        largeDebris.inWater = false;

        largeDebrisActive.Add(largeDebris);
        largeDebrisActiveLength++;

        if (!largeDebrisOn)
        {
            largeDebrisOn = true;
        }

        return largeDebris;
    }

    /// <summary>
    /// Spawns one small debris piece. inVer selects frame range, loop length, frame speed, alpha
    /// and sometimes lifetime; unlisted versions keep frames 22 to 33. inWait delays its appearance
    /// and inLiveTime is frames until the fade starts.
    /// </summary>
    public void StartDebris(int inVer, float inX, float inY, float inSpeedX, float inSpeedY, int inFrameSpeed = 0, int inWait = 0, int inLiveTime = 480)
    {
        SpriteObject spriteObject;

        // With all 256 busy the oldest active piece is restarted.
        if (debrisIdleLength == 0)
        {
            spriteObject = debrisActive[0];
            debrisActive.RemoveAt(0);
            debrisActiveLength--;
        }
        else
        {
            spriteObject = debrisIdle[0];
            debrisIdle.RemoveAt(0);
            debrisIdleLength--;
        }

        bool inIgnoreAnimFrame = false;

        int inStartAnimNr = 22;
        int inEndAnimFrameNr = 33;
        int inAnimSpeed = 4;
        int inAnimLoop = 4;
        float tmpAlpha = 1f;
        float tmpAlpha2 = 1f;

        // Version 1 only sets the ignore-frame flag passed to Start; its other values stay at the
        // defaults.
        if (inVer == 1)
        {
            // Stone path
            inIgnoreAnimFrame = true;
        }

        if (inVer == 2)
        {
            // wood pieces explosion
            inStartAnimNr = 62;
            inEndAnimFrameNr = 69;
            inAnimLoop = 8;
        }
        else if (inVer == 3)
        {
            // Bones
            inStartAnimNr = 70;
            inEndAnimFrameNr = 70;
            inAnimLoop = 1;
        }
        else if (inVer == 4)
        {
            // Melting pice. Ice
            inStartAnimNr = 30;
            inEndAnimFrameNr = 33;
            inAnimLoop = 4;
        }
        else if (inVer == 5)
        {
            // Melting purple
            inStartAnimNr = 74;
            inEndAnimFrameNr = 81;
            inAnimLoop = 4;
        }
        else if (inVer == 6)
        {
            // Foil
            inStartAnimNr = 82;
            inEndAnimFrameNr = 83;
            inAnimLoop = 2;
        }
        else if (inVer == 7)
        {
            // Grass
            inStartAnimNr = 149;
            inEndAnimFrameNr = 156;
            inAnimLoop = 7;
        }
        else if (inVer == 8)
        {
            // Grass Patch
            inStartAnimNr = 157;
            inEndAnimFrameNr = 157;
            inAnimLoop = 1;
        }
        else if (inVer == 9)
        {
            // Bones
            inStartAnimNr = 158;
            inEndAnimFrameNr = 163;
            inAnimLoop = 6;
            inAnimSpeed = 2;
        }
        else if (inVer == 10)
        {
            // Bones
            inStartAnimNr = 170;
            inEndAnimFrameNr = 176;
            inAnimLoop = 6;
            inAnimSpeed = 2;
        }
        else if (inVer == 11)
        {
            // Stone pieces
            inStartAnimNr = 233;
            inEndAnimFrameNr = 240;
            inAnimLoop = 8;
        }
        else if (inVer == 12)
        {
            // blue electricity
            inStartAnimNr = 387;
            // Ends at 393 about 30% of the time, otherwise 392.
            inEndAnimFrameNr = Random.value > 0.7f ? 393 : 392;
            inAnimLoop = 1;
            inAnimSpeed = inFrameSpeed;
            tmpAlpha = 0.2f;
            tmpAlpha2 = 0.3f;
        }
        else if (inVer == 13)
        {
            // big blue electricity
            inStartAnimNr = 389;
            inEndAnimFrameNr = Random.value > 0.7f ? 393 : 392;
            inAnimLoop = 1;
            inAnimSpeed = inFrameSpeed;
            tmpAlpha = 0.2f;
            tmpAlpha2 = 0.3f;
        }
        else if (inVer == 14)
        {
            // Bones
            inStartAnimNr = 164;
            inEndAnimFrameNr = 169;
            inAnimLoop = 6;
            inAnimSpeed = 2;
        }
        else if (inVer == 15)
        {
            // Metal nuts
            inStartAnimNr = 119;
            inEndAnimFrameNr = 124;
            inAnimLoop = 6;
            inAnimSpeed = 3;
        }
        else if (inVer == 16)
        {
            // Metal nuts
            inStartAnimNr = 556;
            inEndAnimFrameNr = 561;
            inAnimLoop = 6;
            inAnimSpeed = 3;
        }
        else if (inVer == 17)
        {
            // smoke
            inStartAnimNr = 644;
            inEndAnimFrameNr = 648;
            inAnimLoop = 1;
            inAnimSpeed = 3;
            // Smoke and yellow sparks override the lifetime to 180 frames whatever the caller
            // passed.
            inLiveTime = 180;
        }
        else if (inVer == 18)
        {
            // Grass
            inStartAnimNr = 741;
            inEndAnimFrameNr = 747;
            inAnimLoop = 7;
        }
        else if (inVer == 19)
        {
            // yellow spark
            inStartAnimNr = 774;
            inEndAnimFrameNr = 778;
            inAnimLoop = 5;
            inAnimSpeed = 4;
            inLiveTime = 180;
        }

        spriteObject.Start(inX, inY, inSpeedX, inSpeedY, inVer, "Effects", inStartAnimNr, inEndAnimFrameNr, inAnimLoop, inAnimSpeed, inIgnoreAnimFrame, tmpAlpha, tmpAlpha2, inLiveTime);

        // Starting frame is random in [start, end), since int Random.Range excludes its upper
        // bound; version 2 starts on 62 to 68.
        spriteObject.animNr = Random.Range(inStartAnimNr, inEndAnimFrameNr);
        spriteObject.SetSprite(gfx.GetEffectFrame(spriteObject.animNr));

        // Waiting debris is hidden with status WAIT; DoDebris counts time down and shows it once
        // time falls below 1.
        if (inWait > 0)
        {
            spriteObject.status = WAIT;
            spriteObject.time = inWait;
            spriteObject.SetActive(false);
        }

        debrisActive.Add(spriteObject);
        debrisActiveLength++;

        if (!debrisOn)
        {
            debrisOn = true;
        }
    }

    /// <summary>
    /// Per-frame driver. The camera delta is computed before any weather update, since every
    /// weather mode subtracts it to stay fixed in the world.
    /// </summary>
    public void FrameEvent()
    {
        float tmpNewX = game.camX;
        float tmpNewY = game.camY;

        speedX = tmpNewX - lastX;
        speedY = tmpNewY - lastY;

        lastX = tmpNewX;
        lastY = tmpNewY;

        // Weather modes are exclusive and checked in order ash, rain areas, rain, snow, wind.
        if (ashOn)
        {
            DoAsh();
        }
        else if (useRainAreas)
        {
            DoRainAreas();
        }
        else if (rainOn)
        {
            DoRain();
        }
        else if (snowOn)
        {
            DoSnow();
        }
        else if (windOn)
        {
            DoWind();
        }

        // Effect groups run independently whenever their flag is set; each Do method clears its
        // flag once its active list empties.
        if (largeDebrisOn)
        {
            DoLargeDebris();
        }

        if (debrisOn)
        {
            DoDebris();
        }

        if (shellsOn)
        {
            DoShells();
        }

        if (flyingBloodOn)
        {
            DoflyingBlood();
        }

        if (bloodOn)
        {
            DoBlood();
        }

        if (throwablesOn)
        {
            DoThrowables();
        }

        if (enemyThrowablesOn)
        {
            DoEnemyThrowables();
        }
    }

    /// <summary>
    /// Places a bullet hole in the next ring slot, overwriting whatever was there. Unknown versions
    /// use effect frame 0.
    /// </summary>
    public void AddBulletHole(int inVer, float inX, float inY)
    {
        // Pre-increment means the first hole after startup uses slot 1; slot 0 is reached when the
        // counter wraps after 31.
        bulletHoleNr++;
        if (bulletHoleNr > bulletHoleLength - 1)
        {
            bulletHoleNr = 0;
        }

        SpriteObject spriteObjectBulletHole = bulletHoles[bulletHoleNr];
        int animNr = 0;

        if (inVer == 1)
        {
            // stone
            bulletHoleVer++;
            // Stone uses three sprites in turn, frames 90, 91 and 92.
            if (bulletHoleVer > 2) bulletHoleVer = 0;
            animNr = 90 + bulletHoleVer;
        }
        else if (inVer == 2)
        {
            // dirt
            animNr = Random.Range(324, 329);
        }
        else if (inVer == 3)
        {
            // ice
            animNr = Random.Range(378, 381);
        }
        else if (inVer == 4)
        {
            // ice blue
            animNr = Random.Range(381, 384);
        }
        else if (inVer == 5)
        {
            // ice red
            animNr = Random.Range(384, 387);
        }
        else if (inVer == 6)
        {
            // grass
            animNr = Random.Range(614, 617);
        }
        else if (inVer == 7)
        {
            // wood
            animNr = Random.Range(750, 753);
        }

        Sprite s = gfx.GetEffectFrame(animNr);

        // Snaps to a multiple of myRes: with myRes 2, x 37 becomes (int)18.5 * 2 = 36.
        inX = (int)(inX / myRes) * myRes;
        inY = (int)(inY / myRes) * myRes;

        // Adds -1 to 2 pixels of jitter, so the snapped 36 lands on 35 to 38.
        spriteObjectBulletHole.Start(inX + Random.Range(-1, 3), inY + Random.Range(-1, 3), 0, 0, inVer, "Level", 0, 0, 0, 4);
        spriteObjectBulletHole.SetSortingOrder(2);
        spriteObjectBulletHole.SetSprite(s);
    }

    /// <summary>
    /// Uses any sprite as a decal in the same ring, so objects and bullet holes evict each other.
    /// </summary>
    public void AddObjectAsBulletHole(Sprite inSprite, float inX, float inY, int inDir = 1)
    {
        bulletHoleNr++;
        if (bulletHoleNr > bulletHoleLength - 1)
        {
            bulletHoleNr = 0;
        }

        SpriteObject spriteObjectBulletHole = bulletHoles[bulletHoleNr];
        spriteObjectBulletHole.Start(inX, inY,   //x, y
            0, 0, //speed x, s
            0, "Level", //version, layer
            0, 0, 0, 4, //frame, length, loop, animSpeed
            false, //ignoreframes
            1, 1,  //alpha, alpha2
            480 //time
        );
        // Order 1000 + x + y draws objects with a larger x + y above those with a smaller sum.
        spriteObjectBulletHole.SetSortingOrder(1000 + (int)inX + (int)inY);
        spriteObjectBulletHole.SetSprite(inSprite);
        spriteObjectBulletHole.SetDir(inDir);
    }

    //Clear bullet holes
    public void ClearBulletHoles()
    {
        // Clears all 32 slots; bulletHoleNr is kept, so the next hole continues from the current
        // slot.
        for (i = 0; i < bulletHoleLength; i++)
        {
            bulletHoles[i].Clear();
        }
    }

    /// <summary>
    /// Hides idle drops, then hides each active one and moves it to idle.
    /// </summary>
    private void ClearflyingBlood()
    {
        //First all prepared ones
        for (i = 0; i < flyingBloodIdleLength; i++)
        {
            SpriteObject flyingBlood = flyingBloodIdle[i];
            flyingBlood.Clear();
        }

        for (i = 0; i < flyingBloodActiveLength; i++)
        {
            SpriteObject flyingBlood = flyingBloodActive[i];
            flyingBlood.Clear();
            flyingBloodIdle.Add(flyingBlood);
            flyingBloodIdleLength++;
        }
        flyingBloodActive.Clear();
        flyingBloodActiveLength = 0;

        flyingBloodOn = false;
    }

    /// <summary>
    /// Drops fall with a quarter of gravity and are released on hitting a wall, on reaching ground,
    /// or after 180 frames in the air.
    /// </summary>
    private void DoflyingBlood()
    {
        for (i = 0; i < flyingBloodActiveLength; i++)
        {
            SpriteObject flyingBlood = flyingBloodActive[i];

            flyingBlood.speedY += gravity * 0.25f;

            float tmpY1 = flyingBlood.y;

            flyingBlood.x += flyingBlood.speedX;
            flyingBlood.y += flyingBlood.speedY;

            // The wall test uses the new x with the old y, so only sideways entry into a wall ends
            // the drop here.
            if (game.IsLocWall(flyingBlood.x, tmpY1))
            {
                ReturnflyingBlood(flyingBlood);
            }
            else
            {
                if (game.IsLocGround((int)flyingBlood.x, (int)flyingBlood.y))
                {
                    // Leaves a ground stain 40% of the time, and only on non-moving tiles, snapped
                    // to the 16-pixel row: y 37 gives 32.
                    if (Random.value > 0.6f && game.GetTileMoving(flyingBlood.x, flyingBlood.y) == 0)
                    {
                        game.StartSmallGroundBlood(flyingBlood.x, (int)(flyingBlood.y / 16f) * 16, flyingBlood.direction);
                    }

                    ReturnflyingBlood(flyingBlood);
                }
                else
                {
                    flyingBlood.time++;

                    // Frames advance only while the drop moves sideways faster than 0.2; past
                    // animEnd the number steps back by animLoop.
                    if (Mathf.Abs(flyingBlood.speedX) > 0.2f)
                    {
                        flyingBlood.animTime++;

                        if (flyingBlood.animTime >= flyingBlood.animSpeed)
                        {
                            flyingBlood.animTime = 0;

                            flyingBlood.animNr++;
                            if (flyingBlood.animNr > flyingBlood.animEnd)
                            {
                                flyingBlood.animNr -= flyingBlood.animLoop;
                            }

                            flyingBlood.SetSprite(gfx.GetEffectFrame(flyingBlood.animNr));
                        }
                    }
                    flyingBlood.UpdatePos();


                    if (flyingBlood.time > 180)
                    {
                        ReturnflyingBlood(flyingBlood);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places a visible horizontal mark at once, stretched to inSize in direction inDir. Status
    /// smallhline makes the next DoBlood release it to idle while leaving it drawn, so it stays as
    /// a decal until GetBlood reuses it.
    /// </summary>
    public void StartSmallBloodLine(float inX, float inY, int inSize = 4, int inDir = 1)
    {
        SpriteObject spriteObject = GetBlood();

        spriteObject.SetSprite(gfx.GetEffectFrame(bloodSprites[Random.Range(0, 3)]));

        spriteObject.SetActive(true);
        spriteObject.SetPos(inX, inY);
        spriteObject.SetScaleX(inSize * inDir);
        spriteObject.status = "smallhline";

        // Later decals get higher sorting orders and draw over earlier ones.
        sortNr++;
        spriteObject.SetSortingOrder(1000 + sortNr);
    }

    /// <summary>
    /// Queues a hidden line that appears after inTime frames. With status "vline" or "hline",
    /// DoBlood grows it until its scale equals inAnimEndSize.
    /// </summary>
    public void StartBloodLine(string inStatus, float inX, float inY, int inTime, int inAnimEndSize, int inDir = 1)
    {
        SpriteObject spriteObject = GetBlood();

        spriteObject.status = inStatus;
        spriteObject.SetSprite(gfx.GetEffectFrame(bloodSprites[Random.Range(0, 3)]));

        spriteObject.SetPos(inX, inY);
        spriteObject.SetActive(false);
        // Negative time is the start delay; DoBlood increments it and shows the line when it
        // reaches 0.
        spriteObject.time = -inTime;
        spriteObject.animEnd = inAnimEndSize;
        spriteObject.SetDir(inDir, true);

        sortNr++;
        spriteObject.SetSortingOrder(1000 + sortNr);
    }

    /// <summary>
    /// Hidden for inTime frames, then shown at scale 1 for inIdleTime more frames, then grows by 1
    /// every 10 frames and is released once scale passes 10. With inTime 20 and inIdleTime 30:
    /// shown after 20 passes, growing from time 31, released at time 130 with scale 11.
    /// </summary>
    public void StartBloodFlow(float inX, float inY, int inTime, int inIdleTime)
    {
        SpriteObject spriteObject = GetBlood();

        spriteObject.SetSprite(gfx.GetEffectFrame(bloodSprites[Random.Range(0, 3)]));
        spriteObject.SetPos(inX, inY);
        spriteObject.SetActive(false);
        spriteObject.time = -inTime;
        spriteObject.animTime = inIdleTime;
        spriteObject.status = "flow";

        sortNr++;
        spriteObject.SetSortingOrder(1000 + sortNr);
    }

    /// <summary>
    /// Shows inSprite as a splash; after inTime frames DoBlood releases it to idle while keeping it
    /// drawn.
    /// </summary>
    public void StartBloodSplash(Sprite inSprite, float inX, float inY, int inTime)
    {
        SpriteObject spriteObject = GetBlood();

        spriteObject.SetSprite(inSprite);

        spriteObject.SetPos(inX, inY);
        spriteObject.isActive = false;
        spriteObject.time = -inTime;

        spriteObject.status = "splash";

        sortNr++;
        spriteObject.SetSortingOrder(1000 + sortNr);
    }

    /// <summary>
    /// Advances every queued blood decal by one frame. Negative time is a start delay, and hidden
    /// entries appear when it reaches 0. Finished entries go back to idle with ReturnBlood(…, true)
    /// and stay drawn.
    /// </summary>
    private void DoBlood()
    {
        for (i = 0; i < bloodActiveLength; i++)
        {
            SpriteObject spriteObject = bloodActive[i];

            spriteObject.time++;

            if (spriteObject.status == "vline")
            {
                if (spriteObject.time == 0)
                {
                    spriteObject.SetActive(true);
                }

                if (spriteObject.time > 0)
                {
                    // Grows one step per 6 frames; with animEnd 4 the scale 1 + 18 / 6 = 4 is
                    // reached at time 18 and the line is released.
                    int switchAlpha = 1 + (int)(spriteObject.time / 6f);
                    spriteObject.SetScaleY(switchAlpha);

                    if (switchAlpha == spriteObject.animEnd) { ReturnBlood(spriteObject, true); return; }
                }
            }
            else if (spriteObject.status == "hline")
            {
                if (spriteObject.time == 0)
                {
                    spriteObject.SetActive(true);
                }

                if (spriteObject.time > 0)
                {
                    int switchAlpha = 1 + (int)(spriteObject.time / 10f);
                    spriteObject.SetScaleX(switchAlpha * spriteObject.direction);
                    if (switchAlpha == spriteObject.animEnd) { ReturnBlood(spriteObject, true); return; }
                }
            }
            else if (spriteObject.status == "splash")
            {
                if (spriteObject.time == 0) { ReturnBlood(spriteObject, true); return; }
            }
            else if (spriteObject.status == "flow")
            {
                if (spriteObject.time == 0)
                {
                    spriteObject.SetActive(true);
                }

                if (spriteObject.time > spriteObject.animTime)
                {
                    // Growth starts once time passes the idle hold stored in animTime.
                    int switchAlpha = 1 + (int)((spriteObject.time - spriteObject.animTime) / 10f);
                    spriteObject.SetScaleY(switchAlpha);
                    if (switchAlpha > 10) ReturnBlood(spriteObject, true);
                }
            }
            else if (spriteObject.status == "smallhline")
            {
                ReturnBlood(spriteObject, true);
            }
        }

        if (bloodActiveLength == 0) bloodOn = false;

    }

    /// <summary>
    /// The idle list is first in, first out and released decals stay drawn, so the oldest decal on
    /// the level is reused first. With idle empty the oldest active entry is taken and moved to the
    /// end of the active list.
    /// </summary>
    SpriteObject GetBlood()
    {
        SpriteObject spriteObject;

        if (bloodIdleLength == 0)
        {
            spriteObject = bloodActive[0];
            bloodActive.RemoveAt(0);
            bloodActiveLength--;
        }
        else
        {
            spriteObject = bloodIdle[0];
            bloodIdle.RemoveAt(0);
            bloodIdleLength--;
        }

        bloodActive.Add(spriteObject);
        bloodActiveLength++;
        if (!bloodOn) bloodOn = true;

        // Direction and scale are reset because callers set only what they need and a reused
        // object keeps its old transform.
        spriteObject.SetDir(1, true);
        spriteObject.SetScale(1);

        return spriteObject;
    }

    /// <summary>
    /// Removes bloodActive[i] using the shared index and steps i back, so only DoBlood's loop may
    /// call it.
    /// </summary>
    void ReturnBlood(SpriteObject inBlood, bool inStayActive = false)
    {
        // inStayActive true keeps the sprite drawn while its object waits in idle.
        inBlood.SetActive(inStayActive);
        bloodActive.RemoveAt(i);
        i--;
        bloodActiveLength--;

        bloodIdle.Add(inBlood);
        bloodIdleLength++;

        if (bloodActiveLength < 1) bloodOn = false;
    }

    /// <summary>
    /// Hides blood whose x is from inX1 to inX2 inclusive. Idle entries are only cleared and stay
    /// in place; active ones are cleared and moved to idle, with i stepped back after each removal.
    /// </summary>
    public void ClearBloodBetween(float inX1, float inX2)
    {
        for (i = 0; i < bloodIdleLength; i++)
        {
            SpriteObject e = bloodIdle[i];
            if (e.x >= inX1 && e.x <= inX2)
            {
                e.Clear();
            }
        }

        for (i = 0; i < bloodActiveLength; i++)
        {
            SpriteObject e = bloodActive[i];
            if (e.x >= inX1 && e.x <= inX2)
            {
                e = bloodActive[i];
                e.Clear();
                bloodIdle.Add(e);
                bloodIdleLength++;
                bloodActive.RemoveAt(i);
                bloodActiveLength--;
                i--;
            }
        }
    }

    /// <summary>
    /// Hides idle decals, then hides each active one and moves it to idle; the first loop's bound
    /// is read before the moves.
    /// </summary>
    public void ClearBlood()
    {
        //First all prepared ones
        for (i = 0; i < bloodIdleLength; i++)
        {
            SpriteObject blood = bloodIdle[i];
            blood.Clear();
        }

        for (i = 0; i < bloodActiveLength; i++)
        {
            SpriteObject blood = bloodActive[i];
            blood.Clear();
            bloodIdle.Add(blood);
            bloodIdleLength++;
        }
        bloodActive.Clear();
        bloodActiveLength = 0;

        bloodOn = false;
    }

    /// <summary>
    /// An empty idle list creates a new Throwable, so this pool grows instead of cutting an active
    /// throw short. Plays the "Duck" sound on every start.
    /// </summary>
    public Throwable StartThrowable(Player inPlayer, string  inVersion)
    {
        Throwable throwable;
        if (throwablesIdleLength == 0)
        {
            throwable = new Throwable(main);
        }
        else
        {
            throwable = throwablesIdle[0];
            throwablesIdle.RemoveAt(0);
            throwablesIdleLength--;
        }

        throwable.Start(inPlayer, inVersion);

        throwablesActive.Add(throwable);
        throwablesActiveLength++;

        snd.PlayAudioNoDuck("Duck", 1f);

        if (!throwablesOn)
        {
            throwablesOn = true;
        }


        return throwable;
    }

    /// <summary>
    /// Hides idle throwables, then clears each active one and moves it to idle.
    /// </summary>
    public void ClearThrowables()
    {
        //First all prepared ones
        for (i = 0; i < throwablesIdleLength; i++)
        {
            Throwable e = throwablesIdle[i];
            e.Clear();
        }

        for (i = 0; i < throwablesActiveLength; i++)
        {
            Throwable e = throwablesActive[i];
            e.Clear();
            throwablesIdle.Add(e);
            throwablesIdleLength++;
        }
        throwablesActive.Clear();
        throwablesActiveLength = 0;

        throwablesOn = false;
    }


    /// <summary>
    /// A throwable reports it has finished by returning false from its own FrameEvent. It is moved
    /// to idle without Clear, and i steps back so the next entry is not skipped.
    /// </summary>
    private void DoThrowables()
    {
        Throwable e;
        for (i = 0; i < throwablesActiveLength; i++)
        {
            e = throwablesActive[i];
            if (e.FrameEvent() == false)
            {
                //This throwable is no longer active and make it ready for reuse
                throwablesActive.RemoveAt(i);
                throwablesActiveLength--;

                throwablesIdle.Add(e);
                throwablesIdleLength++;

                i--;

                if (throwablesActiveLength == 0)
                {
                    throwablesOn = false;
                }
            }
        }
    }

    /// <summary>
    /// With all 16 busy the oldest active one is cleared before being restarted with the new
    /// values.
    /// </summary>
    public void StartEnemyThrowable(string inVersion, int inX, int inY, float inSpeedX, float inSpeedY)
    {
        EnemyThrowable enemyThrowable;
        if (enemyThrowablesIdleLength == 0)
        {
            enemyThrowable = enemyThrowablesActive[0];
            enemyThrowable.Clear();
            enemyThrowablesActive.RemoveAt(0);
            enemyThrowablesActiveLength--;
        }
        else
        {
            enemyThrowable = enemyThrowablesIdle[0];
            enemyThrowablesIdle.RemoveAt(0);
            enemyThrowablesIdleLength--;
        }

        enemyThrowable.Start(inVersion, inX, inY, inSpeedX, inSpeedY);

        enemyThrowablesActive.Add(enemyThrowable);
        enemyThrowablesActiveLength++;

        if (!enemyThrowablesOn)
        {
            enemyThrowablesOn = true;
        }
    }

    /// <summary>
    /// Same pattern as ClearThrowables for enemy throwables.
    /// </summary>
    private void ClearEnemyThrowables()
    {
        //First all prepared ones
        for (i = 0; i < enemyThrowablesIdleLength; i++)
        {
            EnemyThrowable e = enemyThrowablesIdle[i];
            e.Clear();
        }

        for (i = 0; i < enemyThrowablesActiveLength; i++)
        {
            EnemyThrowable e = enemyThrowablesActive[i];
            e.Clear();
            enemyThrowablesIdle.Add(e);
            enemyThrowablesIdleLength++;
        }
        enemyThrowablesActive.Clear();
        enemyThrowablesActiveLength = 0;

        enemyThrowablesOn = false;
    }


    /// <summary>
    /// A false return from an enemy throwable's FrameEvent moves it to idle; i steps back so the
    /// next entry is not skipped.
    /// </summary>
    private void DoEnemyThrowables()
    {
        EnemyThrowable e;
        for (i = 0; i < enemyThrowablesActiveLength; i++)
        {
            e = enemyThrowablesActive[i];
            if (e.FrameEvent() == false)
            {
                //This enemyThrowable is no longer active and make it ready for reuse
                enemyThrowablesActive.RemoveAt(i);
                enemyThrowablesActiveLength--;

                enemyThrowablesIdle.Add(e);
                enemyThrowablesIdleLength++;

                i--;

                if (enemyThrowablesActiveLength == 0)
                {
                    enemyThrowablesOn = false;
                }
            }
        }
    }

    /// <summary>
    /// Releases only resting FADEOUT pieces whose bottom point is no longer over ground, hiding
    /// them and stepping i back after each removal.
    /// </summary>
    private void ClearHoveringLargeDebris()
    {
        for (i = 0; i < largeDebrisActiveLength; i++)
        {
            LargeDebris debris = largeDebrisActive[i];

            if (debris.sprite.status == FADEOUT && game.IsLocGround((int)debris.sprite.x, (int)(debris.sprite.y + debris.bottom)) == false)
            {
                debris.sprite.SetActive(false);
                largeDebrisActive.RemoveAt(i);

                i--;

                largeDebrisActiveLength--;

                largeDebrisIdle.Add(debris);
                largeDebrisIdleLength++;

                if (largeDebrisActiveLength < 1) largeDebrisOn = false;
            }
        }
    }

    /// <summary>
    /// Hides idle pieces, then hides each active one and moves it to idle.
    /// </summary>
    private void ClearLargeDebris()
    {
        //First all prepared ones
        for (i = 0; i < largeDebrisIdleLength; i++)
        {
            LargeDebris debris = largeDebrisIdle[i];
            debris.sprite.Clear();
        }

        for (i = 0; i < largeDebrisActiveLength; i++)
        {
            LargeDebris debris = largeDebrisActive[i];
            debris.sprite.Clear();
            largeDebrisIdle.Add(debris);
            largeDebrisIdleLength++;
        }

        largeDebrisActive.Clear();
        largeDebrisActiveLength = 0;

        largeDebrisOn = false;
    }

    /// <summary>
    /// Per piece, in order: resting pieces only check whether their ground has gone; moving pieces
    /// handle ceiling, landing or free fall, water entry, side walls, movement, rotation, animation
    /// and blood trail, and are released once 100 pixels below the camera view.
    /// </summary>
    private void DoLargeDebris()
    {
        for (i = 0; i < largeDebrisActiveLength; i++)
        {
            LargeDebris debris = largeDebrisActive[i];

            if (debris.sprite.status == FADEOUT)
            {
                // A resting piece whose ground vanishes while its time is under 300 is set running
                // again from time 0.
                if (debris.sprite.time < 300 && game.IsLocGround((int)debris.sprite.x, (int)(debris.sprite.y + debris.bottom)) == false)
                {
                    debris.sprite.status = RUN;
                    debris.sprite.time = 0;
                }

                continue;
            }


            // Moving up into a wall at width above the sprite flips vertical speed, reverses
            // horizontal speed scaled by bounce, then moves the piece back by the new speed.
            if (debris.collides > 0 && debris.sprite.speedY < 0 && game.IsLocWall((int)debris.sprite.x, (int)(debris.sprite.y - debris.sprite.width), true))
            {
                debris.sprite.speedY *= -1;

                debris.sprite.speedX *= -debris.bounce;

                debris.sprite.y += debris.sprite.speedY;
            }
            else if (debris.collides > 0 && debris.sprite.speedY >= 0 && game.IsLocGround((int)debris.sprite.x, (int)(debris.sprite.y + debris.bottom)))
            {
                // Impact speed kept before the landing changes speedY; it decides sounds, effects
                // and blood.
                float oldSpeed = debris.sprite.speedY;

                // A moving tile under the piece carries it at 0.8 of the tile's speed.
                int tileMoving = game.GetTileMoving(debris.sprite.x, debris.sprite.y + 8);
                if (tileMoving != 0)
                {
                    debris.sprite.x += tileMoving * 0.8f;
                }

                // Only impacts faster than 0.2 spawn a small version-6 piece and play sounds and
                // effects.
                if (oldSpeed > 0.2f)
                {
                    StartDebris(6, (int)debris.sprite.x, (int)debris.sprite.y + debris.bottom, -0.5f * (0.5f + Random.value * 1f), -2 + Random.value * 1.5f);

                    if (debris.bounceSound != null && debris.inWater == false)
                    {
                        // Volume starts at 0.2 + speed / 5, so speed 2 gives 0.6, and is passed
                        // through game.LimitVal with bounds 0.2 and 1.
                        float tmpVol = game.LimitVal(0.2f + oldSpeed / 5f, 0.2f, 1f);

                        if (debris.soundVersion == "level")
                        {
                            snd.PlayLevelNoDuck(debris.bounceSound, tmpVol);
                        }
                        else
                        {
                            snd.PlayAudioNoDuck(debris.bounceSound, tmpVol);
                        }
                    }

                    if (debris.bounceEffect != null & debris.inWater == false)
                    {
                        game.effects.AddEffect(debris.bounceEffect, 4, debris.sprite.x, debris.sprite.y + debris.bottom, -0.3f);
                    }

                    // Hard bloody landings, faster than 0.4, play a chunk sound and spray five
                    // drops using the goreblood x speeds and 50 to 60% of the impact speed upward.
                    if (debris.blood && oldSpeed > 0.4f && debris.inWater == false)
                    {
                        snd.PlayChunk(oldSpeed);

                        for (int progressiveHitFromFront = 0; progressiveHitFromFront < 5; progressiveHitFromFront++)
                        {
                            StartFlyingBlood(debris.sprite.x, debris.sprite.y - Random.Range(3f, 6f), goreblood[progressiveHitFromFront], -debris.sprite.speedY * Random.Range(0.5f, 0.6f));
                        }
                    }
                }

                // Snaps the bottom point to the top of its tile: tileSize 16, y 30, bottom 4 gives
                // (34 / 16 = 2) * 16 - 4 = 28.
                debris.sprite.y = (int)((debris.sprite.y + debris.bottom) / tileSize) * tileSize - debris.bottom;

                debris.sprite.speedX *= 0.9f;
                // Limited-collision pieces lose one contact per landing and fall through the
                // ground once it reaches 0.
                if (debris.collides != 1000) debris.collides--;

                // Slow landings stop vertical motion; faster ones rebound by -bounce.
                if (debris.sprite.speedY < 0.2)
                {
                    debris.sprite.speedY = 0;

                    // Only collides 1000 pieces that are nearly still sideways and not on a moving
                    // tile settle into FADEOUT, after which the top of the loop skips their
                    // simulation.
                    if (debris.collides == 1000 && debris.sprite.speedX < 0.2f && debris.sprite.speedX > -0.2f && tileMoving == 0)
                    {
                        if (debris.blood)
                        {
                            game.GetRandomNumber();
                        }

                        debris.sprite.status = FADEOUT;
                        debris.sprite.time = 0;

                        // Non-looping pieces with the land lock show their final frame once
                        // settled.
                        if (debris.animLandLock)
                        {
                            if (debris.animLoop == false)
                            {
                                debris.sprite.SetSprite(debris.sprites[debris.sprites.Length - 1]);
                            }
                        }
                    }
                }
                else
                {
                    debris.sprite.speedY *= -debris.bounce;
                }
            }
            else
            {
                // Free fall: gravity 0.1 per frame and 1% horizontal drag.
                debris.sprite.speedY += 0.1f;
                debris.sprite.speedX *= 0.99f;
            }

            // With water checks on, the first downward frame inside water plays a splash.
            if (checkInWater && !debris.inWater && debris.sprite.speedY > 0.0f)
            {
                if (game.IsLocWater(debris.sprite.x, debris.sprite.y))
                {
                    debris.inWater = true;
                    // The splash sits at the next 16-pixel row plus 3: y 37 gives (int)(2.31 + 1)
                    // * 16 + 3 = 51.
                    game.effects.AddEffect("watersplash2", 4, debris.sprite.x, (int)(debris.sprite.y / 16 + 1) * 16 + 3, 0, 0, 1, null, "Walls", -999);
                    snd.PlayWaterSplashSmall(debris.sprite.x - game.GetPlayerCenterX());
                }
            }

            // Looks ahead one frame plus the piece's width in its direction of travel, one pixel
            // above its bottom, and bounces off any wall found there.
            if (debris.collides > 0 && game.IsLocWall(debris.sprite.x + Mathf.Sign(debris.sprite.speedX) * debris.sprite.width + debris.sprite.speedX, debris.sprite.y + debris.bottom - 1, true))
            {
                debris.sprite.speedX *= -debris.bounce;
            }

            debris.sprite.x += debris.sprite.speedX;
            debris.sprite.y += debris.sprite.speedY;

            debris.sprite.time++;

            // Every rotationTime frames the angle becomes (time / rotationTime) * 90 * dir with
            // integer division: rotationTime 5 at time 15 gives 270.
            if (debris.rotationTime > 0 && debris.sprite.time % debris.rotationTime == 0)
            {
                debris.sprite.SetRotation((debris.sprite.time / debris.rotationTime) * 90 * debris.rotationDir);
            }

            // The countdown steps the frame only on exactly 0, so an animSpeed of 0 never
            // animates. Looping pieces wrap with modulo; others stop on the last frame.
            debris.animFrame--;
            if (debris.animFrame == 0)
            {
                if (debris.animLoop)
                {
                    debris.animNr = (debris.animNr + 1) % debris.sprites.Length;
                }
                else
                {
                    if (debris.animNr < debris.sprites.Length - 1)
                    {
                        debris.animNr++;
                    }
                }
                debris.sprite.SetSprite(debris.sprites[debris.animNr]);

                debris.animFrame = debris.animSpeed;
            }

            debris.sprite.UpdatePos();

            // Bloody pieces leave a trail every 6 frames while their combined absolute speed
            // exceeds 1.
            if (debris.blood)
            {
                if (debris.sprite.time % 6 == 0 && (Mathf.Abs(debris.sprite.speedX) + Mathf.Abs(debris.sprite.speedY)) > 1)
                {
                    game.effects.AddEffect("bloodtrail", 4, debris.sprite.x, debris.sprite.y - 4f, 0f, 0f, 1, null, "Effects", 9900);
                }

                // At frame 20 bloody pieces move from Effects to the Level layer.
                if (debris.sprite.time == 20)
                {
                    debris.sprite.SetLayer("Level");
                }
            }

            // Pieces 100 below the bottom of the camera view are hidden and released, with i
            // stepped back.
            if (debris.sprite.y > game.camY + game.camHeight + 100)
            {
                debris.sprite.SetActive(false);
                largeDebrisActive.RemoveAt(i);

                i--;

                largeDebrisActiveLength--;

                largeDebrisIdle.Add(debris);
                largeDebrisIdleLength++;

                if (largeDebrisActiveLength < 1) largeDebrisOn = false;
            }
        }
    }

    /// <summary>
    /// Wakes resting pieces whose x is from inX1 to inX2 so they fall if the ground there changed.
    /// It uses its own loop variable, leaving the shared i untouched.
    /// </summary>
    public void GroundChange(float inX1, float inX2)
    {
        for (int i = 0; i < largeDebrisActiveLength; i++)
        {
            LargeDebris debris = largeDebrisActive[i];

            if (debris.sprite.isActive == false) continue;

            if (debris.sprite.x >= inX1 && debris.sprite.x <= inX2 && debris.sprite.status == FADEOUT)
            {
                debris.sprite.status = RUN;
                debris.sprite.time = 0;
            }
        }
    }



    /// <summary>
    /// Hides idle debris, then hides each active piece and moves it to idle.
    /// </summary>
    private void ClearDebris()
    {
        //First all prepared ones
        for (i = 0; i < debrisIdleLength; i++)
        {
            SpriteObject debris = debrisIdle[i];
            debris.Clear();
        }

        for (i = 0; i < debrisActiveLength; i++)
        {
            SpriteObject debris = debrisActive[i];
            debris.Clear();
            debrisIdle.Add(debris);
            debrisIdleLength++;
        }
        debrisActive.Clear();
        debrisActiveLength = 0;

        debrisOn = false;
    }

    /// <summary>
    /// WAIT entries count down hidden, then run. FADEOUT entries fade over 30 frames and are
    /// released after that, but keep moving while fading. Running pieces get gravity, wall and
    /// floor collisions, animation and a lifetime check that starts the fade.
    /// </summary>
    private void DoDebris()
    {
        SpriteObject debris;

        for (i = 0; i < debrisActiveLength; i++)
        {
            debris = debrisActive[i];
            if (debris.status == WAIT)
            {
                debris.time--;

                if (debris.time < 1)
                {
                    debris.time = 0;
                    debris.status = RUN;
                    debris.SetActive(true);
                }
                else
                {
                    continue;
                }
            }

            if (debris.status == FADEOUT)
            {
                if (debris.time < 31)
                {
                    // Alpha falls by 1/30 per frame: time 15 gives 0.5.
                    debris.SetFade(1f - debris.time * (1f / 30f));
                }
                else
                {
                    debris.SetActive(false);
                    debrisActive.RemoveAt(i);
                    i--;

                    debrisActiveLength--;

                    debrisIdle.Add(debris);
                    debrisIdleLength++;

                    if (debrisActiveLength < 1) debrisOn = false;

                    continue;
                }
            }

            debris.time++;

            // gravity?
            debris.speedY += (gravity * (0.6f * debris.gravity));

            float tmpX1 = debris.x;
            float tmpY1 = debris.y;

            debris.x += debris.speedX;
            debris.y += debris.speedY;


            // horizontal colls
            if (debris.speedX != 0)
            {
                // Testing the new x at the old y isolates sideways hits: the piece returns to its
                // old x and reverses.
                if (game.IsLocWall(debris.x, tmpY1))
                {
                    debris.x = tmpX1;
                    debris.speedX = -debris.speedX;
                }
            }

            // Floor and ceiling checks are skipped for the first 10 frames while the piece is
            // moving up.
            if (debris.time > 10 || debris.speedY > 0)
            {
                if (debris.speedY > 0 && game.IsLocWall(debris.x, debris.y))
                {
                    int tileMoving = game.GetTileMoving(debris.x, debris.y + 8);
                    if (tileMoving != 0)
                    {
                        debris.x += tileMoving * 0.8f;
                    }
                    debris.y = (int)(debris.y / tileSize) * tileSize;
                    // Landing halves and reverses vertical speed, reverses and cuts horizontal
                    // speed to 40%, then mixes them. speedY 2, speedX 1 and bounce index 1 (0.9)
                    // give randomVal 0.7, speedX -0.2 - 0.63 = -0.83 and speedY (-0.5 - 0.07) *
                    // bounce = -0.57 * bounce.
                    debris.speedY = -debris.speedY * 0.5f;

                    debris.speedX = -debris.speedX * 0.4f;
                    float randomVal = (Mathf.Abs(debris.speedX * 0.5f) + Mathf.Abs(debris.speedY * 0.5f));

                    // One counter shared by all debris, so successive landings cycle through the
                    // three bounce and speed pairs.
                    randomBounceNr++;
                    if (randomBounceNr > 2) randomBounceNr = 0;

                    float bounceVal = randomBounce[randomBounceNr];
                    debris.animSpeed = randomAnimSpeed[randomBounceNr];

                    if (debris.speedX > 0)
                    {
                        debris.speedX = debris.speedX * 0.5f + randomVal * bounceVal;
                    }
                    else
                    {
                        debris.speedX = debris.speedX * 0.5f + randomVal * bounceVal * -1;
                    }

                    debris.speedY = (debris.speedY * 0.5f - randomVal * (1f - bounceVal)) * debris.bounce;
                }
                else if (debris.speedY < 0 && game.IsLocWall(debris.x, debris.y))
                {
                    // Hitting a ceiling restores the old y and turns the piece downward.
                    debris.y = tmpY1;
                    debris.speedY = Mathf.Abs(debris.speedY);
                }
            }

            // Explosion debris skips animation for its first 10 frames; after that frames advance
            // only while horizontal speed exceeds 0.2 * gravity, i.e. 0.06.
            if (debris.time > 10 || !debris.isExplosion)
            {
                if (Mathf.Abs(debris.speedX) > 0.2f * gravity)
                {
                    debris.animTime++;

                    if (debris.animTime >= debris.animSpeed)
                    {
                        debris.animTime = 0;

                        debris.animNr++;
                        if (debris.animNr > debris.animEnd)
                        {
                            debris.animNr -= debris.animLoop;
                        }

                        debris.SetSprite(gfx.GetEffectFrame(debris.animNr));
                    }
                }
            }

            debris.UpdatePos();

            // After liveTime frames the piece starts its fade with time restarted at 0 for the
            // 30-frame fade.
            if (debris.time > debris.liveTime && debris.status != FADEOUT)
            {
                debris.status = FADEOUT;
                debris.time = 0;
            }
        }
    }

    /// <summary>
    /// Shell physics: gravity, side walls, floor bounce and ceiling bounce. isReady is true only in
    /// a frame with a floor bounce, so a shell is released on a bounce after frame 90, or after
    /// frame 180 regardless.
    /// </summary>
    private void DoShells()
    {
        SpriteObject shell;
        bool isReady;

        for (i = 0; i < shellsActiveLength; i++)
        {
            shell = shellsActive[i];

            shell.speedY += gravity * shell.gravity;

            // horizontal colls
            float tmpX1 = shell.x;
            float tmpY1 = shell.y;

            shell.x += shell.speedX;
            shell.y += shell.speedY;

            // Sideways wall test with the new x at the old y; it runs whenever the shell moves
            // vertically.
            if (shell.speedY != 0)
            {
                if (game.IsLocWall(shell.x, tmpY1))
                {
                    shell.x = tmpX1;
                    shell.speedX = -shell.speedX;
                }
            }

            int tileMoving = 0;

            if (shell.speedY > 0 && game.IsLocWall(shell.x, shell.y))
            {
                // Top of the tile row the shell reached. A wall 2 pixels above it means the shell
                // is inside solid ground, so no bounce happens this frame.
                int tmpBase = (int)(shell.y / tileSize) * tileSize;

                if (game.IsLocWall(shell.x, tmpBase - 2, true))
                {
                    isReady = false;
                }
                else
                {
                    shell.y = tmpBase;

                    shell.speedY = -shell.speedY * 0.5f;
                    tileMoving = game.GetTileMoving(shell.x, shell.y + 8);

                    if (tileMoving != 0)
                    {
                        shell.x += tileMoving * 0.8f;
                    }

                    // A clink plays only when rebounding upward faster than 1, so shells settling
                    // in small hops stay quiet.
                    if (shell.speedY < -1)
                    {
                        snd.PlayShell(shell.version);
                    }

                    // Horizontal speed halves on every bounce, and the sprite resets to its
                    // resting frame.
                    shell.speedX = shell.speedX * friction;

                    isReady = true;

                    shell.SetSprite(gfx.GetShellSprite(shell.version, 0));
                    // Half of the bounces flip horizontal direction.
                    if (Random.value * 2 > 1)
                    {
                        shell.speedX = -shell.speedX;
                    }
                }
            }
            else if (shell.speedY < 0 && game.IsLocWall(shell.x, shell.y))
            {
                // Hitting a ceiling restores the old y and sends the shell downward.
                shell.y = tmpY1;
                isReady = false;
                shell.speedY *= -1;
            }
            else
            {
                isReady = false;
                // Airborne shells cycle four spin frames, changing every 5 frames.
                if (shell.time % 5 == 0)
                {
                    shell.animNr++;
                    if (shell.animNr > 3) shell.animNr = 0;

                    shell.SetSprite(gfx.GetShellSprite(shell.version, shell.animNr));
                }
            }

            shell.time++;
            shell.UpdatePos();

            if ((isReady && shell.time > 90) || shell.time > 180)
            {
                shellsActive.RemoveAt(i);
                i--;
                shellsActiveLength--;

                shellsIdle.Add(shell);
                shellsIdleLength++;

                if (shellsActiveLength < 1) shellsOn = false;
            }
        }
    }

    /// <summary>
    /// Maps animation event ids to effects at inX, inY. inFirstTime gates the one-shot effects
    /// 10002 to 10007, while sparks, the crab sound and the 10009 explosion run on every call.
    /// </summary>
    public void PlayEffectFromAnim(int inId, float inX, float inY, bool inFirstTime, bool inSound = true)
    {
        if (inId == 10001)
        {
            if (inSound) snd.PlaySpark(inX - game.GetPlayerCenterX());

            int amount = Random.Range(4, 8);
            int fork = Random.Range(1, 2);

            float tmpX;
            float tmpY;
            // Sparks: 4 to 7 version-12 pieces spread up to 12 pixels sideways, each delayed by
            // twice its index (0, 2, 4 ... frames) and living 120 frames.
            for (int a = 0; a < amount; a++)
            {
                for (int f = 0; f < fork; f++)
                {
                    tmpX = Random.Range(-3f, 3f);
                    tmpY = Random.Range(4f, 8f);
                    StartDebris(12, inX + tmpX * 4, inY + tmpY + 6f, tmpX * 0.5f, Random.Range(1f, 2.5f), 10, a * 2, 120);
                }
            }


            // One or two extra sparks thrown upward that live 40 frames.
            amount = Random.Range(1, 3);
            for (int a = 0; a < amount; a++)
            {
                StartDebris(12, inX, inY, Random.Range(-0.4f, 0.4f), Random.Range(-1f, -0.5f), 10, 0, 40);
            }
        }
        else if (inId == 10002 && inFirstTime)
        {
            // Hostile bomb offset by 16 and 24 from the event point, passed to the game's big
            // explosion.
            Hurt.Bomb tmpBomb = new Hurt.Bomb(inX + 16, inY + 24, 100, Hurt.Source.hostile, Hurt.Target.everyone, -1, false, false);
            game.StartBigExplosion(tmpBomb, 1, 0, 0, "Effects", inSound);
        }
        else if (inId == 10003 && inFirstTime)
        {
            // Ids 10003 to 10006 reuse StartDebrisExplosion versions 3, 2, 8 and 5 on a 32 by 32
            // box around the point, all at power 0.8.
            StartDebrisExplosion(3, inX - 16f, inX + 16f, inY - 16f, inY + 16f, 2, 0, inSound, 0.8f, 1);
        }
        else if (inId == 10004 && inFirstTime)
        {
            StartDebrisExplosion(2, inX - 16f, inX + 16f, inY - 16f, inY + 16f, 2, 0, inSound, 0.8f, 1);
        }
        else if (inId == 10005 && inFirstTime)
        {
            StartDebrisExplosion(8, inX - 16f, inX + 16f, inY - 16f, inY + 16f, 2, 0, inSound, 0.8f, 1);
        }
        else if (inId == 10006 && inFirstTime)
        {
            StartDebrisExplosion(5, inX - 16f, inX + 16f, inY - 16f, inY + 16f, 4, 0, inSound, 0.8f, 1);
        }
        else if (inId == 10007 && inFirstTime)
        {
            int amount = Random.Range(3, 6);

            for (int a = 0; a < amount; a++)
            {
                // Sign alternates by index, so even pieces go left and odd pieces go right.
                StartDebris(2, inX, inY, Random.Range(2f, 3f) * (a % 2 == 0 ? -1 : 1), -Random.Range(1f, 3f), 3);
                StartDebris(3, inX, inY, Random.Range(2f, 3f) * (a % 2 == 0 ? -1 : 1), -Random.Range(1f, 3f), 3);
            }

            snd.PlayHitGlass(inX - game.GetPlayerCenterX());
        }
        else if (inId == 10008)
        {
            //crab
            if (game.IsObjectInVisibleScreenRange(inX, inY, 10, 10) && snd.levelClips.ContainsKey("CrabLookout"))
            {
                // Plays only when the point is on screen and the level has the clip loaded.
                snd.PlayLevelGameSound("CrabLookout", inX - game.GetPlayerCenterX());
            }
        }
        else if (inId == 10009) //BIG explosion with game sound
        {
            game.StartBigExplosion(inX, inY, 1, 0, 0, "Effects", true);
        }
    }

    //If inDir = 0, set explosion direction automatically towards the player, otherwise into the direction.
    public void StartDebrisExplosion(int inVersion, float inX1, float inX2, float inY1, float inY2, int inAmount, int inDir = 0, bool inPlaySound = true,
        float inPower = 1, float inPowerY = 1)
    {
        // Midpoint of the spawn box; with inDir 0 each piece flies away from it, left if spawned
        // left of it. The main loop runs inAmount + 1 times. Case 1 with inAmount 2 makes 3 * 5 +
        // 1 = 16 large and 36 small pieces, which can recycle the oldest pooled ones.
        float centerX = inX1 + (inX2 - inX1) / 2f;
        int tmpDir = inDir;

        switch (inVersion)
        {
            // Unknown versions return before any sound or spawn.
            default:
                return;
            case 1: //Stone explosion (layerLv4Level2)
                {
                    if (inPlaySound) snd.PlayGameSound("DebrisStones", centerX - game.GetPlayerCenterX());
                    Sprite[] debris1 = gfx.GetEffectFrames(new int[] { 125, 126, 127, 128, 129, 130 });
                    Sprite[] debris2 = gfx.GetEffectFrames(new int[] { 131, 132, 534, 535, 536, 537 });
                    Sprite[] debris3 = gfx.GetEffectFrames(new int[] { 538, 539, 540, 541, 542, 543 });

                    for (int i2 = 0; i2 < inAmount + 1; i2++)
                    {
                        float xx = Random.Range(inX1, inX2);
                        float yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        StartLargeDebris(debris3, xx, yy,
                                    Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 1, 8, 4, 0.6f
                                ).SetAnimation(8, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        for (int i3 = 0; i3 < 2; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartLargeDebris(debris1, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 1000, 6, 2, 0.3f
                                    ).SetAnimation(15, false, false, true).SetSortingOrder(Random.Range(550, 650));
                        }

                        for (int i3 = 0; i3 < 2; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartLargeDebris(debris2, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 1000, 6, 0, 0.3f
                                    ).SetAnimation(12, false, false, true).SetSortingOrder(Random.Range(550, 650));
                        }

                        // On the last pass one extra piece goes the opposite way at exactly
                        // inPower sideways; with inDir 0 that is opposite to the piece spawned
                        // just before it.
                        if (i2 == inAmount)
                        {
                            tmpDir *= -1;
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            StartLargeDebris(debris3, xx, yy,
                                        tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 1, 8, 4, 0.6f
                                    ).SetAnimation(15, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        }

                        for (int i3 = 0; i3 < 4; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(15, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }

                        for (int i3 = 0; i3 < 4; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(5, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }

                        for (int i3 = 0; i3 < 4; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(4, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }
                    }
                }
                return;
            case 2: //Wood explosion
                {
                    if (inPlaySound) snd.PlayGameSound("DebrisWood", centerX - game.GetPlayerCenterX());
                    Sprite[] debris1 = gfx.GetEffectFrames(new int[] { 544, 545, 546, 547, 548, 549 });
                    Sprite[] debris3 = gfx.GetEffectFrames(new int[] { 550, 551, 552, 553, 554, 555 });

                    for (int i2 = 0; i2 < inAmount + 1; i2++)
                    {
                        float xx = Random.Range(inX1, inX2);
                        float yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        StartLargeDebris(debris3, xx, yy,
                                    Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 1, 8, 4, 0.6f
                                ).SetAnimation(15, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        for (int i3 = 0; i3 < 2; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartLargeDebris(debris1, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 2, 6, 2, 0.3f
                                    ).SetAnimation(15, true, true, true).SetSortingOrder(Random.Range(550, 650));
                        }

                        for (int i3 = 0; i3 < 8; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(7, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }

                        if (i2 == inAmount)
                        {
                            tmpDir *= -1;
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            StartLargeDebris(debris3, xx, yy,
                                        tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 2, 6, 2, 0.3f
                                    ).SetAnimation(15, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        }

                        for (int i3 = 0; i3 < 4; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(8, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }
                    }
                }
                return;
            case 3: //Stone REDISH explosion (layerLv4Level2)
                {
                    if (inPlaySound) snd.PlayGameSound("DebrisStones", centerX - game.GetPlayerCenterX());
                    Sprite[] debris1 = gfx.GetEffectFrames(new int[] { 562, 563, 564, 565, 566, 567 });
                    Sprite[] debris2 = gfx.GetEffectFrames(new int[] { 568, 569, 570, 571, 572, 573 });

                    for (int i2 = 0; i2 < inAmount + 1; i2++)
                    {
                        float xx = Random.Range(inX1, inX2);
                        float yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        // Version 3 speeds are not scaled by inPower or inPowerY, and neither are
                        // those of versions 4 and 5.
                        StartLargeDebris(debris2, xx, yy,
                                    Random.Range(1f, 5f) * tmpDir, Random.Range(-4f, -1f), tmpDir, 1, 8, 4, 0.6f
                                ).SetAnimation(8, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        for (int i3 = 0; i3 < 2; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartLargeDebris(debris1, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir, Random.Range(-4f, -1f), tmpDir, 2, 6, 2, 0.3f
                                    ).SetAnimation(15, true, true, true).SetSortingOrder(Random.Range(550, 650));
                        }

                        for (int i3 = 0; i3 < 8; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(16, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir, -Random.Range(1f, 4f), 3
                                    );
                        }

                        // With inDir non-zero the flip lasts for the rest of the pass; with inDir
                        // 0 the next piece recomputes tmpDir.
                        if (i2 == inAmount)
                        {
                            tmpDir *= -1;
                        }

                        for (int i3 = 0; i3 < 4; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(5, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir, -Random.Range(1f, 4f), 3
                                    );
                        }
                    }
                }
                return;
            case 4: //tiles explosion (layerLv4Level2)
                if (inPlaySound) snd.PlayGameSound("DebrisTiles", centerX - game.GetPlayerCenterX());
                {
                    Sprite[] debris1 = gfx.GetEffectFrames(new int[] { 574, 575, 576, 577 });
                    Sprite[] debris2 = gfx.GetEffectFrames(new int[] { 578, 579, 580, 581 });
                    Sprite[] debris3 = gfx.GetEffectFrames(new int[] { 582, 583, 584, 585 });

                    for (int i2 = 0; i2 < inAmount + 1; i2++)
                    {
                        float xx = Random.Range(inX1, inX2);
                        float yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        StartLargeDebris(debris3, xx, yy,
                                    Random.Range(1f, 5f) * tmpDir, Random.Range(-4f, -1f), tmpDir, 1, 8, 4, 0.6f
                                ).SetAnimation(3, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        xx = Random.Range(inX1, inX2);
                        yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        StartLargeDebris(debris1, xx, yy,
                                    Random.Range(1f, 5f) * tmpDir, Random.Range(-4f, -1f), tmpDir, 2, 6, 2, 0.3f
                                ).SetAnimation(4, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        xx = Random.Range(inX1, inX2);
                        yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        StartLargeDebris(debris2, xx, yy,
                                    Random.Range(1f, 5f) * tmpDir, Random.Range(-4f, -1f), tmpDir, 2, 6, 2, 0.3f
                                ).SetAnimation(5, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        for (int i3 = 0; i3 < 8; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(6, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir, -Random.Range(1f, 4f), 3
                                    );
                        }

                        if (i2 == inAmount)
                        {
                            tmpDir *= -1;
                        }

                        for (int i3 = 0; i3 < 4; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(5, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir, -Random.Range(1f, 4f), 3
                                    );
                        }
                    }
                }
                return;
            case 5: //metal door explosion ()
                if (inPlaySound) snd.PlayGameSound("DebrisMetalDoor", centerX - game.GetPlayerCenterX());
                {
                    for (int i2 = 0; i2 < inAmount + 1; i2++)
                    {
                        // Version 5 flips before spawning, so with inDir non-zero the last nut of
                        // the final pass goes the other way.
                        if (i2 == inAmount)
                        {
                            tmpDir *= -1;
                        }

                        float xx = Random.Range(inX1, inX2);
                        float yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        StartDebris(11, xx, yy,
                                    Random.Range(1f, 4f) * tmpDir, -Random.Range(1f, 4f), 3
                                );
                    }
                }
                return;
            case 6: //composite explosion 
                if (inPlaySound) snd.PlayGameSound("DebrisComposite", centerX - game.GetPlayerCenterX());
                // Crate frames come from the current area's level graphics, so the same version
                // shows different art per area.
                string tmpGfxString = "LevelObjects/Crates/CratesArea" + (main.gameData.areaNr + 1);

                {
                    Sprite[] debris1 = gfx.GetLevelGfxFrames(tmpGfxString, new int[] { 50, 51, 52, 53, 54, 55 });
                    Sprite[] debris2 = gfx.GetLevelGfxFrames(tmpGfxString, new int[] { 56, 57, 58, 59, 60, 61 });

                    for (int i2 = 0; i2 < inAmount + 1; i2++)
                    {
                        float xx = Random.Range(inX1, inX2);
                        float yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        StartLargeDebris(debris1, xx, yy,
                                    Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 1, 8, 4, 0.6f
                                ).SetAnimation(8, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        for (int i3 = 0; i3 < 2; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartLargeDebris(debris2, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 2, 6, 2, 0.3f
                                    ).SetAnimation(15, true, true, true).SetSortingOrder(Random.Range(550, 650));
                        }

                        for (int i3 = 0; i3 < 8; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(10, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }

                        if (i2 == inAmount)
                        {
                            tmpDir *= -1;
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            StartLargeDebris(debris1, xx, yy,
                                        tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 2, 6, 2, 0.3f
                                    ).SetAnimation(15, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        }

                        for (int i3 = 0; i3 < 6; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(5, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }
                    }
                }
                return;
            case 7: //composite explosion with dark metal fans ()
                if (inPlaySound) snd.PlayGameSound("DebrisMetal", centerX - game.GetPlayerCenterX());
                tmpGfxString = "LevelObjects/Crates/CratesArea" + (main.gameData.areaNr + 1);

                {
                    Sprite[] debris1 = gfx.GetLevelGfxFrames(tmpGfxString, new int[] { 62, 63, 64, 65, 66, 67 });

                    for (int i2 = 0; i2 < inAmount + 1; i2++)
                    {
                        for (int i3 = 0; i3 < 2; i3++)
                        {
                            float xx = Random.Range(inX1, inX2);
                            float yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartLargeDebris(debris1, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 2, 6, 2, 0.3f
                                    ).SetAnimation(15, true, true, true).SetSortingOrder(Random.Range(550, 650));
                        }

                        for (int i3 = 0; i3 < 4; i3++)
                        {
                            float xx = Random.Range(inX1, inX2);
                            float yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(11, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }

                        if (i2 == inAmount)
                        {
                            tmpDir *= -1;
                            float xx = Random.Range(inX1, inX2);
                            float yy = Random.Range(inY1, inY2);
                            StartLargeDebris(debris1, xx, yy,
                                        tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 2, 6, 2, 0.3f
                                    ).SetAnimation(15, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        }

                        for (int i3 = 0; i3 < 4; i3++)
                        {
                            float xx = Random.Range(inX1, inX2);
                            float yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(10, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }
                    }
                }
                return;

            case 8: //tiles explosion (layerLv4Level2) blue..
                if (inPlaySound) snd.PlayGameSound("DebrisTiles", centerX - game.GetPlayerCenterX());
                {
                    Sprite[] debris1 = gfx.GetEffectFrames(new int[] { 586, 587, 588, 589, 590 });
                    Sprite[] debris2 = gfx.GetEffectFrames(new int[] { 591, 592, 593, 594, 595 });
                    Sprite[] debris3 = gfx.GetEffectFrames(new int[] { 596, 597, 598, 599 });

                    for (int i2 = 0; i2 < inAmount + 1; i2++)
                    {
                        float xx = Random.Range(inX1, inX2);
                        float yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        // One piece per pass here gets bounce -1.
                        StartLargeDebris(debris3, xx, yy,
                                    Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 1, 8, 4, -1
                                ).SetAnimation(3, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        for (int i3 = 0; i3 < 1; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartLargeDebris(debris1, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 2, 6, 2, 0.3f
                                    ).SetAnimation(4, true, true, true).SetSortingOrder(Random.Range(550, 650));

                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartLargeDebris(debris2, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 2, 6, 2, 0.3f
                                    ).SetAnimation(5, true, true, true).SetSortingOrder(Random.Range(550, 650));
                        }

                        for (int i3 = 0; i3 < 8; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(2, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }

                        if (i2 == inAmount)
                        {
                            tmpDir *= -1;
                        }

                        for (int i3 = 0; i3 < 9; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(3, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }
                    }
                }
                return;
            case 9: //Stone explosion - black (layerLv4Level2)
                {
                    if (inPlaySound) snd.PlayGameSound("DebrisStones", centerX - game.GetPlayerCenterX());
                    Sprite[] debris1 = gfx.GetEffectFrames(new int[] { 125, 126, 127, 128, 129, 130 });
                    Sprite[] debris2 = gfx.GetEffectFrames(new int[] { 131, 132, 534, 535, 536, 537 });

                    for (int i2 = 0; i2 < inAmount + 1; i2++)
                    {
                        float xx = Random.Range(inX1, inX2);
                        float yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        StartLargeDebris(debris1, xx, yy,
                                    Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 1000, 6, 2, 0.3f
                                ).SetAnimation(15, false, false, true).SetSortingOrder(Random.Range(550, 650));
                        xx = Random.Range(inX1, inX2);
                        yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        StartLargeDebris(debris2, xx, yy,
                                    Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 1000, 6, 0, 0.3f
                                ).SetAnimation(12, false, false, true).SetSortingOrder(Random.Range(550, 650));
                        for (int i3 = 0; i3 < 8; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(15, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }
                    }
                }
                return;
            case 10: //tiles explosion (layerLv4Level2)
                if (inPlaySound) snd.PlayGameSound("DebrisTiles", centerX - game.GetPlayerCenterX());
                {
                    Sprite[] debris2 = gfx.GetEffectFrames(new int[] { 736, 737, 738, 739, 740 });
                    Sprite[] debris3 = gfx.GetEffectFrames(new int[] { 731, 732, 733, 734, 735 });
                    Sprite[] debris4 = gfx.GetEffectFrames(new int[] { 727, 728, 729, 730 });

                    // Version 10 spawns one extra piece before the loop; on even passes (0, 2,
                    // ...) it adds another limited-collision piece.
                    float xx = Random.Range(inX1, inX2);
                    float yy = Random.Range(inY1, inY2);
                    if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                    StartLargeDebris(debris4, xx, yy,
                                Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 2, 6, 2, 0.3f
                            ).SetAnimation(4, true, true, true).SetSortingOrder(Random.Range(550, 650));

                    for (int i2 = 0; i2 < inAmount + 1; i2++)
                    {
                        xx = Random.Range(inX1, inX2);
                        yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        StartLargeDebris(debris3, xx, yy,
                                    Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 2, 6, 2, 0.3f
                                ).SetAnimation(4, true, true, true).SetSortingOrder(Random.Range(550, 650));
                        xx = Random.Range(inX1, inX2);
                        yy = Random.Range(inY1, inY2);
                        if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                        StartLargeDebris(debris2, xx, yy,
                                    Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 2, 6, 2, 0.3f
                                ).SetAnimation(4, true, true, true).SetSortingOrder(Random.Range(550, 650));

                        for (int i3 = 0; i3 < 10; i3++)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartDebris(18, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                            StartDebris(3, xx, yy,
                                        Random.Range(1f, 4f) * tmpDir * inPower, -Random.Range(1f, 4f) * inPower * inPowerY, 3
                                    );
                        }
                        if (i2 % 2 == 0)
                        {
                            xx = Random.Range(inX1, inX2);
                            yy = Random.Range(inY1, inY2);
                            if (inDir == 0) tmpDir = xx < centerX ? -1 : 1;
                            StartLargeDebris(debris4, xx, yy,
                                        Random.Range(1f, 5f) * tmpDir * inPower, Random.Range(-4f, -1f) * inPower * inPowerY, tmpDir, 1, 8, 4, -1
                                    ).SetAnimation(3, true, true, true).SetSortingOrder(Random.Range(550, 650));
                        }
                    }
                }
                return;
        }

    }

    public void StartDebrisGroup(int inDir, float inX1, float inX2, float inY1, float inY2, int inAmount, params int[] inDebris)
    {
        // Spawns inAmount rounds of one small piece per listed debris version.
        int tmpDebrisAmount = inDebris.Length;

        for (int a = 0; a < inAmount; a++)
        {
            for (int i = 0; i < tmpDebrisAmount; i++)
            {
                float xx = Random.Range(inX1, inX2);
                float yy = Random.Range(inY1, inY2);
                // With inDir 0 the first piece's side of the box sets inDir and every later piece
                // reuses that direction; vertical speed is scaled by its absolute value, which is
                // 1 by then.
                if (inDir == 0) inDir = xx < inX1 + (inX2 - inX1) / 2f ? -1 : 1;
                StartDebris(inDebris[i], xx, yy,
                            Random.Range(1f, 5f) * inDir, -Random.Range(1f, 4f) * Mathf.Abs(inDir), 3
                        );
            }
        }
    }

    public void SetCheckInWater(bool inVal)
    {
        checkInWater = inVal;
    }

    public ThrowableBase GetClosestGrenade(float inX, float inY, float inX1, float inX2, float inY1, float inY2)
    {
        // Returns the running player grenade inside the rectangle with the smallest |dx| + |dy| to
        // (inX, inY), or null. A point at (100, 100) and a grenade at (130, 80) give 50; distances
        // of 1000 or more are never chosen.
        if (throwablesActiveLength == 0 && enemyThrowablesActiveLength == 0) return null;

        ThrowableBase e;
        ThrowableBase returnThrowable = null;

        Rect r = new Rect(inX1, inY1, inX2 - inX1, inY2 - inY1);
        Vector2 p = new Vector2(0, 0);

        float d;
        float tmpD = 1000;

        // The search covers throwablesActive; enemy throwables only affect the early exit above.
        for (int i = 0; i < throwablesActiveLength; i++)
        {
            e = throwablesActive[i];
            if (e.version == "grenade")
            {
                p.x = e.x;
                p.y = e.y;

                d = Mathf.Abs(inX - e.x) + Mathf.Abs(inY - e.y);
                if (e.status == "run" && r.Contains(p) && tmpD > d)
                {
                    tmpD = d;
                    returnThrowable = e;
                }
            }
        }

        return returnThrowable;
    }

    public bool CheckHitThrowable(int inDir, float inX, float inY, float inWidth, float inHeight, float inSpeedX, float inSpeedY, Hurt.Source inOwner = Hurt.Source.hostile, bool inHit = true)
    {
        // Hits every running throwable, player and enemy, whose position is inside the rectangle,
        // not just the first; returns true if any HitThrowable call returned true.
        if (throwablesActiveLength == 0 && enemyThrowablesActiveLength == 0) return false;

        Rect r = new Rect(inX, inY, inWidth, inHeight);

        bool didHit = false;
        ThrowableBase e;

        for (int i = 0; i < throwablesActiveLength; i++)
        {
            e = throwablesActive[i];

            if (e.status == "run" && r.Contains(new Vector2(e.x, e.y)))
            {
                if (e.HitThrowable(inDir, inSpeedX, inSpeedY, inOwner, inHit))
                {
                    didHit = true;
                }
            }
        }

        for (int i = 0; i < enemyThrowablesActiveLength; i++)
        {
            e = enemyThrowablesActive[i];

            if (e.status == "run" && r.Contains(new Vector2(e.x, e.y)))
            {
                if (e.HitThrowable(inDir, inSpeedX, inSpeedY, inOwner, inHit))
                {
                    didHit = true;
                }
            }
        }

        return didHit;
    }

    int knifeNr;
    /// <summary>
    /// Cycles 1, 2, 3, 1 on successive calls; Reset sets the counter to 0 so the first call after
    /// it returns 1.
    /// </summary>
    public int GetKnifeNr()
    {
        knifeNr++;
        if (knifeNr > 3) knifeNr = 1;
        return knifeNr;
    }
}
