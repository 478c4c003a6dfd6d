/*
 * Pays out a fixed score pool in Arcade mode. AddDamage totals damage per source during a frame.
 * FrameEvent turns the share of health removed by sources 1 and 2 into points, credits players 1
 * and 2, shows the sum times 10 through the callback, and clears those totals.
 */
using UnityEngine;

public class ScorePool
{
	public delegate void ScorePopup(int inVal);

	private Main main;

	private Game game;

	public int[] frameDamage = new int[4];

	public int remainingScore;

	private ScorePopup popupFunction;

	public ScorePool(Main inMain, int startScore, ScorePopup inPopupCallback)
	{
		main = inMain;
		game = main.game;
		remainingScore = startScore;
		popupFunction = inPopupCallback;
	}

	public void AddDamage(Hurt.Source inSource, int inDamage)
	{
		frameDamage[(int)inSource] += inDamage;
	}

	public void FrameEvent(int inHealth)
	{
		if (main.gameData.gameMode != GameMode.Arcade)
		{
			return;
		}
		if (frameDamage[1] > 0 || frameDamage[2] > 0)
		{
			int num = frameDamage[1] + frameDamage[2];
			// Example: remainingScore 100, inHealth 30 and source-1 damage 10 give 10/40 = 0.25,
			// so ceil(100 × 0.25 × 0.95) = 24 is paid, all to player 1 as 240.
			float num2 = (float)num / (float)(inHealth + num);
			int num3 = Mathf.CeilToInt((float)remainingScore * num2 * 0.95f);
			// At zero health the whole remainder is paid, so the pool empties on the kill.
			if (num3 > remainingScore || inHealth <= 0)
			{
				num3 = remainingScore;
			}
			if (num3 > 0)
			{
				int num4 = Mathf.RoundToInt((float)num3 * ((float)frameDamage[1] / (float)num));
				int num5 = num3 - num4;
				remainingScore -= num3;
				popupFunction(num3 * 10);
				if (num4 > 0)
				{
					game.AddToGameScore(1, num4 * 10);
				}
				if (num5 > 0)
				{
					game.AddToGameScore(2, num5 * 10);
				}
			}
			frameDamage[1] = 0;
			frameDamage[2] = 0;
		}
	}
}
