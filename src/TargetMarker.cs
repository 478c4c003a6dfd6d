/*
 * Shows a marker sprite on the GUI layer that stays hidden until Start places it, beeps with
 * panning from its offset to the player's centre, and restarts its animation. DoPlay is polled
 * once per tick and animates only while the marker is active. Kill releases the sprite and all
 * references.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

class TargetMarker
{
    Main main;
    Game game;
    Gfx gfx;
    int time;
    SpriteObject marker;
    Sprite[] frames;

    public TargetMarker(Main inMain)
    {
        main = inMain;
        game = main.game;
        gfx = main.gfx;

        frames = game.hud.GetGfxFrames(new int[] { 103, 104, 105, 106, 107 });

        marker = new SpriteObject(main, "Marker");
        marker.Start(0f, 0f, 0f, 0f, 0, "GUI", 0, 0, 0, 4, false);
        marker.SetSortingOrder(-20);
        marker.SetSprite(frames[0]);
        marker.SetActive(false);
    }

    public void Start(float inX, float inY)
    {
        main.snd.PlayGameSound("Grenade_Beep", (inX - game.GetPlayerCenterX()), 1f);
        marker.SetActive(true);
        marker.SetPos(inX, inY);
        marker.SetSprite(frames[0]);
        time = 0;
    }

    public void SetPos(float inX, float inY)
    {
        marker.SetPos(inX, inY);
    }

    public bool DoPlay()
    {
        if (!marker.isActive) return false;
        time++;
        // After frames[3] appears at tick 7, resetting time to 6 at tick 18 makes the next call
        // land on 7 again. Frames 3 and 4 then alternate (7→13→18→7) until Stop, while frames 0–2
        // play only once per Start.
        switch(time)
        {
            case 3: marker.SetSprite(frames[1]); break;
            case 4: break;
            case 5: marker.SetSprite(frames[2]); break;
            case 6: break;
            case 7: marker.SetSprite(frames[3]); break;
            case 13: marker.SetSprite(frames[4]); break;
            case 18: time = 6; break;
        }

        return true;
    }

    public void Stop()
    {
        marker.SetActive(false);
    }

    public void Kill()
    {
        frames = null;
        marker.Kill();
        marker = null;
        main = null;
        gfx = null;
        game = null;
    }

}
