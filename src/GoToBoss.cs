/*
 * Drives the loading screen before the boss level as a per-frame state machine on status. "run"
 * steps time through three stages. A stage that finds the game not ready winds time back one step
 * and tries again on the next frame. "waitload" polls for the level audio clips, and "toGame"
 * fades the animated diskette out, starts play on frame 20 and tears everything down on frame 21.
 * In dev mode the sequence pauses in "waitDevLoader" until ContinueFromDevLoader restores "run".
 */
using UnityEngine;

public class GoToBoss : MonoBehaviour
{
    private Main main;
    private Game game;
    private Gfx gfx;
    private int time;
    private string status;
    private GameObject go;
    private SpriteObject diskette;
    private Sprite[] frames;
    private float frameTime;
    private int frameNr;
    private int disketteAlpha;
    
    public void Init(Main inMain)
    {
        main = inMain;
        game = main.game;
        gfx = main.gfx;
        go = new GameObject("GoToBoss");
        gfx.SetScale( go, gfx.maxRes, gfx.maxRes );
        gfx.SetPos( go, main.gfx.screenWidth / 2, main.gfx.screenHeight / 2 );
        frames = Resources.LoadAll<Sprite>("Menu/Saving");
        // The child is offset by half the screen in the parent's unscaled units, less 25 across
        // and plus 39 up from the bottom, which puts the diskette near the lower right corner.
        diskette = new SpriteObject( main, "Diskette", frames[0], gfx.screenWidth / (gfx.maxRes*2) - 25, -gfx.screenHeight / (gfx.maxRes*2) + 39, go.transform, "Menu", 10000, 1f, 1f, true ); 
        diskette.SetAlpha( 0 );
        time = 0;
        status = "run";
        frameTime = Time.time;
        frameNr = 0;
        // The priority stays raised for the whole load and is set back to Normal on the last frame
        // of "toGame".
        Application.backgroundLoadingPriority = ThreadPriority.High;
    }
    
    void Update()
    {
        if ( diskette != null )
        {
            // The fade-in stops during "toGame" so it does not work against the fade-out there.
            if ( status != "toGame" && disketteAlpha < 20 )
            {
                disketteAlpha++;
                diskette.SetAlpha( disketteAlpha / 20f );
            }
            if ( Time.time - frameTime >= 0.13f )
            {
                frameNr++;
                // Cycles through frames 0–7, one every 0.13 s, so Menu/Saving must hold at least
                // eight sprites.
                if ( frameNr > 7 )
                {
                    frameNr = 0;
                }
                diskette.SetSprite( frames[frameNr] );
                frameTime = Time.time;
            }
        }
        if ( status == "run" )
        {
            time++;
            if ( time == 1 )
            {
                main.game.CheckAddPlayerTwo();
                CheckDevLoader();                
            }
            else
            if ( time == 2 )
            {
                if ( !main.game.IsGameReady(true) )
                {
                    // Setting time back to 1 makes the next frame's increment land on 2 again, so
                    // this check repeats every frame until the game is ready.
                    time = 1;
                    return;
                }
                
                main.snd.InitGameSound( false );
                game.PreloadFetchPlayersData();
                game.RestartGame( false );
            }
            else
            if ( time == 3 )
            {
                if ( !main.game.IsGameReady(true) || !game.objectsLoaded )
                {
                    // This uses the same retry: time returns to 3 on the next frame until the
                    // objects are loaded too.
                    time = 2;
                    return;
                }
                main.loadManager.StartLoadLevelClipBundles();
                if ( main.devMode )
                {
                    main.devLoader.Kill();
                }
                status = "waitload";
            }
        }
        else
        if ( status == "waitload" )
        {
            if ( !main.loadManager.IsLevelClipsLoaded() )
            {
                return;
            }
            main.snd.ClearUnusedLevelClips();
            main.gfx.ClearUnusedLevelGfx();
            game.FetchPlayersData();            
            status = "toGame";
            time = 0;
        }
        else
        if ( status == "toGame" )
        {
            time++;
            if ( time <= 20 )
            {
                // The alpha follows time: time 5 gives 0.75 and time 20 gives 0.
                diskette.SetAlpha( 1f - time / 20f );
            }
            if ( time == 20 )
            {
                main.gamepad.Reset();
                game.StartPlayGame( );
            }
            if ( time == 21 )
            {
                Application.backgroundLoadingPriority = ThreadPriority.Normal;
                status = "done";
                main.gamepad.Reset();
                main.ResetFPS(false);
                if ( diskette != null )
                {
                    diskette.Kill();
                    diskette = null;
                }
                frames = null;
                Destroy( go );
                main.EndGoToBoss();
                // main is cleared only after EndGoToBoss has been called through it.
                main = null;
                game = null;
            }
        }
    }
    
    private void CheckDevLoader()
    {
        if ( main.devMode )
        {
            main.devLevelName = game.gameValues.GetBossLevel( );
            // Update has no branch for "waitDevLoader", so the sequence halts with time at 1 until
            // ContinueFromDevLoader. The next frame then moves on to time 2.
            status = "waitDevLoader";
            main.StartDevLoader();
        }
    }
    
    public void ContinueFromDevLoader()
    {
        status = "run";
    }
}
