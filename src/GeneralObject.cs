/*
 * Base class for level objects. It holds shared references, the position and the rules that decide
 * when an object runs. IdleEvent activates the object once the object or its optional trigger
 * point enters screen range: it registers the object with the game and then calls the
 * ActivateObject hook. FrameEvent then runs DoFrameEvent each frame while the object is in range.
 * Once it is out of range, FrameEvent calls InactivateObject and either hands the object back to
 * the game or kills it. Subclasses override the virtual hooks and set triggerOn and the margins in
 * their constructors.
 */
using UnityEngine;

public class GeneralObject {
	public bool isOK = true;
	public bool keepInactive = true;
	//
	public string moveVersion = "";
	//
	protected Main main;
	protected Game os;
	protected Gfx gfx;
	protected Snd snd;
	protected int myRes;
	//
	public float x;
	public float y;
	public float yOffset;
	public int objNr;
	public int health;
	public bool keepActive = false;
	public bool isHostile = false;
	public bool noAim = false;
	//
	protected bool triggerOn = false;
	protected int triggerX = 0;
	protected int triggerY = 0;
	protected bool activated = false;
	protected int marginX = 0;
	protected int marginY = 0;
	public Rect hitRect;
	//
	public bool appear = false;
	//
	protected void SetGeneralVars (Main inMain, int inX, int inY) {
		main = inMain;
		os = main.game;
		gfx = main.gfx;
		snd = main.snd;
		myRes = gfx.myRes;
		x = inX; y = inY;
		// moveVersion holds the runtime type name, such as "FireTrap".
		moveVersion = GetType().Name;
	}
	protected void SetTrigger(int inX, int inY) {
		triggerOn = true; triggerX = inX; triggerY = inY;
	}
	protected void SetMargins(int inX, int inY) {
		marginX = inX; marginY = inY;
	}
	public void SetObjNr(int inObjNr) {
		objNr = inObjNr;
	}
	
	public virtual void ActivateObject() {}
	public virtual void InactivateObject() {}
	public virtual void DoFrameEvent() {}
	public virtual void Kill() {}
	public virtual void CheckMoveObject(float inTempX, float inTempY, float inX, float inY, Player inPlayer) {}
	public virtual bool CheckBeHurt(Hurt.Standard inHurt) {return false;}
	public virtual int GetAim(int inPlayerDir, float inPlayerX, float inPlayerY, bool inNotClose = false) {return 0;}
	public virtual void StartFromCheckpoint() {}
	public virtual float GetX() {return x;}
	public virtual float GetY() {return y;}
	public virtual int GetDir() {return 1;}
	public virtual bool Interact(int inPlayerNr) {return false;}
	public virtual bool InteractOff() {return false;}
	public virtual bool EventCall(string inVer, params float[] inVal) {return false;}
	public virtual void StopHuntMode() {}
	public virtual void PlayersDead() {}
	public virtual void StartFromAnim(string inId) {}
	public virtual void PlayerSlideToCover(Player inPlayer, float inX, float inY) {}
	public virtual void ChangedPlayerNumber(int inCount) {}
	public virtual void UpdateSigns() {}
	
	/// <summary>
	/// Returns true only while the object is not activated and neither its position nor, with
	/// triggerOn, its trigger point lies within range.
	/// </summary>
	public virtual bool IdleEvent() {
		if (activated == true) {
			return false;
		}
		if (os.IsObjectInScreenRange(x, y, marginX, marginY)) {
			if (activated == false) {
				activated = true;
				os.ActivateObject(this);
				ActivateObject();
			}
			return false;
		} else if (triggerOn == true && os.IsObjectInScreenRange(triggerX, triggerY, marginX, marginY)) {
			if (activated == false) {
				activated = true;
				os.ActivateObject(this);
				ActivateObject();
			}
			return false;
		}
		return true;
	}
	public virtual bool FrameEvent() {
		bool doFrameEvent = false;
		if (os.IsActiveObjectInScreenRange(x, y, marginX, marginY)) {
			doFrameEvent = true;
		} else if (triggerOn == true && os.IsActiveObjectInScreenRange(triggerX, triggerY, 0, 0)) {
			doFrameEvent = true;
		}
		//
		if (doFrameEvent == false && keepActive == false) {
			activated = false;
			InactivateObject();
			//
			if (keepInactive) {
				os.InactivateObject(this);
			} else {
				Kill();
			}
			//
			return false;
		}
		DoFrameEvent();
		//
		if (isOK == false) {
			activated = false;
		}
		
		return isOK;
	}
}
