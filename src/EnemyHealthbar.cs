/*
 * Draws an enemy health bar as two sprites, a background and a fill whose X scale carries the
 * health fraction. A normal bar follows the enemy: SetHealth or Show activates it and restarts a
 * 50-frame countdown, and FrameEvent runs that down, shrinking the bar over its last 5 frames and
 * hiding it at zero. A boss bar is pinned to the screen by StartBossBar and ticked by
 * BossFrameEvent instead. An armor share splits the fill into an armor phase and a health phase
 * with different sprites.
 */
using UnityEngine;

public class EnemyHealthbar
{
	private Main main;
	private Gfx gfx;
	private Game game;

	public SpriteObject healthbarBg;
	public SpriteObject healthbar;
	public bool active;


	private int myRes;
	private int scale = 1;
	private int healthWidth = 60;
	private float healthY = 3.0f;
	private int time;
	private int hitInt;

	public bool isBoss;
	public bool healthbarTop;
	public int topOffset;

	private bool useArmor;
	private float armorPercent;
	public bool armorOn;



    public EnemyHealthbar(Main inMain, int inVersion = 0, float inArmorPercent = 0)
	{
		main = inMain;
		gfx = main.gfx;
		game = main.game;
		myRes = gfx.myRes;
		healthWidth = game.hud.GetHealthbarWidth(inVersion)-1;
        // topOffset is set from the requested version before armor forces version 6.
        if(inVersion != 0 && inVersion != 6)
            topOffset = 6;

		if (inArmorPercent > 0)
		{
			useArmor = true;
			armorOn = true;
			armorPercent = inArmorPercent;
			inVersion = 6;
		}


		healthbarBg = new SpriteObject(main, "healthbarbg");
		healthbarBg.Start(0, 0, 0, 0, 0, "Enemies1", 0, 0, 0, 4);
		healthbarBg.SetSortingOrder(20);
		healthbarBg.SetSprite(game.hud.GetHealthbarBg(inVersion));


		healthbar = new SpriteObject(main, "healthbar");
		healthbar.Start(0, 0, 0, 0, 0, "Enemies1", 0, 0, 0, 4);
		healthbar.SetSortingOrder(22);
		healthbar.SetSprite(game.hud.GetHealthbar(inVersion));
        healthbar.SetScaleX(healthWidth);

        healthbarBg.SetActive(false);
        healthbar.SetActive(false);
    }

    public void UpdateHealthbarVersion(int inVersion)
    {
        healthbar.SetSprite(game.hud.GetHealthbar(inVersion));
    }

    public void StartBossBar(bool onTop)
	{
		isBoss = true;

		healthbarBg.SetSprite(game.hud.GetGfx("bossbg"));
		SetBossBarTop(onTop);

		// Boss bars scale with myRes, and their fill is 138 units wide.
		scale = myRes;
		healthWidth = 138;
		healthY = 6.0f;

		healthbarBg.SetScaleX(scale);
        healthbarBg.SetParent(null);
        healthbar.SetParent(null);
		// Centers the 150-unit background: a half-width of 75, times myRes.
		int tempX = gfx.screenWidth/2 - 75*gfx.myRes;
		healthbarBg.SetPos(tempX, 14*gfx.myRes);
		healthbar.SetPos(tempX+6*gfx.myRes, 17*gfx.myRes);
	}

	public void SetBossBarTop(bool onTop)
	{
		if(onTop)
			SetLayer("Menu");
		else
			SetLayer("GUI");
		healthbarTop = onTop;
	}

	public void SetAlpha(float inVal)
	{
		healthbarBg.SetAlpha(inVal);
		healthbar.SetAlpha(inVal);
	}

	public void SetLayer(string inLayer)
	{
		healthbarBg.SetLayer(inLayer);
		healthbar.SetLayer(inLayer);
		// Fill sorts above background in both layers.
		healthbarBg.SetSortingOrder(-20);
		healthbar.SetSortingOrder(-15);
	}

	public void Kill()
	{
        // A second Kill finds healthbarBg null and returns at once.
        if (healthbarBg == null)
            return;

		healthbarBg.Kill();
		healthbarBg = null;
        healthbar.Kill();
        healthbar = null;

		main = null;
		gfx = null;
		game = null;
	}

