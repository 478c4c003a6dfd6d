/*
 * Builds three menu-screen pieces on SpriteObject, each driven by per-frame calls from its owner.
 * ComputerNoise steps a timed table of interference frames and hides itself when the table ends.
 * ComputerText draws a string into a fresh texture, one more character per call, with a blinking
 * orange block cursor, and it starts and stops the computer map's typing sound. CarIntro is a menu
 * page whose Update counts frames through a portrait zoom phase and then a scrolling car scene,
 * and it hands off to the computer map at the end or when player 1 presses start.
 */
using UnityEngine;
using System;

public class ComputerNoise{
	
	private Main main;
	private Gfx gfx;
	private Snd snd;
	private SpriteObject sprite;
	private Sprite[] sprites;
	private int animTime;
	private int animNr;
	/// <summary>
	/// Maps the animation codes 0–3 in anims to indices into sprites.
	/// </summary>
	private int[] frames=new int[]{1,42,43,44};
	private int[] anims;
	private int animLength;
	private bool isOK;

	public ComputerNoise(Main inMain,ComputerMap inComputerMap){

		main=inMain;
		gfx=main.gfx;
		snd=main.snd;

		sprites=inComputerMap.sprites;
		sprite=new SpriteObject(main,"ComputerNoise");
		sprite.SetSprite (sprites [1]);
		sprite.SetParent(inComputerMap.screen.transform);
		sprite.SetLayer ("Menu");
		sprite.SetSortingOrder (49);
		sprite.SetActive (true);
		sprite.SetScaleX (320f);
		sprite.SetPos (0f, 0f);
		sprite.SetActive (false);

		// Pairs of (frame code, hold time in frames), so animLength is 32 steps.
		anims=new int[]{0,1,1,2,2,1,3,2,0,1,1,2,2,1,3,2,0,1,1,1,2,1,3,2,0,1,1,1,2,1,3,2,0,1,1,1,2,1,3,2,0,1,1,2,2,1,3,2,0,1,1,1,2,1,3,2,0,1,1,1,2,1,3,2};
		animLength=anims.Length/2;

	}

	public void Start(){

		sprite.SetActive (true);
		isOK=true;
		animNr=0;
		// animTime of 1 makes the first FrameEvent advance straight to step 1, so pair 0 is never
		// applied here.
		animTime=1;
		snd.PlayMenuSound ("InterferenceShort",1f);

	}

	/// <summary>
	/// Returns true while playing and false once the table is exhausted or Stop was called, so the
	/// caller can stop ticking it.
	/// </summary>
	public bool FrameEvent(){

		if(!isOK){
			return false;
		}
		animTime--;
		if(animTime<1){
			animNr++;
			if(animNr>=animLength){
				Stop ();
				return false;
			}
			// Step 1 gives anims[2]=1, which is frames[1]=42, so sprites[42] is shown for
			// anims[3]=2 frames.
			sprite.SetSprite(sprites[frames[anims[animNr*2]]]);
			animTime=anims[animNr*2+1];
		}

		return true;

	}

	public void Stop(){
		isOK = false;
		animTime=0;
		sprite.SetActive(false);
	}

	/// <summary>
	/// Releases the sprite and tables; the object can't be started again afterwards.
	/// </summary>
	public void Kill(){
		sprite.Kill ();
		sprites=null;
		frames=null;
		anims = null;
	}
}

public class ComputerText{

	private Main main;
	private ComputerMap computerMap;
	private Gfx gfx;
	private SpriteObject sprite,boxSprite;
	private Texture2D tex;
	private UnityEngine.SpriteRenderer renderer;
	private string text;
	private int[] textSize;
	private int textLength;
	private int typeSpeed=2,blinkSpeed=10,typeTime,textNr;
	private int boxTime,time;
	private Sprite textSprite;
	private int x,y;
	private bool typeOn;
	private Transform parent;

	public ComputerText(Main inMain,ComputerMap inComputerMap,Transform inParent){
		main=inMain;
		gfx=main.gfx;
		computerMap=inComputerMap;
		parent=inParent;

		sprite=new SpriteObject(main,"ComputerText",null,0,0,inParent,"Menu",60);

		MakeBoxSprite();
	}

	public void Kill(){

		boxSprite.Kill ();
		boxSprite = null;
		sprite.Kill ();
		sprite = null;
	}

