/*
 * Makes rain fall inside a fixed rectangle, but only while the camera view overlaps it. IdleEvent
 * waits for an overlap, takes drop sprites from a shared pool, scatters them and switches the
 * object to active. FrameEvent then moves the drops, and when the overlap ends it returns them to
 * the pool and goes back to idle.
 */
using System;
using UnityEngine;

public class RainArea : GeneralObject
{
	private Rect rainRect;
	private Rect camRect;
	private bool rainOn;
	private int rainLength;
	private SpriteObject[] rainArray;
	private int maxY;
	public RainArea(Main inMain, Rect inRainRect, int inVersion = 1):base()
	{
		SetGeneralVars(inMain, 0, 0);
		rainRect = inRainRect;
		maxY = (int)(rainRect.y + rainRect.height);
		camRect = new Rect(0f, 0f, (float)os.camWidth, (float)os.camHeight);
		// Ten drops are used per whole 64 units of width, kept between 10 and 30. Width 100 gives
		// 10, and width 320 gives 50, which is capped to 30.
		rainLength = os.LimitInt((int)rainRect.width / 64 * 10, 10, 30);
	}
	public override bool IdleEvent()
	{
		camRect.x = os.camX / (float)myRes;
		camRect.y = os.camY;
		if (os.Intersect(camRect, rainRect))
		{
			StartRain();
			os.ActivateObject(this);
			return false;
		}
		return true;
	}
	public override bool FrameEvent()
	{
		camRect.x = os.camX / (float)myRes;
		camRect.y = os.camY;
		if (!os.Intersect(camRect, rainRect))
		{
			StopRain();
			os.InactivateObject(this);
			return false;
		}
		else
		{
			DoRain();
		}
		return isOK;
	}
	private void StartRain()
	{
		rainOn = true;
		main.Trace("Start Rain!");
		rainArray = new SpriteObject[rainLength];
		SpriteObject newObj;
		for (int i = 0; i < rainLength; i++)
		{
			// The drops come from the shared pool and must all be handed back through StopRain.
			newObj = os.flyingObjects.GetRainFromPool();
			newObj.x = rainRect.x + rainRect.width * UnityEngine.Random.value;
			newObj.y = rainRect.y + rainRect.height * UnityEngine.Random.value;
			newObj.SetActive(true);
			newObj.UpdatePos();
			rainArray[i] = newObj;
		}
	}
	private void StopRain()
	{
		rainOn = false;
		main.Trace("StopRain!");
		SpriteObject newObj;
		for (int i = 0; i < rainLength; i++)
		{
			newObj = rainArray[i];
			os.flyingObjects.ReturnRainFromPool(newObj);
		}
		rainArray = null;
	}
	private void DoRain()
	{
		SpriteObject newObj;
		for (int i = 0; i < rainLength; i++)
		{
			newObj = rainArray[i];
			newObj.y += 12f;
			if (newObj.y > maxY)
			{
				// A drop that falls past the bottom moves up by the full height and gets a new
				// random x, so the number of drops stays the same.
				newObj.y -= rainRect.height;
				newObj.x = rainRect.x + rainRect.width * UnityEngine.Random.value;
			}
			newObj.UpdatePos();
		}
	}
	public override void Kill()
	{
		// The check avoids returning drops when none were taken and the array is null.
		if (rainOn)
		{
			StopRain();
		}
	}
}
