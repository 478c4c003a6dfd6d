/*
 * Plays the intro as a MenuPage. The music source taken from mainMenu sets the pace: its playback
 * position in seconds triggers six image changes, the final fade and the switch to the main menu.
 * Each frame the picture flickers between two paired sprites, the block of text lines moves by a
 * fixed step, and each line fades in or out depending on whether it lies inside a vertical band.
 * GenerateText builds the lines and runs again when the language changes. KillGfx destroys the
 * visuals, and Kill hands the music source back so it can keep playing.
 */
using UnityEngine;

public class Intro : MenuPage
{
    GameObject background;
    GameObject scrollText;
    GameObject[] textObjects;
    SpriteRenderer[] textRenderers;
    int[] textAlphas;
    GameObject image;
    SpriteRenderer imageR;
    Sprite[] images;
    Sprite image1;
    /// <summary>
    /// image1 and image2 are the pair the flicker alternates between: sprite n and sprite n + 6 of
    /// the sheet.
    /// </summary>
    Sprite image2;
    int imageTime;
    int imageNr;
    const int ROWSPACE = 8;
    const int TEXTHEIGHT = 8;
    int textLength;
    int lineHeight;
    float scrollY;
    int topY;
    int bottomY;
    /// <summary>
    /// This is the upper bound of each line's alpha counter; at 160 the line is fully opaque.
    /// </summary>
    const int alphaTime = 160;
    int flicker;
    AudioSource audioSource;
    bool fadeStarted;
    
    public override void Init( Main inMain )
    {
        menuId = "Intro";
        requestController = false;
        base.Init( inMain );
        main.GetFade().FadeOut( null, 40, 0 ); 
        GenerateText();
        status = "show";
        background = gfx.MakeMenuObject( "Background", "Menu/Black", gfx.screenWidth / 2, gfx.screenHeight / 2, main.go.transform, "Menu", -2 );
        image = gfx.MakeMenuObject( "IntroImage", "Menu/IntroImages", gfx.screenWidth / 2 - 127 * gfx.maxRes, gfx.screenHeight * 0.185f, main.go.transform, "Menu", 10 );
        imageR = image.GetComponent<SpriteRenderer>();
        images = Resources.LoadAll<Sprite>("Menu/IntroImages");
        imageR.sprite = images[0];
        image1 = images[imageNr];
        // Loading sprite imageNr + 6 requires the sheet to hold at least twelve sprites: six
        // images and their flicker partners.
        image2 = images[imageNr+6];
        // topY and bottomY bound the band where lines fade in. With screenHeight 720 and maxRes 2,
        // topY = (int)(133.2 + 220) = 353 and bottomY = 700.
        topY = (int)(gfx.screenHeight * 0.185f + 110 * maxRes);
        bottomY = gfx.screenHeight - 10 * maxRes;
        lineHeight = 16 * maxRes;
        // The start is rounded down to a multiple of maxRes before 40 * maxRes is added: 720 * 0.8
        // / 2 = 288, so 576 + 80 = 656.
        scrollY = (int)(gfx.screenHeight * 0.8f / maxRes) * maxRes + 40 * maxRes;
        time = 0;
        gfx.SetPosY( scrollText, scrollY ); 
        // The source is taken over from mainMenu rather than created, so Kill can pass it back.
        audioSource = mainMenu.GetTransferableAudioSource();
        snd.StartIntroMusic( audioSource );
        audioSource.volume = 1;
    }
    
    private void MoveScroll( float inY )
    {
        gfx.SetPosY( scrollText, inY );
    }
    
    public override void Kill()
    {
        // Only a source that still exists is returned. ClickAnykey destroys it first, so skipping
        // the intro stops the music instead of carrying it over.
        if ( audioSource )
        {
            mainMenu.SetTransferableAudioSource( audioSource );
            audioSource = null;
        }
        KillGfx();
        base.Kill();
    }
    
    private void KillGfx()
    {
        if ( textObjects != null )
        {
            for ( int i = 0; i < textLength; i++ )
            {
                textRenderers[i] = null;
                UnityEngine.Object.Destroy( textObjects[i] );
            }
            textObjects = null;
            textRenderers = null;
            textAlphas = null;
        }
        UnityEngine.Object.Destroy( scrollText );
        scrollText = null;
        UnityEngine.Object.Destroy( background );
        background = null;
        UnityEngine.Object.Destroy( image );
        image = null;
        imageR = null;
        if (images != null )
        {
            int imageLength = images.Length;
            for ( int i = 0; i < imageLength; i++ )
            {
                images[i] = null;
            }
            images = null;
        }
        image1 = null;
        image2 = null;
    }
    