	public void StartText(string inText,int inX,int inY,bool inAddTextInstant=false){

		text=inText;
		x=inX;
		y=inY;
		textSize=gfx.GetSmallTextSize(text,0,true);
		textLength=text.Length;
		// Integer division, so a 40-character text gives 3; the text must not be empty because its
		// length is the divisor.
		typeSpeed=120/textLength;
		// The texture is sized for the whole text, so every growing prefix drawn later fits inside
		// it.
		tex=new Texture2D(textSize[0],textSize[1],TextureFormat.ARGB32,false,false);
		tex.filterMode=FilterMode.Point;
		tex.wrapMode=TextureWrapMode.Clamp;
		UnityEngine.Color[] clearPix=gfx.GetClearPixels(textSize[0],textSize[1],Color.clear);
		tex.SetPixels(clearPix);

		// Instant mode draws everything at once and parks the cursor at the text's right edge;
		// otherwise drawing starts from an empty prefix with the cursor at the text origin.
		if(inAddTextInstant){
			gfx.AddSmallText(tex,text,0,0,3,"left");
			typeOn=false;
			boxSprite.SetPos(x+textSize[0],y);
		}else{
			computerMap.StartTypeSound ();
			textNr=0;
			typeTime=typeSpeed;
			gfx.AddSmallText(tex,text.Substring(0,textNr),0,0,3,"left");
			typeOn=true;
			boxSprite.SetPos(inX,inY);
		}
			
		tex.Apply();
		// With pivot (0,1) and 1 pixel per unit, SetPos places the texture's top-left corner at
		// x,y in pixels.
		sprite.SetSprite(UnityEngine.Sprite.Create(tex, new UnityEngine.Rect(0, 0, tex.width, tex.height), new Vector2(0f,1f), 1));
		renderer = sprite.renderer;

		sprite.SetActive(true);
		boxSprite.SetActive (true);
		// One blink cycle is 2*blinkSpeed = 20 frames: shown for 10, hidden for 10.
		boxTime=blinkSpeed*2;

		sprite.SetPos(x,y);
	}

	public void HideText(){
		sprite.SetActive (false);
		boxSprite.SetActive (false);
		boxTime = 0;
	}

	/// <summary>
	/// Must be called once per frame. The counter hides the cursor at 10 and stops the type sound,
	/// then shows it again at 0 and restarts. While typing, each call adds one character, so a
	/// 12-character text needs 12 calls, and resets the blink so the cursor stays lit until typing
	/// ends.
	/// </summary>
	public void FrameEvent(){

		if(boxTime>0){
			boxTime--;
			if(boxTime==blinkSpeed){
				boxSprite.SetActive(false);
				computerMap.StopTypeSound();
			}else if(boxTime==0){
				boxTime=blinkSpeed*2;
				boxSprite.SetActive(true);
			}
		}

		if(typeOn){
				typeTime=0;
				textNr++;
				gfx.AddSmallText(tex,text.Substring(0,textNr),0,0,3,"left");
				tex.Apply();
				boxSprite.SetActive(true);
				boxTime=blinkSpeed*2;
				// Re-measures the typed prefix so the cursor sits just past its last character.
				boxSprite.SetPos(x+gfx.GetSmallTextSize(text.Substring(0,textNr),0,true)[0],y);
				if(textNr>=textLength){
					typeOn=false;
				}
		}
	}

	/// <summary>
	/// A 1x1 orange pixel scaled to 4 by 5 makes the block cursor.
	/// </summary>
	private void MakeBoxSprite(){
		Texture2D tex=new Texture2D(1,1,TextureFormat.ARGB32,false,false);
		tex.SetPixel (0, 0, new UnityEngine.Color (255f/255f, 132f/255f, 54f/255f));
		tex.filterMode=FilterMode.Point;
		tex.wrapMode=TextureWrapMode.Clamp;
		tex.Apply (false, true);

		boxSprite=new SpriteObject(main,"box");
		boxSprite.SetSprite(UnityEngine.Sprite.Create(tex, new UnityEngine.Rect(0, 0, 1, 1), new Vector2(0f,1f), 1));
		boxSprite.SetParent (parent);
		boxSprite.SetScaleX (4);
		boxSprite.SetScaleY (5);
		boxSprite.SetLayer("Menu");
		boxSprite.SetSortingOrder(60);
		boxSprite.SetActive(true);
	}
}


public class CarIntro:MenuPage{

	SpriteObject car, lights, face;
	SpriteObject[] portrait, background;
	Sprite[] sprites, portraitSprites;
	Easing easeX;
	string lastSelected;
	/// <summary>
	/// True during the portrait zoom phase and false during the car scene; Update and ClickStart
	/// branch on it.
	/// </summary>
	bool portraitState=true;
	SpriteObject blackBottom;

	public CarIntro (string voicePrompt)
	{
		// Names the folder for the character-select voice line; null skips that line.
		lastSelected = voicePrompt;
	}