	public void SetHealth(float inPart, bool inHit = false)
	{
		if(active == false)
		{
			active = true;
            if (isBoss == true && main.gameData.HideHud == true)
            {
				healthbar.SetActive(false);
				healthbarBg.SetActive(false);
            }
            else
			{
				healthbar.SetActive(true);
				healthbarBg.SetActive(true);
			}
		}
		if(inHit)
		{
			gfx.SetHitColor(healthbar.renderer);
			// The fill shows the hit color for 3 frames, counted down in FrameEvent or
			// BossFrameEvent.
			hitInt = 3;
		}
		SetPart(inPart, 50, false);
	}

	public void Show(float inPart, float inX, float inY, bool inHit = false)
	{
		SetHealth(inPart, inHit);
		if(isBoss)
			return;
		SetPos(inX, inY + topOffset - healthY);
	}

	public void SetPart(float inPart, int inTime = 50, bool inCountUp = false)
	{
        //inPart == healthbar width == float % of health
		if(useArmor && inCountUp == false && inPart > 0)
		{
			// inPart is the share of total health, and armor is its top armorPercent: with 0.25
			// armor, 0.9 shows 1-0.1/0.25 = 0.6 of the armor bar, and at 0.6 the armor is gone and
			// the health bar shows 0.6/0.75 = 0.8.
			if(armorOn)
			{
				if(inPart <= 1-armorPercent)
				{
					armorOn = false;
					if (isBoss == false)
						healthbarBg.SetSprite(game.hud.GetHealthbarBg(0));
					healthbar.SetSprite(game.hud.GetHealthbar(0));
					inPart /= 1-armorPercent;
				}
				else
					inPart = 1-(1-inPart)/armorPercent;
			}
			else
				inPart /= 1-armorPercent;
		}

		healthbarBg.SetScaleY(scale);
        healthbar.SetScaleY(scale);
		// Width is inPart*healthWidth*scale + scale, so 0.5 of 59 at scale 1 gives (int)30.5 = 30;
		// exactly 0 hides the fill.
		if(inPart == 0)
            healthbar.SetScaleX(0);
		else
			healthbar.SetScaleX((int)(inPart*healthWidth*scale + scale));

		time = inTime;
	}

	public void SetPos(float inX, float inY)
	{
        // Centers on inX; the fill sits one unit right of the background.
        healthbarBg.SetPos(inX - healthWidth/2, inY);
        healthbar.SetPos(inX - healthWidth/2 + 1, inY);
    }

	public void Hide()
	{
        if (active == false)
            return;
		healthbar.SetActive(false);
		healthbarBg.SetActive(false);
		active = false;
	}

    public void HideBar()
    {
        healthbar.SetActive(false);
    }

    public void BossFrameEvent()
	{
		if(hitInt > 0)
		{
			hitInt--;
			if(hitInt == 0)
				gfx.SetNormalColor(healthbar.renderer);
		}
		if(healthbarTop)
		{
			// A top boss bar moves down to the GUI layer once there are no blackbars, or once
			// their top bar sits clear above it and is not fading in.
			if(main.blackbars == null || (main.blackbars.top.renderer.bounds.min.y >= healthbarBg.renderer.bounds.max.y
			   && main.blackbars.status != "fadeIn"))
			{
				SetBossBarTop(false);
			}
		}
	}

    public void FrameEvent(float inX, float inY)
	{
        if (active == false)
            return;
        float hideY = healthY;
		time--;
		if(hitInt > 0)
		{
			hitInt--;
			if(hitInt == 0)
				gfx.SetNormalColor(healthbar.renderer);
		}
		// Over the last 5 frames, height and lift shrink together: time 4 gives 0.8 scale and
		// 0.8*healthY lift.
		if(time < 5)
		{
			hideY = ((float)time/5)*healthY;
			healthbarBg.SetScaleY((float)time/5);
			healthbar.SetScaleY((float)time/5);
		}
		SetPos(inX, inY + topOffset - hideY);
		if(time == 0)
			Hide();
	}
}
