/*
 * Shows a centred bonus popup for special kills: Setup loads a sprite set from the Hud, Start
 * resets the popup and starts its optional sound and bonus score, and FrameEvent then runs it
 * frame by frame. Each cycle animates the sprites, shows the score at frame 30, fades from frame
 * 60 and finishes at 90. A screen slot taken from the Hud in Start is handed back at frame 90 or
 * in End, and the audio source is held until its clip ends. HudPopupExtraKills reuses this for
 * double, multi and over kills, placing them in a fixed corner.
 */
using UnityEngine;
public class HudPopup : SpriteObject {
	protected Hud hud;
	protected Gfx gfx;
	protected Sprite[] sprites;
	protected AudioSource source;
	protected int spritesLength;

	protected int scoreX;
	protected int scoreY;
	protected int score;

	public Popup ver;
	public bool hotSwap;
	public int posIndex = -1;

	public HudPopup(Main inMain, Hud inHud, Popup inVer = Popup.None) : base(inMain, "HudPopup", null, 0, 0, inMain.go.transform, "GUI", 10000, inMain.gfx.myRes, inMain.gfx.myRes, false) {
		hud = inHud;
		gfx = main.gfx;

		Setup(inVer);
	}
	public void Setup(Popup inVer = Popup.None) {
		ver = inVer;
		if (ver == Popup.None) return;
		sprites = hud.GetPopupSprites(ver);
        // ExtraKills and HotSwap loop over only two frames; the other sprites are the extra-kill
        // tiers or the hot-swap intro frames.
        spritesLength = ver == Popup.ExtraKills || ver == Popup.HotSwap ? 2 : sprites.Length;
        hotSwap = ver == Popup.HotSwap;
	}
	public void Start() {
		SetActive(true);
		SetAlpha(1f);
		time = 0;

        // Hands back a slot still held from a restart before taking a new one, so slots are not
        // leaked.
        if (posIndex >= 0) hud.ReturnPopupPos(posIndex);
        posIndex = hud.GetPopupPos();
        SetPos(gfx.screenWidth / 2f, gfx.screenHeight / 2f);

		SetSpriteIndex(0);
		
		gfx.SetPickupColor(renderer);

		string clipS = null;
		switch (ver) {
            // ExtraKills leaves before score is reset; HudPopupExtraKills sets its own sound and
            // score after calling Start.
            case Popup.ExtraKills: return; 
			case Popup.FireKill: 
				clipS = "FireKill";
				scoreX = 0; 
				scoreY = -75; 
			break;
			case Popup.BarrelKick: 
				clipS = "KickBarrel";
				scoreX = -83; 
				scoreY = -37; 
			break;
			case Popup.KickShaft: 
				clipS = "KickShaft";
				scoreX = -77; 
				scoreY = -43; 
			break;
			case Popup.KickShot: 
				clipS = "KickShotgun";
				scoreX = 76; 
				scoreY = -73; 
			break;
			case Popup.ExplosionKill:
				clipS = "KillExplosion";
				scoreX = 156;
				scoreY = -14;
			break;
			case Popup.HotSwap:
				clipS = "KillSwapGuns";
				scoreX = 0;
				scoreY = -42;
			break;
			case Popup.MeleeKill: 
				clipS = "MeleeKill";
				scoreX = 73;
				scoreY = -50;
				break;
		}

		score = 0;
		// When a source is still playing from an earlier run, or the special-popup check fails, no
		// sound plays and score stays 0, so no score popup appears.
		if (source != null || !main.snd.CheckSpecialPopupTime()) return;
		if (clipS != null) {
			source = main.snd.GetMenuAudioSource();
			source.clip = main.snd.levelClips[clipS];
			source.Play();
		}

		score = main.gameValues.GetBonusScore(ver);
	}
	public void FrameEvent() {
		time++;

		if (source != null) {
			// Releases the audio when its clip ends or the special-popup check no longer passes.
			if (!source.isPlaying || !main.snd.CheckSpecialPopupTime()) ReturnSource();
		}

		if (time == 5) gfx.SetNormalColor(renderer);
		// Hot swap first plays intro sprites 2 to 5 on frames 1, 6, 11 and 16, then joins the
		// normal loop.
		if (hotSwap && time < 17) {
			if (time == 1) SetSpriteIndex(2);
			else if (time == 6) SetSpriteIndex(3);
			else if (time == 11) SetSpriteIndex(4);
			else if (time == 16) SetSpriteIndex(5);
		}
		else {
			if (time % 10 == 0) {
                // Shows each frame for 10 ticks; with spritesLength 2, time 10 gives index 1, 20
                // gives 0 and 30 gives 1.
                SetSpriteIndex(time % (10 * spritesLength)/10);
			}
		}

		if (time == 30 && score > 0) {
			main.game.ShowScorePopup(score.ToString(), scoreX, scoreY, 1, false, GetTransform(), 500000);
		}

		// Fades linearly over 30 frames, so time 75 gives alpha 0.5 and 90 gives 0.
		if (time >= 60) SetFade(1f - (time - 60) / 30f);
		if (time >= 90) {
            if (posIndex >= 0) {
                hud.ReturnPopupPos(posIndex);
                posIndex = -1;
            }
			// While audio is still playing the popup stays active but invisible; it is deactivated
			// on a later frame once the source has been returned.
			if (source == null) SetActive(false);
		}
	}
	public virtual void End() {
         if (posIndex >= 0) {
            hud.ReturnPopupPos(posIndex);
            posIndex = -1;
        }
        if (source != null) ReturnSource();
		
		SetActive(false);
	}
	public void ReturnSource() {
		source.Stop();
		main.snd.ReturnMenuLoop(source);
		source = null;
	}

