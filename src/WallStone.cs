/*
 * A reusable stone chunk that, once started, falls under gravity and bounces three times on
 * groundY while trailing smoke, then its horizontal speed decays until it goes idle. Start
 * registers it with the game as a play object only on the first call; isIdle is never set back to
 * true, so later calls reuse that registration. FrameEvent returns isOK, which WallStone itself
 * never changes.
 */
using UnityEngine;

public class WallStone : PlayObject
{
    private Game game;
    private Gfx gfx;
    private Sprite[] frames;
    private SpriteObject sprite;

    private float x;
    private float y;
    private float groundY;
    private int dir;
    private float speedX;
    private float speedY;
    private float gravity = 0.1f;
    private string status;

    private static string RUN = "run";
    private int bounces;
    private int time;
    private bool isIdle = true;
    private int nr;

    public WallStone(Main inMain, int inNr, params Sprite[] inFrames)
    {
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        frames = inFrames;
        nr = inNr;

        // Created before Start, while x and y are still 0; nr both names the sprite and is passed
        // as its last argument.
        sprite = new SpriteObject(main, "wallstone" + nr, frames[0], (int)x, (int)y, gfx.levelSprite.transform, "Effects", nr);
    }

    public void Start(float inX, float inY, float inGroundY, int inDir, float inSpeedX, float inSpeedY)
    {
        groundY = inGroundY;
        x = inX;
        y = inY;
        dir = inDir;
        speedX = inSpeedX;
        speedY = inSpeedY;
        sprite.SetActive(true);
        sprite.SetDir(dir);
        sprite.SetPos(x, y);
        bounces = 0;
        status = RUN;
        time = 0;
        
        if (isIdle)
        {
            isIdle = false;
            game.ActivatePlayObject(this);
        }
    }

    public override bool FrameEvent()
    {
        if(status == RUN)
        {
            time++;

            if(bounces < 3)
            {
                speedY += gravity;

                x += speedX * dir;
                y += speedY;

                // Smoke puffs every 4 ticks, 6 pixels ahead in the travel direction.
                if (time % 4 == 0) game.effects.AddEffect("smoke4", 4, x + 6 * dir, y, -dir, Random.Range(-0.6f, 0f), dir, null, "Level", 100);

                // On landing, vertical speed reverses at 40% and horizontal speed drops to 40%, so
                // speedY 3 becomes -1.2. The first two landings switch to frames[1] and frames[2];
                // the third keeps frames[2].
                if (y >= groundY)
                {
                    bounces++;
                    y = groundY;
                    if (bounces < 3) sprite.SetSprite(frames[bounces]);
                    speedY = -speedY * 0.4f;
                    speedX = speedX * 0.4f;
                    game.AddLandEffect((int)x, (int)y, dir, true);
                }
            }
            else
            {
                // After the third bounce gravity stops. speedX falls by 4% per tick, and once it
                // is under 0.04 the status becomes idle and updates end.
                speedX = speedX * 0.96f;
                if (speedX < 0.04f)
                {
                    speedX = 0;
                    status = "idle";
                }
            }

            sprite.SetPos(x, y);
        }

        return isOK;
    }

    public override void Kill()
    {
        if(sprite != null)
        {
            sprite.Kill();
            sprite = null;
        }
        frames = null;

        main = null;
        game = null;
        gfx = null;
    }
}
