/*
 * Holds a pickup's settings while it is off screen and spawns the real pickup once it comes near.
 * Start records the settings, preloads the graphic and parks the object on the game's inactive
 * list. Each IdleEvent call then checks screen range and, when in range, hands the stored values
 * to gfx.GetPickup and returns this placeholder through Kill.
 */
using UnityEngine;

public class PickupInactive : GeneralObject
{
	private string status;
	public string pickupVersion;
	private ScoreType pickupScore;
	private string pickupStatus;
	private int pickupAmmo;
	private int pickupDir;
	public PickupInactive(Main inMain):base()
	{
		SetGeneralVars(inMain, 0, 0);
		os = inMain.game;
	}
	public override void Kill()
	{
		// The status guard means gfx gets the object back only once per Start, since Start resets
		// status to "start".
		if (status == "killed")
		{
			return;
		}
		gfx.ReturnPickupInactive(this);
		status = "killed";
	}
	public void Start(string inVer, float inX, float inY, ScoreType inScore = ScoreType.None, string inStatus = "", int inAmmo = 0, int inDir = 1)
	{
		os = main.game;
		status = "start";
		pickupVersion = inVer;
		x = inX;
		y = inY;
		pickupScore = inScore;
		pickupStatus = inStatus;
		pickupAmmo = inAmmo;
		pickupDir = inDir;
		// The "frenzy" and "score" versions skip the level graphic preload.
		if (inVer != "frenzy" && inVer != "score")
		{
			gfx.GetLevelGfx("Pickups/" + inVer);
		}
		os.InactivateObject(this);
	}
	public override bool IdleEvent()
	{
		if (os.IsObjectInScreenRange(x, y, 0, 0))
		{
			gfx.GetPickup(pickupVersion, x, y, pickupScore, pickupStatus, pickupAmmo, pickupDir, 1f);
			Kill();
			return false;
		}
		return true;
	}
}