	public override void Init (Main inMain)
	{
		menuId = "CarIntro";
		base.Init (inMain);

		sprites = Resources.LoadAll<Sprite> ("Menu/Cars");
		portraitSprites=Resources.LoadAll<Sprite> ("Menu/FacesBig");

		// On views taller than 270 units, the backdrop is centred on half the height; for example,
		// 360 gives posY 180 and offY -45 for the P1 portrait.
		int posY=135,offY=0;
		if(main.gfx.screenHeight/main.gfx.myRes>270){
			posY=main.gfx.screenHeight/main.gfx.myRes/2;
			offY=135-posY;
		}

		// The layers are nested, so moving background[1], [3] or [5] also carries their children,
		// including the car added below.
		background=new SpriteObject[6];
		background[0]=new SpriteObject(main,"Background0",sprites[1],-240,-posY,content.transform,"Menu",0);
		background[1]=new SpriteObject(main,"Background1",sprites[2],0,0,background[0].GetTransform(),"Menu",1);
		background[2]=new SpriteObject(main,"Background2",sprites[2],512,0,background[1].GetTransform(),"Menu",1);
		background[3]=new SpriteObject(main,"Background3",sprites[3],255,0,background[0].GetTransform(),"Menu",2);
		background[4]=new SpriteObject(main,"Background4",sprites[4],433,0,background[3].GetTransform(),"Menu",2);
		background[5]=new SpriteObject(main,"Background5",sprites[0],512,0,background[0].GetTransform(),"Menu",3);

		// One backdrop plus one portrait per player.
		portrait=new SpriteObject[main.gameData.players==1 ? 2 : 3];
		portrait[0]=new SpriteObject(main,"PortraitBc",portraitSprites[0],0,0,content.transform,"Menu",0,1,1,true);
		portrait[1]=new SpriteObject(main,"PortraitP1",null,0,offY,content.transform,"Menu",2,-1,1,true);

		// Extra height beyond 270, for example 90 for a 360 view; the car is lowered by half of it
		// and the lights by all of it.
		int offYU=0;
		if(gfx.screenHeight/gfx.myRes>270){
			offYU=gfx.screenHeight/gfx.myRes-270;
			blackBottom=new SpriteObject(main,"CarLight",gfx.blackSprite,0,270,background[5].GetTransform(),"Menu",-10,1100,50,true);
		}
			
		if(main.gameData.player1Character==Character.SawJaw){
			car=new SpriteObject(main,"Car",sprites[7],654,45+offYU/2,background[5].GetTransform(),"Menu",4);
			lights=new SpriteObject(main,"CarLight",sprites[10],642,252+offYU,background[5].GetTransform(),"Menu",4);
			face=new SpriteObject(main,"Face",sprites[13],107,25,car.GetTransform(),"Menu",5);
			portrait[1].SetSprite(portraitSprites[2]);
		}else if(main.gameData.player1Character==Character.MowMan){
			car=new SpriteObject(main,"Car",sprites[6],594,59+offYU/2,background[5].GetTransform(),"Menu",4);
			lights=new SpriteObject(main,"CarLight",sprites[9],713+offYU,238+offYU,background[5].GetTransform(),"Menu",0);
			face=new SpriteObject(main,"Face",sprites[12],139,18,car.GetTransform(),"Menu",5);
			portrait[1].SetSprite(portraitSprites[3]);
		}else{
			car=new SpriteObject(main,"Car",sprites[5],581,48+offYU/2,background[5].GetTransform(),"Menu",4);
			lights=new SpriteObject(main,"CarLight",sprites[8],730,245+offYU,background[5].GetTransform(),"Menu",4);
			face=new SpriteObject(main,"Face",sprites[11],127,17,car.GetTransform(),"Menu",5);
			portrait[1].SetSprite(portraitSprites[1]);
		}


		if(main.gameData.players==2){
			portrait[1].SetPosX(-gfx.viewWidth/2);

			portrait[2]=new SpriteObject(main,"PortraitP2",null,gfx.viewWidth/2,0,content.transform,"Menu",1,1,1,true);
			if(main.gameData.player2Character==Character.SawJaw){
				portrait[2].SetSprite(portraitSprites[2]);
			}else if(main.gameData.player2Character==Character.MowMan){
				portrait[2].SetSprite(portraitSprites[3]);
			}else{
				portrait[2].SetSprite(portraitSprites[1]);
			}
		}

		// Runs from 0 to 1 over 240 frames and drives the horizontal scroll of the car scene.
		easeX=new Easing(0);
		easeX.Start(0,1,240);
		if (main.game!=null)
		main.game.hud.SetFade (0);
		main.GetFade().FadeOut(null,8);

		snd.StopMusic();

	}

