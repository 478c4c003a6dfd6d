/*
 * Pops a tutorial sign in and out in response to two interaction flags set by outside code. It
 * cycles through idle, fadeIn, show and fadeOut. Fade-in scales the sprite by a Boing over 80
 * frames, and fade-out shrinks it linearly over 10 frames, then hides it. The player 1 graphic is
 * used when interactOn is set, otherwise the player 2 graphic.
 */
using UnityEngine;

public class TutorialSign {

    Boing signBoing = new Boing(0.2f, 0.7f);
    Main main;
    SpriteObject sign;
    string textId;
    string button;
    int time;
    string status;
    float signX;
    float signY;

    public bool interactOn;
    public bool interactOn2;

    public TutorialSign(Main inMain, float inX, float inY, string inTextId, string inButton) {

        main = inMain;
        signX = inX;
        signY = inY;
        sign = new SpriteObject(main, "TutorialSign", null, 0, 0, null, "GUI", -10, 1f, 1f, false);
        ChangeSign(inTextId, inButton);

        status = "idle";
        time = 0;
    }

    public void ChangeSign(string inTextId, string inButton) {
        textId = inTextId;
        button = inButton;
        // The sprites returned with the last argument 4 are not kept. The shown sprite is fetched
        // with 0 when the sign appears.
        main.gfx.GetSignGfx(textId, 1, button, 4);
        if (main.gameData.players == 2) {
            main.gfx.GetSignGfx(textId, 2, button, 4);
        }        
    }

    public void SetPos(float inX, float inY) {
        signX = inX;
        signY = inY;
        sign.SetCenterPos(signX, signY);
    }

    public void FrameEvent() {

        if (status == "idle") {
            // The sign can only reappear from idle. If a flag is set during fade-out, the sign
            // waits until that fade finishes.
            if (interactOn || interactOn2) {

                status = "fadeIn";
                time = 0;
                signBoing.Start(80);
                sign.SetActive(true);

                sign.SetSprite(main.gfx.GetSignGfx(textId, interactOn ? 1 : 2, button, 0));
                sign.SetScale(0f);
                sign.SetCenterPos(signX, signY);
            }
        }

        if (status == "fadeIn") {
            // Scale is 100 minus the Boing value, divided by 100, so a Boing value of 25 gives a
            // scale of 0.75.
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
            // Time runs from 1 to 10, giving scales from 0.9 down to 0 before the sprite is
            // hidden.
            sign.SetScale((10 - time) / 10f);
            sign.SetCenterPos(signX, signY);
            if (time == 10) {
                sign.SetActive(false);
                status = "idle";
            }
        }
        

    }

    public void UpdateSignSprite() {
        // A hidden sign keeps its old sprite. The sprite is refreshed the next time the sign fades
        // in.
        if (!sign.isActive) { return; }
        sign.SetSprite(main.gfx.GetSignGfx(textId, interactOn ? 1 : 2, button, 0));
    }

    public void Kill() {
        sign.Kill();
        sign = null;
    }

    

}
