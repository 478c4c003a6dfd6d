/*
 * Pushes each player leftward by a wind amount kept per player in a dictionary and updated from
 * CheckMoveObject. FrameEvent does nothing beyond reporting isOK.
 */
using System.Collections.Generic;
using UnityEngine;

public class Wind : PlayObject {

    Player player;
    Player playerB;

    Dictionary<Player, float> wind;

    public Wind(Main inMain) {
        main = inMain;
        wind = new Dictionary<Player, float>();
    }

    public override bool FrameEvent() {

        return isOK;
    }

    public override void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer) {

        if (!wind.ContainsKey(inPlayer)) {
            // A player's entry is created at zero the first time that player is seen.
            wind[inPlayer] = 0f;
        }

        // Wind drops to zero if a crate or a wall stands at the spot one wind step to the left.
        if (main.game.GetMoveObjectType(inX - wind[inPlayer], inY) == "crate" || main.game.IsLocWall((int)inX - wind[inPlayer], (int)inY, true, false, false)) {
            wind[inPlayer] = 0f;
        } else if (!main.game.IsLocGround((int)inX, (int)inY + 1) && inPlayer.status == "air") {
            // While airborne, wind grows by a height-scaled step and is capped at 1.5. At y 200
            // the step is 0.55 times 0.02, which is 0.011. At y 240 or below, the step is 0.002,
            // and at y 160 or above it is 0.02.
            wind[inPlayer] = Mathf.Min(wind[inPlayer] + (Mathf.Lerp(0.1f, 1f, (240f - inY) / 80f) * 0.02f), 1.5f);
        } else if (wind[inPlayer] < 0.1f || inPlayer.gameStatus == "slide") {
            wind[inPlayer] = 0f;
        } else {
            // On the ground, wind decays by 20% each frame until it falls below 0.1, and a slide
            // zeroes it at once.
            wind[inPlayer] *= 0.8f;
        }

        inPlayer.locX -= wind[inPlayer];

    }


    public override void Kill() {
        wind.Clear();
        wind = null;
        isOK = false;
    }

}