    private void updateTextAlpha( int inNr, int inAlpha )
    {
        textAlphas[inNr] = inAlpha;
        Color oldColor = textRenderers[inNr].color;
        // Alpha moves in tenths: counter 95 gives (int)(95 / 160 * 10) = 5, so alpha 0.5. Each of
        // the ten steps lasts 16 frames.
        int t = (int)(inAlpha / 160f * 10);
        oldColor.a = t / 10f;
        textRenderers[inNr].color = oldColor;
    }
    
    private void updateImageAlpha( float inAlpha )
    {
        Color oldColor = imageR.color;
        oldColor.a = inAlpha;
        imageR.color = oldColor;
    }
    
    private void NextImage()
    {
        imageNr++;
        // Starts a 26-frame countdown that DoImage turns into a fade out, a sprite swap and a fade
        // in.
        imageTime = 26;
    }
    
    private void DoImage()
    {
        imageTime--;
        if ( imageTime == 25 )
        {
            updateImageAlpha( 0.6f );
        }
        else
        if ( imageTime == 20 )
        {
            updateImageAlpha( 0.3f );
        }
        else
        if ( imageTime == 15 )
        {
            // The swap happens at the invisible midpoint. After the sixth cue imageNr is 6, and
            // the sprite is cleared instead of replaced.
            updateImageAlpha( 0f );
            if ( imageNr < 6 )
            {
                imageR.sprite = images[imageNr];
                image1 = images[imageNr];
                image2 = images[imageNr+6]; 
            }
            else
            {
                imageR.sprite = null;
            } 
        }
        else
        if ( imageTime == 10 )
        {
            updateImageAlpha( 0.3f );
        }
        else
        if ( imageTime == 5 )
        {
            updateImageAlpha( 0.6f );
        }
        else
        if ( imageTime == 0 )
        {
            updateImageAlpha( 1 );
        }
    }
    
    public override void Update( bool inUpdateControls )
    {
        if ( status == "show" )
        {
            // A null source means ClickAnykey destroyed it or Kill handed it back, so the page
            // switches to the main menu and removes its visuals.
            if ( audioSource == null )
            {
                main.StartMainMenu();
                KillGfx();
                return;
            }
            time++;
            if ( time == 1 )
            {
                main.ResetFrameTimer();
            }
            // Each sprite shows for four frames: flicker 4 shows image2, and flicker 8 shows
            // image1 and wraps the counter to 0.
            flicker++;
            if ( flicker == 4 )
            {
                imageR.sprite = image2;
            }
            if ( flicker == 8 )
            {
                imageR.sprite = image1;
                flicker = 0;
            }
            float at = audioSource.time;
            // Cue times are seconds of music playback. The else chain and the imageNr test let
            // each cue fire once, in order, and at most one per frame.
            if ( imageNr == 0 && at >= 11.5 )
            {
                NextImage();
            }
            else
            if ( imageNr == 1 && at >= 20.6 )
            {
                NextImage();
            }
            else
            if ( imageNr == 2 && at >= 33.2 )
            {
                NextImage();
            }
            else
            if ( imageNr == 3 && at >= 40.2 )
            {
                NextImage();
            }
            else
            if ( imageNr == 4 && at >= 44.8 )
            {
                NextImage();
            }
            else
            if ( imageNr == 5 && at >= 61.5 )
            {
                NextImage();
            }
            if ( imageTime > 0 )
            {
                DoImage();
            }
            scrollY -= 0.126f * maxRes;
            MoveScroll( scrollY );
            float y;
            int t;
            for ( int i = 0; i < textLength; i++ )
            {
                // A line's y is the scroll position plus its index times lineHeight. Spacer lines
                // count too, so they keep their gap.
                y = scrollY + lineHeight * i;
                t = textAlphas[i];
                // Outside the band the counter drops by one each frame and inside it rises, so a
                // line takes 160 frames to fade fully in or out.
                if ( y > bottomY || y < topY )
                {
                    if ( t > 0 )
                    {
                        t--;
                        updateTextAlpha( i, t );
                    }
                }
                else
                {
                    if ( t < alphaTime )
                    {
                        t++;
                        updateTextAlpha( i, t );
                    }
                }
            }
            // fadeStarted keeps the 120-step fade from being restarted on later frames.
            if ( at >= 48.35 && !fadeStarted )
            {
                fadeStarted = true;
                main.GetFade().FadeIn( null, 120, 0 );
            }
            if ( at >= 50.35 )
            {
                main.StartMainMenu();
                KillGfx();
            }
        }
    }
    
