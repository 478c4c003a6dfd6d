/*
 * Runs a down-plus-jump tutorial sign beside a drunk NPC who talks to the players. Standing by the
 * sign starts the talk, and reaching the area below the ledge counts as success. Shooting near him
 * draws a reaction; otherwise he cycles through idle lines. His voice pans and fades with distance
 * from the players' centre.
 */
using UnityEngine;

public class TutorialJumpDown : GeneralObject
{
	private TutorialSign sign;

	private Voice voice;

	private string status = "waitPlayer";

	private int talkIndex = 1;

	private float lastTalk;

	private int p1Done;

	private int p2Done;

	private int shootIndex = 9;

	private float lastSuccess;

	public TutorialJumpDown(Main inMain)
	{
		SetGeneralVars(inMain, 2806, 272);
		sign = new TutorialSign(main, x, y - 48f - 6f, "jumpDown", "↓+Jump");
		voice = new Voice(main, 2897f, 244f, "P!", os.hud.GetPortrait("Drunk"));
		for (int i = 1; i <= 11; i++)
		{
			snd.AddLevelClip("Drunkard" + i, "Audio/Voices/Drunkard/Drunkard" + i);
		}
	}

	public override void Kill()
	{
		if (sign != null)
		{
			sign.Kill();
			sign = null;
		}
		if (voice != null)
		{
			voice.Kill();
			voice = null;
		}
		base.Kill();
	}

	public override bool FrameEvent()
	{
		sign.FrameEvent();
		CheckSign();
		if (status == "waitPlayer")
		{
			if (sign.interactOn || sign.interactOn2)
			{
				status = "talk";
				lastTalk = Time.time;
			}
		}
		if (status == "talk" && !voice.IsPlaying())
		{
			// Success means being right of x 2700 and below y 275.
			if (p1Done == 0 && os.playerOnA && os.player.locX > 2700f && os.player.locY > 275f)
			{
				p1Done = 1;
			}
			if (p2Done == 0 && os.playerOnB && os.playerB.locX > 2700f && os.playerB.locY > 275f)
			{
				p2Done = 1;
			}
			if (main.gameData.players == 1)
			{
				if (p1Done == 1 && PlayVoice("Drunkard8"))
				{
					status = "done";
				}
			}
			else
			{
				// With two players, the first success plays Drunkard11 and sets that counter to 2
				// so the line plays only once; the finish also counts if a success line played
				// less than 3 seconds ago.
				if (p1Done >= 1 && p2Done >= 1 && (PlayVoice("Drunkard8") || Time.time - lastSuccess < 3f))
				{
					status = "done";
				}
				else if (p1Done == 1 && p2Done == 0 && PlayVoice("Drunkard11"))
				{
					p1Done = 2;
					lastSuccess = Time.time;
				}
				else if (p2Done == 1 && p1Done == 0 && PlayVoice("Drunkard11"))
				{
					p2Done = 2;
					lastSuccess = Time.time;
				}
			}
			if (snd.CheckAnyCommentTime(1f) && os.CheckGotShot(-1, 2870f, 2930f, 230f, 272f, false) != null && PlayVoice("Drunkard" + shootIndex))
			{
				// Reactions alternate between Drunkard9 and Drunkard10.
				shootIndex = ((shootIndex == 10) ? 9 : 10);
			}
			switch (talkIndex)
			{
			case 1:
				if (snd.CheckAnyCommentTime(0.5f) && PlayVoice("Drunkard1"))
				{
					talkIndex++;
				}
				break;
			case 2:
				if (snd.CheckAnyCommentTime(6f) && PlayVoice("Drunkard2"))
				{
					talkIndex++;
				}
				break;
			default:
				if (snd.CheckAnyCommentTime(4f) && PlayVoice("Drunkard" + talkIndex))
				{
					talkIndex++;
					if (talkIndex > 7)
					{
						talkIndex = 3;
					}
				}
				break;
			}
		}
		if (voice.source != null)
		{
			voice.source.panStereo = os.LimitVal((x - os.GetPlayerCenterX()) / 150f, -0.5f, 0.5f);
			// Volume falls to zero at 300 pixels, with vertical distance counted double; e.g. 150
			// pixels sideways gives 0.5 volume and a pan clamped to 0.5.
			voice.source.volume = Mathf.Clamp((300f - Mathf.Max(Mathf.Abs(x - os.GetPlayerCenterX()), Mathf.Abs(y - os.GetPlayerCenterY()) * 2f)) / 300f, 0f, 1f);
		}
		return isOK;
	}

	private bool PlayVoice(string inClip)
	{
		// No line starts while a player voice plays or while this voice still holds a source.
		if (snd.PlayerVoiceIsPlaying() || voice.source != null)
		{
			return false;
		}
		return snd.PlayVoice(inClip, voice);
	}

	private void CheckSign()
	{
		// A player must stand exactly at the sign's height and within 70 pixels.
		sign.interactOn = os.playerOnA && os.player.locY == y && Mathf.Abs(x - os.player.locX) < 70f;
		sign.interactOn2 = os.playerOnB && os.playerB.locY == y && Mathf.Abs(x - os.playerB.locX) < 70f;
	}

	public override void UpdateSigns()
	{
		sign.UpdateSignSprite();
	}
}
