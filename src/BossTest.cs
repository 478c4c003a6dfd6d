/*
 * Loads a boss sprite sheet, places one boss sprite at (980, 624), and advances it one frame every
 * five updates, looping frames 0 to 63, so the sheet needs at least 64 sprites.
 */
using UnityEngine;

public class BossTest : GeneralObject
{

	Sprite[] frames;

	SpriteObject boss;

	int time;
	int frameNr;
	

	public BossTest(Main inMain)
	{

		SetGeneralVars(inMain, 980, 624);

		frames = Resources.LoadAll<Sprite>("Enemies/BossTest");

		boss = new SpriteObject(main, "Boss");
		boss.Start(980, 624, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4, false, 1f, 1f, 480);
		boss.SetSprite(frames[0]);
	}

	public override bool FrameEvent()
	{
		time ++;
		if(time > 4)
		{
			time = 0;
			frameNr ++;
			if(frameNr > 63)
			{
				frameNr = 0;
			}
			boss.SetSprite(frames[frameNr]);
		}
		return true;
	}

	public override void Kill()
	{
		boss.Kill();
		boss = null;
	}


}
