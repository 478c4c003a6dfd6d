/*
 * Simulates a thrown firebomb as a sprite that cycles through eight frames while it flies under
 * gravity, bounces off walls and starts a fire when it comes down on ground. The constructor
 * builds a hidden sprite under the level sprite, Start places and shows it, and each FrameEvent
 * call advances the flight by one step. Landing calls Kill, after which FrameEvent returns false
 * so the caller can drop the object.
 */
using UnityEngine;

public class Molotov : PlayObject
{
    private Gfx gfx;
    private Game game;

    private string status;
    private float x, y;
    private float speedX, speedY;
    private float minHitHeight;
    private Hurt.Source source;

    private GameObject sprite;
    private SpriteRenderer renderer;
    private Vector3 pos;

    private int frameNr;
    private int frameTime;
    private int time;

    private Sprite[] frames;

    // constructor
    public Molotov(Main inMain)
    {
        main = inMain;

        gfx = main.gfx;
        game = main.game;

        // Sheet frames 10 to 17 give eight sprites, indexed 0 to 7, which matches the wrap at
        // frameNr > 7 in FrameEvent.
        frames = gfx.GetLevelGfxFrames("Pickups/molotov", new int[] { 10, 11, 12, 13, 14, 15, 16, 17 });

        sprite = new GameObject("Molotov");
        renderer = sprite.AddComponent<SpriteRenderer>();
        sprite.transform.parent = gfx.levelSprite.transform;
        sprite.transform.localScale = gfx.resetVector;

        renderer.sortingLayerName = "Effects";

        pos = new Vector3(1f, 1f, 1f);

        sprite.SetActive(false);
    }

    // methods
    public void Start(float inX, float inY, int inDir, float inSpeedX, float inSpeedY, float inMinHitHeight = 0f, Hurt.Source inSource = Hurt.Source.hostile)
    {
        x = inX;
        y = inY;
        source = inSource;
        minHitHeight = inMinHitHeight;
        speedX = inSpeedX;
        speedY = inSpeedY;

        renderer.sprite = frames[0];
        UpdatePos();

        sprite.SetActive(true);

        frameNr = 0;
        frameTime = 0;

        status = "air";
        // Calling FrameEvent here runs one step at once: frameTime goes from 0 to -1, so it resets
        // to 5, frameNr becomes 1, and the bomb moves before it is first drawn.
        FrameEvent();
    }

    public override void Kill()
    {
        sprite.SetActive(false);
        game.DestroyGameObject(sprite);
        sprite = null;
        renderer = null;
        main = null;
        game = null;
        gfx = null;
        status = "killed";
    }

    private void UpdatePos()
    {
        pos.x = x;
        // Game y grows downward while Unity y grows upward, so the sign is flipped.
        pos.y = -y;
        sprite.transform.localPosition = pos;
    }

    public override bool FrameEvent()
    {
        if (status == "air") 
        {
            frameTime--;
            if (frameTime <= 0)
            {
                frameTime = 5;
                frameNr++;
                if (frameNr > 7)
                {
                    frameNr = 0;
                }
                renderer.sprite = frames[frameNr];
            }

            // Gravity adds 0.1 each frame, so a start speedY of -3 rises for 30 frames before it
            // starts to fall.
            speedY += 0.1f;
            y += speedY;
            x += speedX;

            if (speedY > 0)
            {
                // Ground only counts while falling and at or below minHitHeight, so with a
                // positive value the bomb passes through ground that lies higher up.
                if (game.IsLocGround((int)x, (int)y) && y >= minHitHeight)
                {
                    // A speedX of zero gives direction -1.
                    game.StartMolotovFire(x, y, source, speedX > 0 ? 1 : -1);
                    Kill();
                    return false;
                }
            }
            else
            {
                if (game.IsLocWall(x, y, true))
                {
                    // Rising into a wall undoes the vertical step and reverses both speeds, so the
                    // bomb drops back the way it came.
                    y -= speedY;
                    speedY = -speedY;
                    speedX = -speedX;
                }
            }

            // hitwall
            if (speedX > 0 || speedX < 0)
            {
                if (game.IsLocWall(x, y, true))
                {
                    x -= speedX;
                    // A side hit undoes the horizontal step and halves the reversed speed: 2
                    // becomes -1.
                    speedX = -speedX * 0.5f;
                }
            }

            UpdatePos();
        }
        else if (status == "killed")
        {
            // Kill nulls the renderer and game, so this branch keeps later calls from touching
            // them.
            return false;
        }

        return true;
    }
}