    public void GenerateText()
    {
        // Old lines and the container are destroyed first, so a language change rebuilds the text
        // instead of stacking a second copy. All counters restart at 0, so visible lines fade in
        // again.
        if ( textObjects != null )
        {
            for ( int i = 0; i < textObjects.Length; i++ )
            {
                textRenderers[i] = null;
                UnityEngine.Object.Destroy( textObjects[i] );
            }
            textObjects = null;
            textRenderers = null;
            textAlphas = null;
        }
        UnityEngine.Object.Destroy( scrollText );
        scrollText = null;
        
        string[] txt = new string[]{ 
        main.gameText.GetString("intro1"),
        main.gameText.GetString("intro2"),
        main.gameText.GetString("intro3"),
        main.gameText.GetString("intro4"),
        " ",
        main.gameText.GetString("intro5"),
        main.gameText.GetString("intro6"),
        main.gameText.GetString("intro7"),
        " ",
        main.gameText.GetString("intro10"),
        main.gameText.GetString("intro11"),
        main.gameText.GetString("intro12"),
        main.gameText.GetString("intro13"),
        " ",
        main.gameText.GetString("intro14"),
        main.gameText.GetString("intro15"),
        main.gameText.GetString("intro16"),
        main.gameText.GetString("intro17"),
        " ",        
        main.gameText.GetString("intro18"),
        main.gameText.GetString("intro19"),
        main.gameText.GetString("intro20")
        };
        scrollText = new GameObject( "scrollText" );
        textLength = txt.Length;
        textObjects = new GameObject[textLength];
        textRenderers = new SpriteRenderer[textLength];
        textAlphas = new int[textLength];
        GameObject go;
        SpriteRenderer sr;
        Color sc;
        for ( int i = 0; i < textLength; i++ )
        {
            go = new GameObject( "textline" + i );
            sr = go.AddComponent<SpriteRenderer>();
            sr.sortingLayerName = "Menu";
            go.transform.parent = scrollText.transform;
            textObjects[i] = go;
            // A lone space marks an empty row. It gets no sprite or position but still takes an
            // index, so the rows after it stay spaced by 16.
            if ( txt[i] != " " )
            {
                int[] total = gfx.GetTextSize( txt[i], 0, true );
                sr.sprite = gfx.GetTextSprite( txt[i], 0, total, true );
                // Centres each line on local x 250 by subtracting half its width.
                gfx.SetPosX( go, 250 - total[0] / 2 );
                gfx.SetPosY( go, i * 16 );   
            }
            sc = sr.color;
            sc.a = 0f;
            sr.color = sc;
            textRenderers[i] = sr;
            textAlphas[i] = 0;
        }
        scrollText.transform.localScale = gfx.myMenuVector;
        Vector3 pos = scrollText.transform.position;
        // Offsets the container by half the screen in unscaled units minus 250, scaled back up:
        // with screenWidth 1280 and maxRes 2, (320 − 250) · 2 = 140.
        pos.x = (gfx.screenWidth / gfx.maxRes / 2 - 250) * gfx.maxRes;
        // This y holds only briefly: Init and every Update frame move the container to scrollY.
        pos.y = gfx.screenHeight;
        scrollText.transform.position = pos;
    }
    
    public override void LanguageUpdated()
    {
        GenerateText();
    }

    public override bool ClickAnykey()
    {
        // The time != 0 test ignores keys until Update has run once.
        if ( status == "show" && time != 0 )
        {
            if ( audioSource )
            {
                UnityEngine.Object.Destroy( audioSource );
                audioSource = null;
            }
            main.StartMainMenu();
            return true;
        }
        return false;
    }

}
