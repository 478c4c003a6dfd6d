using UnityEngine;

/// <summary>
/// Opens a level that starts fresh (Game.InitLevel makes one when no checkpoint is set). Levels
/// with their own opening get it: the fence on 1-3, the escalator on 2-2, the sewer on 2-3, the
/// elevator on 3-2 and 4-2, the ladder on 4-1 and the racing cars on each area's fifth level.
/// Everywhere else each player's car is parked at the level start and the hunter steps out and
/// runs in. Boss parts (5a, 5b) are opened by their own systems, so nothing is added there.
/// </summary>
public class LevelIntro : GeneralObject
{
	private LevelIntroDefaultCar car1;
	private LevelIntroDefaultCar car2;
	private bool car1on;
	private bool car2on;

	public LevelIntro(Main inMain)
	{
		SetGeneralVars(inMain, 0, 0);
		keepActive = true;

		if (main.devLevelName.Contains("5a_") || main.devLevelName.Contains("5b_")) { return; }

		int area = main.gameData.areaNr + 1;
		int level = main.gameData.levelNr + 1;
		Player player = os.player;

		os.levelIntro = true;

		if (area == 1 && level == 3) { os.AddLevelObject(new LevelIntroFence(main)); return; }
		if (area == 2 && level == 2) { os.AddLevelObject(new LevelIntroEscalator(main)); return; }
		if (area == 2 && level == 3) { os.AddLevelObject(new LevelIntroSewer(main)); return; }
		if ((area == 3 && level == 2) || (area == 4 && level == 2)) { os.AddLevelObject(new LevelIntroElevator(main, area)); return; }
		if (area == 4 && level == 1) { os.AddLevelObject(new LevelIntroLadder(main)); return; }
		if (area <= 4 && level == 5) { os.AddLevelObject(new LevelIntroRacing(main, player.startX, player.startY, area, level)); return; }

		// The car is parked 40 left of the start, so the hunter steps out and runs to the start;
		// player 2's car parks 80 further left and its hunter stops 30 short of player 1.
		car1 = new LevelIntroDefaultCar(main, main.gameData.player1Character, 0, player, player.startX - 40, player.startY, player.startX);
		car1on = true;
		if (os.playerOnB)
		{
			car2 = new LevelIntroDefaultCar(main, main.gameData.player2Character, 0, os.playerB, player.startX - 120, player.startY, player.startX - 30, 10);
			car2on = true;
		}
		os.ActivateObject(this);
	}

	public override void DoFrameEvent()
	{
		if (car1on && !car1.FrameEvent()) { car1on = false; }
		if (car2on && !car2.FrameEvent()) { car2on = false; }

		// Once both timelines end, any car still parked hands over to its crate.
		if (!car1on && !car2on)
		{
			car1.StartCarCrate();
			if (car2 != null) { car2.StartCarCrate(); }
			os.showMessage.Show("EngageMessage");
			Kill();
			isOK = false;
		}
	}

	public override void Kill()
	{
		if (car1 != null) { car1.Kill(); car1 = null; }
		if (car2 != null) { car2.Kill(); car2 = null; }
		car1on = car2on = false;
	}
}
