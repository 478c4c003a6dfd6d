/*
 * Steps through a checkpoint restart one frame per Update: optional dev loader, then a game-ready
 * wait, sound init and game restart, then a wait for level objects, and finally play starts and
 * the music resumes. Each wait steps time back so the same step is retried next frame.
 */
using UnityEngine;

public class RestartFromCheckpoint : MonoBehaviour {

	private Main main;
	private Game game;
	private int time;
	private string status;

	public void Init(Main inMain)
	{
		main = inMain;
        game = main.game;

        time = 0;
		status = "run";
	}

	void Update ()
	{
		if (status == "run")
		{
			time++;
			if (time == 1)
			{
				// In dev mode this switches status away from run, which pauses Update until
				// ContinueFromDevLoader; step 2 follows after that.
				CheckDevLoader();
                
                main.game.CheckAddPlayerTwo();
            }
			else if (time == 2)
			{
				if (!main.game.IsGameReady(true))
				{
					time = 1;
					return;
				}
				
				main.snd.InitGameSound(true);
                game.RestartGame(true);
			}                        

            else if (time == 3)
			{
				if (!game.IsGameReady(true))
				{
					time = 2;
					return;
				}
				
				if (!game.levelObjectsLoaded) {
					time = 2;
					return;
				}

				if (main.devMode)
				{
					main.devLoader.Kill();
				}
			}
			else
			if (time == 4)
			{
				StartToGame();
			}
		}
		else
		if (status == "toGame")
		{
            time++;
            if (time == 1) {
                main.snd.ContinueMusic();

                status = "done";
                main.EndRestartFromCheckPoint();

                // References are dropped once control is handed back to Main.
                main = null;
                game = null;
            }
		}
	}

	public void StartToGame()
	{
		main.gamepad.Reset();
		game.StartPlayGame();
		status = "toGame";
		time = 0;
	}

	void CheckDevLoader()
	{
		if (main.devMode)
		{
			status = "waitDevLoader";
			main.StartDevLoader();
		}
	}

	public void ContinueFromDevLoader()
	{
		status = "run";
	}
}
