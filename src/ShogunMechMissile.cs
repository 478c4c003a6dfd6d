/*
 * Flies one missile sprite along an eased path over 120 ticks, offset each frame by the camera
 * position passed in, and hides it at tick 140. Start resets every field, so one instance can be
 * fired again. The frames come from the mech, and only frames 53 to 55 are used.
 */
using UnityEngine;

public class ShogunMechMissile
{
    private Main main;
    private Gfx gfx;
    private Game game;
    private Snd snd;
    private ShogunMech mech;
    private SpriteObject sprite;
    private Sprite[] frames;

    private Easing easeX;
    private Easing easeY;
    private string status;
    private int time;

    private float x;
    private float y;

    public ShogunMechMissile(Main inMain, ShogunMech inMech)
    {
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        snd = main.snd;
        mech = inMech;
        frames = inMech.frames;
        sprite = new SpriteObject(main, "missile", null, -1000, -1000, gfx.levelSprite.transform, "Enemies2", 1000, 1f, 1f);
        easeX = new Easing(0);
        easeY = new Easing(0);
    }

    public void Start(float inX, float inY, float toX, float toY)
    {
        x = inX;
        y = inY;
        // The X and Y easings get different flag sets, and their targets are truncated to int.
        easeX.Start(x, (int)toX, 120, true, false, false);
        easeY.Start(y, (int)toY, 120, false, true, false);
        sprite.SetActive(true);
        status = "run";
        time = 0;
        sprite.SetSprite(frames[55]);
        // The missile is parked off screen until the first FrameEvent places it.
        sprite.SetPos(-1000, -1000);
    }

    private void SetFrame(int inFrame)
    {
        sprite.SetSprite(frames[inFrame]);
    }

    public void FrameEvent(float camX, float camY)
    {
        if (status != "run") return;

        time++;

        // The eased values are offset by camX and camY on every tick.
        sprite.SetPos(easeX.FrameEvent() + camX, easeY.FrameEvent() + camY);

        if(time == 10)
        {
            sprite.SetSprite(frames[54]);
        }
        if(time == 20)
        {
            sprite.SetSprite(frames[53]);
        }

        // After tick 20 the sprite alternates every 4 ticks: tick 24 shows 53, tick 28 shows 54,
        // and so on.
        if(time > 20)
        {
            if(time % 8 == 0)
            {
                sprite.SetSprite(frames[53]);
            }else if(time % 8 == 4)
            {
                sprite.SetSprite(frames[54]);
            }
        }

        // The missile hides 20 ticks after its 120-tick ease. "idle" makes FrameEvent return at
        // once until the next Start.
        if(time >= 140)
        {
            sprite.SetActive(false);
            status = "idle";
        }
    }

    public void Kill()
    {
        if (sprite != null) sprite.Kill();
        sprite = null;
    }
}
