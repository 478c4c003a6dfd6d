/*
 * Draws an integer as a row of digit sprites under one parent transform that can be attached,
 * moved, scaled, recoloured and faded as a unit. Slot 0 holds the ones digit and sits rightmost,
 * with higher places to its left. A sprite set holds eleven images: digits 0 to 9 and, at index
 * 10, a filler for unused leading places. SetValue picks each slot's image from that set, so a set
 * must be given before it is called.
 */
using UnityEngine;

public class Counter {

	readonly Main main;
	readonly GameObject parent;
	Sprite[] sprites;
	
	SpriteObject[] numbers;
	public bool cullZero = true;
	public bool fillZero = true;
	public bool fillPreZero;
	
	public int value;
	public float x;
	public float y;

	private Counter (Main inMain, int count) {
		main = inMain;
		numbers = new SpriteObject[count];
		
		parent = new GameObject("CounterTransform");
		
		for (int c=0; c<numbers.Length; c++) {
			// Slot c sits at x = (count-c-1)*6, e.g. 3 slots give 12, 6, 0, and gets sorting order
			// 30-c.
			numbers[c] = new SpriteObject(main, "CounterNumber" + c, null, (count-c-1)*6, 0, parent.transform, "GUI", 30 - c);
		}
		// Scaled to the screen resolution; the four-argument Attach overrides this scale.
		parent.transform.localScale = main.gfx.myResVector;
	}

	public Counter (Main inMain, int count, int inVer) : this(inMain, count) {
		SetSprites(inVer);
	}
	
	public Counter (Main inMain, int count, Sprite[] inSprites) : this(inMain, count) {
		SetSprites(inSprites);
	}
	
	public bool GetActive () {
		return parent.activeSelf;
	}
	
	public void SetActive (bool inActive) {
		parent.SetActive(inActive);
	}

	public void Hide () {
		for (int c=0; c<numbers.Length; c++) {
			numbers[c].SetSprite(null);
		}
	}

	public void SetSprites (int inVer) {
		sprites = new Sprite[11];
		for (int c=0; c<11; c++) {
			sprites[c] = main.mainMenu.hudNumbers[inVer,c];
		}
	}
	
	public void SetSprites (Sprite[] inSprites) {
		sprites = inSprites;
	}

	public void SetLayer (string inLayer) {
		for (int c=0; c<numbers.Length; c++) {
			numbers[c].SetLayer(inLayer);
		}
	}

	public void SetLayer (string inLayer, int inOrder) {
		for (int c=0; c<numbers.Length; c++) {
			numbers[c].SetLayer(inLayer);
			numbers[c].SetSortingOrder(inOrder);
		}
	}
		
	
	/// <summary>
	/// Returns the index of the first blank slot, which after SetValue with culling equals the
	/// number of digits shown.
	/// </summary>
	public int GetActiveNumbers () {
		for (int c=0; c<numbers.Length; c++) {
			if (numbers[c].renderer.sprite == null) {
				return c;
			}
		}
		return numbers.Length;
	}

	public void SetSprite (int inIndex, Sprite inSprite) {
		numbers[inIndex].SetSprite(inSprite);
	}
	
	public void SetAlpha (float inAlpha) {
		for (int c=0; c<numbers.Length; c++) {
			numbers[c].SetAlpha(inAlpha);
		}
	}
	
	public void Attach (Transform obj, float inX, float inY) {
		parent.transform.SetParent(obj);
		SetPosition(inX, inY);
	}
	public void Attach (Transform obj, float inX, float inY, float inScale) {
		parent.transform.SetParent(obj);
		parent.transform.localScale = new Vector3(inScale, inScale, 0);
		SetPosition(inX, inY);
	}
	
	public void SetPosition (float inX, float inY) {
		x = inX;
		y = inY;
		
		// Y is negated, so positive inY moves the counter down.
		parent.transform.localPosition = new Vector3(inX, -inY);
	}

	public void SetNumberWidth (int inWidth) {
		for (int c=0; c<numbers.Length; c++) {
			numbers[c].SetPosX((numbers.Length-c-1)*inWidth);
		}
	}
	
	/// <summary>
	/// Positions only slots 0 and 1, so it needs at least two slots.
	/// </summary>
	public void SetKillCounterPosX (int inVal1, int inVal2) {
		numbers[1].SetPosX(inVal1);
		numbers[0].SetPosX(inVal2);
	}
	
	/// <summary>
	/// Offsets from the stored x and y without changing them, so SetPosition's base stays intact.
	/// </summary>
	public void SetBoingPosition (float inX, float inY) {
		parent.transform.localPosition = new Vector3(x + inX, -(y+inY));
	}
	
	public void SetClearValue () {
	}
		
	/// <summary>
	/// Slot c shows (value / 10^c) % 10. Once the quotient reaches 0, the remaining slots get null
	/// if cullZero, otherwise sprite 0 when fillPreZero or the filler. Slot 0 still shows "0" for a
	/// zero value unless fillZero is false. E.g. 3 slots and 42 show 4, 2 with slot 2 blank; 1234
	/// shows only 234.
	/// </summary>
	public void SetValue (int inValue) {
		value = inValue;
	
		for (int c=0; c<numbers.Length; inValue /= 10, c++) {
			
			if (inValue == 0) {
				if (c > 0) {
					numbers[c].SetSprite( cullZero ? null : sprites[fillPreZero?0:10] );
					continue;
				} else if (c == 0 && !fillZero) {
					numbers[c].SetSprite( cullZero ? null : sprites[fillPreZero?0:10] );
					continue;
				}
			}
			numbers[c].SetSprite( sprites[inValue%10] );
		}
	}
	
	public void SetFade (float inVal) {
		for (int c=0; c<numbers.Length; c++) {
			numbers[c].SetAlpha(inVal);
		}
	}
	
	public void SetHitColor () {
		for (int c=0; c<numbers.Length; c++) {
			main.gfx.SetHitColor(numbers[c].renderer);
		}
	}

	public void SetPickupColor () {
		for (int c=0; c<numbers.Length; c++) {
			main.gfx.SetPickupColor(numbers[c].renderer);
		}
	}
	
	public void SetNormalColor () {
		for (int c=0; c<numbers.Length; c++) {
			main.gfx.SetNormalColor(numbers[c].renderer);
		}
	}
	
	public void SetWhiteColor () {
		for (int c=0; c<numbers.Length;  c++) {
			main.gfx.SetWhiteColor(numbers[c].renderer);
		}
	}
	
	/// <summary>
	/// Kills each digit sprite before destroying the shared parent object.
	/// </summary>
	public void Kill () {
		
		if (numbers != null) {
			for (int c=0; c<numbers.Length; c++) {
				numbers[c].Kill();
			}
			numbers = null;
		}
		
		Object.Destroy(parent);
	}
}
