/*
 * Shows a number of up to three digits as small sprites grouped under one scalable "Sign" object.
 * Start sets the colour, activates the digits, lays out the number and begins a fade in. After
 * that, each DoSign call moves a show/hide/fade state machine one step. SetPos centres the sign
 * using the current width and scale. The digit objects are built once in the constructor and are
 * only destroyed in Kill, which also nulls the arrays, so the instance can't be started again
 * after that.
 */
using System;
using UnityEngine;

public class PickupSign
{
	protected Main main;
	protected Game game;
	protected Gfx gfx;
	protected int myRes;
	public float x;
	public float y;
	public int objNr;
	private int numberLength = 3;
	private GameObject sign;
	private GameObject[] numberArray;
	private SpriteRenderer[] rendererArray;
	private float signWidth;
	private string status;
	private int time;
	private Vector3 signPos;
	private Vector3 signScale;
	private float signSizeVal;
	private int colorVer;
	public PickupSign(Main inMain)
	{
		main = inMain;
		game = main.game;
		gfx = main.gfx;
		myRes = gfx.myRes;
		sign = new GameObject("Sign");
		numberArray = new GameObject[numberLength];
		rendererArray = new SpriteRenderer[numberLength];
		signPos = new Vector3(1f, 1f, 1f);
		signSizeVal = 0f;
		signPos = new Vector3(1f, 1f, 1f);
		signScale = new Vector3(1f, 1f, 1f);
		for (int i = 0; i < numberLength; i++)
		{
			GameObject gameObject = new GameObject("signNum");
			gameObject.transform.parent = sign.transform;
			rendererArray[i] = gameObject.AddComponent<SpriteRenderer>();
			rendererArray[i].sortingLayerName = "Enemies2";
			rendererArray[i].sortingOrder = 190;
			numberArray[i] = gameObject;
		}
		InactivateObject();
	}
	public void Kill()
	{
		GameObject numberObject;
		for (int i = 0; i < numberLength; i++)
		{
			numberObject = numberArray[i];
			main.DestroyGameObject(numberObject);
		}
		numberArray = null;
		rendererArray = null;
		main.DestroyGameObject(sign);
	}
	public void Start(int inNr, int inColorVer = 0)
	{
		// Each colour set is ten frames further along in "SmallNumbers", so colour 1 with digit 4
		// uses frame 14.
		colorVer = inColorVer * 10;
		// All three digits must be active before SetNumber runs, because SetNumber can only switch
		// unused digits off.
		activateObject();
		SetNumber(inNr);
		status = "fadeIn";
		sign.transform.parent = gfx.levelSprite.transform;
	}
	public void SetNumber(int inNr)
	{
		// The value is clamped so it never needs more than the three digit objects. For example
		// 1234 shows as 999 and -5 shows as 0.
		inNr = Mathf.Clamp(inNr, 0, 999);
		string text = inNr.ToString();
		int num = text.Length;
		signWidth = 0f;
		for (int i = 0; i < num; i++)
		{
			if (text[i].Equals("1"))
			{
				signWidth = signWidth + 6f;
			}
			else
			{
				signWidth = signWidth + 6f;
			}
		}
		float num2 = 0f;
		// Digits are placed 6 units apart from the left. For 42 the digits sit at 0 and 6,
		// signWidth is 12, and the third digit is hidden below.
		for (int j = 0; j < num; j++)
		{
			GameObject o = numberArray[j];
			rendererArray[j].sprite = gfx.GetGameGfxFrame("SmallNumbers", int.Parse(text[j].ToString()) + colorVer);
			gfx.SetNewPos(o, num2, 0f);
			if (text[j].ToString().Equals("1"))
			{
				num2 = num2 + 6f;
			}
			else
			{
				num2 = num2 + 6f;
			}
		}
		if (num < 3)
		{
			numberArray[2].SetActive(false);
		}
		if (num < 2)
		{
			numberArray[1].SetActive(false);
		}
	}
	public void InactivateObject()
	{
		sign.SetActive(false);
		for (int i = 0; i < numberLength; i++)
		{
			rendererArray[i].sprite = null;
			numberArray[i].SetActive(false);
		}
	}
	public void activateObject()
	{
		sign.SetActive(true);
		for (int i = 0; i < numberLength; i++)
		{
			numberArray[i].SetActive(true);
		}
	}
	public void SetPos(float inX, float inY)
	{
		// The sign is centred on the point, with both offsets scaled. At full size with width 12,
		// the sign sits 6 left and 6 up of the point.
		SetSignPos(inX - signWidth / 2f * signSizeVal, inY - 6f * signSizeVal);
	}
	public void DoSign(bool inClose)
	{
		if (status == "show")
		{
			if (inClose)
			{
				status = "fadeOut";
			}
		}
		else if (status == "hide")
		{
			if (!inClose)
			{
				status = "fadeIn";
			}
		}
		else if (status == "fadeIn")
		{
			// The scale grows 0.05 per call, so a fade in from 0 takes about 20 calls before it
			// snaps to 1 and the state becomes "show".
			signSizeVal = signSizeVal + 0.05f;
			if (signSizeVal > 0.98f)
			{
				signSizeVal = 1f;
				status = "show";
			}
			SetSignScale(signSizeVal);
			return;
		}
		else if (status == "fadeOut")
		{
			signSizeVal = signSizeVal - 0.05f;
			if (signSizeVal < 0.1f)
			{
				signSizeVal = 0f;
				status = "hide";
			}
			SetSignScale(signSizeVal);
			return;
		}
	}
	public void HideSign()
	{
		signSizeVal = 0f;
		status = "hide";
		SetSignScale(signSizeVal);
	}
	private void SetSignScale(float inVal)
	{
		float inVal2 = 0f;
		// The alpha stays 0 until the scale passes 0.8. Past that point, (0.8 - 0.2) * 5 is
		// already 3 and clamps to 1, so the digits appear all at once near full size.
		if (inVal > 0.8f)
		{
			inVal2 = Mathf.Clamp((inVal - 0.2f) * 5f, 0f, 1f);
		}
		for (int i = 0; i < numberLength; i++)
		{
			gfx.SetAlpha(rendererArray[i], inVal2);
		}
		signScale.x = inVal;
		signScale.y = inVal;
		sign.transform.localScale = signScale;
	}
	private void SetSignPos(float inX, float inY)
	{
		signPos.x = inX;
		// The y value is negated before it is written to the local position.
		signPos.y = -inY;
		sign.transform.localPosition = signPos;
	}
}
