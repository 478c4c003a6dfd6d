/*
 * An elevator at a fixed position with its own sounds turned off. Starting it also starts the
 * linked UnholyToElevator after the base start, and Kill drops that link.
 */
using UnityEngine;

public class UnholyElevator : Elevator
{
	UnholyToElevator unholyToElevator;

	public UnholyElevator(Main inMain, UnholyToElevator inUnholyToElevator) : base()
	{
		SetVars(inMain, 3840, 944, -160, 0, false, 0.5f, false);
		unholyToElevator = inUnholyToElevator;
		audioEnabled = false;
	}


	public override void StartElevator()
	{
		base.StartElevator();

		if (unholyToElevator != null) {
			unholyToElevator.StartElevator();
		}
	}


	public override void Kill()
	{
		unholyToElevator = null;
		base.Kill();
	}
}
