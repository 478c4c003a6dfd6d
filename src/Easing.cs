/*
 * Tweens a value from a start to an end, one step per FrameEvent call, over a fixed number of
 * calls. It uses a quadratic ease in, ease out or ease in-out, or a linear curve; ease in-out is
 * chosen when Start gets no curve flag.
 */
using UnityEngine;

public class Easing {
	
	public int time = 0;
	public float startVal;
	public float endVal;
	float change = 0;
	public int duration;
	bool linear = false;
	bool easeIn = false;
	bool easeOut = false;
	bool easeInOut = false;
	
	/// <summary>
	/// With duration 0 a new tween is already done, so FrameEvent returns inVal.
	/// </summary>
	public Easing(float inVal = 0) {
		endVal = inVal;
		duration = 0;
		change = 0;
		startVal = inVal;
		time = 0;
	}
	
	public void Start(float inStart, float inEnd, int inDuration, bool inLinear = false, bool inEaseIn = false, bool inEaseOut = false) {
		time = 0;
		
		startVal = inStart;
		endVal = inEnd;
		
		change = endVal - startVal;
		duration = inDuration;
		
		linear = inLinear;
		easeIn = inEaseIn;
		easeOut = inEaseOut;
		
		easeInOut = false;
		
		if (!linear && !easeIn && !easeOut) {
			easeInOut = true;
		}
	}
	
	/// <summary>
	/// Retargets mid-tween; time is kept, so the curve continues toward the new end.
	/// </summary>
	public void UpdateEndValue(float inEnd) {
		endVal = inEnd;
		change = endVal - startVal;
	}

	public void UpdateStartValue(float inStart) {
		startVal = inStart;
		change = endVal - startVal;
	}

	public bool IsDone() {
		return time == duration;
	}

	public float FrameEvent() {
		if (time == duration) return endVal;
		
		time++;
		
		// If several flags are set, ease in wins over ease out, and ease out over linear.
		if (easeInOut) {
			return EaseInOut (time, startVal, change, duration);
		}
		else if (easeIn) {
			return EaseIn (time, startVal, change, duration);
		}
		else if (easeOut) {
			return EaseOut (time, startVal, change, duration);
		}
		else
		{
			return Linear (time, startVal, change, duration);
		}
	}
	
	//---
	
	private float EaseInOut(int t, float b, float c, float d)
	{
		// Quadratic up to the midpoint, then mirrored: with d 10, t 5 returns b + c/2 and t 10
		// returns b + c.
		float progress = t / (d/2);
		if (progress < 1) {
			return c/2*progress*progress + b;
		}
		progress = -c/2 * ((progress-1)*(progress-3) - 1) + b;
		return progress;
	}
	
	private float EaseIn(int t, float b, float c, float d)
	{
		float progress = t / d;
		return c*progress*progress + b;
	}
	
	private float EaseOut(int t, float b, float c, float d)
	{
		float progress = t / d;
		return -c *progress*(progress-2) + b;
	}
	
	private float Linear(int t, float b, float c, float d)
	{
		// This is float division because d is a float, even though t is an int.
		return c*t/d + b;
	}
}