    public virtual void SetSpriteIndex(int inIndex) {
        SetSprite(sprites[inIndex]);
    }
}
public class HudPopupExtraKills : HudPopup {
    public int spriteIndex;

    public HudPopupExtraKills(Main inMain, Hud inHud) : base(inMain, inHud, Popup.ExtraKills) {
	
	}
    public void StartExtraKills(int kills, int inPlayerNr) {
        int i = ExtraKillIndex(kills);
        // Ignores counts under two and any tier not higher than the one already showing.
        if (i < 0 || (isActive && i <= spriteIndex)) return;
        spriteIndex = i;
        Start();
        // Start took a centre slot, but this popup sits in a fixed corner, so the slot is given
        // back at once.
        hud.ReturnPopupPos(posIndex);
        posIndex = -1;
        SetPos(30 * myRes, myRes * 80);

        string clipS = null;
        if (spriteIndex == 0) {
            clipS = "DoubleKill";
            scoreX = 20;
            scoreY = -11;
            SetExtraKillScore(1000, inPlayerNr);
        }
        else if (spriteIndex == 2) {
            clipS = "MultiKill";
            scoreX = 14;
            scoreY = -4;
            SetExtraKillScore(3000, inPlayerNr);
        }
        else if (spriteIndex == 4) {
            clipS = "OverKill";
            scoreX = 15;
            scoreY = -4;
            SetExtraKillScore(7000, inPlayerNr);
        }
        if (clipS != null && main.snd.CheckSpecialPopupTime()) {
            if (source == null) source = main.snd.GetMenuAudioSource();
            source.clip = main.snd.levelClips[clipS];
            source.Play();
        }
    }
    private void SetExtraKillScore(int inScore, int inPlayerNr) {
        score = inScore;
        // Player numbers of 0 or below show the score without adding it to a game score.
        if (inPlayerNr > 0) main.game.AddToGameScore(inPlayerNr, score, 0);
    }
    public int ExtraKillIndex(int kills) {
        if (kills < 2) return -1;
        else if (kills < 3) return 0;
        else if (kills < 5) return 2;
        else return 4;
    }

    public override void SetSpriteIndex(int inIndex) {
        // Adds the tier offset 0, 2 or 4 to the two-frame loop index, so tier 2 shows sprites 2
        // and 3.
        SetSprite(sprites[spriteIndex + inIndex]);
    }
}
