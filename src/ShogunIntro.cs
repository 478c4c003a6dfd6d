using UnityEngine;

/// <summary>
/// Way into the Shogun fight at the end of 4-5: once a player passes activateX the music fades,
/// hunting stops and the screen fades out over 40 frames; then the "No1_Suspects" boss part
/// (4-5a) is loaded, as TroyToRiot and UnholyToElevator do for their areas.
/// </summary>
public class ShogunIntro : GeneralObject
{
	private string status;
	private int time;
	private int activateX = 8000;

	public ShogunIntro(Main inMain)
	{
		SetGeneralVars(inMain, 8000, 416);
		keepActive = true;
		status = "wait";
		time = 0;
	}

	public override bool FrameEvent()
	{
		if (status == "wait")
		{
			if (CheckActivate())
			{
				status = "fadeout";
				time = 0;
				os.StopEnemiesHuntMode();
				main.GetFade().FadeIn(null, 40);
			}
		}
		else if (status == "fadeout")
		{
			time++;
			snd.SetMusicVolume(1f - time / 40f);

			if (time == 50)
			{
				status = "done";
				os.gameValues.SetBossVersion("No1_Suspects");
				os.GoToBoss();
				snd.StopMusic();
				// Restored after stopping, so later music is not left muted by the fade.
				snd.SetMusicVolume(1f);
			}
		}

		return isOK;
	}

	/// <summary>
	/// In two-player games either player passing activateX starts the fade.
	/// </summary>
	private bool CheckActivate()
	{
		if (os.TwoActivePlayers())
		{
			return os.player.locX >= activateX || os.playerB.locX >= activateX;
		}
		return os.GetSingleActivePlayer().locX >= activateX;
	}
}
