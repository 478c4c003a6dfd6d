using UnityEngine;

/// <summary>
/// "Press action" sign above a door or an elevator: it pops up while a player can use the object
/// (interactOn for player 1, interactOn2 for player 2) and shrinks away when neither can.
/// </summary>
public class InteractionSign {

    Boing signBoing = new Boing(0.2f, 0.7f);
    Main main;
    SpriteObject sign;
    int time;
    string status;
    float signX;
    float signY;

    const string TEXT_ID = "interact";
    const string BUTTON = "Action";

    public bool interactOn;
    public bool interactOn2;

    public InteractionSign(Main inMain, float inX, float inY) {
        main = inMain;
        signX = inX;
        signY = inY;
        sign = new SpriteObject(main, "InteractionSign", null, 0, 0, null, "GUI", -10, 1f, 1f, false);
        // Prepares the sign graphics of both players.
        main.gfx.GetSignGfx(TEXT_ID, 1, BUTTON, 4);
        if (main.gameData.players == 2) {
            main.gfx.GetSignGfx(TEXT_ID, 2, BUTTON, 4);
        }
        status = "idle";
        time = 0;
    }

    public void SetPos(int inX, int inY) {
        signX = inX;
        signY = inY;
        sign.SetCenterPos(signX, signY);
    }

    public void FrameEvent() {
        if (status == "idle") {
            if (interactOn || interactOn2) {
                status = "fadeIn";
                time = 0;
                signBoing.Start(80);
                sign.SetActive(true);
                // Player 1's sign when player 1 can act, otherwise player 2's.
                sign.SetSprite(main.gfx.GetSignGfx(TEXT_ID, interactOn ? 1 : 2, BUTTON, 0));
                sign.SetScale(0f);
                sign.SetCenterPos(signX, signY);
            }
        }

        if (status == "fadeIn") {
            sign.SetScale((100f - signBoing.FrameEvent()) / 100f);
            sign.SetCenterPos(signX, signY);
            if (signBoing.IsDone()) {
                status = "show";
            }
        } else if (status == "show") {
            if (!interactOn && !interactOn2) {
                status = "fadeOut";
                time = 0;
            }
        } else if (status == "fadeOut") {
            time++;
            // Shrinks away over 10 frames.
            sign.SetScale((10 - time) / 10f);
            sign.SetCenterPos(signX, signY);
            if (time == 10) {
                sign.SetActive(false);
                status = "idle";
            }
        }
    }

    /// <summary>
    /// Redraws the showing sign for the player now using it (or after a controller change).
    /// </summary>
    public void UpdateSignSprite() {
        if (!sign.isActive) { return; }
        sign.SetSprite(main.gfx.GetSignGfx(TEXT_ID, interactOn ? 1 : 2, BUTTON, 0));
    }

    public void Kill() {
        sign.Kill();
        sign = null;
    }
}
