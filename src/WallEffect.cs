/*
 * A wall that waits for a nearby bomb. While active it is on the hurtable list; a bomb whose
 * centre is within range of a point 20 px above the wall's position starts the explosion, and the
 * wall then removes and disables itself.
 */
using UnityEngine;

// A wall that comes crashing down when a bomb explodes close to it.

public class WallEffect : GeneralObject
{	
	private ExplodingWall explodingWall;
	private bool isOn;
		
	public WallEffect (Main inMain, int inX, int inY, string inLevelName, int[] inFrames, Rect inRect, int inDir, int inGroundY)
	{
		SetGeneralVars (inMain, inX, inY);
		explodingWall = new ExplodingWall(main, gfx.GetLevelGfxFrames(inLevelName, inFrames), inRect, inDir, inGroundY);
	}

	public override void ActivateObject ()
	{
		if (!isOn) {
			isOn = true;
			os.AddCanBeHurt(this);
		}
	}
	
	public override void InactivateObject ()
	{
		if (isOn) {
			isOn = false;
			os.RemoveCanBeHurt(this);
		}
	}

	public override bool CheckBeHurt (Hurt.Standard inHurt)
	{
		if (inHurt.type == "bomb") {
			Hurt.Bomb hurt = (Hurt.Bomb)inHurt;
			// E.g. a bomb at (x+30, y-60) is 50 px away and triggers with a range of 60.
			float dist = Mathf.Sqrt(Mathf.Pow(inHurt.x - x,2f)+Mathf.Pow(inHurt.y - (y - 20f),2f));
			
			if (dist < hurt.range) {
				explodingWall.StartExplosion();
				// The reference is dropped so a later Kill does not stop the running explosion.
				explodingWall = null;
				keepInactive = false;
				isOK = false;
				InactivateObject();
				return true;
			}
		}
		return false;
	}

	public override void Kill ()
	{
		if (explodingWall != null) {
			explodingWall.Kill();
			explodingWall = null;
		}
	}
}