	public override void Kill ()
	{

		if (face != null) {
			face.Kill ();
			face = null;
		}
		if(car!=null){
			car.Kill ();
			car = null;
		}
		if(lights!=null){
			lights.Kill ();
			lights = null;
		}
		if(portrait!=null){
			for(int a=0;a<portrait.Length;a++){
				portrait [a].Kill ();
			}
			portrait = null;
		}
		if(background!=null){
			for(int a=0;a<background.Length;a++){
				background [a].Kill ();
			}
			background = null;
		}
		if(blackBottom!=null){
			blackBottom.Kill();
			blackBottom = null;
		}
		sprites = null;
		portraitSprites = null;

		base.Kill ();
	}

	/// <summary>
	/// time counts calls. In the portrait phase it is reset to 0 at 150 so the car phase counts
	/// from 0 again.
	/// </summary>
	public override void Update(bool inUpdateControls){

		time++;

		if(portraitState){
			if(time<=20){
				// Zoom from scale 4.8 at time 1 down to 1 at time 20; the P2 portrait keeps a
				// negative X scale so it stays mirrored.
				portrait[1].SetScale(1+(20-time)/5.0f);
				if(portrait.Length>=3){
					portrait[2].SetScaleY(1+(20-time)/5.0f);
					portrait[2].SetScaleX(-(1+(20-time)/5.0f));
				}
			}
			switch(time){
			case 1:
				snd.PlaySoundFromAssetBundle("Audio/GUI/ChoosePlayerMenu","FacesImpact",1,true);
				break;
			case 30:
				if(lastSelected!=null)
					snd.PlaySoundFromAssetBundle("Audio/Player/"+lastSelected+"/Comments/CharacterSelect","CharacterSelect"+UnityEngine.Random.Range(1,5),1,true);
				break;
			case 120:
				main.GetFade().FadeIn(null,30);
				break;
			case 150:
				portraitState=false;
				time=0;
				if(main.gameData.gameMode==GameMode.Adventure){
					snd.PlaySoundFromAssetBundle("audio/gui/computermap/computermap","CarOutside",1,true);
					snd.StartMusic("Audio/Music/ComputerTheme",0);
				}else{
					
					snd.StartMusic("Audio/Music/MainMenu_Arcade",0);

				}
				main.GetFade().FadeOut(null,60);
				for(int a=0;a<portrait.Length;a++){
					portrait [a].SetActive(false);
				}
				car.SetActive(true);
				lights.SetActive(true);
				face.SetActive(true);
				for(int a=0;a<background.Length;a++){
					background [a].SetActive(true);
				}
				// Arcade mode skips the car scene entirely and goes straight to the map.
				if(main.gameData.gameMode==GameMode.Arcade){
					ClickStart(1,0);
				}
				break;
			}
		}else{
			float xPos=easeX.FrameEvent();

			// At xPos 0.5, background[5] sits at 0, halfway between 512 and -512.
			background[1].SetPosX(Mathf.Lerp(0,-137,xPos));
			background[3].SetPosX(Mathf.Lerp(255,-6,xPos));
			background[5].SetPosX(Mathf.Lerp(512,-512,xPos));
			// Music fades in over the first 60 frames; time 30 gives half volume.
			if(time<=60){
				snd.SetMusicVolume(time/60.0f);
			}
			// The face toggles every 5 frames: shown for 0–4, hidden for 5–9.
			face.SetActive(time/5%2==0);
			switch(time){
			// The 15-frame fade started at 328 completes at 343, when the map opens with status
			// "intro".
			case 328:
				main.GetFade().FadeIn(null,15);
				break;
			case 343:
				main.gameData.SetMapStatus("intro");
				mainMenu.StartComputerMap(false);
				break;
			}
		}
	}

	/// <summary>
	/// Only player 1 can skip. During the portrait phase no music has started yet, so it is started
	/// here; a skip sets status "area" instead of "intro".
	/// </summary>
	public override bool ClickStart(int player,int button){
		if(player!=1)return false;
		if(portraitState){
			if(main.gameData.gameMode==GameMode.Adventure){
				snd.StartMusic("Audio/Music/ComputerTheme",0);
			}else{

				snd.StartMusic("Audio/Music/MainMenu_Arcade",0);

			}
		}
		snd.SetMusicVolume(1);
		main.gameData.SetMapStatus("area");
		main.GetFade().InstantFadeIn();
		mainMenu.StartComputerMap(false);
		return true;
	}
	/// <summary>
	/// A touch acts as a full player 1 start press and release.
	/// </summary>
	public override bool TouchEnd(Touch touch){
		bool ok=ClickStart(1,0);
		ClickStartRelease(1,0);
		return ok;
	}
}
