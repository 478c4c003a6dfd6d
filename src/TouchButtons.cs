/*
 * Builds on-screen touch controls: a virtual joystick plus five buttons. It places them from
 * stored preferences or from screen-relative defaults, and turns touches into key flags on Game.
 * Init must run first. SetActive then creates the controls, either directly or through
 * SetVisible(true). An external caller runs GetInput each frame, which routes every touch by phase
 * to the nearest control. Update drives the fades, the automatic show and hide, and the
 * throw-button shine. Each control records the finger holding it in touchId, and that links a
 * later move or end of that finger back to the control.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouchButtons : MonoBehaviour
{
	/// <summary>
	/// Starting at -1 means the first SetVer call always loads sprites.
	/// </summary>
	public int ver = -1;

	public bool active;

	public bool visible;

	public bool blackBarHide;

	public bool levelDoneHide;

	public bool fade;

	public bool fadeIn;

	public Main main;

	public Gfx gfx;

	public Game game;

	/// <summary>
	/// Keyed by "jump", "shoot", "throw", "action", "dash" and "joystick". The two dictionaries
	/// below hold the defaults used when no preference overrides them.
	/// </summary>
	private Dictionary<string, StandardTouchButton> touchButtons = new Dictionary<string, StandardTouchButton>();

    private Dictionary<string, Vector2> standardPosition = new Dictionary<string, Vector2>();

	private Dictionary<string, float> standardScale = new Dictionary<string, float>();

	public float buttonAlpha = 0.6f;

	public float buttonVolume = 0.5f;

	/// <summary>
	/// Copied from gfx.cm. Positions and hit radii are multiples of it.
	/// </summary>
	public float cm;

	public Vector3 buttonScale;

	/// <summary>
	/// The same 232 divides cm in SetActive to form buttonScale, and clickPadding matches the 2
	/// added to the radius in GetClosestTouchButton.
	/// </summary>
	public const int buttonBaseSize = 232;

	public const float clickPadding = 2f;

	public int fadeTime;

	/// <summary>
	/// Picks the throw sprite pair as 17 + 2*id and 18 + 2*id, so the default of 1 gives sprites 19
	/// and 20.
	/// </summary>
	private int throwId = 1;

	private bool actionActive;

	/// <summary>
	/// Frame countdown for the throw button. StartCoolDown sets it to 50 and EndCoolDown sets it to
	/// 20.
	/// </summary>
	private int throwShineTime;

	private float throwShineScale;

	/// <summary>
	/// Set when the jump finger slides onto another button, so that sliding back re-presses jump.
	/// </summary>
	private bool jumpReleased;
    StandardTouchJoyStick joystick;

    public Sprite[] buttonSprites;
    private Vector2 touchPos;

    public void SetGame(Game inGame)
	{
		game = inGame;
	}

	public void Init(Main inMain)
	{
		main = inMain;
		gfx = main.gfx;
		// Stays disabled, so Update does not run, until SetActive has built the controls.
		base.enabled = false;
	}

	public void SetActive()
	{
		// A missing key gives 0 and a stored value is clamped to 0..2. Because the dictionary is
		// still empty here, the UpdateSprites call inside SetVer returns at once.
		SetVer((!main.preferences.HasKey("touchButtonVer")) ? 0 : Mathf.Clamp(main.preferences.GetInt("touchButtonVer"), 0, 2));
		cm = gfx.cm;
		buttonScale = new Vector3(cm / 232f, cm / 232f, 1f);
		// num takes the larger of the left and right safe-area insets and is applied on both
		// sides. For example, with width 2000, x 80 and safe width 1800, the right inset is 120,
		// so num is 120.
		Rect safeArea = Screen.safeArea;
		float num = safeArea.x;
		if ((float)gfx.screenWidth - (safeArea.x + safeArea.width) > num)
		{
			num = (float)gfx.screenWidth - (safeArea.x + safeArea.width);
		}
		// On screens taller than 8 cm units, num2 lifts the controls, growing linearly up to 2 cm
		// at 20 units. For example, a height of 14 units gives num4 = 0.5 and num2 = cm.
		float num2 = 0f;
		float num3 = (float)gfx.screenHeight / cm;
		if (num3 > 8f)
		{
			float num4 = (Mathf.Min(20f, num3) - 8f) / 12f;
			num2 = 2f * cm * num4;
		}
		// The joystick sits on the left. The buttons are measured from the right edge, and all of
		// them move inward by num and by a quarter of num2.
		AddJoystick(new Vector2(1.5f * cm + num + num2 * 0.25f, 1.3f * cm + num2), 1f);
		AddButton("jump", new Vector2((float)gfx.screenWidth - 1f * cm - num - num2 * 0.25f, 0.9f * cm + num2), 1f, 1.5f);
		AddButton("shoot", new Vector2((float)gfx.screenWidth - 2.4f * cm - num - num2 * 0.25f, 0.9f * cm + num2), 1f, 1.5f);
		AddButton("throw", new Vector2((float)gfx.screenWidth - 2.4f * cm - num - num2 * 0.25f, 2.1f * cm + num2), 0.7f, 1f);
		AddButton("action", new Vector2((float)gfx.screenWidth - 3.8f * cm - num - num2 * 0.25f, 0.9f * cm + num2), 1f, 0.9f);
		AddButton("dash", new Vector2((float)gfx.screenWidth - 1f * cm - num - num2 * 0.25f, 2.1f * cm + num2), 0.7f, 1f);
		active = true;
		base.enabled = true;
		// active is already true here, so this applies the current visibility without calling back
		// into SetActive.
		SetVisible(visible);
		UpdateVisual();
		UpdateSprites();
		buttonVolume = ((!main.preferences.HasKey("touchButtonVolume")) ? 0.5f : main.preferences.GetFloat("touchButtonVolume"));
	}

	/// <summary>
	/// inPrio ends up in prio, which lets a button claim touches from farther away in
	/// GetClosestTouchButton.
	/// </summary>
	private void AddButton(string inVer, Vector2 inPoint, float inScale = 1f, float inPrio = 1f)
    {
        StandardTouchButton t = new StandardTouchButton(this, inVer);
		t.prio = inPrio;
		touchButtons[inVer] = t;
		standardPosition[inVer] = inPoint;
		standardScale[inVer] = inScale;
	}

	/// <summary>
	/// Only one joystick is allowed. A second call logs an error and changes nothing.
	/// </summary>
	private void AddJoystick(Vector2 inPoint, float inScale = 1f)
	{
        if(joystick != null)
        {
            Debug.LogError("There is already a joystick in touchbuttons");
            return;
        }
        joystick = new StandardTouchJoyStick(this);
        
        touchButtons["joystick"] = joystick;
        standardPosition["joystick"] = inPoint;
        standardScale["joystick"] = inScale;
	}

	/// <summary>
	/// Nothing reloads when the version is unchanged. A version outside 0..2 is recorded but keeps
	/// the previous sprites.
	/// </summary>
	public void SetVer(int inVer)
	{
		if (ver != inVer)
		{
			ver = inVer;
			switch (ver)
			{
			case 0:
				buttonSprites = Resources.LoadAll<Sprite>("GUI/TouchButtons_Standard");
				break;
			case 1:
				buttonSprites = Resources.LoadAll<Sprite>("GUI/TouchButtons_ArcadeRed");
				break;
			case 2:
				buttonSprites = Resources.LoadAll<Sprite>("GUI/TouchButtons_ArcadeBlue");
				break;
			}
			UpdateSprites();
		}
	}

	/// <summary>
	/// Stored positions are fractions of the screen, so an X of 0.5 on a 2000-wide screen puts the
	/// button at 1000. A stored scale replaces the default scale.
	/// </summary>
	public void UpdateVisual()
    {
        if (!active) return;
        Preferences prefs = main.preferences;

        buttonAlpha = (prefs.HasKey("touchButtonAlpha")) ? prefs.GetFloat("touchButtonAlpha") : 0.6f;
        foreach(var button in touchButtons)
        {
            if (prefs.HasKey(button.Key + "X_p0") && prefs.HasKey(button.Key + "Y_p0"))
            {
                button.Value.SetPos(new Vector2(main.preferences.GetFloat(button.Key + "X_p0") * gfx.screenWidth, main.preferences.GetFloat(button.Key + "Y_p0") * gfx.screenHeight));
            }
            else
            {
                button.Value.SetPos(standardPosition[button.Key]);
            }
            if (prefs.HasKey(button.Key + "Scale_p0"))
            {
                button.Value.SetScale(prefs.GetFloat(button.Key + "Scale_p0"));
            }
            else
            {
                button.Value.SetScale(standardScale[button.Key]);
            }
            button.Value.SetAlpha(buttonAlpha);
        }
    }

	/// <summary>
	/// Each pair is {released, pressed} sprite indexes, and the current clicked state picks which
	/// one shows. After SetActive all five button keys exist, so the lookups below succeed.
	/// </summary>
	public void UpdateSprites()
	{
        if (touchButtons.Count == 0) return;
		touchButtons["jump"].SetSprites(new int[2] { 11, 12 });
		touchButtons["jump"].SetSprite(touchButtons["jump"].GetClicked() ? 1 : 0);
		touchButtons["shoot"].SetSprites(new int[2] { 9, 10 });
		touchButtons["shoot"].SetSprite(touchButtons["shoot"].GetClicked() ? 1 : 0);
		// When a game is set, the player's throwId overrides any value given through
		// SetThrowVersion.
		if ((bool)game)
		{
			throwId = game.player.throwId;
		}
		touchButtons["throw"].SetSprites(new int[2]
		{
			17 + throwId * 2,
			18 + throwId * 2
		});
		touchButtons["throw"].SetSprite(touchButtons["throw"].GetClicked() ? 1 : 0);
		touchButtons["action"].SetSprites(new int[2] { 13, 14 });
		touchButtons["action"].SetSprite(touchButtons["action"].GetClicked() ? 1 : 0);
		touchButtons["dash"].SetSprites(new int[2] { 17, 18 });
		touchButtons["dash"].SetSprite(touchButtons["action"].GetClicked() ? 1 : 0);
        // The joystick ignores the argument and shows its idle sprite, index 0.
        joystick.SetSprites(null);
	}

	/// <summary>
	/// A pending fade is snapped to its end ratio (1 when showing, 0 when hiding) and ended. When
	/// inactive, becoming visible builds the controls through SetActive, which calls back here with
	/// active set.
	/// </summary>
	public void SetVisible(bool inVisible)
	{
		visible = inVisible;
		if (fade)
		{
			foreach (var button in touchButtons)
			{
				button.Value.SetFade(inVisible ? 1 : 0);
			}
			fade = false;
		}
		if (!active)
		{
			if (visible)
			{
				SetActive();
			}
			return;
		}
        foreach (var button in touchButtons)
        {
            button.Value.SetActive(inVisible);
        }
    }

	/// <summary>
	/// The buttons become visible at fade ratio 0, and Update then raises fadeTime from 0 to 10.
	/// </summary>
	public void FadeIn()
	{
		if (!visible && !fade)
		{
			SetVisible(true);
			fade = true;
			fadeIn = true;
			fadeTime = 0;
			foreach (var button in touchButtons)
			{
				button.Value.SetFade(0f);
			}
		}
	}

	/// <summary>
	/// Update counts fadeTime down from 10 and calls SetVisible(false) when it reaches 0.
	/// </summary>
	public void FadeOut()
	{
		if (visible && !fade)
		{
			fade = true;
			fadeIn = false;
			fadeTime = 10;
		}
	}

	/// <summary>
	/// For example, an id of 2 gives sprites 21 and 22. Before activation only the id is stored,
	/// and UpdateSprites applies it later.
	/// </summary>
	public void SetThrowVersion(int inId)
	{
		throwId = inId;
		if (active)
		{
			touchButtons["throw"].SetSprites(new int[]
			{
				17 + throwId * 2,
				18 + throwId * 2
			});
			touchButtons["throw"].SetSprite(touchButtons["throw"].GetClicked() ? 1 : 0);
		}
	}

	public void SetActionActive(bool inActive)
	{
		actionActive = inActive;
		if (active)
		{
			// While the action is available the button swaps to pair 15/16.
			touchButtons["action"].SetSprites((!actionActive) ? new int[2] { 13, 14 } : new int[2] { 15, 16 });
			touchButtons["action"].SetSprite(touchButtons["throw"].GetClicked() ? 1 : 0);
		}
	}

	/// <summary>
	/// Returns null while inactive or for an unknown name.
	/// </summary>
	public StandardTouchButton GetButton(string inButton)
	{
		if (!active || !touchButtons.ContainsKey(inButton))
		{
			return null;
		}
		return touchButtons[inButton];
	}

	/// <summary>
	/// A fade spans 10 frames, with the ratio fadeTime / 10 applied to every control.
	/// </summary>
	private void Update()
	{
		if (!active)
		{
			return;
		}
		if (fade)
		{
			if (fadeIn)
			{
				fadeTime++;
				if (fadeTime >= 10)
				{
					fade = false;
				}
			}
			else
			{
				fadeTime--;
				if (fadeTime <= 0)
				{
					SetVisible(false);
				}
			}
			foreach (var button in touchButtons)
			{
				button.Value.SetFade((float)fadeTime / 10f);
			}
		}
		else
		{
			// The controls should show only while the game is in "play", with no black bars, and
			// with touch iconography set for index 1.
			bool flag = ((bool)game && game.gameStatus == "play" && main.blackbars == null && main.gfx.GetUsesIconography(1) == IconographyType.Touch);
			if (flag != visible)
			{
				if (flag)
				{
					FadeIn();
				}
				else if ((bool)game && game.gameStatus == "gameMenu")
				{
					SetVisible(false);
				}
				else
				{
					FadeOut();
				}
			}
		}
		// Shine timeline: StartCoolDown sets 50, and the throw button is hidden once the count
		// reaches 30 or as soon as throw is not held. EndCoolDown then sets 20 and eases the
		// button back.
		if (throwShineTime <= 0 || !visible)
		{
			return;
		}
		throwShineTime--;
		if (throwShineTime >= 30)
		{
			if (throwShineTime == 30 || !touchButtons["throw"].clicked)
			{
				touchButtons["throw"].SetActive(false);
				throwShineTime = 0;
			}
		}
		else
		{
			// Passes the elapsed frames (20 - throwShineTime), the start value, the resting value
			// and 20 to game.EaseOut. This needs game to be set.
			touchButtons["throw"].SetAlpha(game.EaseOut(20 - throwShineTime, 1f, buttonAlpha, 20f));
			touchButtons["throw"].SetScale(game.EaseOut(20 - throwShineTime, throwShineScale * 1.3f, throwShineScale, 20f));
		}
	}

	public void StartCoolDown()
	{
		if (!active || !visible)
		{
			return;
		}
		throwShineTime = 50;
	}

	/// <summary>
	/// Does nothing while any count is still running, so it cannot restart a shine already in
	/// progress.
	/// </summary>
	public void EndCoolDown()
	{
		if (!active || !visible || throwShineTime > 0)
		{
			return;
		}
		throwShineScale = touchButtons["throw"].scale;
		touchButtons["throw"].SetScale(throwShineScale * 1.3f);
		touchButtons["throw"].SetActive(true);
		touchButtons["throw"].SetAlpha(1f);
		throwShineTime = 20;
	}

	/// <summary>
	/// Any touch switches iconography index 1 to Touch, which Update requires before it shows the
	/// controls. Positions are shifted by the screen offsets so they match the button coordinates.
	/// Stationary touches are ignored.
	/// </summary>
	public void GetInput()
    {
        int touchCount = UnityEngine.Input.touchCount;
        if (touchCount > 0)
        {
            main.gfx.SetUsesIconography(1, IconographyType.Touch);
        }
        for (int i = 0; i < touchCount; i++)
        {
            Touch touch = UnityEngine.Input.GetTouch(i);
            touch.position = new Vector3(touch.position.x - gfx.screenXOffset, touch.position.y - gfx.screenYOffset);

            switch (touch.phase)
            {
                case TouchPhase.Began:
                    TouchBegin(touch);
                    break;
                case TouchPhase.Moved:
                    TouchMove(touch);
                    break;
                case TouchPhase.Ended:
                    TouchEnd(touch);
                    break;
                case TouchPhase.Canceled:
                    TouchEnd(touch);
                    break;
            }
        }
    }

	/// <summary>
	/// A touch outside every hit circle does nothing.
	/// </summary>
	private void TouchBegin(Touch touch)
	{
        touchPos = touch.position;
        string closestTouchButton = GetClosestTouchButton(touchPos);
		if(closestTouchButton != null)
        {
            if(closestTouchButton == "joystick")
            {
                joystick.Touch(touch);
                return;
            }
            ClickButton(closestTouchButton, touch);
        }
    }

	/// <summary>
	/// When a finger slides onto a button it does not already hold, its other buttons are released
	/// and the new one is pressed. A finger owned by the joystick does not press buttons and does
	/// not move the stick. Back on jump with jumpReleased set, the first move clears jumpKey and
	/// the next move presses jump again, giving a fresh jump input.
	/// </summary>
	private void TouchMove(Touch touch)
	{

        touchPos = touch.position;
        string closestTouchButton = GetClosestTouchButton(touchPos);
		if (closestTouchButton != null)
		{
            if(closestTouchButton == "joystick")
            {
                joystick.Touch(touch);
                return;
            }
			if (touchButtons[closestTouchButton].touchId != touch.fingerId && joystick.touchId != touch.fingerId)
			{
				ClearOtherTouchButtons(closestTouchButton, touch.fingerId);
				ClickButton(closestTouchButton, touch);
			}
			else if (closestTouchButton == "jump" && jumpReleased)
			{
				if (game.jumpKey)
				{
					game.jumpKey = false;
					return;
				}
				ClearOtherTouchButtons(closestTouchButton, touch.fingerId);
				ClickButton(closestTouchButton, touch);
			}
		}
	}

	/// <summary>
	/// Hidden buttons ignore clicks. Throw only registers once gameTime is above 0.
	/// </summary>
	public void ClickButton(string button, Touch touch)
	{
		if (!touchButtons[button].active)
		{
			return;
		}
		touchButtons[button].touchId = touch.fingerId;
		touchButtons[button].SetClicked(true);
		if (visible)
		{
			main.snd.PlayMenuSound("ButtonDown1", buttonVolume);
		}
		switch (button)
		{
		case "jump":
			game.jumpKey = true;
			jumpReleased = false;
			break;
		case "shoot":
			game.shootKey = true;
			break;
		case "throw":
			if (game.gameTime > 0)
			{
				game.throwKey = true;
			}
			break;
		case "action":
			game.actionKey = true;
			break;
		case "dash":
			game.dashKey = true;
			break;
		}
	}

	/// <summary>
	/// Releases every control whose touchId matches this finger, including a jump that kept the
	/// finger after a slide. For example, with screenHeight 1000 and cm 140, lifting a finger above
	/// y 900 pauses a game in "play".
	/// </summary>
	private void TouchEnd(Touch touch)
    {

        bool buttonClicked = false;
        bool joystickEnded = false;
        foreach (var button in touchButtons)
        {
            if (touch.fingerId == button.Value.touchId)
            {
                button.Value.touchId = -1;
                button.Value.SetClicked(false);
                switch (button.Key)
                {
                    case "jump":
                        game.jumpKey = false;
                        buttonClicked = true;
                        break;
                    case "shoot":
                        game.shootKey = false;
                        buttonClicked = true;
                        break;
                    case "throw":
                        game.throwKey = false;
                        buttonClicked = true;
                        break;
                    case "action":
                        game.actionKey = false;
                        buttonClicked = true;
                        break;
                    case "dash":
                        game.dashKey = false;
                        buttonClicked = true;
                        break;
                    case "joystick":
                        // A lifted joystick finger skips the pause check below.
                        joystick.TouchEnd();
                        joystickEnded = true;
                        break;
                }
            }
        }
        if (buttonClicked && visible)
        {
            main.snd.PlayMenuSound("ButtonUp1", buttonVolume);
        }
        if (joystickEnded)
        {
            return;
        }
        if (touch.position.y > (float)gfx.screenHeight - cm * (10f / 14f))
        {
            if (game.gameStatus == "play" && game.PauseGame(false))
            {
                main.snd.PlayMenuSound(main.mainMenu.startSound, buttonVolume);
            }
        }
	}

	/// <summary>
	/// Jump keeps its finger and only marks jumpReleased. The first other button found holding the
	/// finger is released, its key is cleared, and the method returns.
	/// </summary>
	private void ClearOtherTouchButtons(string inButton, int inTouchId)
	{
		foreach (var button in touchButtons)
		{
			if (!(inButton == button.Key) && button.Value.touchId == inTouchId)
			{
				if (button.Key == "jump")
				{
					jumpReleased = true;
					continue;
				}
				button.Value.touchId = -1;
				button.Value.SetClicked(false);
				switch (button.Key)
				{
				case "jump":
					game.jumpKey = false;
					return;
				case "shoot":
					game.shootKey = false;
					return;
				case "throw":
					game.throwKey = false;
					return;
				case "action":
					game.actionKey = false;
					return;
				case "dash":
					game.dashKey = false;
					return;
				}
			}
		}
	}

	/// <summary>
	/// The score is the distance minus radius*cm*prio, and the lowest score wins, but only within
	/// (radius + 2)*cm. For example, with cm 100: jump (radius 0.5, prio 1.5) at 80 px scores 5,
	/// which beats shoot (prio 1) at 60 px, which scores 10.
	/// </summary>
	private string GetClosestTouchButton(Vector2 inPoint)
	{
		string result = null;
		float num = float.MaxValue;
		foreach (var button in touchButtons)
		{
			float num2 = Vector2.Distance(inPoint, button.Value.pos);
			float num3 = num2 - button.Value.radius * cm * button.Value.prio;
			if (!(num3 >= num) && !(num2 >= (button.Value.radius + 2f) * cm))
			{
				num = num3;
				result = button.Key;
			}
		}
		return result;
	}

	/// <summary>
	/// Clears every finger binding, key flag and joystick direction.
	/// </summary>
	public void ResetButtons()
	{
		foreach (var button in touchButtons)
		{
			button.Value.touchId = -1;
			button.Value.SetClicked(false);
			switch (button.Key)
			{
			case "jump":
				game.jumpKey = false;
				break;
			case "shoot":
				game.shootKey = false;
				break;
			case "throw":
				game.throwKey = false;
				break;
			case "action":
				game.actionKey = false;
				break;
			case "dash":
				game.dashKey = false;
				break;
			case "joystick":
				joystick.TouchEnd();
				break;
			}
		}
	}
}

/// <summary>
/// Owns one sprite GameObject. pos uses the touch coordinates with the origin at the bottom, while
/// the transform places y as a negative offset from the top.
/// </summary>
public class StandardTouchButton
{
	protected TouchButtons handler;
	protected GameObject obj;
	protected SpriteRenderer renderer;
	/// <summary>
	/// Two indexes into handler.buttonSprites: released first, pressed second.
	/// </summary>
	protected int[] sprites;
	public string ver;
	public bool clicked;
	/// <summary>
	/// -1 means no finger.
	/// </summary>
	public int touchId = -1;
    public Vector2 pos;
	public float scale;
	public float prio = 1f;
	public float radius;
	public float alpha;
	public bool active = true;

	public StandardTouchButton(TouchButtons inHandler, string inVer)
	{
		handler = inHandler;
		ver = inVer;
		obj = new GameObject("TouchButton" + inVer);
		renderer = obj.AddComponent<SpriteRenderer>();
		renderer.sortingLayerName = "GUI";
	}

	public virtual void SetSprites(int[] inSprites)
	{
		sprites = inSprites;
	}

	public virtual void SetSprite(int inIndex)
	{
		renderer.sprite = handler.buttonSprites[sprites[inIndex]];
	}

	public virtual void SetScale(float inScale)
	{
		scale = inScale;
		obj.transform.localScale = handler.buttonScale * inScale;
		// Radius is measured in cm units, and the hit test multiplies it by cm.
		radius = inScale / 2f;
	}

	public virtual void SetPos(Vector2 inPoint)
	{
		pos = inPoint;
		// For example, pos.y 100 on a 1000-high screen gives y -900.
		obj.transform.localPosition = new Vector3(pos.x, 0f - ((float)handler.gfx.screenHeight - pos.y), 1f);
	}

	public virtual void SetAlpha(float inAlpha)
	{
		alpha = inAlpha;
		renderer.color = new Color(1f, 1f, 1f, alpha);
	}

	public virtual void SetFade(float inRatio)
	{
		renderer.color = new Color(1f, 1f, 1f, alpha * inRatio);
		// A ratio of 1 matches SetPos. A ratio of 0 drops the button by a quarter of the screen
		// height and makes it fully transparent.
		obj.transform.localPosition = new Vector3(pos.x, 0f - ((float)handler.gfx.screenHeight * (1.25f - inRatio * 0.25f) - pos.y), 1f);
	}

	public virtual void SetActive(bool inActive)
	{
		obj.SetActive(inActive);
		active = inActive;
	}

	/// <summary>
	/// The sprite changes only when the state actually flips.
	/// </summary>
	public virtual void SetClicked(bool inClicked)
	{
		if (inClicked != clicked)
		{
			clicked = inClicked;
			SetSprite(inClicked ? 1 : 0);
		}
	}

	public Sprite GetSprite()
	{
		return renderer.sprite;
	}

	public bool GetClicked()
	{
		return clicked;
	}
}
/// <summary>
/// Uses sprite 0 when idle and sprites from index 1 upward for directions. Its look follows the
/// stick direction, not the pressed state.
/// </summary>
public class StandardTouchJoyStick : StandardTouchButton
{
    protected Vector2 axis;
    protected float cm;
    public StandardTouchJoyStick(TouchButtons inHandler) : base(inHandler, "joystick")
    {
        cm = handler.gfx.cm;
    }
    public override void SetSprite(int inIndex)
    {
        return;
    }
    public override void SetSprites(int[] inSprites)
    {
        renderer.sprite = handler.buttonSprites[0];
    }
    public override void SetScale(float inScale)
    {
        scale = inScale;
        obj.transform.localScale = handler.buttonScale * inScale;
        // The hit radius is widened by a fixed factor compared with a plain button of the same
        // scale.
        radius = inScale * 0.5f * 1.8965517f; 
    }
    public void SetAxis(Vector2 inAxis)
    {
        axis = inAxis;
        if (axis == Vector2.zero)
        {
            renderer.sprite = handler.buttonSprites[0];
        }
        else
        {
            // Atan2(x, y) measures the angle clockwise from up, and the result is folded into
            // 0..1. Up gives sprite 1, right gives 3 and left gives 7.
            float rotation = (1 + Mathf.Atan2(inAxis.x, inAxis.y) / (Mathf.PI * 2)) % 1;
            renderer.sprite = handler.buttonSprites[1 + Mathf.RoundToInt(rotation / 0.125f)];
           
        }
    }
    public override void SetClicked(bool inClicked)
    {
        return;
    }
    /// <summary>
    /// Releasing the stick clears all four direction flags and restores the idle sprite.
    /// </summary>
    public void TouchEnd()
    {
        SetAxis(Vector2.zero);
        handler.game.duckKey = false;
        handler.game.coverKey = false;
        handler.game.leftKey = false;
        handler.game.rightKey = false;
    }
    public void Touch(Touch touch)
    {
        touchId = touch.fingerId;
        float x = touch.position.x - pos.x;
        float y = touch.position.y - pos.y;
        // If its within the center hole it gets set to be 0
        const float centerHoleX = 0.25f;
        const float centerHoleY = 0.35f;
        // For example, with cm 100, a 20 px sideways offset is 0.2 units, which is under 0.25, so
        // x becomes 0.
        if (Mathf.Abs(x / cm) < centerHoleX) x = 0;
        if (Mathf.Abs(y / cm) < centerHoleY) y = 0;

        // The axis is then clamped to length 1 below. Vertical uses a 0.5 threshold and horizontal
        // uses 0.25.
        axis = new Vector2(x / radius, y / radius);

        if (axis.magnitude > 1.0f)
            axis /= axis.magnitude;
        // Handles duck and look.
        if (axis.y < -0.5f)
        {
            handler.game.coverKey = false;
            handler.game.duckKey = true;
        }
        else if (axis.y > 0.5)
        {
            handler.game.duckKey = false;
            handler.game.coverKey = true;
        }
        else
        {
            handler.game.coverKey = false;
            handler.game.duckKey = false;
        }

        // Handles L/R axis
        if (axis.x > 0.25)
        {
            handler.game.rightKey = true;
            handler.game.leftKey = false;
        }
        else if (axis.x < -0.25)
        {
            handler.game.rightKey = false;
            handler.game.leftKey = true;
        }
        else
        {
            handler.game.rightKey = false;
            handler.game.leftKey = false;
        }
         

        // The sprite follows the resulting key flags rather than the raw axis, so it only ever
        // shows one of eight directions.
        SetAxis(new Vector2((handler.game.rightKey ? 1 : 0) + (handler.game.leftKey ? -1 : 0), (handler.game.coverKey ? 1 : 0) + (handler.game.duckKey ? -1 : 0)));
    }        
}
