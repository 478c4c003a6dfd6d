using UnityEngine;
using System;

public class EnemyPsychonautRock
{
	SpriteObject sprite;
	public float x;
	public float y;
	public float speedY;
	Main main;
	Game game;
	Effects effects;
	string status;
	int time;
	int animTime;
	int animNr;
	int animMax;
	int startY;
	int endY;
	/// <summary>
	/// Cleared for variants above 1. Those rocks spawn no flames, start no fire and make FrameEvent
	/// return false.
	/// </summary>
	bool canHurt = true;
	EnemyPsychonaut psychonaut;
	Sprite[] gfxArray;
	
	public EnemyPsychonautRock(Main inMain, EnemyPsychonaut inPsychonaut, int inNr, int inStartY = 160, int inEndY = 432)
	{
		main = inMain;
		game = main.game;
		effects = game.effects;
		
		sprite = new SpriteObject(main,"rock");
		status = "idle";
		startY = inStartY;
		endY = inEndY;
		psychonaut = inPsychonaut;
		
		string path = "LevelObjects/Anims/level_1-4";
		animMax = 4;
		// Variants 0 and 1 loop four frames. A higher inNr uses one frame at index 21+inNr, so 2
		// gives frame 23.
		if (inNr == 0)
		{
			gfxArray = main.gfx.GetLevelGfxFrames(path,new int[] {4,5,6,7});
		}
		else if (inNr == 1)
		{
			gfxArray = main.gfx.GetLevelGfxFrames(path,new int[] {8,9,10,11});
		}
		else if (inNr > 1)
		{
			gfxArray = main.gfx.GetLevelGfxFrames(path,new int[] {21+inNr});
			canHurt = false;
			animMax = 0;
		}
	}
	
	/// <summary>
	/// Until this is called, status stays idle and FrameEvent does nothing.
	/// </summary>
	public void Start(float inX, float inY, float inSpeedY)
	{
		x = inX;
		y = inY;
		speedY = inSpeedY;
		sprite.SetPos(x,y);
		sprite.SetSprite(gfxArray[0]);
		sprite.SetActive(true);
		
		status = "play";
	} 
	
	/// <summary>
	/// After each play step this returns canHurt, which tells the caller whether the rock is
	/// harmful. An idle rock returns false.
	/// </summary>
	public bool FrameEvent()
	{
		if (status == "idle")
		{
			return false;
		}
		else if (status == "play")
		{
			DoPlay();
		}
		
		return canHurt;
	}
	
	void DoPlay()
	{
		time++;
		// Gravity adds 0.02 per frame, so from a speed of 0 the rock moves 2 per frame after 100
		// frames.
		speedY += 0.02f;
		y += speedY;
		sprite.SetPosY(y);
		if (canHurt && time % 12 == 0)
		{
			effects.AddEffect("flame",3,UnityEngine.Random.Range(-16,16),-UnityEngine.Random.Range(2,8),0,0,1,sprite.sprite,"Effects");
		}
		
		if (y < startY)
		{
			// Fades in above startY: y of 100 gives alpha 0, 125 gives 0.5, and 150 gives 1.
			float alpha = game.LimitVal((y-100)/50f,0,1);
			sprite.SetAlpha(alpha);
		}
		
		animTime++;
		// Frames advance every fifth tick. With animMax 0, animNr resets to 0 each time.
		if (animTime > 4)
		{
			animTime = 0;
			animNr++;
			if (animNr >= animMax)
			{
				animNr = 0;
			}
			sprite.SetSprite(gfxArray[animNr]);
		}
		
		if (y >= endY)
		{
			sprite.SetActive(false);
			int debrisMax = 6;
			if (canHurt)
			{
				effects.AddAnim("psychloghit",(int)x,432,1,0,0);
				psychonaut.StartFire(x);
				psychonaut.PlayLogLandSound();
			}
			else
			{
				effects.AddAnim("psychdebrishit",(int)x,432,1,0,0);
				debrisMax = 1;
			}
			
			// Each pass throws one debris piece left and one right. A hurting rock throws 12
			// pieces and any other rock throws 2.
			for(int n = 0; n < debrisMax; n++)
			{
				game.flyingObjects.StartDebris(13,x+UnityEngine.Random.Range(-10f,10f),431-UnityEngine.Random.Range(0f,5f),UnityEngine.Random.Range(0.5f,0.9f),UnityEngine.Random.Range(-1,-0.5f), 10,0,360);
				game.flyingObjects.StartDebris(13,x+UnityEngine.Random.Range(-10f,10f),431-UnityEngine.Random.Range(0f,5f),-UnityEngine.Random.Range(0.5f,0.9f),UnityEngine.Random.Range(-1,-0.5f), 10,0,360);
			}
			
			// Going back to idle lets Start reuse the rock.
			status = "idle";
		}
	}
	
	/// <summary>
	/// The sprite is set to null here, so a second call skips it.
	/// </summary>
	public void Kill()
	{
		if (sprite != null)
		{
			sprite.Kill();
			sprite = null;
		}
		psychonaut = null;
	}
}
