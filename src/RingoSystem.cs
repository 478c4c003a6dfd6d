/*
 * Runs a train-top stage where three carts block the way along a row of 48 animated wheels, over a
 * scrolling ground strip and randomly spawned scenery. The status string picks what FrameEvent
 * does. In "carts", players must pass each cart in turn, and passing one blows it up, clearing its
 * tiles, wheels and nearby objects. Past finishX the status becomes "intro", run by RingoIntro,
 * and EndIntro then sets "play", where RingoRoadRage takes over each frame. Kill tears down the
 * sprites, the intro, the hidden area and RingoRoadRage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RingoSystem : GeneralObject
{
	public RingoSystem(Main inMain)
	{
		base.SetGeneralVars(inMain, 250, 250);
		this.keepActive = true;
		this.ringoRoadRage = new RingoRoadRage(this.main, this);
		this.wheelFrames = this.gfx.GetLevelGfxFrames("LevelObjects/Anims/level_3-5a", new int[]
		{
			0,
			1,
			2
		});
		this.snd.AddLevelClip("Explosion_Cart", "Audio/Effects/Effects/Explosion_Cart");
		this.wheels = new SpriteObject[48];
		for (int i = 0; i < 48; i++)
		{
			this.wheels[i] = new SpriteObject(this.main, "Wheel" + i);
			// Wheels sit 55 px apart, and each group of four gets a further 37 px gap: wheel 3 is
			// at 414, wheel 4 at 249 + 220 + 37 = 506.
			this.wheels[i].Start((float)(249 + i * 55 + i / 4 * 37), 269f, 0f, 0f, 0, "Level", 0, 0, 0, 4, false, 1f, 1f, 480);
			this.wheels[i].SetSprite(this.wheelFrames[0]);
			this.wheels[i].SetSortingOrder(1);
		}
		Sprite levelGfxFrame = this.gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-5a", 10);
		// Carts are placed only at the first three entries, since cartIndex never reaches 3 while
		// it is used to index here.
		this.cartsLocations = new int[]
		{
			744,
			1772,
			2543,
			2900
		};
		this.carts = new SpriteObject[3];
		for (int j = 0; j < 3; j++)
		{
			this.carts[j] = new SpriteObject(this.main, "carts" + j);
			this.carts[j].SetSprite(levelGfxFrame);
			this.carts[j].Start((float)this.cartsLocations[j], 256f, 0f, 0f, 0, "Level", 0, 0, 0, 4, false, 1f, 1f, 480);
		}
		// Sets material 2 on the 15 tiles at y 256 that start 16 px past each cart's x;
		// ExplodeCart later resets them to 0.
		for (int k = 0; k < 3; k++)
		{
			for (int l = 1; l < 16; l++)
			{
				this.os.SetTileMaterialFromLoc(this.cartsLocations[k] + l * 16, 256, 2);
			}
		}
		levelGfxFrame = this.gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-5a", 14);
		this.grounds = new SpriteObject[3];
		for (int m = 0; m < 3; m++)
		{
			this.grounds[m] = new SpriteObject(this.main, "ground" + m);
			this.grounds[m].SetSprite(levelGfxFrame);
			this.grounds[m].Start((float)(m * 512), 384f, 0f, 0f, 0, "Walls", 0, 0, 0, 4, false, 1f, 1f, 480);
			this.grounds[m].SetSortingOrder(100);
		}
		// grounds[1] and grounds[2] are children of grounds[0], so moving grounds[0] in FrameEvent
		// moves the whole strip.
		this.grounds[0].SetParent(this.gfx.levelGfx.transform, false);
		this.grounds[1].SetParent(this.grounds[0].GetTransform(), false);
		this.grounds[2].SetParent(this.grounds[0].GetTransform(), false);
		this.scenerySprites = this.gfx.GetLevelGfxFrames("LevelObjects/Anims/level_3-5a", new int[]
		{
			15,
			16,
			17,
			18,
			19,
			20
		});
		// Seven scenery slots share six sprites and start idle until FrameEvent spawns them.
		this.scenery = new SpriteObject[7];
		for (int n = 0; n < this.scenery.Length; n++)
		{
			this.scenery[n] = new SpriteObject(this.main, "scenery" + n);
		}
		this.status = "carts";
		// With no boss intro pending, the cart section is skipped and the intro starts in continue
		// mode.
		if (!this.os.gameValues.playBossIntro && !this.os.gameValues.DEV_simulateWaitBossIntro)
		{
			this.StartIntro(true);
		}
	}

	public override void ChangedPlayerNumber(int inCount)
	{
		this.ringoRoadRage.ChangedPlayerNumber(inCount);
	}

	public override void Kill()
	{
		this.KillIntro();
		// Hands the hidden area back to the level before the sprites are released.
		if (this.hiddenRect != Rect.zero)
		{
			this.os.RemoveHiddenAreaX(this.hiddenRect, 0);
			this.hiddenRect = Rect.zero;
		}
		this.wheelFrames = null;
		if (this.wheels != null)
		{
			for (int i = 0; i < this.wheels.Length; i++)
			{
				this.wheels[i].Kill();
			}
			this.wheels = null;
		}
		if (this.carts != null)
		{
			for (int j = 0; j < this.carts.Length; j++)
			{
				this.carts[j].Kill();
			}
			this.carts = null;
		}
		if (this.grounds != null)
		{
			for (int k = 0; k < this.grounds.Length; k++)
			{
				this.grounds[k].Kill();
			}
			this.grounds = null;
		}
		if (this.scenery != null)
		{
			for (int l = 0; l < this.scenery.Length; l++)
			{
				this.scenery[l].Kill();
			}
			this.scenery = null;
		}
		this.scenerySprites = null;
		this.ringoRoadRage.Kill();
		this.status = "killed";
		this.isOK = false;
	}

	public void KillIntro()
	{
		if (this.intro != null)
		{
			this.intro.Kill();
			this.intro = null;
		}
	}

	private void StartIntro(bool inContinue = false)
	{
		// Resets time so the intro's timing starts at zero; the game-time display is hidden.
		this.intro = new RingoIntro(this.main, this, inContinue);
		this.status = "intro";
		this.time = 0;
		this.os.hud.ShowGameTime(false);
	}

	public void EndIntro()
	{
		this.KillIntro();
		// From here FrameEvent hands each frame to ringoRoadRage instead of the cart logic.
		this.status = "play";
	}

	public override bool FrameEvent()
	{
		this.time++;
		for (int i = 0; i < this.scenery.Length; i++)
		{
			if (this.scenery[i].isActive)
			{
				// Active scenery drifts left by speedX; version 1 sprites bob 2 px around y 320,
				// one cycle about every 63 frames.
				this.scenery[i].SetPosX(this.scenery[i].x - this.scenery[i].speedX);
				if (this.scenery[i].version == 1)
				{
					this.scenery[i].SetPosY(320f + Mathf.Sin((float)this.scenery[i].time / 10f) * 2f);
				}
				this.scenery[i].time++;
				// Retired only once 100 px left of the camera's left edge and alive over 180
				// frames.
				if (this.scenery[i].x < this.os.camX / this.myRes - 100f && this.scenery[i].time > 180)
				{
					this.scenery[i].SetActive(false);
				}
			}
			else if (UnityEngine.Random.value < 0.01f)
			{
				// An idle slot has a 1% chance each frame to spawn 100 px beyond the camera's
				// right edge.
				this.scenery[i].SetActive(true);
				this.scenery[i].SetPos(this.os.camX / this.myRes + (float)this.os.camWidth + 100f, 320f);
				this.scenery[i].time = 0;
				this.scenery[i].version = 0;
				// A 20% spawn picks one of sprites 0 to 2, moving at 2 to 5.5 px per frame on
				// "Walls"; sprites 1 and 2 also bob.
				if (UnityEngine.Random.value < 0.2f)
				{
					int num = UnityEngine.Random.Range(0, 3);
					this.scenery[i].SetSprite(this.scenerySprites[num]);
					this.scenery[i].speedX = UnityEngine.Random.Range(2f, 5.5f);
					this.scenery[i].SetLayer("Walls");
					this.scenery[i].SetSortingOrder(i);
					if (num != 0)
					{
						this.scenery[i].version = 1;
					}
				}
				else
				{
					// Other spawns move at 20 px per frame using sprite 3, or sprite 5 at 30%, or
					// sprite 4 at 10% of the rest; sprite 5 draws on "Walls", the others behind on
					// "Level" with negative sorting orders.
					int num = 3;
					if (UnityEngine.Random.value < 0.3f)
					{
						num = 5;
					}
					else if (UnityEngine.Random.value < 0.1f)
					{
						num = 4;
					}
					this.scenery[i].SetSprite(this.scenerySprites[num]);
					this.scenery[i].speedX = 20f;
					if (num == 5)
					{
						this.scenery[i].SetLayer("Walls");
						this.scenery[i].SetSortingOrder(i);
					}
					else
					{
						this.scenery[i].SetLayer("Level");
						this.scenery[i].SetSortingOrder(-i - 2);
					}
				}
			}
		}
		this.groundTime += 20;
		// groundTime grows 20 per frame. With camera x 1000 and groundTime 1300 the strip sits at
		// 1000 - 300 % 512 = 700.
		this.grounds[0].SetPosX((float)(this.os.camX / this.myRes) - ((float)this.groundTime - (float)this.os.camX / this.myRes) % 512f);
		this.wheelTime++;
		// Every second frame, each remaining wheel steps through the three frames, offset by its
		// index so neighbours differ.
		if (this.wheelTime % 2 == 0)
		{
			for (int j = this.wheelStart; j < 48; j++)
			{
				this.wheels[j].SetSprite(this.wheelFrames[(this.wheelTime / 2 + j) % 3]);
			}
		}
		// A five-wheel bump of heights 269, 268, 267, 268, 269 moves one wheel toward lower
		// indices every 5 frames. At wheelTime 10 it covers wheels 45 down to 41, wrapping modulo
		// 48.
		this.wheels[47 - this.wheelTime / 5 % 48].SetPosY(269f);
		this.wheels[47 - (this.wheelTime / 5 + 1) % 48].SetPosY(268f);
		this.wheels[47 - (this.wheelTime / 5 + 2) % 48].SetPosY(267f);
		this.wheels[47 - (this.wheelTime / 5 + 3) % 48].SetPosY(268f);
		this.wheels[47 - (this.wheelTime / 5 + 4) % 48].SetPosY(269f);
		switch (this.status)
		{
		case "play":
			this.ringoRoadRage.FrameEvent();
			break;
		case "intro":
			this.intro.FrameEvent();
			this.ringoRoadRage.UpdateAnim();
			break;
		case "carts":
		{
			// A persistent level flag makes the epic music start only once.
			if (!this.os.levelPersistentFlags.Contains("ringoEpicStarted"))
			{
				this.snd.StartEpicMusic(true);
				this.os.levelPersistentFlags.Add("ringoEpicStarted");
			}
			// Player A is held on the ground until frame 120 and then gets up. At 150 a voice clip
			// plays, player changes are allowed and the timer starts.
			if (this.os.playerOnA)
			{
				if (this.time < 120)
				{
					this.os.player.time = 0;
					this.os.player.gameStatus = "getbackup";
					this.os.player.animNew = "frontdieground";
				}
				else if (this.time == 120)
				{
					this.os.player.time = 10;
					this.os.player.animNew = "getbackup";
				}
				else if (this.time == 150)
				{
					this.snd.PlayPlayerLevelClip(this.os.player, "special", true, true, true, "Ringo1", null);
					this.main.mainMenu.canChangePlayers = true;
					this.os.timerActive = true;
				}
			}
			// Player B follows the same pattern with its switch at frame 140.
			if (this.os.playerOnB)
			{
				if (this.time < 140)
				{
					this.os.playerB.time = 0;
					this.os.playerB.gameStatus = "getbackup";
					this.os.playerB.animNew = "frontdieground";
				}
				else if (this.time == 140)
				{
					this.os.playerB.time = 10;
					this.os.playerB.animNew = "getbackup";
				}
			}
			if (this.cartIndex == 3)
			{
				float furthestX = 0f;
				if (this.os.playerOnA && this.os.player.locX > furthestX)
				{
					furthestX = this.os.player.locX;
				}
				if (this.os.playerOnB && this.os.playerB.locX > furthestX)
				{
					furthestX = this.os.playerB.locX;
				}
				// Music fades from full at finishX - 350 to silent at finishX - 50. A player at
				// 2980 gives 1 - (2980 - 2830) / 300 = 0.5.
				this.snd.SetMusicVolume(Mathf.Clamp(1f - (furthestX - (float)(this.finishX - 350)) / 300f, 0f, 1f));
				if (this.CheckFinish())
				{
					// Clearing both flags means a later construction of this object goes straight
					// to the intro.
					this.os.gameValues.playBossIntro = false;
					this.os.gameValues.DEV_simulateWaitBossIntro = false;
					this.StartIntro(false);
					return this.isOK;
				}
			}
			else if (this.CheckCartProceed())
			{
				// Debris and four explosions are placed relative to the cart's x before the cart
				// is removed.
				this.snd.PlayLevelGameSound("Explosion_Cart", -0.5f, 1f);
				this.os.flyingObjects.StartLargeDebris(new Sprite[]
				{
					this.gfx.GetLevelGfxFrame("LevelObjects/Anims/level_3-5a", 11)
				}, this.cartsLocations[this.cartIndex], 208f, -3f, -2.5f, 1, 0, 8, 0, 0f);
				this.os.StartBigExplosion((float)this.cartsLocations[this.cartIndex] + 230f, 265f, 3, 0f, 0f, "Effects", false, 0, 0, 1f, true);
				this.os.StartBigExplosion((float)this.cartsLocations[this.cartIndex] + 200f, 250f, 1, 0f, 0f, "Effects", false, 0, 30, 1f, true);
				this.os.StartBigExplosion((float)this.cartsLocations[this.cartIndex] + 150f, 240f, 3, 0f, 0f, "Effects", false, 0, 40, 1f, true);
				this.os.StartBigExplosion((float)this.cartsLocations[this.cartIndex] + 160f, 200f, 3, 0f, 0f, "Effects", false, 0, 50, 1f, true);
				this.ExplodeCart(this.cartIndex);
			}
			break;
		}
		}
		return this.isOK;
	}

	private void RemoveWheels(int to)
	{
		// Deactivates wheels wheelStart to to - 1, and only the last four fly off as debris. From
		// 0 to 12 that is wheels 8 to 11.
		for (int i = this.wheelStart; i < to; i++)
		{
			if (i > to - 5)
			{
				this.os.flyingObjects.StartLargeDebris(new Sprite[]
				{
					this.wheels[i].GetSprite()
				}, this.wheels[i].x, this.wheels[i].y, -3f, -2f - UnityEngine.Random.value * 2f, 1, 0, 8, 0, 0f);
			}
			this.wheels[i].SetActive(false);
		}
		// Raising wheelStart keeps FrameEvent from animating the removed wheels.
		this.wheelStart = to;
	}

	private bool CheckCartProceed()
	{
		// With two players both must be 300 px past the cart; otherwise only the single active
		// player is checked.
		if (this.os.TwoActivePlayers())
		{
			if (this.os.player.locX > (float)this.cartsLocations[this.cartIndex] + 300f && this.os.playerB.locX > (float)this.cartsLocations[this.cartIndex] + 300f)
			{
				return true;
			}
		}
		else
		{
			Player singleActivePlayer = this.os.GetSingleActivePlayer();
			return singleActivePlayer.locX > (float)this.cartsLocations[this.cartIndex] + 300f;
		}
		return false;
	}

	private bool CheckFinish()
	{
		if (this.os.TwoActivePlayers())
		{
			// Unlike CheckCartProceed, either of two players reaching finishX ends the section.
			if (this.os.player.locX > (float)this.finishX || this.os.playerB.locX > (float)this.finishX)
			{
				return true;
			}
		}
		else
		{
			Player singleActivePlayer = this.os.GetSingleActivePlayer();
			return singleActivePlayer.locX > (float)this.finishX;
		}
		return false;
	}

	public void ExplodeCart(int index)
	{
		// Carts 0, 1 and 2 cut the wheel row to 12, 28 and 40; any other index removes no wheels.
		switch (index)
		{
		case 0:
			this.RemoveWheels(12);
			break;
		case 1:
			this.RemoveWheels(28);
			break;
		case 2:
			this.RemoveWheels(40);
			break;
		}
		if (this.hiddenRect != Rect.zero)
		{
			this.os.RemoveHiddenAreaX(this.hiddenRect, 0);
		}
		// Only one hidden area exists at a time, 256 px wide and ending 16 px past the cart's x.
		// For cart 0 it spans 504 to 760.
		this.hiddenRect = new Rect((float)(this.cartsLocations[index] - 256 + 16), 0f, 256f, 300f);
		this.os.AddHiddenAreaX(this.hiddenRect);
		// Sets the tiles marked in the constructor back to material 0.
		for (int i = 1; i < 16; i++)
		{
			this.os.SetTileMaterialFromLoc(this.cartsLocations[index] + i * 16, 256, 0);
		}
		this.os.flyingObjects.ClearBloodBetween(this.cartsLocations[index], this.cartsLocations[index] + 256);
		// Thirteen bombs, 20 px apart from the cart's x to x + 240, hurt only non-players.
		for (int j = this.cartsLocations[index]; j < this.cartsLocations[index] + 250; j += 20)
		{
			this.os.DoBeHurt(new Hurt.Bomb((float)j, 240f, 100, Hurt.Source.undefined, Hurt.Target.nonPlayers, -1f, false, false));
		}
		List<GeneralObject> list = this.os.objectArray;
		int k = 0;
		// count is read before the loop, so objects added during the calls are not visited.
		int count = list.Count;
		while (k < count)
		{
			list[k].EventCall("HideTrashBefore", new float[]
			{
				(float)this.cartsLocations[index] + 256f,
				256f
			});
			k++;
		}
		this.carts[index].SetActive(false);
		// After cart 2 this becomes 3, which switches FrameEvent to the finish check.
		this.cartIndex = index + 1;
		this.os.flyingObjects.ClearHoveringObjects();
	}

	public override bool EventCall(string inVer, params float[] inVal)
	{
		// When a second player joins, the bounty name is hidden by setting its alpha to 0; the
		// call always returns false.
		if (inVer == "p2added" && this.ringoRoadRage != null && this.ringoRoadRage.bountyName != null)
		{
			this.ringoRoadRage.bountyName.SetAlpha(0f);
		}
		return false;
	}

	public RingoIntro intro;

	public RingoRoadRage ringoRoadRage;

	private Sprite[] wheelFrames;

	private SpriteObject[] wheels;

	/// <summary>
	/// Index of the first wheel still on the train; lower ones have been removed.
	/// </summary>
	private int wheelStart;

	private SpriteObject[] carts;

	/// <summary>
	/// Next cart to explode, from 0 to 3; 3 means all are gone.
	/// </summary>
	private int cartIndex;

	private int[] cartsLocations;

	private SpriteObject[] grounds;

	private SpriteObject[] scenery;

	private Sprite[] scenerySprites;

	/// <summary>
	/// "carts", "intro", "play" or "killed".
	/// </summary>
	private string status;

	private int time;

	private int wheelTime;

	private int groundTime;

	/// <summary>
	/// Rect.zero means no hidden area is registered.
	/// </summary>
	private Rect hiddenRect = Rect.zero;

	/// <summary>
	/// X past which the cart section ends and the intro begins.
	/// </summary>
	private int finishX = 3180;
}
