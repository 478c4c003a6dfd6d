/*
 * Runs a two-choice level picker as a Unity component: Init builds the menu sprite for the current
 * level, starts a fade and preloads two GUI clips, and StartMenu must be called before Update does
 * anything. While status is "show", keyboard, mouse and gamepad input pick level 1 or 2 and swap
 * the sprite. ClickStart writes the choice back to main and switches to "toLoader", which lowers
 * the music over 40 frames, asks mainMenu to load the level and destroys the menu object.
 */
using UnityEngine;

public class DemoSelect : MonoBehaviour
{
    private Main main;
    private Gfx gfx;
    private GamePad gamepad;
    private GameObject menuObject;
    /// <summary>
    /// Stays false until StartMenu runs, so Update ignores every frame between Init and StartMenu.
    /// </summary>
    private bool isActive;
    private string status;
    private int time;
    private int levelNr;
    private AudioClip startSound;
    private AudioClip selectSound;
    
    public void Init(Main inMain)
    {
        main = inMain;
        gfx = main.gfx;
        gamepad = main.gamepad;
        levelNr = main.levelNr;
        // The sprite path ends in the level number, so levelNr 2 loads "Menu/DemoSelect2".
        // SelectLevel builds its path the same way.
        menuObject = gfx.MakeMenuObject("DemoSelect", "Menu/DemoSelect" + levelNr, gfx.screenWidth / 2, gfx.screenHeight / 2, main.go.transform, "Menu", -1 );
        main.GetFade().FadeOut( "DemoSelectStart", 40, 0 );
        startSound = Resources.Load<AudioClip>("Audio/GUI/Proceed");
        startSound.LoadAudioData();
        selectSound = Resources.Load<AudioClip>("Audio/GUI/Select");
        selectSound.LoadAudioData();
        status = "show";
    }
    
    public void StartMenu()
    {
        isActive = true;
    }
    
    private void Kill()
    {
        Destroy( menuObject );
        menuObject = null;
    }

    void Update()
    {
        if ( !isActive )
        {
            return;
        }
        if (status == "show")
        {
            gamepad.GetInput();
            // A left or right pick returns at once, so a start key pressed in the same frame is
            // not acted on.
            if ( GetKeysDown(KeyCode.LeftArrow, KeyCode.D) )
            {
                SelectLevel(1);
                return;
            }
            if ( GetKeysDown(KeyCode.RightArrow, KeyCode.G) )
            {
                SelectLevel(2);
                return;
            }
            if ( GetKeysDown(KeyCode.Alpha5, KeyCode.C, KeyCode.Z, KeyCode.LeftShift, KeyCode.LeftControl, KeyCode.LeftAlt, KeyCode.A, KeyCode.S, KeyCode.W, KeyCode.E, KeyCode.Space, KeyCode.Return) )
            {
                ClickStart();
            }
            if ( Input.GetMouseButtonDown(0) )
            {
                // Mouse x is shifted by the screen offset before it is compared with half the
                // screen width, so a press right of centre picks level 2. Releasing the button
                // then starts.
                if ( Input.mousePosition.x - gfx.screenXOffset > gfx.screenWidth / 2 )
                {
                    SelectLevel(2);
                }
                else
                {
                    SelectLevel(1);
                }
            }
            if ( Input.GetMouseButtonUp(0) )
            {
                ClickStart();
            }
            if ( gamepad.DoLeft(true) )
            {
                SelectLevel(1);
                return;
            }
            if ( gamepad.DoRight(true) )
            {
                SelectLevel(2);
                return;
            }
            if ( gamepad.DoStart(true) )
            {
                ClickStart();
            }
        }
        else
        if (status == "toLoader")
        {
            gamepad.GetInput();
            time++;
            // Volume falls in a straight line: time 20 gives 1 − 20/40 = 0.5. At 40 the music is
            // stopped instead of set to zero.
            if ( time < 40 )
            {
                main.snd.SetMusicVolume( 1f - time / 40f );
            }
            if ( time == 40 )
            {
                main.snd.StopMusic();
                status = "done";
                main.mainMenu.StartLoadLevel(-1,-1);
                Kill();
            }
        }    
    }
    
    bool GetKeysDown(params KeyCode[] inKeys)
    {
        foreach ( KeyCode key in inKeys )
        {
            if ( Input.GetKeyDown(key) )
            {
                return true;
            }
        }
        return false;
    }
    
    private void SelectLevel(int inNr)
    {
        // Picking the level already shown plays no sound and reloads no sprite.
        if ( inNr == levelNr )
        {
            return;
        }
        main.snd.PlayMenuSound( selectSound, 1f );
        levelNr = inNr;
        menuObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Menu/DemoSelect" + levelNr);
    }
    
    private void ClickStart()
    {
        // The choice reaches the loader only through main.levelNr, because the StartLoadLevel call
        // in Update passes no level number.
        main.levelNr = levelNr;
        gamepad.Reset();
        main.snd.PlayMenuSound( startSound, 1f );
        startSound = null;
        selectSound = null;
        status = "toLoader";
        time = 0;
        // The fade runs 40 steps, the same length as the music ramp that ends in the level load.
        main.GetFade().FadeIn( null, 40, 0 );
    }
}
