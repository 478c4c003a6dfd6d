/*
 * Shows a score as a short row of digit sprites, or as one special graphic, that bounces in,
 * drifts upward and then shrinks and fades away. ShowScore registers the popup with the game and
 * sets isOK. The game then calls FrameEvent each frame, which returns isOK, until Clear clears it
 * at the end of the timeline. The popup can be moved under another transform, and Clear puts it
 * back under the level sprite. AddBoostY adds extra upward movement that decays over the following
 * frames.
 */
using UnityEngine;

public class ScorePopup : PlayObject
{
	private Game game;
	private Gfx gfx;

	private GameObject parent;
	private GameObject[] obj;
	private SpriteRenderer[] renderer;
	public float x;
	public float y;
	private float boostY;
	private Vector3 scorePos;
	private Vector3 scale;
	private int id;
	private string status;
	private string value;
	private int time;
	private Color alphaCol;
	private Boing boing;
	private float sizeVal;
	private int objCount;
	private bool newParent;
	private int baseSortingOrder;

	public ScorePopup(Main inMain, int inId)
	{
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		id = inId;

		boing = new Boing(0.2f, 0.8f);

		parent = new GameObject("Score");
		// Five child sprites cap a digit score at five characters.
		obj = new GameObject[5];
		renderer = new SpriteRenderer[obj.Length];
		for (int i = 0; i < obj.Length; i++)
		{
			obj[i] = new GameObject("ScoreSprite");
			obj[i].transform.SetParent(parent.transform);
            renderer[i] = obj[i].AddComponent<SpriteRenderer>();
			renderer[i].sortingLayerName = "GUI";
		}
        parent.transform.localScale = gfx.resetVector;
        parent.transform.parent = gfx.levelSprite.transform;
		parent.SetActive(false);
		
		alphaCol = new Color(1f,1f,1f,1f);
		scale = new Vector3(1f, 1f, 1f);

		// Inactive until ShowScore is called.
		isOK = false;
	}

	public void ShowScore(string inVal, float inX, float inY, int inVer, bool inQuick = false, Transform inParent = null, int inBaseSortingOrder = 10000)
	{
		if (isOK)
		{
			Debug.LogWarning("Restarting already active score popup");
        } else
		{
			game.ActivatePlayObject(this);
			isOK = true;
		}

		// A leftover upward boost from an earlier use is dropped on restart.
		if (boostY > 0f) boostY = 0f;

		if (inParent != null)
		{
			SetParent(inParent);
        }

        baseSortingOrder = inBaseSortingOrder;

		parent.SetActive(true);
		value = inVal;
		bool doNormal = true;
		// The special graphic is used only when gfx has one for this string and inVer is 1, and
		// otherwise the string is drawn digit by digit.
		if (gfx.GetScoreGfxContains(inVal))
		{
			if (inVer == 1)
			{
				doNormal = false;
				objCount = 1;
				obj[0].transform.localPosition = Vector3.zero;
				renderer[0].sprite = gfx.GetScoreGfx(inVal);
			}
		}

		if (doNormal)
		{
			// Each character must be '0' to '9', since subtracting 48 turns it into the column of
			// hudNumbers for row inVer.
			objCount = inVal.Length;
			for (int i = 0; i < objCount; i++)
			{
				// Centres the row at 6 units per digit. Example: "123" puts digits at (int)(-1.5 *
				// 6) = -9, -3 and 3.
				obj[i].transform.localPosition = new Vector3((int)(((float)i - (float)objCount / 2f) * 6f), 3, 0f);
				renderer[i].sprite = main.mainMenu.hudNumbers[inVer, ((int)inVal[i])-48];
			}
		}

		// Clears sprites left over from a longer earlier score.
		for (int i = objCount; i < obj.Length; i++)
			renderer[i].sprite = null;

		x = inX;
		y = inY;

		boing.Start(inQuick ? 40 : 80);
        
        time = 0;
		status = (inQuick) ? "quickFadeUp" : "fadeUp";

        UpdatePos();
        SetAlpha(1f);
        SetScale(0f);
	}

    void UpdatePos()
	{
		scorePos.x = x;
		scorePos.y = -y;
		parent.transform.localPosition = scorePos;

		for (int i = 0; i < objCount; i++)
		{
			// Popups lower on screen and with higher ids sort behind. Example: base 10000, y 250
			// and id 2 give 10000 - 25 - 2 = 9973.
			renderer[i].sortingOrder = Mathf.Clamp(baseSortingOrder - (int)(y/10) - id, -32000, 30000);
        }
	}

	void SetAlpha(float inVal)
	{
		// Only the first objCount renderers are tinted, which are the ones in use.
		if (inVal < 0f) inVal = 0f;
		if (inVal > 1f) inVal = 1f;
		alphaCol.a = inVal;
        for (int i = 0; i < objCount; i++)
        {
            renderer[i].color = alphaCol;
        }
	}
	
	void SetScale(float inVal)
	{
		scale.x = inVal;
        scale.y = inVal;
        parent.transform.localScale = scale;
	}

	void SetParent(Transform t)
	{
		parent.transform.parent = t;
		newParent = true; 
    }

	public override void Kill()
	{
		Clear();
	}

	public void Clear()
	{
		// Scale and parent are restored only when SetParent moved the popup.
		if (newParent)
		{
            newParent = false;
            parent.transform.parent = gfx.levelSprite.transform;
            SetScale(1f);
        }
        parent.SetActive(false);
		isOK = false;
    }

    public override bool FrameEvent()
	{
		// The popup moves at most 1 unit per frame while the boost decays by 0.2. Example: a boost
		// of 2 moves it 1 unit on each of six frames, then 0.8, 0.6, 0.4 and 0.2, about 8 units in
		// all.
		if (boostY > 0f)
		{
			y -= Mathf.Min(1f, boostY);
            boostY -= 0.2f;
		}

		if (status == "fadeUp")
		{
			DoFadeUp();
        }
		else if (status == "quickFadeUp")
		{
			DoQuickFadeUp();
        }

		return isOK;
    }

	void DoFadeUp()
	{
		time++;
		y -= 0.2f;

		// For 100 frames the size follows the Boing curve, and it then shrinks linearly to 0 at
		// frame 110. Example: frame 105 gives 0.5, which is already fully transparent.
		if (time < 100)
		{
			sizeVal = (100 - boing.FrameEvent()) / 100f;
		}
		else
		{
			sizeVal = 1 - ((time - 100) / 10f);
		}
        UpdateSize();

        // Clear makes FrameEvent return false, so the popup ends on exactly frame 110.
        if (time == 110) Clear();
	}

    void UpdateSize()
    {
        float alpha = 0f;
        // Alpha is 0 up to half size and 1 at full size.
        if (sizeVal > 0.5f) alpha = Mathf.Clamp((sizeVal - 0.5f) * 2f, 0f, 1f);
        SetAlpha(alpha);

        SetScale(sizeVal);
        UpdatePos();
    }

    public void AddBoostY(float inY)
	{
		boostY += inY;
	}

	void DoQuickFadeUp()
	{
		time++;
		y -= 0.2f;

		if (time < 40)
		{
			// The quick version bounces for 40 frames and then shrinks over 20. Example: frame 50
			// gives 1 - 10/20 = 0.5.
			sizeVal = (50 - boing.FrameEvent()) / 50f;
		}
		else
		{
			sizeVal = 1 - ((time - 40) / 20f);
        }
        UpdateSize();

        if (time == 60) Clear();
	}
}
