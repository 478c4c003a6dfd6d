/*
 * Plays the sewer level intro with one PlayerSewer per present player, each holding its player and
 * then walking them right. When every helper reports done, the object shows the engage message,
 * kills itself and clears isOK. Player 1 waits 50 frames and player 2 waits 80, so they set off
 * one after the other.
 */
using UnityEngine;

public class LevelIntroSewer : GeneralObject
{
	private const string RUN = "run";

	private bool p1on = true;
	private bool p2on = false;
	private PlayerSewer p1;
	private PlayerSewer p2;
	private string status;
	private SpriteObject foreground;

	public LevelIntroSewer(Main inMain) 
	{
		SetGeneralVars(inMain, 88, 400);
		keepActive = true;
		p1 = new PlayerSewer(main, os.player);
		
		if (os.playerOnB){
			p2 = new PlayerSewer(main, os.playerB);
			p2on = true;
		}
		
		status = RUN;
		foreground = new SpriteObject(main, "foreground", gfx.GetLevelGfxFrame("LevelObjects/Anims/level_2-3", 40), 49, 110, null, "Walls", 1, 1f, 1f, true);
	}

	public override void DoFrameEvent()
	{
		if (status == RUN){
			if (p1on){
				if (!p1.FrameEvent()) {
					p1on = false;
				}
			}
			if (p2on){
				if (!p2.FrameEvent()) {
					p2on = false;
				}
			}

			if (!p1on && !p2on) {
				os.showMessage.Show("EngageMessage");
				status = "done";
				Kill();
				isOK = false;
			}
		}
	}

	public override void Kill()
	{
		if (p1 != null) { p1.Kill(); p1 = null; }
		if (p2 != null) { p2.Kill(); p2 = null; }
		if (foreground != null){
			foreground.Kill();
			foreground = null;
		}
	}

	private class PlayerSewer
	{
		private int toX;
		private int time;
		private int waitTime;
		private float x;
		private float y;
		private string status;
		private Player player;
		private Main main;
		private Game game;

		public PlayerSewer(Main inMain, Player inPlayer){
			main = inMain;
			game = main.game;
			player = inPlayer;
			time = 0;
			status = "wait";
			waitTime = inPlayer.playerNr == 1 ? 50 : 80;
			time = 0;
			// Player 1 stops at 240 when two players are active, ahead of player 2's 210; a lone
			// player stops at 210.
			if (player.playerNr == 1 && game.TwoActivePlayers()){
				toX = 240;
			}else{
				toX = 210;
			}
		}

		public bool FrameEvent()
		{
			if (status == "wait"){
				time++;
				if (time == 1) player.StartLevelIntro(76, 144);
				if (time >= waitTime){
					status = RUN;
					player.IntroStartPlay(false, false);
					player.gameStatus = "moveright";
				}
			}else if (status == RUN){
				// Whichever player reaches toX first clears game.levelIntro. IntroStartPlay(true,
				// true) ends that player's intro, and returning false stops further calls.
				if (player.locX >= toX){
					game.levelIntro = false;
					player.IntroStartPlay(true, true);
					return false;
				}
			}
			return true;
		}

		public void Kill()
		{
			main = null;
			game = null;
			player = null;
		}
	}
}
