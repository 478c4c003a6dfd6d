/*
 * Wraps one sprite GameObject that starts hidden and is set up and shown by StartAsh, StartRain or
 * StartItem, which each set x and y and then call UpdatePos. Callers move it by changing x and y
 * and calling UpdatePos again. Kill destroys the object and nulls every reference, so no other
 * method may be called afterward.
 */
using UnityEngine;

public class FlyingObject
{
	private Main main;

	private Gfx gfx;

	public int time;

	public int version;

	public int animNr;

	public float speedX;

	public float speedY;

	public float x;

	public float y;

	public float r;

	public Vector3 objPos;

	public GameObject obj;

	public SpriteRenderer objRenderer;

	public FlyingObject(Main inMain)
	{
		main = inMain;
		gfx = main.gfx;
		// The object is created inactive so nothing renders until a start method sets its sprite
		// and layer.
		obj = new GameObject();
		objRenderer = obj.AddComponent<SpriteRenderer>();
		obj.name = "Flying";
		obj.SetActive(value: false);
	}

	public void StartAsh(Sprite inSprite, int inTime, int inAnimNr, float inSpeedX, float inSpeedY, float inScale)
	{
		time = inTime;
		animNr = inAnimNr;
		speedX = inSpeedX;
		speedY = inSpeedY;
		objRenderer.sprite = inSprite;
		objRenderer.sortingLayerName = "Enemies3";
		obj.transform.localScale = new Vector3(inScale, inScale, 1f);
		// objPos copies the current local position so that UpdatePos, which overwrites only x and
		// y, keeps its z.
		objPos = obj.transform.localPosition;
		obj.SetActive(value: true);
		// Ash starts at a random whole-pixel spot on screen; for example, 0.5 times a width of 320
		// gives x 160.
		x = Mathf.Floor(Random.value * (float)gfx.screenWidth);
		y = Mathf.Floor(Random.value * (float)gfx.screenHeight);
		UpdatePos();
	}

	public void StartRain(Sprite inSprite, float inX, float inY, float inSpeedX, bool inUseRainAreas = false, float inAlpha = 1f)
	{
		string sortingLayerName = "Effects";
		if (inUseRainAreas)
		{
			sortingLayerName = "Enemies3";
		}
		objRenderer.sprite = inSprite;
		objRenderer.sortingLayerName = sortingLayerName;
		obj.transform.localScale = gfx.myResVector;
		objPos = obj.transform.localPosition;
		obj.SetActive(value: true);
		// Alpha is written only when it differs from 1, so otherwise the renderer keeps its
		// current alpha; speedY is not set here.
		if (inAlpha != 1f)
		{
			Color color = objRenderer.color;
			color.a = inAlpha;
			objRenderer.color = color;
		}
		x = inX;
		y = inY;
		speedX = inSpeedX;
		UpdatePos();
	}

	public void StartItem(Sprite inSprite, int inVersion, float inX, float inY, float inSpeedX, float inSpeedY, string inSortingLayer)
	{
		version = inVersion;
		objRenderer.sprite = inSprite;
		objRenderer.sortingLayerName = inSortingLayer;
		obj.transform.localScale = gfx.myResVector;
		objPos = obj.transform.localPosition;
		obj.SetActive(value: true);
		x = inX;
		y = inY;
		speedX = inSpeedX;
		speedY = inSpeedY;
		UpdatePos();
	}

	public void SetScale(float inScaleX = 1f, float inScaleY = 1f)
	{
		// The factors multiply the resolution scale rather than replace it, so 2 gives twice the
		// base size.
		Vector3 myResVector = gfx.myResVector;
		myResVector.x *= inScaleX;
		myResVector.y *= inScaleY;
		obj.transform.localScale = myResVector;
	}

	public void SetAlpha(float inAlpha)
	{
		Color color = objRenderer.color;
		color.a = inAlpha;
		objRenderer.color = color;
	}

	public void SetColor(float inR, float inG, float inB, float inAlpha = 1f)
	{
		Color color = objRenderer.color;
		color.r = inR;
		color.g = inG;
		color.b = inB;
		color.a = inAlpha;
		objRenderer.color = color;
	}

	public void Kill()
	{
		obj.SetActive(value: false);
		main.game.DestroyGameObject(obj);
		main = null;
		gfx = null;
		obj = null;
		objRenderer = null;
	}

	public void UpdatePos()
	{
		objPos.x = x;
		// Here y grows downward, so it is negated for Unity's upward axis; y 10 becomes -10.
		objPos.y = 0f - y;
		obj.transform.localPosition = objPos;
	}

	public void SetSprite(Sprite inSprite)
	{
		objRenderer.sprite = inSprite;
	}
}
