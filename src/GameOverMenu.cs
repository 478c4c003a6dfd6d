/*
 * Shows the game-over screen as a MenuPage with two options, retry and back to map. A character
 * portrait appears at once, while the title and the option objects stay hidden through a 60-frame
 * "fadeIn". In "show" the list is updated every frame. ClickStart either reloads the level
 * straight away or fades out for 80 frames before opening the computer map.
 */
using UnityEngine;

public class GameOverMenu : MenuPage
{
    GameObject menuObject;
    GameObject gameOverObject;
    int buttonTime;
    
    public override void Init( Main inMain )
    {
        menuId = "GameOverMenu";
        se = new string[]{ "retry?", "back to map?" };
        base.Init( inMain );
        // The portrait follows the player who died last: lastDeadPlayer 2 uses player 2's
        // character, and any other value uses player 1's.
        menuObject = gfx.MakeMenuObject( "GameOverMenu", "Menu/GameOver" + (main.game.lastDeadPlayer == 2 ? main.gameData.player2Character : main.gameData.player1Character), gfx.screenWidth / 2f, gfx.screenHeight / 2f, main.go.transform, "Menu", 0 );
        // Scales the portrait down to maxRes when the current resolution factor is larger.
        if ( gfx.maxRes < gfx.myRes )
        {
            gfx.SetScale( menuObject, gfx.maxRes, gfx.maxRes );
        }
        gameOverObject = gfx.MakeMenuObject( "GameOverTitle", "Menu/GameOverTitle", gfx.screenWidth / 2f, gfx.screenHeight * 0.2f, main.go.transform, "Menu", 1 );        
        gameOverObject.SetActive( false );
        time = 0;
        status = "fadeIn";
        buttonTime = 0;
        main.GetFade().FadeOut( null, 20, 0 );
        // The options are hidden here and switched back on during "show", so they appear together
        // with the title.
        for ( int i = 0; i < selectionObjects.Length; i++ )
        {
            selectionObjects[i].SetActive( false );
        }
        if ( mainMenu.selectorSkull != null )
        {
            mainMenu.selectorSkull.SetActive( false );
        }
    }        

    public override void Update( bool inUpdateControls )
    { 
        if ( status == "fadeIn" )
        {
            time++;
            if ( time == 60 )
            {
                gameOverObject.SetActive( true );
                status = "show";
                time = 0;
            }
        }
        else
        if ( status == "show" )
        {
            for ( int i = 0; i < selectionObjects.Length; i++ )
            {
                selectionObjects[i].SetActive( true );
            }
            UpdateList();
            buttonTime++;
        }
        else
        if ( status == "fadeOut" )
        {
            buttonTime++;
            time++;
            // The equality test starts the map only once, even though time keeps rising
            // afterwards.
            if ( time == 80 )
            {
                mainMenu.StartComputerMap(true);
            }
        }
    }      
    
    public override bool ClickStart( int player, int button )
    {
        if ( InputDenied( player ) || button != 0 )
        {
            return false;
        }
        // When sf is 0 the level restarts at once. Otherwise the page starts a 40-step fade, and
        // the 80-frame count in Update opens the map.
        if ( sf == 0 )
        {
            mainMenu.StartLoadLevel(-1,-1);
        }
        else
        {
            status = "fadeOut";
            time = 0;
            buttonTime = 0;
            main.GetFade().FadeIn( null, 40, 0 );
        }
        return true;
    }

    public override void Kill()
    {
        UnityEngine.Object.Destroy( menuObject );
        UnityEngine.Object.Destroy( gameOverObject );
        menuObject = gameOverObject = null;
        base.Kill();
    }    

}
