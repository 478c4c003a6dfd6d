/*
 * Draws one level decoration frame whose shown position is shifted in proportion to its distance
 * from the camera centre, and can fade it out while a player or enemy is near. The constructor
 * loads the frame into a SpriteObject that stays hidden until ActivateObject, applies flips and
 * sets the trigger and margins. DoFrameEvent recomputes the shift each frame and steps a 40-frame
 * fade.
 */
using UnityEngine;

public class ParallaxObject : GeneralObject
{
    private SpriteObject sprite;
    private float parallaxX, parallaxY;
    private bool isActive;
    private int camWidth, camHeight;

    private int fadeOutX;
    private int fadeOutY;
    private bool fade;
    private int fadeTime;

    private bool addPartY;
    private float partY;

    private bool skipTouch;

    // constructor
    public ParallaxObject(Main inMain, float inParallaxX, float inParallaxY, string inSpriteSheet, int inFrame, int inX, int inY, string inLayerName = "Walls", int inSortOrder = 0, int inFadeOutX = 0, int inFadeOutY = 0, int inFlipX = 0, int inFlipY = 0, bool inSkipTouch = false)
    {
        SetGeneralVars(inMain, inX, inY);

        // Half the spare vertical screen space in scaled units: screenHeight 1080 with myRes 3
        // gives 360, minus 270 leaves 90, so partY is 45.
        partY = (gfx.screenHeight / (float)gfx.myRes - Mathf.Max(270, os.camHeight)) / 2;
        if (partY > 0)
        {
            addPartY = true;
        }

        // Inputs are percentages, so 50 becomes a factor of 0.5.
        parallaxX = inParallaxX / 100f;
        parallaxY = inParallaxY / 100f;

        if (parallaxX < 0)
        {
            // A negative horizontal factor overrides the requested layer.
            inLayerName = "Enemies3";
        }

        skipTouch = inSkipTouch;

        sprite = new SpriteObject(main, "ParallaxObject");
        sprite.Start(inX, inY, 0, 0, 0, inLayerName, 0, 0, 0, 4, false, 1f, 1f, 480);
        // The raw percentage is added to the sort order, so objects with higher factors sort later
        // within the layer.
        sprite.SetSortingOrder(inSortOrder + (int)inParallaxX);

        Sprite sp = gfx.GetLevelGfxFrame("LevelObjects/Anims/" + inSpriteSheet, inFrame);

        sprite.SetSprite(sp);
        sprite.SetActive(false);

        if (inFlipY == -1)
        {
            sprite.SetRotation(180);
            sprite.SetDir(-sprite.direction);
        }

        if (inFlipX == -1)
        {
            sprite.SetDir(-sprite.direction);
        }

        // The sprite's bounds are divided by myRes to put the trigger corner in the same units as
        // x and y.
        SetTrigger((int)(x + sp.bounds.size.x / myRes), (int)(y + sp.bounds.size.y / myRes));
        SetMargins((int)sp.bounds.size.x, (int)sp.bounds.size.y);

        camWidth = os.camWidth / 2;
        camHeight = os.camHeight / 2;

        fadeOutX = inFadeOutX;
        // A zero fadeOutY reuses the horizontal fade distance.
        fadeOutY = inFadeOutY > 0 ? inFadeOutY : fadeOutX;
    }

    // methods
    public override void DoFrameEvent()
    {
        if (parallaxX != 0f || parallaxY != 0f)
        {
            // Offset from the camera centre times the factor: x 500, centre 400 and factor 0.5
            // give dx 50, so the sprite is drawn at 550.
            float dx = (x - (os.camX / myRes + camWidth)) * parallaxX;
            float dy = (y - (os.camY + camHeight)) * parallaxY;
            if (addPartY)
            {
                dy -= partY;
            }
            if (!skipTouch && os.camPoi.touchOn)
            {
                // With touch controls on, the vertical offset grows by 30 unless the object was
                // built with skipTouch.
                dy += 30f;
            }

            sprite.SetPos(x + dx, y + dy);
        }

        if (fadeOutX > 0)
        {
            Vector2 dist = os.GetDistToClosestPlayerOrEnemy(x, y);
            // Fading starts only when both distances are under their limits and stops when either
            // exceeds its limit; alpha is 1 - fadeTime/40, so 20 frames in it is 0.5.
            if (fade)
            {
                if (fadeTime < 40)
                {
                    fadeTime++;
                    sprite.SetAlpha(1 - (fadeTime / 40f));
                }
                if (dist.x > fadeOutX || dist.y > fadeOutY)
                {
                    fade = false;
                }
            }
            else
            {
                if (fadeTime > 0)
                {
                    fadeTime--;
                    sprite.SetAlpha(1 - (fadeTime / 40f));
                }
                if (dist.x < fadeOutX && dist.y < fadeOutY)
                {
                    fade = true;
                }
            }
        }
    }

    public override void ActivateObject()
    {
        // The flag makes repeated activation or inactivation calls do nothing.
        if (!isActive)
        {
            isActive = true;
            sprite.SetActive(true);
        }
    }

    public override void InactivateObject()
    {
        if (isActive)
        {
            isActive = false;
            sprite.SetActive(false);
        }
    }

    public override void Kill()
    {
        if (sprite != null)
        {
            // The sprite is nulled so a second Kill does nothing.
            sprite.Kill();
            sprite = null;
        }
    }
}
