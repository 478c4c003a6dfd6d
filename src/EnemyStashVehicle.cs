/*
 * Runs a stash vehicle that idles and puffs smoke until StartEscape or StartLeave sends it driving
 * off; it calls Kill after 300 frames of either. The constructor picks sprites and a hitbox by
 * version and a render layer from the current area and level, then hands itself to
 * game.ActivatePlayObject. FrameEvent then dispatches on the status string each frame. All states
 * place the sprite through SetPos, so x and y stay in game coordinates, where y grows downward.
 */
using UnityEngine;

public class EnemyStashVehicle : PlayObject
{
    Gfx gfx;
    Game game;
    EnemyStashGuy enemy;
    private float x, y;
    private float vehicleX = -4;
    private float vehicleY = 26;
    private int dir = 1;
    public GameObject go;
    private SpriteRenderer sr;
    private Sprite[] sprites;
    private Vector2 position;
    private readonly int hitLeft;
    private readonly int hitRight;
    private readonly int hitTop;
    private readonly int hitBottom;
    private string status;
    private int time;
    private Boing boing;
    private Easing ease;
    private int animTime;
    private int version;
    private string smokeLayer;

    public EnemyStashVehicle(Main inMain, int inVersion, int inX, int inY, EnemyStashGuy inEnemy, int inDir = 1)
    {
        main = inMain;
        gfx = main.gfx;
        game = main.game;
        version = inVersion;
        dir = inDir;
        string layer = "Enemies1";
        int offset = 0;
        smokeLayer = "Level";
        // Area and level numbers are zero-based, so one is added to match the one-based pairs
        // below. A match puts the vehicle and its smoke on Enemies3 with a layer offset of 10.
        int a = main.gameData.areaNr + 1;
        int l = main.gameData.levelNr + 1;
        if (
           (inVersion == 1 && a == 1 && l == 1) ||
           (a == 1 && l == 2) ||
           (a == 1 && l == 4) ||
           (a == 1 && l == 5) ||
           (a == 2 && l == 2) ||
           (a == 2 && l == 3) ||
           (a == 2 && l == 4) ||
           (a == 3 && l == 4) ||
           (a == 4 && l == 1) ||
           (a == 4 && l == 2) ||
           (a == 4 && l == 4)
           )
        {
            layer = "Enemies3";
            smokeLayer = "Enemies3";
            offset = 10;
        }
        sprites = gfx.GetLevelGfx("Enemies/EnemyStashVehicle" + inVersion);
        go = gfx.MakeGameObject("Enemy Stash Vehicle " + inVersion, "", inX, inY, gfx.levelSprite.transform, layer, offset);
        sr = go.GetComponent<SpriteRenderer>();
        sr.sprite = sprites[0];
        position = go.transform.localPosition;
        if (dir == -1)
        {
            gfx.SetDirX(go, dir);
        }
        boing = new Boing(0.002f, 1f);
        boing.Start(20);
        ease = new Easing(0);
        // The ease only advances inside DoEscape, so this 0-to-10 curve plays over the first 20
        // escape frames, not while idling.
        ease.Start(0, 10, 20, false, false, true);
        x = inX;
        y = inY;
        // Hit extents are measured from position, and DoEscape swaps left and right when dir is
        // -1. Version 2 also subtracts 28 from its logical x.
        switch (version)
        {
            case 1:
                hitBottom = -10;
                hitTop = 33;
                hitRight = 12;
                hitLeft = 41;
                break;
            case 2:
                hitBottom = -5;
                hitTop = 36;
                hitRight = 50;
                hitLeft = 25;
                x -= 28;
                break;
            case 3:
                hitBottom = -10;
                hitTop = 44;
                hitRight = 50;
                hitLeft = 30;
                break;
            case 4:
                hitBottom = -7;
                hitTop = 38;
                hitRight = 10;
                hitLeft = 10;
                break;
        }
        game.ActivatePlayObject(this);
        status = "idle";
    }

    public override void Kill()
    {
        if (go)
        {
            game.DestroyGameObject(go);
            go = null;
            sprites = null;
            sr = null;
        }
        // FrameEvent returns this flag, so it reports false once Kill has run.
        isOK = false;
    }

    public void StartEscape()
    {
        status = "escape";
        sr.sprite = sprites[1];
        time = 0;
        // Volume falls with horizontal distance to the nearest player. At 300 pixels, 300 / 600 =
        // 0.5 gives a volume of 0.5, and the clamp keeps it at 0.1 or above at any distance.
        float dist = Mathf.Abs(x - game.GetClosestPlayer(x, y, true).locX);
        float pan = game.LimitVal(dist / 600, 0f, 0.9f);
        main.snd.PlayLevelGameSound("StashVehicle", -1f, (1f - pan));
        // Versions 1 and 2 replace the sprite set above with frame 4.
        if (version == 1 || version == 2)
        {
            sr.sprite = sprites[4];
        }
    }

