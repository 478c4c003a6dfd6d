/*
 * Each frame, tests whether the closest player's position lies inside `rect`. The first time it
 * does, shows the secret message and clears `isOK`, so `FrameEvent` returns false.
 */
using UnityEngine;

public class SecretFound : GeneralObject
{
	private Rect rect;
	private Vector2 point;

	public SecretFound(Main inMain, Rect inRect)
	{
		// Object position is the rect's center, which is also the point used to find the closest
		// player.
		SetGeneralVars(inMain, (int)inRect.center.x, (int)inRect.center.y);
		snd.AddLevelClip("SecretFound", "Audio/Messages/SecretFound");
		rect = inRect;
		point = new Vector2(0f, 0f);
	}

	public override bool FrameEvent()
	{
		Player closestPlayer = os.GetClosestPlayer(x, y, true);
		point.x = closestPlayer.locX;
		point.y = closestPlayer.locY;
		if (rect.Contains(point))
		{
			os.showMessage.Show("SecretFound", 0);
			isOK = false;
		}
		return isOK;
	}
}
