/*
 * Plays a short rat scene: the rat runs in to a spot, eats for a while, then runs back and
 * vanishes. Start places it and registers it with the game. Each FrameEvent call advances a timer
 * and runs the handler for the current status: wait, appear, idle, run, eat or disappear.
 * SetStatus resets the timers between states. Kill hides the sprite and marks the rat "killed", so
 * its next FrameEvent returns false.
 */
using System;
using UnityEngine;

public class Rat : PlayObject
{
	private Gfx gfx;
	private Game game;
	private string status;
	private int time;
	private int animTime;
	private Sprite[] frames;
	private SpriteObject sprite;
	private float toX;
	private float fromX;
	private int runTime;
	private bool leave;
	public Rat(Main inMain):base()
	{
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		sprite = new SpriteObject(main, "rat", null, 0, 0, null, "Level", 1000);
		status = "idle";
		time = 0;
	}
	public void Start(float inX, float inY, int inDir)
	{
		status = "appear";
		// The rat starts 120 units away on the side opposite inDir and stops 8 units short of inX.
		// It faces -inDir, so moving by minus its direction carries it toward toX.
		toX = inX - (float)(8 * inDir);
		fromX = inX - (float)(120 * inDir);
		sprite.SetPos(fromX, inY);
		sprite.SetDir(-inDir, false);
		sprite.SetSprite(null);
		game.ActivatePlayObject(this);
		status = "wait";
		// The negative time gives a random delay of 0 to 59 frames. FrameEvent counts it up until
		// DoWait sees zero.
		time = -UnityEngine.Random.Range(0, 60);
	}
	private void DoWait()
	{
		if (time >= 0)
		{
			sprite.SetActive(true);
			SetStatus("appear");
			leave = false;
		}
	}
	public void SetStatus(string inStatus)
	{
		time = 0;
		animTime = 0;
		status = inStatus;
	}
	public override bool FrameEvent()
	{
		// Both timers move before the status runs, so the first frame of each state sees animTime
		// 1.
		time++;
		animTime++;
		if (status == "appear")
		{
			DoAppear();
		}
		else if (status == "idle")
		{
			DoIdle();
		}
		else if (status == "run")
		{
			DoRun();
		}
		else if (status == "eat")
		{
			DoEat();
		}
		else if (status == "disappear")
		{
			DoDisappear();
		}
		else if (status == "wait")
		{
			DoWait();
		}
		else if (status == "killed")
		{
			return false;
		}
		return true;
	}
	private void DoAppear()
	{
		switch (animTime)
		{
			case 1:
			{
				Anim(606);
				break;
			}
			case 5:
			{
				Anim(605);
				break;
			}
			case 9:
			{
				Anim(602);
				break;
			}
		}
		if (time >= 15)
		{
			SetStatus("idle");
		}
	}
	private void DoIdle()
	{
		switch (animTime)
		{
			case 1:
			case 29:
			{
				Anim(608);
				break;
			}
			case 16:
			case 46:
			{
				Anim(607);
				break;
			}
		}
		if (time >= 55)
		{
			// The rat only eats when within 1 unit of its target. Otherwise it runs again, so it
			// can take several run and idle rounds to get there.
			if (Mathf.Abs(toX - sprite.x) < 1f)
			{
				SetStatus("eat");
			}
			else
			{
				SetStatus("run");
				runTime = 120 + (int)(game.GetRandomNumber() * 40f);
			}
		}
	}
	private void DoRun()
	{
		switch (animTime)
		{
			case 1:
			{
				Anim(602);
				break;
			}
			case 6:
			{
				Anim(603);
				break;
			}
			case 11:
			{
				Anim(604);
				break;
			}
			case 15:
			{
				// Setting animTime to 0 here makes the next frame 1 again, which loops the three
				// run frames.
				animTime = 0;
				break;
			}
		}
		sprite.SetPosX(sprite.x - (float)sprite.direction * UnityEngine.Random.Range(0.5f, 1f));
		if (leave)
		{
			if (Mathf.Abs(fromX - sprite.x) < 4f)
			{
				SetStatus("disappear");
			}
		}
		else
		{
			runTime--;
			// An outward run stops at the target or when runTime runs out. A run back has no time
			// limit and lasts until the rat is within 4 units of its start.
			if (Mathf.Abs(toX - sprite.x) < 2f || runTime < 1)
			{
				SetStatus("idle");
			}
		}
	}
	private void DoEat()
	{
		switch (animTime)
		{
			case 1:
			{
				Anim(609);
				break;
			}
			case 5:
			{
				Anim(610);
				break;
			}
			case 9:
			{
				Anim(611);
				break;
			}
			case 13:
			{
				animTime = 0;
				break;
			}
		}
		if (animTime == 5)
		{
			// A blood trail is added once per eating loop, on the same frame as the second eat
			// image.
			game.effects.AddEffect("bloodtrail", 4, sprite.x + UnityEngine.Random.Range(4f, 9f), sprite.y - UnityEngine.Random.Range(4f, 6f), 0f, 0f, 1, null, "Level", 1200);
		}
		if (time >= 80)
		{
			// After 80 frames the rat turns round and runs back toward fromX with leave set.
			sprite.SetDir(-sprite.direction, false);
			leave = true;
			SetStatus("run");
		}
	}
	private void DoDisappear()
	{
		switch (animTime)
		{
			case 1:
			{
				Anim(605);
				break;
			}
			case 6:
			{
				Anim(606);
				break;
			}
		}
		if (time >= 10)
		{
			Kill();
		}
	}
	private void Anim(int inFrame)
	{
		sprite.SetSprite(gfx.GetEffectFrame(inFrame));
	}
	public override void Kill()
	{
		Clear();
		ReturnRat();
	}
	private void Clear()
	{
		sprite.SetSprite(null);
		sprite.SetActive(false);
	}
	private void ReturnRat()
	{
		if (status != "killed")
		{
			status = "killed";
		}
	}
}
