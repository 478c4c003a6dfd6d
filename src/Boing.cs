/*
 * A one-dimensional damped spring: each FrameEvent call pulls pos toward dest (never assigned
 * here, so zero) until speed and distance both fall under 0.1, when pos snaps to dest and the
 * spring goes idle. Start or StartVeloc sets it running.
 */
using UnityEngine;

public class Boing
{
	private float stiff;
	private float pos;
	private float damp;
	private float veloc;
	private float dest;

	public Boing(float inStiff, float inDamp)
	{
		damp = inDamp;
		stiff = inStiff;
	}

	private string status = "idle";

	public void Reset()
	{
		status = "idle";
		pos = 0;
		return;
	}	
	
	public void Start(float inPos)
	{
		// A running spring ignores a new start that is nearer rest than its current offset.
		if (status == "run" && Mathf.Abs(pos) > Mathf.Abs(inPos)) return;
		status = "run";
		pos = inPos;
		veloc = 0;
	}	

	public void StartVeloc(float inVeloc, float inPos)
	{
		pos = inPos;
		veloc = inVeloc;
		status = "run";
	}

	public void SetValues(float inStiff, float inDamp)
	{
		damp = inDamp;
		stiff = inStiff;
		if (status == "run") veloc = 0;
	}

	public float FrameEvent()
	{
		if (status == "run")
		{
			veloc += (dest - pos) * stiff;
			veloc = veloc * damp;
			pos += veloc;
			if (Mathf.Abs(veloc) < 0.1 && Mathf.Abs(dest - pos) < 0.1)
			{
				pos = dest;
				status = "idle";
			}
		}
		return pos;
	}

	public bool IsDone()
	{
		if (status=="idle") return true;
		return false;
	}
}
