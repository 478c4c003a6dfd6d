/*
 * Animates one hatch sprite through a small state machine that FrameEvent advances once per tick,
 * dispatching on the status string. StartWaitHatch counts a negative time up to zero and then
 * calls OpenHatch. OpenHatch plays the open frames and, after 70 ticks, asks the mech to start an
 * enemy beside the hatch and switches to "on". While "on", the hatch stops sliding players over
 * it. CloseHatch plays the close frames and then hides the sprite. The hatch itself sets isOK only
 * to true.
 */
using UnityEngine;

public class ShogunMechHatch
{
    private Main main;
    private Gfx gfx;
    private Game game;
    private Snd snd;
    private ShogunMech mech;
    private Sprite[] frames;

    private int time;

    /// <summary>
    /// Both arrays hold indices into frames, and SetFrame picks entry time/10. With open, index 0
    /// is set on open and index 7 is reached at tick 70, just as the enemy starts.
    /// </summary>
    private int[] open = new int[] { 4, 5, 6, 7, 8, 9, 10, 11 };
    private int[] close = new int[] { 13, 12, 7, 6, 5, 4 };
    private string status = "";
    private bool isOK = true;
    private SpriteObject sprite;
    private int x;
    private int nr;

    public ShogunMechHatch(Main inMain, ShogunMech inMech, int inNr)
    {
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        snd = main.snd;
        nr = inNr;
        mech = inMech;
        //load sprites
        frames = gfx.GetLevelGfx("LevelObjects/Anims/level_4-5a");
        // Hatches are spaced 170 pixels apart from 284, so nr 2 gives x = 624.
        x = 284 + nr * (95 + 75);
        sprite = new SpriteObject(main, "hatch", null, x, 48, gfx.levelSprite.transform, "Level", 1000, 1f, 1f);
    }

    public void StartWaitHatch(int inWaitTime)
    {
        time = 0 - inWaitTime;
        status = "waitopen";
        isOK = true;
    }

    public void OpenHatch()
    {
        time = 0;
        status = "open";
        SetFrame(open, 0);
        sprite.SetActive(true);
        isOK = true;
        snd.PlayLevelGameSound("Effects/Environment/HatchOpen", x - game.GetPlayerCenterX());
    }

    public void CloseHatch()
    {
        // Only a hatch that has finished opening can close; a call in any other state is ignored.
        if (status != "on") return;
        // Starting at -20 holds the first close frame for 20 ticks before DoClose begins stepping.
        time = -20;
        status = "close";
        SetFrame(close, 0);
    }

    public bool FrameEvent()
    {
        if (status == "open") DoOpen();
        else if (status == "close") DoClose();
        else if (status == "waitopen") DoWaitOpen();
        else if (status == "on") DoOn();

        return isOK;
    }

    private void DoWaitOpen()
    {
        time++;
        if (time >= 0) OpenHatch();
    }

    private void DoOpen()
    {
        time++;

        if(time % 10 == 0)
        SetFrame(open, time / 10);

        if(time >= 70)
        {
            mech.StartEnemy(x + 20);
            status = "on";
        }
    }

    private void DoOn()
    {
        if (game.playerOnA) CheckStopSlidePlayer(game.player);
        if (game.playerOnB) CheckStopSlidePlayer(game.playerB);
    }

    private void CheckStopSlidePlayer(Player p)
    {
        if (p.gameStatus != "slide") return;

        // Stops a slide only inside a band of the hatch: moving left within x to x+20, or moving
        // right within x+20 to x+48.
        if (((p.playerDir == -1) && (p.locX > x) && (p.locX < x + 20)) || ((p.playerDir == 1) && (p.locX < x + 48) && (p.locX > x + 20)))
        {
            p.speedX = 0;
            p.StopSlide("duckturn", "duckturn");
            game.AddSlideEffect((int)p.locX, (int)p.locY, 1, false);
        }
    }

    private void DoClose()
    {
        time++;
        if (time < 1) return;

        if(time % 10 == 0) SetFrame(close, time / 10);

        // The last close entry (index 5) shows at tick 50. The sprite hides at 59, and the empty
        // status makes FrameEvent do nothing further.
        if (time >= 59)
        {
            sprite.SetActive(false);
            status = "";
        }
    }

    private void SetFrame(int[] inVer, int inFrame)
    {
        sprite.SetSprite(frames[inVer[inFrame]]);
    }

    public void Kill()
    {
        if (sprite != null) sprite.Kill();
        sprite = null;
    }
}