    public void StartWaitLeave()
    {
        StartLeave();
    }

    public void StartLeave()
    {
        status = "leave";
        sr.sprite = sprites[1];
        time = 0;
        float dist = Mathf.Abs(x - game.GetClosestPlayer(x, y, true).locX);
        float pan = game.LimitVal(dist / 600, 0f, 0.9f);
        main.snd.PlayLevelGameSound("StashVehicle", -1f, (1f - pan));
    }

    public override bool FrameEvent()
    {
        if (status == "idle")
        {
            DoIdle();
        }
        else if (status == "escape")
        {
            DoEscape();
        }
        else if (status == "leave")
        {
            DoLeave();
        }
        else if (status == "waitleave")
        {
            DoWaitLeave();
        }
        return isOK;
    }

    private void DoIdle()
    {
        SetPos(x, y);
        time++;
        if (time % 20 == 0)
        {
            Smoke();
        }
        // Version 1 alternates frames 0 and 3 every 12 frames. Version 2 shows frames 1, 2 and 3
        // every 6 frames, then resets animTime at 24 and shows frame 0.
        if (version == 1)
        {
            animTime++;
            sr.sprite = sprites[(animTime / 12) % 2 * 3];
        }
        else if (version == 2)
        {
            animTime++;
            if (animTime % 6 == 0)
            {
                if (animTime / 6 > 3) animTime = 0;
                sr.sprite = sprites[animTime / 6];
            }
        }
    }

    private void DoWaitLeave()
    {
        // DoIdle also increments time, so it climbs by two per frame and the player check below
        // runs about every 15 frames.
        time++;
        DoIdle();
        if (time < 30) return;
        time = 0;
        if (game.IsObjectInScreenRange(x, y) && Mathf.Abs(x - game.GetClosestPlayer(x, y, true).locX) < 140f)
        {
            StartLeave();
        }
    }

    private void DoLeave()
    {
        time++;
        if (time == 5)
        {
            sr.sprite = sprites[2];
        }
        // After a 50-frame pause, x changes by (time - 50) / 10 per frame against the sign of dir:
        // 1 pixel at time 60, 5 at time 100.
        if (time > 50)
        {
            x -= (time - 50) / 10f * dir;
        }
        if (time % 10 == 0)
        {
            Smoke();
        }
        SetPos(x, y);
        if (time > 300)
        {
            Kill();
        }
    }

    private void DoEscape()
    {
        time++;
        if (time == 5)
        {
            if (version != 2 && version != 1)
            {
                sr.sprite = sprites[2];
            }
        }
        if (time > 50)
        {
            x -= (time - 50) / 10f * dir;
        }
        // position still holds the previous frame's placement, so the shot box lags one frame.
        // Game y is negated to match the flipped position.y.
        int[] hit;
        if (dir == 1)
        {
            hit = game.CheckGotShot(1, position.x - hitLeft, position.x + hitRight, -position.y - hitTop, -position.y + hitBottom, true);
        }
        else
        {
            hit = game.CheckGotShot(1, position.x - hitRight, position.x + hitLeft, -position.y - hitTop, -position.y + hitBottom, true);
        }
        if (hit != null)
        {
            game.effects.AddRichochet(hit[2], hit[3], hit[1]);
        }

        if (time % 10 == 0)
        {
            Smoke();
        }
        // Together with the constructor's curve, these offsets add +10, then back to 0, then -3,
        // then back to 0 to y, each over 20 frames.
        if (time == 20)
        {
            ease.Start(10, 0, 20, false, true, false);
        }
        else if (time == 40)
        {
            ease.Start(0, -3, 20, false, false, true);
        }
        else if (time == 60)
        {
            ease.Start(-3, 0, 20, false, false, false);
        }
        SetPos(x, y + ease.FrameEvent());
        if (time > 300)
        {
            Kill();
        }
    }

    private void Smoke()
    {
        if (version == 1)
        {
            game.effects.AddEffect("smoke2", 4, x + 12 * dir, y + 9, dir, 0, dir, null, smokeLayer);
        }
        else
        {
            game.effects.AddEffect("smoke2", 4, x + 45 * dir, y + 14, dir, 0, dir, null, smokeLayer);
        }
    }

    private void SetPos(float inX, float inY)
    {
        // Each SetPos call steps the boing wobble once. The y sum is negated because game y grows
        // downward while local y grows upward.
        position.x = inX + vehicleX;
        position.y = -(inY + vehicleY + boing.FrameEvent() / 10);
        go.transform.localPosition = position;
    }
}
