using UnityEngine;

/// <summary>
/// Police robot standing guard beside the officers on 1-1. It idles on a two-frame loop with a
/// blinking light and turns to face the nearest player.
/// </summary>
public class PoliceRobot : GeneralObject
{
	private Sprite[] frames;
	private SpriteObject robot;
	private SpriteObject light;
	private int time;

	public PoliceRobot(Main inMain)
	{
		SetGeneralVars(inMain, 1456, 432);
		SetMargins(64, 64);

		frames = gfx.GetLevelGfx("LevelObjects/Anims/level1-1police");
		robot = new SpriteObject(main, "policerobot", frames[40], (int)x, (int)y, null, "Enemies3", 0, 1f, 1f, false);
		light = new SpriteObject(main, "policerobotlight", frames[42], 0, -40, robot.GetTransform(), "Enemies3", 1, 1f, 1f, false);
		robot.SetDir(-1, false);
	}

	public override void ActivateObject()
	{
		robot.SetActive(true);
		light.SetActive(true);
	}

	public override void InactivateObject()
	{
		robot.SetActive(false);
		light.SetActive(false);
	}

	public override void DoFrameEvent()
	{
		time++;
		// Idle loop of 40 frames, the light blinking every 15.
		robot.SetSprite(frames[time % 40 < 20 ? 40 : 41]);
		light.SetVisible(time % 30 < 15);

		Player player = os.GetClosestPlayer(x, y, true);
		robot.SetDir(player.locX < x ? -1 : 1, false);
	}

	public override void Kill()
	{
		if (robot != null)
		{
			light.Kill();
			light = null;
			robot.Kill();
			robot = null;
		}
		frames = null;
	}
}
