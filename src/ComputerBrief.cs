/*
 * Plays a scripted briefing cutscene on the computer map screen, or the game's ending scene when
 * Start is given true. Start builds the sprites, queues the dialogue clips and their subtitles for
 * the current area and character, and asks the load manager to fetch those clips. FrameEvent must
 * then be called once per frame. It walks a status machine of intro, show, then outro or paus, and
 * at the end hands over to the level through ComputerMap.StartToLevel and tears itself down with
 * Stop. Alongside the dialogue it runs frame-counted idle animations, a mouth driven by the
 * playing clip's sample data, area-specific info-screen events and, on the ending, a shooting
 * sequence.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComputerBrief
{
	/// <summary>
	/// One queued dialogue line. id is the key of its clip in snd.levelClips. talk is true for the
	/// speaker whose mouth sprite is animated and false for the player character. subtitles holds
	/// the line's timed captions.
	/// </summary>
	private class Comment
	{
		public bool talk;
		public string id;
		public GameText.Subtitle[] subtitles;
		
		public Comment(string inId, bool inTalk, GameText.Subtitle[] inSubtitles)
		{
			talk = inTalk;
			id = inId;
			subtitles = inSubtitles;
		}
	}
	
	private Main main;
	private Gfx gfx;
	private ComputerMap computerMap;
	private Transform parent;
	private Sprite[] shadowSprite;
	private Sprite[] infoSprite;
	
	private SpriteObject background;
	private SpriteObject backgroundLight;
	private SpriteObject teapot;
	private SpriteObject guard1;
	private SpriteObject guard2;
	private SpriteObject lockwood;
	private SpriteObject motherHead;
	private SpriteObject motherBody;
	private SpriteObject motherMouth;
	private SpriteObject motherEyes;
	private const float easeDelay = 0.55f;
	/// <summary>
	/// While true, the body sprite cycles through its knitting frames; the ending scene switches it
	/// off and back on at scripted moments.
	/// </summary>
	private bool knitting = true;
	private SpriteObject[] fishes;
	/// <summary>
	/// Per-fish frame offsets subtracted from animTime so the five fish do not swim in step; it
	/// needs one entry for each element of fishes.
	/// </summary>
	private int[] fishDelayTime = { 0, 20, 17, 8, 13 };
	private SpriteObject[] bubbles;
	private SpriteObject shimamotoLogo;
	private SpriteObject recordCircle;
	private Easing backgroundEasing;
	
	private SpriteObject subtitle;
	private GameText.Subtitle[] subtitles;
	/// <summary>
	/// subtitleIndex is the next caption of the current line to show, subtitleTime counts frames
	/// left before the fade starts, and lineTime counts frames since the current clip started,
	/// compared with seconds by dividing by 60.
	/// </summary>
	private int subtitleIndex = 0;
	private int subtitleTime = 0;
	private float subtitleAlpha = 0;
	private int lineTime;
	
	public bool skipClicked = false;
	/// <summary>
	/// One-frame pulse handed to the skip button in FrameEvent and cleared after it has been read.
	/// </summary>
	public bool skipTrigger = false;
	private SkipButton skipButton;
	
	private bool endScreen;
	
	/// <summary>
	/// Holds one of "intro", "show", "paus" or "outro"; time counts frames within the current
	/// status and is reset to 0 on each change.
	/// </summary>
	private string status;
	private int time;
	
	/// <summary>
	/// Enum name of player 1's character, appended to clip keys and substituted into subtitle keys
	/// by AddComment.
	/// </summary>
	private string player;
	private int areaNr;
	private bool areaShown;
	/// <summary>
	/// Index of the next scripted event for the current area; each event advances it by one once
	/// its condition holds.
	/// </summary>
	private int eventNr;
	private int animTime;
	private int knitTime;
	
	private bool talking;
	private int talkTime;
	private int talkIndex;
	private int bubbleIndex;
	private List<Comment> talk;
	private AudioSource talkSource;
	private float[] samples;
	
	/// <summary>
	/// 0 while idle; a positive value counts frames of the bow sequence, which sets it back to 0
	/// when it finishes.
	/// </summary>
	private int bowTime;
	
	private SpriteObject infoScreen;
	/// <summary>
	/// Stays "none" until an area event sets "open", "close" or "picture"; screenTime counts frames
	/// since that change.
	/// </summary>
	private string screenStatus = "none";
	private int screenTime;
	private int infoFrame;
	
	/// <summary>
	/// 0 until the ending's shooting starts, then counts frames and keys the shooting timeline.
	/// </summary>
	private int shootTime;
	private SpriteObject blood1;
	private SpriteObject blood2;
	private SpriteObject shadow;
	private GameObject blackBackground;
	private SpriteObject[] endText;
	
	/// <summary>
	/// Only stores references; sprites are created in Start, and parent defaults to the computer
	/// map screen transform.
	/// </summary>
	public ComputerBrief(Main inMain, ComputerMap inComputerMap)
	{
		main = inMain;
		gfx = main.gfx;
		computerMap = inComputerMap;
		parent = computerMap.screen.transform;
	}
	
	public void Start(bool inEndScreen = false)
	{
		endScreen = inEndScreen;
		
		status = "intro";
		time = 0;
		
		// A random starting frame between 0 and 900 so the looping idle animations do not begin at
		// the same phase on every visit.
		animTime = (int)(Random.value * 900);
		shootTime = 0;
		talkTime = 0;
		knitTime = 0;
		bowTime = 0;
		talkIndex = 0;
		
		// The ending draws over the main menu instead of the computer map screen and sets the map
		// status to "level".
		if (endScreen)
		{
			parent = main.mainMenu.go.transform;
			main.gameData.SetMapStatus("level");
		}
		// The other sprites are parented to background, so when the easing slides background along
		// x they move with it.
		background = new SpriteObject(main, "BriefBackground", computerMap.sprites[56], endScreen ? -199 : -45, endScreen ? -135 : -45, parent, "Menu", 20);
		backgroundLight = new SpriteObject(main, "BriefBackgroundLight", computerMap.sprites[57], 112, 65, background.GetTransform(), "Menu", 21);
		// Initialised at background's current x; FrameEvent writes this easing's value back to
		// background.x each frame.
		backgroundEasing = new Easing(background.x);
		
		teapot = new SpriteObject(main, "teapot", computerMap.sprites[135], 304, 162, background.GetTransform(), "Menu", 36);
		guard1 = new SpriteObject(main, "Bodyguard1", computerMap.sprites[58], 93, 150, background.GetTransform(), "Menu", 30);
		guard2 = new SpriteObject(main, "Bodyguard2", computerMap.sprites[63], 308, 150, background.GetTransform(), "Menu", 30);
		motherBody = new SpriteObject(main, "MotherBody", computerMap.sprites[70], 185, 115, background.GetTransform(), "Menu", 40);
		motherHead = new SpriteObject(main, "MotherHead", computerMap.sprites[76], -29, -48, motherBody.GetTransform(), "Menu", 41);
		motherMouth = new SpriteObject(main, "MotherMouth", computerMap.sprites[84], 2, 3, motherBody.GetTransform(), "Menu", 42, 1, 1, false);
		motherEyes = new SpriteObject(main, "MotherEyes", null, -8, -27, motherBody.GetTransform(), "Menu", 48);
		
		computerMap.computerKeys.SetActiveKeys(false, false, false, true, false, false);
		
		fishes = new SpriteObject[5];
		fishes[0] = new SpriteObject(main, "Fish1", computerMap.sprites[93], 0, 77, background.GetTransform(), "Menu", 23);
		fishes[1] = new SpriteObject(main, "Fish2", computerMap.sprites[93], 0, 87, background.GetTransform(), "Menu", 23);
		fishes[2] = new SpriteObject(main, "Fish3", computerMap.sprites[93], 0, 75, background.GetTransform(), "Menu", 23);
		fishes[3] = new SpriteObject(main, "Fish4", computerMap.sprites[93], 0, 81, background.GetTransform(), "Menu", 23);
		fishes[4] = new SpriteObject(main, "Fish5", computerMap.sprites[93], 0, 91, background.GetTransform(), "Menu", 23);
		
		bubbles = new SpriteObject[10];
		for (int i = 0; i < 10; i++)
		{
			// Ten pooled bubble sprites. The numeric argument alternates between 22 and 24 by
			// index, on either side of the fishes' value of 23.
			bubbles[i] = new SpriteObject(main, "bubbles" + (i+1).ToString(), computerMap.sprites[85], 0, 0, background.GetTransform(), "Menu", i%2==0?22:24, 1, 1, false);
		}
		
		skipClicked = false;
		skipTrigger = false;
		skipButton = new SkipButton(main);
		
		subtitle = new SpriteObject(main, "brefiSubtitles", null, 0, 161, computerMap.screen.transform, "Menu", 80, 1, 1, false);
		
		talkSource = main.snd.GetMenuAudioSource();
		talk = new List<Comment>();
		// path holds the briefing speaker's clips and the ending sound effects. playerPath gets a
		// folder for each of the three listed characters, and any other character leaves it at the
		// base folder.
		string path = "Audio/GUI/ComputerMap/Brief/Wolfmother/";
		string playerPath = "Audio/GUI/ComputerMap/Brief/";
		if (main.gameData.player1Character == Character.SawJaw)
			playerPath += "JohnSawyer/";
		if (main.gameData.player1Character == Character.Mamba)
			playerPath += "AnnaConda/";
		if (main.gameData.player1Character == Character.MowMan)
			playerPath += "MowMan/";
		player = main.gameData.player1Character.ToString();
		talking = false;
		
		if (inEndScreen)
		{
			// The ending branch loads the shadow figure's frames, a black backdrop, the gunshot
			// and fall sounds, three centred captions and a seven-line dialogue.
			shadowSprite = Resources.LoadAll<Sprite>("Menu/ComputerMap/Assassin");
			
			blackBackground = gfx.MakeMenuObject("Background", "Menu/Black", gfx.screenWidth/2, gfx.screenHeight/2, main.go.transform, "Menu", -2);
			
			main.snd.AddLevelClip("gunshot", path + "ShotSilencer");
			main.snd.AddLevelClip("fall1", path + "BodyFall1");
			main.snd.AddLevelClip("fall2", path + "BodyFall2");
			
			endText = new SpriteObject[3];
			// Each caption is centred on x 199 by subtracting half its measured width; for
			// example, a width of 120 gives x 139.
			int[] textSize = gfx.GetTextSize(main.gameText.GetString("ending1"), 0, true);
			endText[0] = new SpriteObject(main, "text1", gfx.GetTextSprite(main.gameText.GetString("ending1"), 0, textSize, true), 199-textSize[0]/2, 135, background.GetTransform(), "Menu", 10000, 1, 1, false);
			textSize = gfx.GetTextSize(main.gameText.GetString("ending2"), 0, true);
			endText[1] = new SpriteObject(main, "text2", gfx.GetTextSprite(main.gameText.GetString("ending2"), 0, textSize, true), 199-textSize[0]/2, 135, background.GetTransform(), "Menu", 10000, 1, 1, false);
			textSize = gfx.GetTextSize(main.gameText.GetString("ending3"), 0, true);
			endText[2] = new SpriteObject(main, "text3", gfx.GetTextSprite(main.gameText.GetString("ending3"), 0, textSize, true), 199-textSize[0]/2, 135, background.GetTransform(), "Menu", 10000, 1, 1, false);
			
			// Lines alternate between speaker and player. FrameEvent keys the ending on
			// talk.Count: it is 2 while Brief6_2 plays, 1 during Player6_2 and 0 during Brief6_3.
			AddComment("Brief6_0", path, true);
			AddComment("Player6_0", playerPath, false);
			AddComment("Brief6_1", path, true);
			AddComment("Player6_1", playerPath, false);
			AddComment("Brief6_2", path, true);
			AddComment("Player6_2", playerPath, false);
			AddComment("Brief6_3", path, true);
			
			// On the ending the subtitle is moved under background, so its y of 206 is measured in
			// background coordinates.
			subtitle.SetParent(background.GetTransform(), false);
			subtitle.SetPosY(206f);
		}
		else
		{
			areaNr = main.gameData.areaNr;
			areaShown = main.gameData.GetAreaShown();
			eventNr = 0;
			infoFrame = 0;
			// The area folder is numbered from 1, so areaNr 0 loads "BriefArea1".
			infoSprite = Resources.LoadAll<Sprite>("Menu/ComputerMap/BriefArea" + (areaNr+1));
			
			lockwood = new SpriteObject(main, "Lockwood", computerMap.sprites[163], 66, 148, background.GetTransform(), "Menu", 39);
			infoScreen = new SpriteObject(main, "infoScreen", null, 254, 67, background.GetTransform(), "Menu", 49);
			recordCircle = new SpriteObject(main, "recordCircle", computerMap.sprites[171], 11, 12, parent, "Menu", 49);
			shimamotoLogo = new SpriteObject(main, "shimamotoLogo", computerMap.sprites[172], 18, 9, parent, "Menu", 49);
			
			// A first visit to an area queues the full briefing; a later visit queues only a short
			// pair of lines.
			if (!areaShown)
			{
				switch (areaNr)
				{
					case 0:
						// Area 0 opens with a character-specific line; if the character matches
						// none of the three, no opener is queued.
						if (main.gameData.player1Character == Character.SawJaw)
							AddComment("BriefJohnSawyer", path, true);
						if (main.gameData.player1Character == Character.Mamba)
							AddComment("BriefAnnaConda", path, true);
						if (main.gameData.player1Character == Character.MowMan)
							AddComment("BriefMowMan", path, true);
						AddComment("Player1_0", playerPath, false);
						AddComment("Brief1_0", path, true);
						AddComment("Player1_1", playerPath, false);
						AddComment("Brief1_1", path, true);
                        break;
					case 1:
						AddComment("Brief2_0", path, true);
						AddComment("Player2_0", playerPath, false);
						AddComment("Brief2_1", path, true);
						AddComment("Player2_1", playerPath, false);
						AddComment("Brief2_2", path, true);
						break;
					case 2:
						AddComment("Brief3_0", path, true);
						AddComment("Player3_0", playerPath, false);
						AddComment("Brief3_1", path, true);
						AddComment("Player3_1", playerPath, false);
						AddComment("Brief3_2", path, true);
						break;
					case 3:
						AddComment("Brief4_0", path, true);
						AddComment("Player4_0", playerPath, false);
						AddComment("Brief4_1", path, true);
						break;
					// An areaNr outside 0 to 4 queues nothing on either branch.
					case 4:
						AddComment("Brief5_0", path, true);
						AddComment("Player5_0", playerPath, false);
						AddComment("Brief5_1", path, true);
						break;
				}
			}
			else
			{
				// Return visits to areas 0 and 3 start with background already at -88 and a
				// picture already on the info screen. This matches where the first-visit events
				// leave them: area 0 ends on picture 3 and area 3 on picture 2. With screenStatus
				// still "none", DoInfoScreen does not overwrite the sprite set here.
				switch (main.gameData.areaNr)
				{
					case 0:
						AddComment("Brief1_2", path, true);
						AddComment("Player1_2", playerPath, false);
						
						backgroundEasing = new Easing(-88f);
						background.SetPosX(backgroundEasing.FrameEvent());
						infoScreen.SetSprite(infoSprite[3]);
						break;
					case 1:
						AddComment("Brief2_3", path, true);
						AddComment("Player2_2", playerPath, false);
						break;
					case 2:
						AddComment("Brief3_3", path, true);
						AddComment("Player3_2", playerPath, false);
						break;
					case 3:
						AddComment("Brief4_2", path, true);
						AddComment("Player4_1", playerPath, false);
						
						backgroundEasing = new Easing(-88f);
						background.SetPosX(backgroundEasing.FrameEvent());
						infoScreen.SetSprite(infoSprite[2]);
						break;
					case 4:
						AddComment("Brief5_2", path, true);
						AddComment("Player5_1", playerPath, false);
						break;
				}
			}
		}
		
		// Every clip registered by AddComment above must be queued before this call, because
		// FrameEvent later reads the clips from snd.levelClips by key.
		main.loadManager.StartLoadLevelClipBundles();
	}
	
	/// <summary>
	/// Registers a line's clip under inId plus the player name and takes its subtitle with "Player"
	/// replaced by that name. For example, inId "Player1_0" with player "Mamba" gives clip key
	/// "Player1_0Mamba", file playerPath + "Player1_0" and subtitle key "Mamba1_0". "Brief…" ids
	/// keep their own subtitle key.
	/// </summary>
	private void AddComment(string inId, string inPath, bool inTalk)
	{
		main.snd.AddLevelClip(inId + player, inPath + inId);
		Comment comment = new Comment(inId + player, inTalk, main.gameText.GetSubtitle(inId.Replace("Player", player)));
		talk.Add(comment);
	}
	
	/// <summary>
	/// Kills the sprites and returns the audio source. Sprites that only one mode or a late event
	/// creates are null-checked. background is set to null here, which Kill uses to tell whether
	/// Stop has already run.
	/// </summary>
	public void Stop()
	{
		backgroundLight.Kill();
		backgroundLight = null;
		
		skipButton.Disable();
		skipButton.Kill();
		skipButton = null;
		
		backgroundEasing = null;
		
		shadowSprite = null;
		infoSprite = null;
		
		if (infoScreen != null)
		{
			infoScreen.Kill();
			infoScreen = null;
		}
		
		if (shimamotoLogo != null)
		{
			shimamotoLogo.Kill();
			shimamotoLogo = null;
		}
		
		if (recordCircle != null)
		{
			recordCircle.Kill();
			recordCircle = null;
		}
		
		if (subtitle != null)
		{
			subtitle.Kill();
			subtitle = null;
		}
		
		teapot.Kill();
		teapot = null;
		
		guard1.Kill();
		guard1 = null;
		
		guard2.Kill();
		guard2 = null;
		
		if (lockwood != null)
		{
			lockwood.Kill();
			lockwood = null;
		}
		
		motherHead.Kill();
		motherHead = null;
		
		motherBody.Kill();
		motherBody = null;
		
		motherMouth.Kill();
		motherMouth = null;
		
		motherEyes.Kill();
		motherEyes = null;
		
		if (blood1 != null)
		{
			blood1.Kill();
			blood1 = null;
		}
		if (blood2 != null)
		{
			blood2.Kill();
			blood2 = null;
		}
		if (shadow != null)
		{
			shadow.Kill();
			shadow = null;
		}
		
		for (int i = 0; i < fishes.Length; i++)
		{
			fishes[i].Kill();
		}
		fishes = null;
		
		for (int i = 0; i < bubbles.Length; i++)
		{
			bubbles[i].Kill();
		}
		bubbles = null;
		
		if (endText != null)
		{
			for (int i = 0; i < endText.Length; i++)
			{
				endText[i].Kill();
			}
			endText = null;
		}
		
		// background is killed after every sprite parented to it.
		background.Kill();
		background = null;
		
		// The source goes back through snd.ReturnMenuLoop and the field is cleared, so Pause and
		// UnPause do nothing after Stop.
		talk.Clear();
		main.snd.ReturnMenuLoop(talkSource);
		talkSource = null;
	}
	
	public void Pause()
	{
		if (talkSource != null)
			talkSource.Pause();
	}
	
	public void UnPause()
	{
		if (talkSource != null)
			talkSource.UnPause();
	}
	
	public void FrameEvent()
	{
		// time counts frames within the current status and is reset on each status change.
		time++;
		if (status == "intro")
		{
			if (time == 1)
			{
				// On the first intro frame, the ending fades the screen and volume out over 60
				// frames. A first briefing visit lowers the music to a third and sets swapMusic
				// when the map track is not playing. Return visits leave the music alone.
				if (endScreen)
				{
					main.GetFade().FadeOut(null, 60);
					computerMap.FadeVolume(0f, 60);
				}
				else if (!main.gameData.GetAreaShown())
				{
					if (computerMap.musicPlaying != "map")
					{
						computerMap.swapMusic = true;
					}
					computerMap.FadeVolume(1f/3f, 60);
				}
			}
			
			if (endScreen && time == 60)
			{
				main.snd.StartMusic("Audio/Music/Wolfmother", 1f, false);
			    computerMap.FadeVolume(1f, 1f, 1);
			}
			
			// && binds tighter than ||, so the intro lasts 60 frames on a briefing and 300 on the
			// ending.
			if (!endScreen && time >= 60 || endScreen && time >= 300)
			{
				status = "show";
				time = 0;
			}
		}
		else if (status == "show")
		{
			// A new line starts only after the previous clip has stopped, so the queue plays back
			// to back in the order it was filled.
			if (!talkSource.isPlaying)
			{
				if (talk.Count > 0)
				{
					talking = talk[0].talk;
					motherMouth.SetActive(talking);
					talkSource.clip = main.snd.levelClips[talk[0].id];
					subtitles = talk[0].subtitles;
					subtitleIndex = 0;
					// For speaker lines the whole clip is decoded into samples so the mouth
					// animation below can read its loudness.
					if (talking)
					{
						talkSource.clip.LoadAudioData();
						samples = new float[talkSource.clip.samples * talkSource.clip.channels];
						talkSource.clip.GetData(samples, 0);
					}
					// After RemoveAt, talk.Count is the number of lines still waiting, which is
					// how the scripted events below tell which line is playing.
					talk.RemoveAt(0);
					talkSource.Play();
					lineTime = 0;
					
					// When the ending's last line starts, the black fade is lifted at once.
					if (endScreen && talk.Count == 0)
					{
						main.GetFade().InstantFadeIn();
					}
				}
				else
				{
					if (endScreen)
					{
						main.mainMenu.StartCredits("GameComplete");
						return;
					}
					// A return visit goes to "outro" and records the area's bit. A first visit
					// waits 60 frames in "paus" before the level starts.
					if (main.gameData.GetAreaShown())
					{
						time = 0;
						status = "outro";
						// Area 0 sets bit 0x01 through area 3 bit 0x08, so 15 means all four have
						// been watched; area 4 sets no bit.
						switch (main.gameData.areaNr)
						{
							case 0:
								main.gameData.briefsWatched |= 0x01;
								break;
							case 1:
								main.gameData.briefsWatched |= 0x02;
								break;
							case 2:
								main.gameData.briefsWatched |= 0x04;
								break;
							case 3:
								main.gameData.briefsWatched |= 0x08;
								break;
						}
						if (main.gameData.briefsWatched == 15)
							main.gameData.UnlockAchievement(Achievement.DontSkip, 100);
					}
					else
					{
						time = 0;
						status = "paus";
					}
				}
			}
		}
		else if (status == "paus")
		{
			if (time >= 60)
			{
				computerMap.StartToLevel();
				Stop();
				return;
			}
		}
		else if (status == "outro")
		{
			// time is 1 on the first "outro" frame, so the volume fade starts and the handover to
			// the level follows on that same frame.
			if (time == 1)
			{
				computerMap.FadeVolume(1f, 60);
			}
			
			computerMap.StartToLevel();
			Stop();
			return;
		}
		// lineTime is reset whenever a clip starts, so lineTime / 60 is the seconds into the
		// current line at 60 calls per second.
		lineTime++;
		// At most one caption is shown per frame, in array order, once its startTime in seconds
		// has passed.
		if (subtitles != null && subtitleIndex < subtitles.Length && lineTime / 60f >= subtitles[subtitleIndex].startTime)
		{
			ShowSubtitle(subtitles[subtitleIndex]);
			subtitleIndex++;
		}
		if (subtitle.isActive)
		{
			subtitleTime--;
			// After subtitleTime runs out, alpha drops by 0.1 each frame, so the caption fades for
			// about 10 frames and is then hidden.
			if (subtitleTime <= 0)
			{
				SetSubtitleFade(subtitleAlpha - 0.1f);
				if (subtitleAlpha <= 0)
				{
					subtitle.SetActive(false);
				}
			}
		}
		
		talkTime++;
		// A new threshold from 6 to 16 is rolled on each frame (the integer Random.Range excludes
		// 17), so the mouth updates at irregular intervals.
		if (talkTime >= Random.Range(6, 17))
		{
			talkTime = 0;
			
			//Get mouth mover based on audio speech
			float sum = 0;
			//If talking is false it means the talk.Count could be 1, this then means the shadow guy is talking.
			if (talking && talkSource.isPlaying)
			{
				// Converts the playhead to a sample index and clamps it so that reading offsets
				// 150 to 199 stays in range. For example, 1.5 s into a 3 s clip of 96000 samples
				// gives 48000. A sum of the 50 absolute values below 0.1 counts as silence and
				// closes the mouth.
				int sample = Mathf.Clamp((int)(talkSource.time/talkSource.clip.length * talkSource.clip.samples), 0, talkSource.clip.samples-200);
				for (int i = 150; i < 200; i++)
				{
					sum += Mathf.Abs(samples[sample + i]);
				}
			}
			if (sum < 0.1)
			{
				motherMouth.SetSprite(null);
				talkIndex = 0;
			}
			else
			{
				// Random walk over mouth sprites 77 to 84. From rest (0) it picks 77, 78, 83 or
				// 84, and each frame state leads to one of two others.
				switch (talkIndex)
				{
					case 0:
						talkIndex = (Random.value < 0.5f ? 77 : 83) + Random.Range(0, 2);
						break;
					case 77:
						talkIndex = Random.value < 0.5f ? 83 : 78;
						break;
					case 78:
						talkIndex = Random.value < 0.5f ? 79 : 80;
						break;
					case 79:
						talkIndex = Random.value < 0.5f ? 80 : 82;
						break;
					case 80:
						talkIndex = Random.value < 0.5f ? 81 : 84;
						break;
					case 81:
						talkIndex = Random.value < 0.5f ? 77 : 82;
						break;
					case 82:
						talkIndex = Random.value < 0.5f ? 78 : 84;
						break;
					case 83:
						talkIndex = Random.value < 0.5f ? 80 : 82;
						break;
					case 84:
						talkIndex = Random.value < 0.5f ? 79 : 83;
						break;
				}
				
				motherMouth.SetSprite(computerMap.sprites[talkIndex]);
			}
		}
		
		if (knitting)
		{
			knitTime++;
			// Advances every 10 frames through sprites 70 to 75; for example, knitTime 80 gives 70
			// + 8 % 6 = 72.
			if (knitTime % 10 == 0)
			{
				motherBody.SetSprite(computerMap.sprites[70 + (knitTime / 10)%6]);
			}
		}
		
		animTime++;
		if (animTime % 2 == 0)
		{
			// Updated on even frames only, so the light shows for 4 frames and hides for 4;
			// animTime 0 to 3 is on and 4 to 7 is off.
			backgroundLight.SetActive((animTime/4)%2==0);
		}
		
		//Standing animation
		if (shootTime == 0)
		{
			// On the ending, the shooting starts 7.5 s into the line that plays while two lines
			// remain.
			if (endScreen && talk.Count == 2 && lineTime / 60f > 7.5f)
			{
				shootTime = 1;
			}
			
			if (bowTime == 0)
			{
				// Idle guard loops of 598 and 800 frames run only while neither the bow nor the
				// shooting runs. guard2's x steps of +1 and -1 cancel out over each loop.
				switch (animTime % 598)
				{
					case 1:
						guard1.SetSprite(computerMap.sprites[58]);
						break;
					case 61:
						guard1.SetSprite(computerMap.sprites[59]);
						break;
					case 71:
						guard1.SetSprite(computerMap.sprites[60]);
						break;
					case 271:
						guard1.SetSprite(computerMap.sprites[59]);
						break;
					case 281:
						guard1.SetSprite(computerMap.sprites[58]);
						break;
					case 450:
						guard1.SetSprite(computerMap.sprites[61]);
						break;
					case 460:
						guard1.SetSprite(computerMap.sprites[62]);
						break;
					case 510:
						guard1.SetSprite(computerMap.sprites[61]);
						break;
					case 520:
						guard1.SetSprite(computerMap.sprites[58]);
						break;
					case 530:
						guard1.SetSprite(computerMap.sprites[59]);
						break;
					case 540:
						guard1.SetSprite(computerMap.sprites[60]);
						break;
					case 590:
						guard1.SetSprite(computerMap.sprites[59]);
						break;
				}
				switch (animTime % 800)
				{
					case 120:
						guard2.SetSprite(computerMap.sprites[64]);
						break;
					case 131:
						guard2.SetSprite(computerMap.sprites[65]);
						break;
					case 180:
						guard2.SetSprite(computerMap.sprites[64]);
						break;
					case 191:
						guard2.SetSprite(computerMap.sprites[63]);
						break;
					case 300:
						guard2.SetSprite(computerMap.sprites[66]);
						guard2.SetPosX(guard2.x + 1);
						break;
					case 311:
						guard2.SetSprite(computerMap.sprites[67]);
						guard2.SetPosX(guard2.x + 1);
						break;
					case 322:
						guard2.SetSprite(computerMap.sprites[66]);
						guard2.SetPosX(guard2.x - 1);
						break;
					case 333:
						guard2.SetSprite(computerMap.sprites[63]);
						guard2.SetPosX(guard2.x - 1);
						break;
					case 345:
						guard2.SetSprite(computerMap.sprites[66]);
						guard2.SetPosX(guard2.x + 1);
						break;
					case 356:
						guard2.SetSprite(computerMap.sprites[67]);
						guard2.SetPosX(guard2.x + 1);
						break;
					case 367:
						guard2.SetSprite(computerMap.sprites[66]);
						guard2.SetPosX(guard2.x - 1);
						break;
					case 378:
						guard2.SetSprite(computerMap.sprites[63]);
						guard2.SetPosX(guard2.x - 1);
						break;
					case 389:
						guard2.SetSprite(computerMap.sprites[68]);
						guard2.SetPosX(guard2.x - 1);
						break;
					case 400:
						guard2.SetSprite(computerMap.sprites[69]);
						guard2.SetPosX(guard2.x - 1);
						break;
					case 412:
						guard2.SetSprite(computerMap.sprites[68]);
						guard2.SetPosX(guard2.x + 1);
						break;
					case 423:
						guard2.SetSprite(computerMap.sprites[63]);
						guard2.SetPosX(guard2.x + 1);
						break;
				}
			}
		}
		else
		{
			switch (shootTime)
			{
				case 1:
					// Frame 1 of the shooting resets both guards' positions, since the idle loop
					// may have left guard2 shifted. It also creates blood2 and stops knitting.
					talkSource.PlayOneShot(main.snd.levelClips["gunshot"]);
					guard2.SetSprite(computerMap.sprites[103]);
					guard1.SetPos(93f, 150f);
					guard2.SetPos(308f, 150f);
					
					blood2 = new SpriteObject(main, "Blood2", computerMap.sprites[55], 244, 93, background.GetTransform(), "Menu", 82);
					
					knitting = false;
					break;
				case 9:
					guard2.SetSprite(computerMap.sprites[104]);
					break;
				case 17:
					guard2.SetSprite(computerMap.sprites[105]);
					guard2.SetPosX(guard2.x - 2);
					break;
				case 25:
					guard2.SetSprite(computerMap.sprites[106]);
					break;
				case 33:
					guard2.SetSprite(computerMap.sprites[107]);
					talkSource.PlayOneShot(main.snd.levelClips["fall1"]);
					break;
				case 41:
					guard2.SetSprite(computerMap.sprites[108]);
					break;
				case 49:
					guard2.SetSprite(computerMap.sprites[109]);
					break;
				case 51:
					guard1.SetSprite(computerMap.sprites[59]);
					break;
				case 61:
					guard1.SetSprite(computerMap.sprites[60]);
					break;
				case 96:
					talkSource.PlayOneShot(main.snd.levelClips["gunshot"]);
					guard1.SetSprite(computerMap.sprites[110]);
					guard1.SetPos(132f, 150f);
					
					blood1 = new SpriteObject(main, "Blood1", computerMap.sprites[117], 82, 104, background.GetTransform(), "Menu", 82);
					break;
				case 106:
					guard1.SetSprite(computerMap.sprites[111]);
					guard1.SetPosX(guard1.x - 2);
					break;
				case 116:
					guard1.SetSprite(computerMap.sprites[112]);
					guard1.SetPosX(guard1.x - 3);
					break;
				case 126:
					guard1.SetSprite(computerMap.sprites[113]);
					guard1.SetPosX(guard1.x - 3);
					break;
				case 136:
					guard1.SetSprite(computerMap.sprites[114]);
					talkSource.PlayOneShot(main.snd.levelClips["fall2"]);
					break;
				case 146:
					guard1.SetSprite(computerMap.sprites[115]);
					break;
				case 156:
					guard1.SetSprite(computerMap.sprites[116]);
					break;
				
				// The shadow figure appears 1232 frames after the first shot and steps through
				// shadowSprite 0 to 14, ending on frame 14, which is used again as its rest pose
				// below.
				case 1232:
					shadow = new SpriteObject(main, "ShadowDude", shadowSprite[0], 273, 120, background.GetTransform(), "Menu", 95);
					main.snd.PlaySoundFromAssetBundle("audio/effects/effects", "TeleportAppear", 1f, true);
					break;
				case 1235:
					shadow.SetSprite(shadowSprite[1]);
					break;
				case 1238:
					shadow.SetSprite(shadowSprite[2]);
					break;
				case 1242:
					shadow.SetSprite(shadowSprite[3]);
					break;
				case 1246:
					shadow.SetSprite(shadowSprite[4]);
					break;
				case 1251:
					shadow.SetSprite(shadowSprite[5]);
					break;
				case 1256:
					shadow.SetSprite(shadowSprite[6]);
					break;
				case 1261:
					shadow.SetSprite(shadowSprite[7]);
					break;
				case 1266:
					shadow.SetSprite(shadowSprite[8]);
					break;
				case 1272:
					shadow.SetSprite(shadowSprite[9]);
					break;
				case 1282:
					shadow.SetSprite(shadowSprite[10]);
					break;
				case 1292:
					shadow.SetSprite(shadowSprite[11]);
					break;
				case 1301:
					shadow.SetSprite(shadowSprite[12]);
					break;
				case 1310:
					shadow.SetSprite(shadowSprite[13]);
					break;
				case 1320:
					shadow.SetSprite(shadowSprite[14]);
					break;
			}
			// shadow is non-null only once its sequence has begun.
			if (shadow != null && talkSource.isPlaying)
			{
				if (talk.Count == 0)
				{
					// Captions during the final line: caption 0 shows from 2.5 s to 4.6 s and
					// caption 1 from 5 s to 6.1 s. The chain tests the latest threshold first, so
					// only one branch acts each frame.
					if (lineTime / 60f > 8.5f)
					{
						endText[2].SetActive(true);
					}
					else if (lineTime / 60f > 6.7f)
					{
						endText[2].SetActive(true);
					}
					else if (lineTime / 60f > 6.1f)
					{
						endText[1].SetActive(false);
					}
					else if (lineTime / 60f > 5f)
					{
						endText[1].SetActive(true);
					}
					else if (lineTime / 60f > 4.6f)
					{
						endText[0].SetActive(false);
					}
					else if (lineTime / 60f > 2.5f)
					{
						endText[0].SetActive(true);
					}
				}
				else if (talk.Count == 1)
				{
					// During the sixth line the shadow alternates frames 15, 16 and 15 for the
					// first 0.48 s (about 29 frames), then rests on 14.
					if (lineTime / 60f < 0.16f)
					{
						shadow.SetSprite(shadowSprite[15]);
					}
					else if (lineTime / 60f < 0.32f)
					{
						shadow.SetSprite(shadowSprite[16]);
					}
					else if (lineTime / 60f < 0.48f)
					{
						shadow.SetSprite(shadowSprite[15]);
					}
					else
					{
						shadow.SetSprite(shadowSprite[14]);
					}
				}
			}
			shootTime++;
		}
		
		//Knitting
		if (endScreen)
		{
			if (talkSource.isPlaying)
			{
				// On the ending, knitting stops for the whole sixth line and resumes 20.9 s into
				// the fifth, after the shot at 7.5 s stopped it.
				if (talk.Count == 1)
				{
					knitting = false;
				}
				else if (talk.Count == 2)
				{
					if (lineTime / 60f > 20.9f)
					{
						knitting = true;
					}
				}
			}
		}
		else
		{
			// Each area's script advances eventNr once its condition holds. The condition pairs
			// talk.Count, which identifies the playing line, with lineTime in seconds. A typical
			// order is: slide background to -88 over 120 frames, open the info screen 0.55 s
			// later, swap pictures, close it, and slide back to -45.
			switch (areaNr)
			{
				case 0:
					if (!areaShown)
					{
						switch (eventNr)
						{
							// On area 0's first visit every event falls in the final line (count
							// 0), starting with the bow at 5 s.
							case 0:
								if (talk.Count == 0 && lineTime / 60f > 5f)
								{
									bowTime = 1;
									eventNr++;
								}
								break;
							case 1:
								if (talk.Count == 0 && lineTime / 60f > 7f)
								{
									backgroundEasing.Start(background.x, -88f, 120);
									eventNr++;
								}
								break;
							case 2:
								if (talk.Count == 0 && lineTime / 60f > 7.55f)
								{
									SetScreenStatus("open");
									eventNr++;
								}
								break;
							case 3:
								if (talk.Count == 0 && lineTime / 60f > 14f)
								{
									SetScreenSprite(1);
									eventNr++;
								}
								break;
							case 4:
								if (talk.Count == 0 && lineTime / 60f > 20.5f)
								{
									SetScreenSprite(2);
									eventNr++;
								}
								break;
							case 5:
								if (talk.Count == 0 && lineTime / 60f > 28f)
								{
									SetScreenSprite(3);
									eventNr++;
								}
								break;
						}
					}
					else
					{
						// On an area 0 return, the screen closes 8.5 s into the first line, and
						// the slide back follows 0.55 s later.
						if (eventNr == 0 && talk.Count == 1 && lineTime / 60f > 8.5f)
						{
							SetScreenStatus("close");
							eventNr++;
						}
						else if (eventNr == 1 && talk.Count == 1 && lineTime / 60f > 9.05f)
						{
							backgroundEasing.Start(background.x, -45f, 120);
							eventNr++;
						}
					}
					break;
				case 1:
					if (!areaShown)
					{
						switch (eventNr)
						{
							// In area 1, count 4 means the first line is playing; the picture
							// changes and the closing all fall in the third line (count 2).
							case 0:
								if (talk.Count == 4 && lineTime / 60f > 8f)
								{
									backgroundEasing.Start(background.x, -88f, 120);
									eventNr++;
								}
								break;
							case 1:
								if (talk.Count == 4 && lineTime / 60f > 8.55f)
								{
									SetScreenStatus("open");
									eventNr++;
								}
								break;
							case 2:
								if (talk.Count == 2 && lineTime / 60f > 5f)
								{
									SetScreenSprite(1);
									eventNr++;
								}
								break;
							case 3:
								if (talk.Count == 2 && lineTime / 60f > 14.5f)
								{
									SetScreenSprite(2);
									eventNr++;
								}
								break;
							case 4:
								if (talk.Count == 2 && lineTime / 60f > 22f)
								{
									SetScreenSprite(3);
									eventNr++;
								}
								break;
							case 5:
								if (talk.Count == 2 && lineTime / 60f > 28.6f)
								{
									SetScreenStatus("close");
									eventNr++;
								}
								break;
							case 6:
								if (talk.Count == 2 && lineTime / 60f > 29.15f)
								{
									backgroundEasing.Start(background.x, -45f, 120);
									eventNr++;
								}
								break;
						}
					}
					break;
				case 2:
					if (!areaShown)
					{
						switch (eventNr)
						{
							case 0:
								// In area 2 the screen opens during the third line, and picture 3
								// and the closing fall in the last line.
								if (talk.Count == 2 && lineTime / 60f > 15f)
								{
									backgroundEasing.Start(background.x, -88f, 120);
									eventNr++;
								}
								break;
							case 1:
								if (talk.Count == 2 && lineTime / 60f > 15.55f)
								{
									SetScreenStatus("open");
									eventNr++;
								}
								break;
							case 2:
								if (talk.Count == 2 && lineTime / 60f > 25f)
								{
									SetScreenSprite(1);
									eventNr++;
								}
								break;
							case 3:
								if (talk.Count == 2 && lineTime / 60f > 33f)
								{
									SetScreenSprite(2);
									eventNr++;
								}
								break;
							case 4:
								if (talk.Count == 0 && lineTime / 60f > 2f)
								{
									SetScreenSprite(3);
									eventNr++;
								}
								break;
							case 5:
								if (talk.Count == 0 && lineTime / 60f > 7.2f)
								{
									SetScreenStatus("close");
									eventNr++;
								}
								break;
							case 6:
								if (talk.Count == 0 && lineTime / 60f > 7.75f)
								{
									backgroundEasing.Start(background.x, -45f, 120);
									eventNr++;
								}
								break;
						}
					}
					break;
				case 3:
					if (!areaShown)
					{
						switch (eventNr)
						{
							// Area 3's first visit never closes the screen, leaving picture 2 up
							// with background at -88, the state its return visit restores in
							// Start. Area 4 has no events.
							case 0:
								if (talk.Count == 2 && lineTime / 60f > 10f)
								{
									backgroundEasing.Start(background.x, -88f, 120);
									eventNr++;
								}
								break;
							case 1:
								if (talk.Count == 2 && lineTime / 60f > 10.55f)
								{
									SetScreenStatus("open");
									eventNr++;
								}
								break;
							case 2:
								if (talk.Count == 2 && lineTime / 60f > 28f)
								{
									SetScreenSprite(1);
									eventNr++;
								}
								break;
							case 3:
								if (talk.Count == 2 && lineTime / 60f > 36f)
								{
									SetScreenSprite(2);
									eventNr++;
								}
								break;
						}
					}
					else
					{
						// On an area 3 return, picture 3 appears 1 s into the first line, the
						// screen closes at 9 s and the slide back follows 0.55 s later.
						if (eventNr == 0 && talk.Count == 1 && lineTime / 60f > 1f)
						{
							SetScreenSprite(3);
							eventNr++;
						}
						else if (eventNr == 1 && talk.Count == 1 && lineTime / 60f > 9f)
						{
							SetScreenStatus("close");
							eventNr++;
						}
						else if (eventNr == 2 && talk.Count == 1 && lineTime / 60f > 9.55f)
						{
							backgroundEasing.Start(background.x, -45f, 120);
							eventNr++;
						}
					}
					break;
			}
			
			//Bow animation
			if (bowTime > 0)
			{
				// Bow timeline: the figures bow between frames 20 and 33 and rise at 143 to 145.
				// At 153 they return to neutral and bowTime becomes -1, so the ++ below leaves 0
				// and ends the bow.
				switch (bowTime)
				{
					case 1:
						lockwood.SetSprite(computerMap.sprites[163]);
						guard1.SetSprite(computerMap.sprites[58]);
						guard2.SetSprite(computerMap.sprites[63]);
						break;
					case 20:
						lockwood.SetSprite(computerMap.sprites[179]);
						break;
					case 22:
						guard1.SetSprite(computerMap.sprites[175]);
						break;
					case 23:
						guard2.SetSprite(computerMap.sprites[177]);
						break;
					case 30:
						lockwood.SetSprite(computerMap.sprites[180]);
						break;
					case 32:
						guard1.SetSprite(computerMap.sprites[176]);
						break;
					case 33:
						guard2.SetSprite(computerMap.sprites[178]);
						break;
					case 143:
						guard1.SetSprite(computerMap.sprites[175]);
						break;
					case 144:
						guard2.SetSprite(computerMap.sprites[177]);
						break;
					case 145:
						lockwood.SetSprite(computerMap.sprites[179]);
						break;
					case 153:
						lockwood.SetSprite(computerMap.sprites[163]);
						guard1.SetSprite(computerMap.sprites[58]);
						guard2.SetSprite(computerMap.sprites[63]);
						bowTime = -1;
						break;
				}
				bowTime++;
			}
			else
			{
				// A 770-frame idle loop for the lockwood sprite, used only while no bow runs.
				switch (animTime % 770)
				{
					case 1:
						lockwood.SetSprite(computerMap.sprites[163]);
						break;
					case 240:
						lockwood.SetSprite(computerMap.sprites[164]);
						break;
					case 290:
						lockwood.SetSprite(computerMap.sprites[163]);
						break;
					case 300:
						lockwood.SetSprite(computerMap.sprites[165]);
						break;
					case 360:
						lockwood.SetSprite(computerMap.sprites[163]);
						break;
					case 450:
						lockwood.SetSprite(computerMap.sprites[166]);
						break;
					case 460:
						lockwood.SetSprite(computerMap.sprites[167]);
						break;
					case 470:
						lockwood.SetSprite(computerMap.sprites[168]);
						break;
					case 540:
						lockwood.SetSprite(computerMap.sprites[169]);
						break;
					case 580:
						lockwood.SetSprite(computerMap.sprites[168]);
						break;
					case 590:
						lockwood.SetSprite(computerMap.sprites[170]);
						break;
					case 660:
						lockwood.SetSprite(computerMap.sprites[168]);
						break;
					case 750:
						lockwood.SetSprite(computerMap.sprites[167]);
						break;
					case 760:
						lockwood.SetSprite(computerMap.sprites[166]);
						break;
				}
			}
			
			// The record circle blinks 20 frames on and 20 frames off.
			recordCircle.SetActive(animTime % 40 < 20);
		}
		
		// Applied every frame, including on the ending, where no slide is ever started.
		background.SetPosX(backgroundEasing.FrameEvent());
		
		// A 0.4% chance per frame to spawn a bubble at x 93 to 293 and y 100 to 135. bubbleIndex
		// wraps over the ten slots, so a new bubble reuses the oldest slot.
		if (Random.value < 0.004)
			{
				bubbles[bubbleIndex].SetActive(true);
				bubbles[bubbleIndex].time = 0;
				bubbles[bubbleIndex].SetPos(93 + Random.value*200, 135 - Random.value*35);
				bubbles[bubbleIndex].SetSprite(computerMap.sprites[85]);
				bubbleIndex = (bubbleIndex + 1) % 10;
			}
		
		// In the last 14 frames of each 120-frame cycle (remainders 106 to 119), a 10% chance per
		// frame to spawn a bubble near x 122 to 146 and y 111 to 129.
		if (animTime % 120 > 105 && Random.value < 0.1)
		{
			bubbles[bubbleIndex].SetActive(true);
			bubbles[bubbleIndex].time = 0;
			bubbles[bubbleIndex].SetPos(122 + Random.value*24, 129 - Random.value*18);
			bubbles[bubbleIndex].SetSprite(computerMap.sprites[85]);
			bubbleIndex = (bubbleIndex + 1) % 10;
		}
		
		for (int i = 0; i < bubbles.Length; i ++)
		{
			if (bubbles[i].isActive)
			{
				// Bubble i rises 1 pixel every i % 3 + 3 frames, so bubbles 0, 3, 6 and 9 rise
				// every 3 frames and bubbles 2, 5 and 8 every 5.
				if (bubbles[i].time % (i % 3 + 3) == 1)
				{
					bubbles[i].SetPosY(bubbles[i].y - 1);
				}
				bubbles[i].time ++;
				switch (bubbles[i].time)
				{
					case 50:
						bubbles[i].SetSprite(computerMap.sprites[86]);
						break;
					case 100:
						bubbles[i].SetSprite(computerMap.sprites[87]);
						break;
					case 150:
						bubbles[i].SetSprite(computerMap.sprites[88]);
						break;
					case 155:
						bubbles[i].SetSprite(computerMap.sprites[89]);
						break;
					case 160:
						bubbles[i].SetSprite(computerMap.sprites[90]);
						break;
					case 165:
						bubbles[i].SetSprite(computerMap.sprites[91]);
						break;
					case 170:
						bubbles[i].SetSprite(computerMap.sprites[92]);
						break;
					case 175:
						bubbles[i].SetActive(false);
						break;
				}
				
				// A bubble that reaches y 75 before its pop frames at 150 is hidden at once;
				// otherwise it pops from 150 to 170 and hides at 175.
				if (bubbles[i].y <= 75 && bubbles[i].time < 150)
				{
					bubbles[i].SetActive(false);
				}
			}
		}
		
		//Swimming fish
		for (int i = 0; i < fishes.Length; i++)
		{
			// Each fish runs a 960-frame loop. x is 193 + i*8 + cos(time / (48π)) * 80, which goes
			// from +80 at time 0 to about -80 at 480 and back near +80 at 960. For example, fish 0
			// at time 480 sits at about x 114. It faces -1 from frame 460 onward.
			int time = (animTime - fishDelayTime[i])%(2*480);
			int timeSub = time%480;
			fishes[i].SetPosX(193 + i*8 + (int)(Mathf.Cos(time/48f/Mathf.PI)*80f));
			fishes[i].SetDir(time >= 460 ? -1 : 1);
			// timeSub repeats the same sprite schedule in each half of the loop.
			switch (timeSub)
			{
				case 20:
					fishes[i].SetSprite(computerMap.sprites[96]);
					break;
				case 40:
					fishes[i].SetSprite(computerMap.sprites[95]);
					break;
				case 60:
					fishes[i].SetSprite(computerMap.sprites[93]);
					break;
				case 63:
					fishes[i].SetSprite(computerMap.sprites[94]);
					break;
				case 66:
					fishes[i].SetSprite(computerMap.sprites[93]);
					break;
				case 69:
					fishes[i].SetSprite(computerMap.sprites[94]);
					break;
				case 73:
					fishes[i].SetSprite(computerMap.sprites[93]);
					break;
				case 77:
					fishes[i].SetSprite(computerMap.sprites[94]);
					break;
				case 420:
					fishes[i].SetSprite(computerMap.sprites[95]);
					break;
				case 440:
					fishes[i].SetSprite(computerMap.sprites[96]);
					break;
				case 460:
					fishes[i].SetSprite(computerMap.sprites[97]);
					break;
			}
			//Wiggle tail fin when swimming
			if (timeSub > 77 && timeSub < 257 && (timeSub - 83) % 6 == 0)
			{
				// From frame 83 to 251 the sprite switches every 6 frames: 83 gives 93, 89 gives
				// 94, 95 gives 93, and so on.
				fishes[i].SetSprite(computerMap.sprites[(timeSub-83)/6%2==0?93:94]);
			}
		}
		
		DoInfoScreen();
		
		// Skipping is offered only on briefings. It raises the volume and marks the area shown, so
		// the next visit plays the short version, then starts the level. After Stop it deactivates
		// the keys through a reference copied beforehand.
		if (!endScreen && skipButton.FrameEvent(skipTrigger))
		{
			skipTrigger = false;
			computerMap.FadeVolume(1f, 30);
			main.gameData.SetAreaShown(true);
			computerMap.StartToLevel();
			ComputerMap computerMap_ = computerMap;
			Stop();
			computerMap_.computerKeys.InActivateKeys();
			return;
		}
		skipTrigger = false;
	}
	
	/// <summary>
	/// Runs every frame; screenTime starts at 1 on the first call after SetScreenStatus or
	/// SetScreenSprite.
	/// </summary>
	private void DoInfoScreen()
	{
		screenTime++;
		switch (screenStatus)
		{
			case "noise":
				// Noise cycles through sprites 124 to 126, changing every 2 frames; for example,
				// screenTime 4 gives 124 + 2 % 3 = 126.
				infoScreen.SetSprite(computerMap.sprites[124 + (screenTime / 2) % 3]);
				break;
			case "open":
				// "open" grows the frame through sprites 118 to 123 every 5 frames until it
				// reaches (254, 67). It shows noise from frame 30 to 74, then flickers the picture
				// with noise between 75 and 82 and leaves infoSprite[infoFrame] up.
				if (screenTime >= 30 && screenTime < 75)
				{
					infoScreen.SetSprite(computerMap.sprites[124 + (screenTime / 2) % 3]);
				}
				switch (screenTime)
				{
					case 1:
						main.snd.PlayMenuSound("GlitchOpen");
						infoScreen.SetSprite(computerMap.sprites[118]);
						infoScreen.SetPos(304f, 107f);
						break;
					case 6:
						infoScreen.SetSprite(computerMap.sprites[119]);
						infoScreen.SetPos(292f, 103f);
						break;
					case 11:
						infoScreen.SetSprite(computerMap.sprites[120]);
						infoScreen.SetPos(266f, 98f);
						break;
					case 16:
						infoScreen.SetSprite(computerMap.sprites[121]);
						infoScreen.SetPos(254f, 86f);
						break;
					case 21:
						infoScreen.SetSprite(computerMap.sprites[122]);
						infoScreen.SetPos(254f, 77f);
						break;
					case 26:
						infoScreen.SetSprite(computerMap.sprites[123]);
						infoScreen.SetPos(254f, 67f);
						break;
					case 75:
						infoScreen.SetSprite(infoSprite[infoFrame]);
						break;
					case 76:
						infoScreen.SetSprite(computerMap.sprites[124]);
						break;
					case 78:
						infoScreen.SetSprite(infoSprite[infoFrame]);
						break;
					case 80:
						infoScreen.SetSprite(computerMap.sprites[125]);
						break;
					case 82:
						infoScreen.SetSprite(infoSprite[infoFrame]);
						break;
				}
				break;
			case "close":
				// "close" shows noise for 28 frames, then plays the opening frames in reverse and
				// clears the sprite at frame 59.
				if (screenTime < 29)
				{
					infoScreen.SetSprite(computerMap.sprites[124 + (screenTime / 2) % 3]);
				}
				switch (screenTime)
				{
					case 1:
						main.snd.PlayMenuSound("GlitchClose");
						break;
					case 29:
						infoScreen.SetSprite(computerMap.sprites[123]);
						infoScreen.SetPos(254f, 67f);
						break;
					case 34:
						infoScreen.SetSprite(computerMap.sprites[122]);
						infoScreen.SetPos(254f, 77f);
						break;
					case 39:
						infoScreen.SetSprite(computerMap.sprites[121]);
						infoScreen.SetPos(254f, 86f);
						break;
					case 44:
						infoScreen.SetSprite(computerMap.sprites[120]);
						infoScreen.SetPos(266f, 98f);
						break;
					case 49:
						infoScreen.SetSprite(computerMap.sprites[119]);
						infoScreen.SetPos(292f, 103f);
						break;
					case 54:
						infoScreen.SetSprite(computerMap.sprites[118]);
						infoScreen.SetPos(304f, 107f);
						break;
					case 59:
						infoScreen.SetSprite(null);
						break;
				}
				break;
			case "picture":
				// "picture" shows noise for 24 frames before the new image at frame 25.
				if (screenTime < 25)
				{
					infoScreen.SetSprite(computerMap.sprites[124 + (screenTime / 2) % 3]);
				}
				else if (screenTime == 25)
				{
					infoScreen.SetSprite(infoSprite[infoFrame]);
				}
				break;
		}
	}
	
	/// <summary>
	/// Resetting screenTime makes DoInfoScreen restart the chosen sequence at frame 1.
	/// </summary>
	private void SetScreenStatus(string inStatus)
	{
		screenStatus = inStatus;
		screenTime = 0;
	}
	
	/// <summary>
	/// Only the index is stored here; DoInfoScreen shows infoSprite[inSprite] after its noise
	/// frames.
	/// </summary>
	private void SetScreenSprite(int inSprite)
	{
		screenStatus = "picture";
		infoFrame = inSprite;
		screenTime = 0;
	}
	
	/// <summary>
	/// Centres the caption on x 199 on the ending or 156 on a briefing. For example, a 100-wide
	/// caption on a briefing is placed at 106. A displayTime of 2.5 s gives 150 frames before the
	/// fade, and full opacity is restored for each new caption.
	/// </summary>
	public void ShowSubtitle(GameText.Subtitle inSubtitle)
	{
		subtitle.SetActive(true);
		subtitle.SetSprite(gfx.GetSubtitleSprite(inSubtitle, "center", "bottom"));
		subtitle.SetPosX((endScreen ? 199 : 156) - subtitle.renderer.sprite.bounds.size.x/2);
		subtitleTime = (int)(inSubtitle.displayTime*60);
		SetSubtitleFade(1);
	}
	
	/// <summary>
	/// Changes only the alpha of the renderer's current colour and records it in subtitleAlpha for
	/// the fade step.
	/// </summary>
	private void SetSubtitleFade(float inVal)
	{
		subtitleAlpha = inVal;
		Color col = subtitle.renderer.color;
		col.a = inVal;
		subtitle.renderer.color = col;
	}
	
	/// <summary>
	/// Stop runs only if the scene is still built, since background is non-null only between Start
	/// and Stop. blackBackground exists only after an ending scene.
	/// </summary>
	public void Kill()
	{
		if (background != null)
		{
			Stop();
		}
		main = null;
		gfx = null;
		computerMap = null;
		parent = null;
		
		Object.Destroy(blackBackground);
		blackBackground = null;
	}
}
