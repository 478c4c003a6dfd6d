/*
 * Shows full-width banner messages: a stripe sweeps across the screen, the message text slides in
 * from the left under a white tinted copy that fades out, and near the end the tint fades back in
 * before everything is hidden. Init must be called with steps 0 to 10 in turn. Step 0 creates the
 * objects, steps 1 to 9 render the texts and the count sprites, and step 10 fetches the renderers
 * and hides everything. Show picks a text and a start delay for each version string and runs its
 * side effects, such as sounds, starting the timer and recording secrets. While game.showMessageOn
 * is set, further requests are queued. FrameEvent advances the timeline each frame, and after
 * about 132 frames it either resets or starts the next queued message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShowMessage
{
	private Main main;
	private Game game;
	private Gfx gfx;

	private GameObject stripes;
	private GameObject msg;
	private GameObject msg2;
	private GameObject count;
	private GameObject count2;
	private SpriteRenderer renderer;
	private SpriteRenderer renderer2;
	private SpriteRenderer crenderer;
	private SpriteRenderer crenderer2;
	private SpriteRenderer stripeR;
    private Vector3 stripScale;
    private Vector3 pos;

    private int[][] textsSizes;
	private Sprite[] textsSprites;
	private Sprite[] countSprites;
	private int time;
	private string version;
	private string[] texts;
	private Color fadeColor;
    private int centerX;
	/// <summary>
	/// The two queue lists run in parallel, so each index holds one version and its delay.
	/// </summary>
	private List<String> stackVer = new List<String>();
	private List<int> stackDelay = new List<int>();

	public ShowMessage(Main inMain)
	{
		main = inMain;
		game = main.game;
		gfx = main.gfx;

		textsSizes = new int[9][];
		textsSprites = new Sprite[9];
	}

	/// <summary>
	/// Returns false only for step 10 and true for every other value. Step 10 needs the objects
	/// made in step 0.
	/// </summary>
	public bool Init(int inVal)
	{
		switch (inVal)
		{
			case 0:
                centerX = gfx.screenWidth / 2;
				
				// The banner sits at 28% of screen height, and the text and count objects are
				// placed just below it.
				stripes = gfx.MakeGameObject("stripes", null, 0f, (gfx.screenHeight * 0.28f), null, "GUI", -1);
				msg = gfx.MakeMenuObject("msg", null, centerX, (gfx.screenHeight * 0.28f) + 11 * gfx.myRes, null, "GUI", 0);
				msg2 = gfx.MakeMenuObject("msg2", null, centerX, (gfx.screenHeight * 0.28f) + 11 * gfx.myRes, null, "GUI", 0);
				count = gfx.MakeMenuObject("count", null, centerX - 25 * gfx.myRes, (gfx.screenHeight * 0.28f) + 13 * gfx.myRes, null, "GUI", 0);
				count2 = gfx.MakeMenuObject("count2", null, centerX - 25 * gfx.myRes, (gfx.screenHeight * 0.28f) + 13 * gfx.myRes, null, "GUI", 0);
				RenderMessage(0);
				break;

			case 1:
				RenderMessage(1);
				break;
			case 2:
				RenderMessage(2);
				break;
			case 3:
				RenderMessage(3);
				break;
			case 4:
				RenderMessage(4);
				break;
			case 5:
				RenderMessage(5);
				break;
			case 6:
				RenderMessage(6);
				break;
			case 7:
				RenderMessage(7);
				break;
			case 8:
				RenderMessage(8);
				break;

			case 9:
				countSprites = new Sprite[3];
				for(int i = 0; i < 3; i++)
					countSprites[i] = gfx.GetTitleSprite(""+(i+1)+"/3", null, 0f, 1f);
				break;
			case 10:
				stripeR = stripes.GetComponent<SpriteRenderer>();
				stripeR.sprite = gfx.GetGameGfxFrame("Messages", 0);
				renderer = msg.GetComponent<SpriteRenderer>();
				renderer2 = msg2.GetComponent<SpriteRenderer>();
				crenderer = count.GetComponent<SpriteRenderer>();
				crenderer2 = count2.GetComponent<SpriteRenderer>();
				pos = msg.transform.localPosition;

				fadeColor = new Color(1f, 1f, 1f, 1f);
				// msg2 and count2 copy msg and count with a tint material at sorting order 10
				// above them, and fading their alpha gives the white flash.
				renderer2.material = gfx.tintMaterial;
                renderer2.color = fadeColor;
				renderer2.sortingOrder = 10;
				
				crenderer2.material = gfx.tintMaterial;
				crenderer2.color = fadeColor;
				crenderer2.sortingOrder = 10;
				

				msg.SetActive(false);
				msg2.SetActive(false);
				count.SetActive(false);
				count2.SetActive(false);

				// The stripe is stretched to screen width and parked one screen width to the left,
				// off screen.
				stripScale = new Vector3(gfx.screenWidth, gfx.myRes, 1);
                stripes.transform.localScale = stripScale;
                gfx.SetPosX(stripes, -gfx.screenWidth);

				return false;
        }

		return true;
    }

    public void RenderMessages()
	{
		for (int i = 0; i < textsSprites.Length; i++) RenderMessage(i);
	}

	public void RenderMessage(int i)
	{
		// textsSizes holds [width, height] for each text, which Show uses to centre it.
		string str = main.gameText.GetString("message" + i);
		textsSizes[i] = gfx.GetTitleSize(str);
		textsSprites[i] = gfx.GetTitleSprite(str, textsSizes[i], 0.5f,0f);
    }

	public void Show(string inVersion, int inDelay = 0)
	{
		// Requests made while a message is up are queued with their delay and shown in order by
		// FrameEvent.
		if (game.showMessageOn)
		{
			stackVer.Add(inVersion);
			stackDelay.Add(inDelay);
			return;
        }

		version = inVersion;
		// time starts negative, and the message appears once FrameEvent counts it up to 1.
		// Example: BountyCollected with delay 10 starts at -70 and appears after 71 frames.
		time = -inDelay;
		int index = 0;
		if (version == "BountyCollected")
		{
			index = 0;
			time -= 60;
			main.snd.PlayMenuSound("BountyCollected", 1f);
		} else if (version == "StashCollected")
		{
			index = 1;
			time -= 60;
        } else if (version == "ContinueCollected")
		{
			index = 1;
			time -= 60;
			int c = 0;
			for (int i = 0; i < main.game.stashTaken.Length; i++) if (main.game.stashTaken[i]) c++;
			// The count of taken stashes picks the "1/3" to "3/3" sprite, so it must be between 1
			// and 3.
			crenderer.sprite = crenderer2.sprite = countSprites[c - 1];
		} else if (version == "StashLost")
		{
			time -= 105;
			index = 2;
			main.snd.PlayMenuSound("StashLost", 1f);
        } else if (version == "EngageMessage")
		{
			time -= 30;
			index = 4;

			game.timerActive = true;

			main.mainMenu.canChangePlayers = true;
		} else if (version == "BountyFound")
		{
			index = 3;
			// Setting time to 0 drops inDelay, so BountyFound, Checkpoint and SecretFound appear
			// on the next frame.
			time = 0;
		} else if (version == "Checkpoint")
		{
			index = 5;
			time = 0;
		} else if (version == "Player1Retired")
		{
			index = 6;
			time -= 60;
		} else if (version == "Player2Retired")
		{
			index = 7;
			time -= 60;
		} else if (version == "SecretFound")
		{
			main.snd.PlayMenuLevelSound("SecretFound", 1f);
			// Area and level numbers are combined into one two-digit key. Example: area 0 and
			// level 2 give 13, which sets bit 0x01. Only six keys set a bit.
			switch((main.gameData.areaNr + 1) * 10 + (main.gameData.levelNr+1))
			{
				case 13: main.gameData.secretsFound |= 0x01; break;
				case 22: main.gameData.secretsFound |= 0x02; break;
				case 33: main.gameData.secretsFound |= 0x04; break;
				case 35: main.gameData.secretsFound |= 0x08; break;
				case 43: main.gameData.secretsFound |= 0x10; break;
				case 44: main.gameData.secretsFound |= 0x20; break;
			}
			// Counts the set bits among all eight low bits of secretsFound.
			int c = ((main.gameData.secretsFound & 0x01) == 0x01 ? 1 : 0) + ((main.gameData.secretsFound & 0x02) == 0x02 ? 1 : 0) + ((main.gameData.secretsFound & 0x04) == 0x04 ? 1 : 0)
				+ ((main.gameData.secretsFound & 0x08) == 0x08 ? 1 : 0) + ((main.gameData.secretsFound & 0x10) == 0x10 ? 1 : 0) + ((main.gameData.secretsFound & 0x20) == 0x20 ? 1 : 0)
				+ ((main.gameData.secretsFound & 0x40) == 0x40 ? 1 : 0) + ((main.gameData.secretsFound & 0x80) == 0x80 ? 1 : 0);
			// Progress is the count out of five as a percentage. Example: three bits give 60.
			main.gameData.UnlockAchievement(Achievement.SecretsFound, (uint)(((float)c / 5f) * 100f));
			index = 8;
            time = 0;
        }

        // Integer division halves the text width before the myRes multiply. Example: width 101
        // shifts the text 50 * myRes left of centre.
        gfx.SetPos(msg, centerX - textsSizes[index][0] / 2 * gfx.myRes, (textsSizes[index][1] / 2) * gfx.myRes);
		gfx.SetPos(msg2, centerX - textsSizes[index][0] / 2 * gfx.myRes, (textsSizes[index][1] / 2) * gfx.myRes);
		renderer.sprite = renderer2.sprite = textsSprites[index];
		SetTintFade(1f);
		game.showMessageOn = true;
	}

	public void Clean()
	{
		renderer.sprite = null;
		renderer2.sprite = null;
		crenderer.sprite = null;
		crenderer2.sprite = null;
		msg.SetActive(false);
		msg2.SetActive(false);
		count.SetActive(false);
		count2.SetActive(false);
		stripes.SetActive(false);
		gfx.SetPosX(stripes, -gfx.screenWidth);
		game.showMessageOn = false;
    }

	public void Reset()
	{
		Clean();
		stackVer.Clear();
		stackDelay.Clear();
	}

	void SetPos(float inVal)
	{
		pos.x = inVal;
		msg.transform.localPosition = pos;
        msg2.transform.localPosition = pos;
    }

	public void FrameEvent()
	{
		time++;
		// With ContinueCollected starting at -60 minus the delay, this sound plays 60 frames
		// before the banner appears.
		if (time == -59 && version == "ContinueCollected")
		{
			main.snd.PlayMenuSound("StashCollected", 1f);
        }

		// Nothing is drawn or moved while the delay is running.
		if (time < 0) return;

		if (time == 1)
		{
			msg.SetActive(true);
            msg2.SetActive(true);
            stripes.SetActive(true);

            switch (version)
            {
                case "EngageMessage":
                    main.snd.PlayMenuSound("EngageMessage", 1f);
                    break;
                case "Player1Retired":
                    main.snd.PlayMenuSound(main.snd.levelClips["Player1Retired"], 1f);
                    if (game.playerOnB)
                    {
                        game.playerB.StartVoiceDelayed("ContinueAlone", 200, false, 10f, 0.5f);
                    }
                    break;
                case "Player2Retired":
                    if (game.playerOnA)
                    {
                        game.player.StartVoiceDelayed("ContinueAlone", 175, false, 10f, 0.5f);
                    }
                    main.snd.PlayMenuSound(main.snd.levelClips["Player2Retired"], 1f);
                    break;
                case "ContinueCollected":
                    count.SetActive(true);
                    count2.SetActive(true);
                    break;
            }
        }

        if (time < 16)
		{
			// The stripe moves from -screenWidth at time 0 to 0 at time 15, which covers the
			// screen. It holds until 30, then reaches +screenWidth at 45 and leaves on the right.
			gfx.SetPosX(stripes, -gfx.screenWidth + gfx.screenWidth * 2 * ((float)time / 30));
		}
		else if (time > 30 && time < 46)
		{
			gfx.SetPosX(stripes, -gfx.screenWidth + gfx.screenWidth * 2 * ((float)(time-15) / 30));
		}
		
		if (time < 17)
		{
			// The text slides from one screen width left of centre at time 0 to centre at time 16.
			SetPos(centerX - gfx.screenWidth * (16f - time) / 16f);
		}

		if (time > 16 && time < 33)
		{
			// The tint copy goes from opaque to clear over times 17 to 32, for example 0.9375 at
			// 17 and 0 at 32.
			SetTintFade(1f - (float)(time - 16) / 16);
		}
		if (time == 42 && version == "Checkpoint")
		{
			main.snd.PlayMenuSound("Checkpoint", 1f);
		}
		if (time > 120)
		{
			// The tint comes back from time 121, reaching 11/12 at 131 just before the message is
			// cleared.
			SetTintFade(((float)(time - 120) / 12f));
		}
		if (time > 131)
		{
			if (stackVer.Count == 0)
			{
				Reset();
            }
			else
			{
				// Clean clears showMessageOn first, so Show displays the queued message instead of
				// queueing it again. The entries are removed only after Show has read them.
				Clean();
				Show(stackVer[0], stackDelay[0]);
                stackVer.RemoveAt(0);
                stackDelay.RemoveAt(0);
            }
		}
	}

	void SetTintFade(float inVal)
	{
		// Only the tinted copies fade, while the base text and count stay opaque underneath.
		fadeColor.a = inVal;
        renderer2.color = fadeColor;
		crenderer2.color = fadeColor;
	}
}
