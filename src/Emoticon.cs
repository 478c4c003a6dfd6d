/*
 * Shows a short-lived marker sprite at a point or attached to a game object, optionally with a HUD
 * portrait, and fades it out after a set number of frames. The constructors build the sprite
 * through Init, and a Start overload picks its frame and tint, registers the object with the game,
 * and resets the timer. FrameEvent then counts frames until endTime, hiding the sprite and
 * returning false. Kill either rewinds the object for reuse when keepOnKill is set, or destroys
 * the sprite so that a later Start must build a new one.
 */
using UnityEngine;

public class Emoticon : PlayObject
{
    protected Gfx gfx;
    protected Game game;
    public string version = "!";
    public GameObject gameobject;
    /// <summary>
    /// Holds "idle", "run" or "killed"; FrameEvent only does work while it is "run".
    /// </summary>
    protected string status;
    /// <summary>
    /// Guards the ActivatePlayObject call, so a Start made while already running only restarts the
    /// timer and fade.
    /// </summary>
    protected bool active;
    /// <summary>
    /// time and endTime count frames; with the default endTime of 60, fading begins at frame 50.
    /// </summary>
    public int time;
    public int endTime;
    public float posX;
    public float posY;
    public bool keepOnKill = false;
    protected SpriteObject emoticon;
    protected Sprite portraitSprite;
    protected int portraitLocation;

    public Emoticon(Main inMain, UnityEngine.Sprite inPortraitSprite = null, int inPortraitLocation = 2)
    {
        Init(inMain, version, inPortraitSprite, inPortraitLocation);
    }
    public Emoticon(Main inMain, float inX, float inY, string inVer = "!", UnityEngine.Sprite inPortraitSprite = null, int inPortraitLocation = 2)
    {
        Init(inMain, inVer, inPortraitSprite, inPortraitLocation);
        SetPos(inX, inY);
    }
    public Emoticon(Main inMain, GameObject inObject, float inX = 0, float inY = -40f, string inVer = "!", UnityEngine.Sprite inPortraitSprite = null, int inPortraitLocation = 2)
    {
        Init(inMain, inVer, inPortraitSprite, inPortraitLocation);
        emoticon.SetParent(inObject.transform, false);
        gameobject = inObject;
        posX = inX;
        posY = inY;
    }
    /// <summary>
    /// Parents the sprite to the enemy's transform but leaves posX and posY at their field default
    /// of 0.
    /// </summary>
    public Emoticon(Main inMain, Enemy2 inObject, UnityEngine.Sprite inPortraitSprite = null, int inPortraitLocation = 2)
    {
        Init(inMain, "!", inPortraitSprite, inPortraitLocation);
        emoticon.SetParent(inObject.enemy.GetTransform(), false);
        gameobject = inObject.enemy.sprite;
    }

