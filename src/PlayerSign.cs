/*
 * Shows a sprite sign above one player, either the weapon sign of a pickup or a held "remote"
 * action sign, and animates it in and out. Start, SetPickup and the remote calls set the sprite
 * and a status string, and FrameEvent must be called each frame to advance that status through
 * fading in, waiting or fading out. While a remote sign is held, Stop brings the remote sign back
 * instead of fading out, until RemoteStop releases it. End hides the sign and clears
 * player.playerSignOn, and Kill destroys the GameObject for good.
 */
using System;
using UnityEngine;

public class PlayerSign
{
	private Main main;
	private Game game;
	private Gfx gfx;

	private int myRes;
	private string status;
	private Boing sizeBoing = new Boing(0.15f, 0.7f);

	private GameObject sign;
    private SpriteRenderer renderer;
    private Vector3 signPos;
    private Vector3 signScale;
    private float sizeVal;

    private Pickup pickup;
    private Player player;

    private int time;

    private bool holdRemote;
    private string remoteID;
    private bool remoteShow;

    public PlayerSign(Main inMain, Player inPlayer)
	{
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		player = inPlayer;

		myRes = gfx.myRes;

		sign = new GameObject("playerSign");
        sign.transform.parent = gfx.levelSprite.transform;
        renderer = sign.AddComponent<SpriteRenderer>();
		renderer.sortingLayerName = "GUI";
		renderer.sortingOrder = -10;

		// Hidden until Start or ShowRemote activates it.
		sign.SetActive(false);

		signPos = new Vector3(1f,1f,1f);
	}

	public void RemoteStart(string inID)
	{
		remoteID = inID;
		holdRemote = true;
		ShowRemote(false);
	}

	/// <summary>
	/// remoteShow is set even when inShow is false, so Stop treats a delayed remote sign as already
	/// showing.
	/// </summary>
	void ShowRemote(bool inShow = true)
	{
		remoteShow = true;
		renderer.sprite = gfx.GetSignGfx(remoteID, player.playerNr, "Action");
		sign.transform.localScale = gfx.resetVector;
		signScale = sign.transform.localScale;
		// Scale 0 makes the fade-in grow from nothing.
		SetScale(0f);
		player.playerSignOn = true;
		sign.SetActive(true);
		sizeBoing.Start(100f);
		status = "fadeIn";
		// The delayed case keeps the sign inactive for 40 frames, after which FrameEvent switches
		// it to fadeIn.
		if (!inShow)
		{
			time = 40;
			status = "waitFadeIn";
			sign.SetActive(false);
		}
	}

	public void RemoteStop()
	{
		remoteShow = false;
		remoteID = null;
		holdRemote = false;
		Stop();
	}
	
	public void Start(Pickup inPickup)
	{
		remoteShow = false;
		pickup = inPickup;
		renderer.sprite = gfx.GetWeaponSign(pickup.version, player.playerNr);
		sign.transform.localScale = gfx.resetVector;
		signScale = sign.transform.localScale;
		SetScale(0f);
		player.playerSignOn = true;
		sign.SetActive(true);
		sizeBoing.Start(100f);
		status = "fadeIn";
	}

	/// <summary>
	/// The scale is not reset here, so the sign re-bounces from whatever size the Boing curve gives
	/// next.
	/// </summary>
	public void SetPickup(Pickup inPickup)
	{
		remoteShow = false;
		pickup = inPickup;
		renderer.sprite = gfx.GetWeaponSign(pickup.version, player.playerNr);
		sizeBoing.Start(100f);
		status = "fadeIn";
	}

	public void Stop()
	{
		// A shown remote sign ignores Stop, and only RemoteStop can remove it.
		if (holdRemote && remoteShow) return;
        
		if (player == null)
		{
			status = "fadeOut";
			return;
		}

		if (player.playerSignOn)
		{
			// A pickup sign shown over a held remote sign is swapped back to the remote sign
			// instead of fading out.
			if (holdRemote)
			{
				ShowRemote();
				return;
			}
			status = "fadeOut";
		}
	}

	public void FrameEvent()
	{
		if (status == "fadeIn")
		{
			DoFadeIn();
		}
		else if (status == "fadeOut")
		{
			DoFadeOut();
        }
		else if (status == "waitFadeIn")
		{
			time--;
			if (time <= 0)
			{
				status = "fadeIn";
				sign.SetActive(true);
            }
        }
	}

	void DoFadeIn()
	{
		// Example: a Boing value of 40 gives sizeVal 0.6 and alpha (0.6 - 0.5) * 2 = 0.2, so the
		// sign stays invisible until half size.
		sizeVal = (100 - sizeBoing.FrameEvent()) / 100f;
		
		float alpha = 0f;
		if (sizeVal > 0.5f) alpha = Mathf.Clamp((sizeVal - 0.5f) * 2f, 0f, 1f);
		gfx.SetAlpha(renderer, alpha);
		
		SetScale(sizeVal);
        UpdatePos();
    }

	void DoFadeOut()
	{

		// Example: starting from 1, alpha is 0.75 at 0.95 and 0.5 at 0.9, and reaches 0 near 0.8,
		// while the shrinking takes about 21 frames to pass below 0 and call End.
		sizeVal -= 0.05f;
		SetScale(sizeVal);

        UpdatePos();

        float alpha = 0f;
		if (sizeVal > 0.8f) alpha = Mathf.Clamp((sizeVal - 0.8f) * 5f, 0f, 1f);
		gfx.SetAlpha(renderer, alpha);

        if (sizeVal < 0f) End();
	}

	void UpdatePos()
	{
        // Centres the sign on player.locX and puts its bottom 39 units above player.locY; renderer
        // bounds are divided by myRes to match the player's units.
        float posX = player.locX - ((renderer.bounds.size.x / myRes) / 2) - 0;
        float posY = (player.locY - 39) - (renderer.bounds.size.y / myRes);
        SetPos(posX, posY);
	}

	public void End()
	{
		sign.SetActive(false);
		if (player != null)
        {
            player.playerSignOn = false;
        }
        pickup = null;
	}

	/// <summary>
	/// After Kill the instance has no sign or player and must not be used again.
	/// </summary>
	public void Kill()
	{
		End();
		game.DestroyGameObject(sign);
        sign = null;
        player = null;
        pickup = null;
	}

	void SetScale(float inVal)
	{
		signScale.x = inVal;
		signScale.y = inVal;
		sign.transform.localScale = signScale;
	}

    void SetPos(float inX, float inY)
    {
        signPos.x = inX;
        // y is negated because the level's y grows downward while the transform's y grows upward.
        signPos.y = -inY;
        sign.transform.localPosition = signPos;
    }

    public void UpdateSprite()
    {
        // Does nothing when no pickup is shown.
        if (pickup == null || pickup.version == null) return;
        renderer.sprite = gfx.GetWeaponSign(pickup.version, player.playerNr);
    }
}
