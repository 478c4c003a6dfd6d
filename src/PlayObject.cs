/*
 * Base for per-frame play objects. FrameEvent reports whether the object should keep running, and
 * the other hooks do nothing unless overridden.
 */
using UnityEngine;

public class PlayObject
{
	protected Main main;
	public bool isOK = true;
	public virtual bool FrameEvent()
	{
		return isOK;
	}
	public virtual void Kill()
	{
	}
	public virtual bool Interact()
	{
		return false;
	}
	public virtual bool InteractOff()
	{
		return false;
	}
	public virtual void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer)
	{
	}
	public virtual bool EventCall(string inVer, params float[] inVal)
	{
		return false;
	}
}