    void Init(Main inMain, string inVer = "!", UnityEngine.Sprite inPortraitSprite = null, int inPortraitLocation = 2)
    {
        main = inMain;
        gfx = main.gfx;
        game = main.game;
        version = inVer;
        portraitSprite = inPortraitSprite;
        portraitLocation = inPortraitLocation;

        emoticon = new SpriteObject(main, "emoticon");

        status = "idle";
        time = 0;
    }
    public void SetPortraitLocation(int inPortraitLocation = 2)
    {
        portraitLocation = inPortraitLocation;
    }
    public void SetPortrait(int inPortraitFrame, int inPortraitLocation = 2)
    {
        portraitSprite = game.hud.GetPortrait(inPortraitFrame);
        portraitLocation = inPortraitLocation;
    }
    public void SetPortrait(string inPortraitName, int inPortraitLocation = 2)
    {
        portraitSprite = game.hud.GetPortrait(inPortraitName);
        portraitLocation = inPortraitLocation;
    }
    public void ReplaceGameObject(GameObject inObject)
    {
        emoticon.SetParent(inObject.transform, false);
        gameobject = inObject;
    }
    public void Start(string inVer, GameObject inObject, float inPosX = 0, float inPosY = -40f, int inEndTime = 60, GameText.Subtitle[] inSubtitle = null)
    {
        Start(inVer, inPosX, inPosY, inEndTime, inSubtitle);
        emoticon.SetParent(inObject.transform, false);
        gameobject = inObject;
    }
    /// <summary>
    /// A sprite that was attached is moved back under the level sprite and gameobject is cleared,
    /// so positions become level coordinates. The GameObject overload calls this first and then
    /// reattaches, so its offsets end up relative to the new parent.
    /// </summary>
    public void Start(string inVer, float inPosX = 0, float inPosY = -40f, int inEndTime = 60, GameText.Subtitle[] inSubtitle = null)
    {
        // The sprite is null after a Kill without keepOnKill, so it is rebuilt here.
        if (emoticon == null)
        {
            emoticon = new SpriteObject(main, "emoticon");
        }
        if (gameobject != null)
        {
            emoticon.SetParent(gfx.levelSprite.transform, false);
        }
        gameobject = null;

        posX = inPosX;
        posY = inPosY;
        version = inVer;
        Start(inEndTime, inSubtitle);
    }
    public void Start(int inEndTime, GameText.Subtitle[] inSubtitle = null)
    {
        if (emoticon == null)
        {
            emoticon = new SpriteObject(main, "emoticon");
        }
        // Only "!" and "P!" choose a frame and tint; any other version keeps the sprite already
        // set.
        if (version == "!")
        {
            emoticon.SetSprite(gfx.GetEffectFrame(244));
            gfx.SetHitColor(emoticon.renderer);
        }
        else if (version == "P!")
        {
            emoticon.SetSprite(gfx.GetEffectFrame(245));
            gfx.SetPickupColor(emoticon.renderer);
        }

        if (!active)
        {
            emoticon.SetActive(true);
            active = true;

            game.ActivatePlayObject(this);
        }

        emoticon.SetAlpha(1f);

        // The portrait is shown for the same number of frames as the marker.
        if (portraitSprite != null)
        {
            game.hud.ShowPortrait(portraitLocation, portraitSprite, inEndTime, inSubtitle);
        }

        time = 0;
        endTime = inEndTime;
        status = "run";
        SetPos();
    }
    public override bool FrameEvent()
    {
        if (status == "run")
        {

            time++;

            // Restoring the normal colour here means the hit or pickup tint lasts for the first
            // five frames.
            if (time == 6)
            {
                gfx.SetNormalColor(emoticon.renderer);
            }
            SetPos();

            // Linear fade over the last ten frames: with endTime 60, time 50 gives alpha 1, time
            // 55 gives 0.5, and time 60 gives 0.
            if (time >= endTime - 10)
            {
                emoticon.SetAlpha((endTime - time) / 10f);
            }
            if (time == endTime)
            {
                active = false;
                emoticon.SetActive(false);
                status = "idle";
                return false;
            }
            return true;
        }
        // Reached after Stop or Kill, or before any Start.
        return false;
    }
    /// <summary>
    /// Hides the sprite but leaves time, endTime and any portrait already shown untouched.
    /// </summary>
    public virtual void Stop()
    {
        active = false;
        if (emoticon != null)
        {
            emoticon.SetActive(false);
        }
        status = "idle";
    }
    public void SetPos(float inPosX, float inPosY)
    {
        posX = inPosX;
        posY = inPosY;
        SetPos();
    }
    public void SetDir(int inDir)
    {
        if (emoticon == null) { return; }
        emoticon.SetDir(inDir, false);
    }
    public void SetPos()
    {
        if (emoticon == null) { return; }
        emoticon.SetPos(posX, posY);
    }
    public override void Kill()
    {
        if (active)
        {
            active = false;
            emoticon.SetActive(false);
        }
        // keepOnKill keeps the sprite and parent so a later Start can reuse them; otherwise both
        // are dropped.
        if (keepOnKill)
        {
            status = "idle";
            time = 0;
        }
        else
        {
            if (emoticon != null)
            {
                emoticon.Kill();
                emoticon = null;
            }
            gameobject = null;
            status = "killed";
        }
    }
}
