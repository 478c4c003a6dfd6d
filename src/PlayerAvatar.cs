/*
 * Drives the on-screen body of one player. The legs and the top are two separate sprite
 * GameObjects under the level sprite, with a swap-weapon overlay attached to the top, plus an
 * emoticon and an eight-point health bar. UpdateTiles loads the legs and main-gun sheets when this
 * slot's character changes. The remaining weapon sheets are then loaded by InitTiles steps 1 to 9,
 * either at once or after handing the player to game.StartInitPlayer; initiated becomes true only
 * at step 9. Positions are stored with y negated, so callers pass y growing downward. Color and
 * visibility changes are applied to legs, top and swap weapon together.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAvatar
{
	private Main main;

	private Gfx gfx;

	private Game game;

	private Player player;

	/// <summary>
	/// 1 shows swap frame 0 at the legs order plus swapWeaponSort; 2 shows swap frame 1 one order
	/// below the legs. SetTopFrame switches between them.
	/// </summary>
	public int swapWeaponVer = 1;

	public bool swapWeaponOn;

	/// <summary>
	/// Sorting-order offset of the swap weapon from the legs in version 1, replaced by
	/// StartSwapWeapon.
	/// </summary>
	private int swapWeaponSort = -1;

	public SpriteObject swapWeapon;

	private Sprite[] swapWeaponFrames;

	public int frameNr;

	public GameObject playerTop;

	public SpriteRenderer topRenderer;

	public GameObject playerLegs;

	public SpriteRenderer legsRenderer;

	public Sprite[] topSprites;

	public Sprite[] legsSprites;

	private Dictionary<string, Sprite[]> weaponDict;

	public Vector3 playerPos;

	/// <summary>
	/// Local position of the top with y negated; z keeps the value captured in the constructor.
	/// </summary>
	private Vector3 topPos;

	private Vector3 normalVector;

	private Vector3 flipVector;

	public Emoticon emoticon;

	public int emoX = 27;

	public int emoY = 5;

	public int startEmoX = 27;

	public int startEmoY = 5;

	public int emoDir = 1;

	public int emoTime;

	private int dir = 1;

	private bool hurtOn = true;

	/// <summary>
	/// Extra downward shift of the legs, -3 for legs frames 46 and 47 and 0 otherwise, added to y
	/// in SetPlayerPos.
	/// </summary>
	public int frameAddY;

	/// <summary>
	/// Character name whose sheets are loaded; UpdateTiles compares it to skip reloading the same
	/// character.
	/// </summary>
	private string spriteVersion;

	private bool healthbarOn = true;

	/// <summary>
	/// Current eased bar height above player.locY, moved toward toHealthY + 7 by SetHealthbarPos.
	/// </summary>
	private float healthY = 40f;

	private float toHealthY = 40f;

	private SpriteObject healthBg;

	private SpriteObject[] healthPoint;

	/// <summary>
	/// Horizontal offset of the health bar from the legs x, set in UpdateMaxHealth.
	/// </summary>
	private float healthX;

	private bool useTint;

	/// <summary>
	/// Last tint applied; -1 makes the next comparison in SetPlayerPos differ unless game.GetTint
	/// itself returns -1.
	/// </summary>
	private int tint = -1;

	public bool initiated;

	public PlayerAvatar(Player inPlayer, Main inMain, int inVer)
	{
		main = inMain;
		gfx = main.gfx;
		game = main.game;
		player = inPlayer;
		normalVector = new Vector3(1f, 1f, 1f);
		flipVector = new Vector3(-1f, 1f, 1f);
		// Legs and top are siblings under the level sprite, not parent and child, so every move
		// writes both transforms.
		playerLegs = new GameObject("PlayerLegs " + player.playerNr);
		legsRenderer = playerLegs.AddComponent<SpriteRenderer>();
		playerLegs.transform.parent = gfx.levelSprite.transform;
		playerLegs.transform.localScale = normalVector;
		playerTop = new GameObject("PlayerTop " + player.playerNr);
		topRenderer = playerTop.AddComponent<SpriteRenderer>();
		playerTop.transform.parent = gfx.levelSprite.transform;
		playerTop.transform.localScale = normalVector;
		// Capturing the starting local positions lets later moves change only x and y while
		// keeping z.
		topPos = playerTop.transform.localPosition;
		playerPos = playerLegs.transform.localPosition;
		swapWeapon = new SpriteObject(main, "swap", null, 0, 0, playerTop.transform, "Player", -1);
		SetSortingLayer("Player");
		// Gives the legs order 0, the top 2 and the swap weapon -1 with the default sort offset.
		SetLayerNr(0);
		emoticon = new Emoticon(main, null, 2);
		healthBg = new SpriteObject(main, "healthbg", null, 0, 0, gfx.levelSprite.transform, "GUI", 10, 1f, 1f, false);
		healthPoint = new SpriteObject[8];
		for (int i = 0; i < healthPoint.Length; i++)
		{
			healthPoint[i] = new SpriteObject(main, "healthpoint" + i, null, 0, 0, healthBg.GetTransform(), "GUI", 11, 1f, 1f, false);
		}
		// Mamba's emoticon rests two units lower in y than the other characters'.
		if (player.character == Character.Mamba)
		{
			startEmoY = 3;
		}
		else
		{
			startEmoY = 5;
		}
		emoX = startEmoX;
		emoY = startEmoY;
	}

	public void InitLevel()
	{
		// The tint flag is copied per level; resetting tint to -1 makes the next SetPlayerPos
		// apply a fresh tint.
		useTint = game.useTint;
		if (!useTint)
		{
			topRenderer.color = new Color(1f, 1f, 1f);
			legsRenderer.color = topRenderer.color;
			swapWeapon.renderer.color = topRenderer.color;
		}
		else
		{
			tint = -1;
		}
		PlayerShow();
	}

	/// <summary>
	/// Toggles renderers, then reactivates the GameObjects and resets colors, so any hurt flicker
	/// or hit color is cleared.
	/// </summary>
	public void PlayerShow(bool inVal = true)
	{
		topRenderer.enabled = inVal;
		legsRenderer.enabled = inVal;
		swapWeapon.renderer.enabled = inVal;
		SetNoHurt();
		SetNormalColor();
	}

	/// <summary>
	/// Blinks by flipping all three renderers to the opposite of the top's current state.
	/// </summary>
	public void PlayerFlash()
	{
		if (topRenderer.enabled)
		{
			topRenderer.enabled = false;
			legsRenderer.enabled = false;
			swapWeapon.renderer.enabled = false;
		}
		else
		{
			topRenderer.enabled = true;
			legsRenderer.enabled = true;
			swapWeapon.renderer.enabled = true;
		}
	}

	public void SetSortingLayer(string inString)
	{
		legsRenderer.sortingLayerName = inString;
		topRenderer.sortingLayerName = inString;
		swapWeapon.SetLayer(inString);
	}

	public int GetLayerNr()
	{
		return legsRenderer.sortingOrder;
	}

	/// <summary>
	/// The top always sorts two above the legs; with inNr 10 and the default offset -1, the swap
	/// weapon gets 9.
	/// </summary>
	public void SetLayerNr(int inNr)
	{
		legsRenderer.sortingOrder = inNr;
		topRenderer.sortingOrder = inNr + 2;
		swapWeapon.SetSortingOrder(inNr + swapWeaponSort);
	}

	/// <summary>
	/// Toggles hurtOn and activates or deactivates the GameObjects. SetNoHurt does not update
	/// hurtOn, so the next toggle flips from hurtOn's last value.
	/// </summary>
	public void FlashNoHurt()
	{
		hurtOn = !hurtOn;
		playerLegs.SetActive(hurtOn);
		playerTop.SetActive(hurtOn);
		swapWeapon.SetActive(hurtOn);
	}

	public void SetNoHurt(bool inOn = true)
	{
		playerLegs.SetActive(inOn);
		playerTop.SetActive(inOn);
		swapWeapon.SetActive(inOn);
	}

	public void SetNormalColor()
	{
		// With tinting, the tint-aware normal color is used so level lighting is not overwritten.
		if (useTint)
		{
			gfx.SetNormalTintColor(legsRenderer);
			gfx.SetNormalTintColor(topRenderer);
			gfx.SetNormalTintColor(swapWeapon.renderer);
		}
		else
		{
			gfx.SetNormalColor(legsRenderer);
			gfx.SetNormalColor(topRenderer);
			gfx.SetNormalColor(swapWeapon.renderer);
		}
	}

	public void SetPickupColor()
	{
		gfx.SetPickupColor(legsRenderer);
		gfx.SetPickupColor(topRenderer);
		gfx.SetPickupColor(swapWeapon.renderer);
	}

	public void SetHitColor()
	{
		gfx.SetHitColor(legsRenderer);
		gfx.SetHitColor(topRenderer);
		gfx.SetHitColor(swapWeapon.renderer);
	}

	public void SetRedColor()
	{
		gfx.SetRedColor(legsRenderer);
		gfx.SetRedColor(topRenderer);
		gfx.SetRedColor(swapWeapon.renderer);
	}

	public void UpdateTiles(bool inInstant = false)
	{
		bool flag = false;
		// Slot 1 reads player1Character and any other slot reads player2Character. A call with an
		// unchanged character returns before touching any sprites.
		if (player.playerNr == 1)
		{
			if (spriteVersion != main.gameData.player1Character.ToString())
			{
				flag = true;
			}
			spriteVersion = main.gameData.player1Character.ToString();
		}
		else
		{
			if (spriteVersion != main.gameData.player2Character.ToString())
			{
				flag = true;
			}
			spriteVersion = main.gameData.player2Character.ToString();
		}
		if (!flag)
		{
			return;
		}
		// A new dictionary drops the previous character's sheets; clearing initiated marks loading
		// as incomplete until step 9.
		weaponDict = new Dictionary<string, Sprite[]>();
		initiated = false;
		weaponDict.Add("maingun", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/MainGun"));
		topSprites = weaponDict["maingun"];
		legsSprites = Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Legs");
		emoticon.SetPortrait(spriteVersion, player.playerNr - 1);
		frameNr = 0;
		game.surgeryVehicle.SetPlayerSprite(player.playerNr, legsSprites);
		// Starting pose is legs frame 8 with main-gun frame 0.
		legsRenderer.sprite = legsSprites[8];
		topRenderer.sprite = topSprites[0];
		if (!inInstant)
		{
			game.StartInitPlayer(player);
			return;
		}
		// Instant mode calls InitTiles with 1, 2, … until step 9 sets initiated, loading every
		// sheet in this call.
		int num = 0;
		while (!initiated)
		{
			num++;
			InitTiles(num);
		}
	}

	/// <summary>
	/// Each step adds a few sheets. Dictionary.Add throws on a key already present, so each step
	/// must run once per reload. Numbers other than 1 to 9 add nothing.
	/// </summary>
	public void InitTiles(int inNr)
	{
		switch (inNr)
		{
		case 1:
			weaponDict.Add("m60", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/M60"));
			weaponDict.Add("ak47", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/AK47"));
			weaponDict.Add("m2", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/M2"));
			weaponDict.Add("arcadegun", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/ArcadeGun"));
			break;
		case 2:
			weaponDict.Add("sawedoff", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/SawedOff"));
			weaponDict.Add("law", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/LAW"));
			weaponDict.Add("flamer", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Flamer"));
			break;
		case 3:
			weaponDict.Add("thumper", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Thumper"));
			weaponDict.Add("baseball", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Baseball"));
			weaponDict.Add("crowbar", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Crowbar"));
			break;
		case 4:
			weaponDict.Add("hockeystick", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Hockeystick"));
			weaponDict.Add("minigun", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Minigun"));
			weaponDict.Add("aug", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/SteyrAUG"));
			break;
		case 5:
			weaponDict.Add("pounder", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/LilPounder"));
			weaponDict.Add("howitzer", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/PortableHowitzer"));
			weaponDict.Add("grenadelauncher", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/GrenadeLauncher"));
			break;
		case 6:
			weaponDict.Add("blaster", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Blaster"));
			weaponDict.Add("gatlinglaser", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/GatlingLaser"));
			weaponDict.Add("wrench", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Wrench"));
			break;
		case 7:
			weaponDict.Add("autoshotgun", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/AutomaticShotgun"));
			weaponDict.Add("stratocaster", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Stratocaster"));
			weaponDict.Add("katana", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Katana"));
			break;
		case 8:
			weaponDict.Add("katanamono", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/KatanaMono"));
			weaponDict.Add("wallgun", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/WallGun"));
			weaponDict.Add("mac", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Mac"));
			break;
		case 9:
			weaponDict.Add("shotgun", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Shotgun"));
			weaponDict.Add("uzi", Resources.LoadAll<Sprite>("Players/" + spriteVersion + "/Uzi"));
			// Chooses the top sheet for the player's current weapon; the indexer throws if
			// GetWeaponName returns a name not loaded above.
			topSprites = weaponDict[main.gameValues.GetWeaponName(player.weaponId)];
			initiated = true;
			break;
		}
	}

	public void SetWeapon(string inVer)
	{
		// An unknown name keeps the current sheet. The top sprite itself only changes on the next
		// SetTopFrame.
		if (weaponDict.ContainsKey(inVer))
		{
			topSprites = weaponDict[inVer];
		}
		if (swapWeaponOn && swapWeaponVer == 2)
		{
			swapWeapon.SetSprite(swapWeaponFrames[1]);
			swapWeapon.SetSortingOrder(legsRenderer.sortingOrder - 1);
		}
		frameNr = 0;
		player.ResetLastMeleeHit();
	}

	public void SetTopFrame(int inNr)
	{
		topRenderer.sprite = topSprites[inNr];
		frameNr = inNr;
		if (!swapWeaponOn)
		{
			return;
		}
		// The swap weapon sits at 23, 24 plus a per-frame offset. Top frames 12, 13, 14 and 16
		// move it behind the legs using swap frame 1. For example, frame 13 in version 1 switches
		// to version 2 at legs order minus 1.
		int[] array = gfx.swapWeaponPos[inNr];
		swapWeapon.SetPos(23 + array[0], 24 + array[1]);
		if (inNr == 12 || inNr == 13 || inNr == 14 || inNr == 16)
		{
			if (swapWeaponVer == 1)
			{
				swapWeaponVer = 2;
				swapWeapon.SetSprite(swapWeaponFrames[1]);
				swapWeapon.SetSortingOrder(legsRenderer.sortingOrder - 1);
			}
		}
		else if (swapWeaponVer == 2)
		{
			swapWeaponVer = 1;
			swapWeapon.SetSprite(swapWeaponFrames[0]);
			swapWeapon.SetSortingOrder(legsRenderer.sortingOrder + swapWeaponSort);
		}
	}

	public void StartSwapWeapon(Sprite[] inFrames, int inSortingOrder)
	{
		swapWeaponOn = true;
		swapWeaponFrames = inFrames;
		swapWeapon.SetSprite(swapWeaponFrames[0]);
		// SetTopFrame runs before swapWeaponSort is replaced, so if it reverts to version 1 it
		// uses the old offset; the next line reapplies the new one.
		SetTopFrame(0);
		swapWeaponSort = inSortingOrder;
		swapWeapon.SetSortingOrder(legsRenderer.sortingOrder + swapWeaponSort);
	}

	public void EndSwapWeapon()
	{
		// swapWeaponVer is left as it was; SetTopFrame corrects it on the next frame after a later
		// StartSwapWeapon.
		swapWeaponOn = false;
		swapWeaponFrames = null;
		swapWeapon.SetSprite(null);
	}

	public void SetVictoryFrame(int inNr)
	{
		// Victory poses are taken from the legs sheet starting at index 73 but drawn on the top
		// renderer.
		topRenderer.sprite = legsSprites[73 + inNr];
	}

	public void SetLegsFrame(int inNr)
	{
		legsRenderer.sprite = legsSprites[inNr];
		if (inNr == 46 || inNr == 47)
		{
			frameAddY = -3;
		}
		else
		{
			frameAddY = 0;
		}
	}

	public void SetPlayerPos(float inX, float inY, float inTopX, float inTopY)
	{
		if (useTint)
		{
			// Tint is sampled 24 units above the feet and only reapplied when it changes; legs and
			// swap weapon copy the top's color.
			int tint = game.GetTint(inX, inY - 24f);
			if (tint != this.tint)
			{
				this.tint = tint;
				game.SetTint(topRenderer, tint);
				legsRenderer.color = topRenderer.color;
				swapWeapon.renderer.color = topRenderer.color;
			}
		}
		playerPos.x = inX;
		playerPos.y = 0f - (inY + (float)frameAddY);
		// The top is offset by 26 toward the facing side: with inX 100 and inTopX 0, top x is 74
		// facing right (dir 1) and 126 facing left (dir -1).
		topPos.x = inX + inTopX - 26f * (float)dir;
		topPos.y = 0f - (inY + inTopY - 43f);
		// Makes the emoticon bob: an even integer part of inTopY lifts it one unit above
		// startEmoY, an odd one restores it, and SetPos is called only on change.
		if ((int)inTopY % 2 == 0)
		{
			if (emoY == startEmoY)
			{
				emoY--;
				emoticon.SetPos(emoX, emoY);
			}
		}
		else if (emoY != startEmoY)
		{
			emoY = startEmoY;
			emoticon.SetPos(emoX, emoY);
		}
		playerTop.transform.localPosition = topPos;
		playerLegs.transform.localPosition = playerPos;
		if (healthbarOn)
		{
			SetHealthbarPos();
		}
	}

	public float GetPlayerTopY()
	{
		// Negates back to the callers' downward y.
		return 0f - topPos.y;
	}

	public void SetTopPos(float inX, float inY)
	{
		topPos.x = inX;
		topPos.y = 0f - inY;
		playerTop.transform.localPosition = topPos;
	}

	public void SetPlayerPosX(float inX, float inTopX)
	{
		playerPos.x = inX;
		topPos.x = inX + inTopX - 26f * (float)dir;
		playerTop.transform.localPosition = topPos;
		playerLegs.transform.localPosition = playerPos;
		if (healthbarOn)
		{
			SetHealthbarPos();
		}
	}

	public void SetPlayerDir(int inDir)
	{
		dir = inDir;
		// Any direction other than 1 mirrors both halves; the emoticon is updated only when the
		// direction changes.
		if (dir == 1)
		{
			playerLegs.transform.localScale = normalVector;
			playerTop.transform.localScale = normalVector;
		}
		else
		{
			playerLegs.transform.localScale = flipVector;
			playerTop.transform.localScale = flipVector;
		}
		if (dir != emoDir)
		{
			emoDir = dir;
			emoticon.SetDir(emoDir);
		}
	}

	public void UpdateMaxHealth()
	{
		// A start health of 7 shifts the bar 2 units further left than other values.
		if (player.startHealth == 7)
		{
			healthX = -15f;
		}
		else
		{
			healthX = -13f;
		}
		Sprite inSprite = null;
		int num = 0;
		int num2 = player.startHealth;
		// Start health picks the background, the point sprite and the point width num. Points are
		// spaced num + 1 apart from x 1: for 8, num 2 gives 1, 4, 7, …; for 5, num 4 gives 1, 6,
		// 11, …. Other values than 1, 3, 5, 6, 7 and 8 keep the old background and give null point
		// sprites spaced 1 apart.
		if (num2 != 8)
		{
			if (num2 != 6)
			{
				if (num2 != 7)
				{
					if (num2 != 5)
					{
						switch (num2)
						{
						case 1:
						case 3:
							healthBg.SetSprite(game.hud.GetGfxFrame(146));
							inSprite = game.hud.GetGfxFrame(147);
							num = 7;
							break;
						}
					}
					else
					{
						healthBg.SetSprite(game.hud.GetGfxFrame(144));
						inSprite = game.hud.GetGfxFrame(145);
						num = 4;
					}
				}
				else
				{
					healthBg.SetSprite(game.hud.GetGfxFrame(150));
					inSprite = game.hud.GetGfxFrame(152);
					num = 3;
				}
			}
			else
			{
				healthBg.SetSprite(game.hud.GetGfxFrame(151));
				inSprite = game.hud.GetGfxFrame(152);
				num = 3;
			}
		}
		else
		{
			healthBg.SetSprite(game.hud.GetGfxFrame(148));
			inSprite = game.hud.GetGfxFrame(149);
			num = 2;
		}
		for (int i = 0; i < healthPoint.Length; i++)
		{
			healthPoint[i].SetSprite(inSprite);
			healthPoint[i].SetPosX(1 + (num + 1) * i);
		}
	}

	private void SetHealthbarPos()
	{
		// In stored coordinates the gap equals 43 - inTopY + frameAddY. A gap between 36 and 60
		// targets 43 and anything else targets 33, and the bar eases toward target plus 7 above
		// player.locY.
		float num = topPos.y - playerPos.y;
		if (num < 36f || num > 60f)
		{
			toHealthY = 33f;
		}
		else
		{
			toHealthY = 43f;
		}
		healthY = game.SmoothTo(healthY, toHealthY + 7f, 3f, 0.2f);
		healthBg.SetPos(playerPos.x + healthX, player.locY - healthY - 1f);
	}

	public void StartHealthbar(int inHealth, bool inHurt = false, bool inGain = false)
	{
		healthBg.SetActive(true);
		healthbarOn = true;
		healthBg.SetFade(1f);
		for (int i = 0; i < healthPoint.Length; i++)
		{
			// Shows the first inHealth points; 3 shows points 0 to 2, and values of 8 or more show
			// all eight.
			healthPoint[i].SetActive(inHealth > i);
		}
		SetHealthbarPos();
		if (inHurt)
		{
			HurtHealthbar();
		}
		if (inGain)
		{
			GainHealthbar();
		}
	}

	public void EndHealthbar()
	{
		// Colors are reset before hiding so the next StartHealthbar begins from the normal color.
		NormalHealthbar();
		healthBg.SetActive(false);
		for (int i = 0; i < healthPoint.Length; i++)
		{
			healthPoint[i].SetActive(false);
		}
		healthbarOn = false;
	}

	public void FadeOutHealthbar(float inVal)
	{
		// Only the background receives the fade value; the position keeps tracking the player
		// while fading.
		healthBg.SetFade(inVal);
		SetHealthbarPos();
	}

	public void GainHealthbar()
	{
		gfx.SetPickupColor(healthBg.renderer);
		for (int i = 0; i < healthPoint.Length; i++)
		{
			gfx.SetPickupColor(healthPoint[i].renderer);
		}
	}

	public void HurtHealthbar()
	{
		gfx.SetHitColor(healthBg.renderer);
		for (int i = 0; i < healthPoint.Length; i++)
		{
			gfx.SetHitColor(healthPoint[i].renderer);
		}
	}

	public void NormalHealthbar()
	{
		gfx.SetNormalColor(healthBg.renderer);
		for (int i = 0; i < healthPoint.Length; i++)
		{
			gfx.SetNormalColor(healthPoint[i].renderer);
		}
	}

	public void Kill()
	{
		// A second call finds playerLegs null and returns without touching the already released
		// objects.
		if (!(playerLegs != null))
		{
			return;
		}
		topRenderer.sprite = null;
		legsRenderer.sprite = null;
		if (swapWeapon != null)
		{
			swapWeapon.Kill();
			swapWeapon = null;
		}
		game.DestroyGameObject(playerLegs);
		playerLegs = null;
		legsSprites = null;
		legsRenderer = null;
		game.DestroyGameObject(playerTop);
		playerTop = null;
		topSprites = null;
		topRenderer = null;
		emoticon.Kill();
		emoticon = null;
		for (int i = 0; i < healthPoint.Length; i++)
		{
			healthPoint[i].Kill();
		}
		healthPoint = null;
		healthBg.Kill();
		healthBg = null;
	}
}
