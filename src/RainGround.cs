/*
 * Adds ground splash effects along a horizontal span of ground while that span is on screen,
 * switching between idle and active as the camera moves.
 */
using System;
using UnityEngine;

public class RainGround : GeneralObject
{
	private int leftX;
	private int rightX;
	private int time;
	private int rainWidth;
	private int displayWidth;
	public RainGround(Main inMain, int inX1, int inX2, int inY):base()
	{
		SetGeneralVars(inMain, 0, 0);
		leftX = inX1;
		rightX = inX2;
		y = (float)inY;
		displayWidth = gfx.screenWidth / myRes;
		time = 0;
	}
	public override bool IdleEvent()
	{
		float num = os.camX / (float)myRes;
		if ((float)rightX > num && (float)leftX < num + (float)displayWidth)
		{
			os.ActivateObject(this);
			return false;
		}
		return true;
	}
	public override bool FrameEvent()
	{
		float num = os.camX / (float)myRes;
		if ((float)rightX < num || (float)leftX > num + (float)displayWidth)
		{
			os.InactivateObject(this);
			return false;
		}
		time--;
		if (time < 1)
		{
			// The span is clipped to the visible width, and the splash x is chosen at random
			// inside the clipped part.
			float num2 = (float)leftX;
			float num3 = (float)rightX;
			if ((float)leftX < num)
			{
				num2 = num;
			}
			if (num3 > num + (float)displayWidth)
			{
				num3 = num + (float)displayWidth;
			}
			float num4 = num3 - num2;
			int inX = (int)(num2 + num4 * UnityEngine.Random.value);
			// Wider visible parts splash more often. A width of 240 gives a 4 frame gap, and 300
			// or more gives the minimum of 3.
			time = 20 - (int)(num4 / 15f);
			if (time < 3)
			{
				time = 3;
			}
			os.effects.AddEffect("rainGround", 4, (float)inX, y, 0f, 0f, 1);
		}
		return isOK;
	}
}
