/*
 * Shows a name as a sprite whose texture is a transparent canvas sized to the rendered text,
 * typing it out one character at a time or all at once. Callers start it with StartMessage or
 * StartMessageInstant, call FrameEvent each frame for typing and fading, and release it with Kill.
 */
using UnityEngine;

public class BountyName
{
	Main main;
	Gfx gfx;
	string status = "idle";
	
	public SpriteObject sprite;
	Texture2D tex;
	string bountyName;
	int[] textSize;
	int textLength;
	int typeSpeed;
	int typeTime;
	int textNr;
	int time;
	
	public BountyName (Main inMain, string inName, int inCenterX, int inCenterY) {
		
		// The replacement happens before sizing, so the texture and typing length fit the replaced
		// text.
		if (inName == "the dudson twins") {
			inName = "близнецы дадсон";
		}
		
		main = inMain;
		gfx = main.gfx;
		
		bountyName = inName;
		textSize = gfx.GetTextSize(inName, 0, true);
		textLength = inName.Length;
		
		// Integer frames per character, so the full name takes about 60 frames; e.g. 15 characters
		// gives 4 frames each, and names over 60 characters give 0, adding one character per
		// frame.
		typeSpeed = 60/textLength;
		
		tex = new Texture2D(textSize[0], textSize[1], TextureFormat.ARGB32, false);
		
		Color clearColor = Color.clear;
		Color[] colors = new Color[textSize[0]*textSize[1]];
		for (int i=0, len=colors.Length; i<len; i++) {
			colors[i] = clearColor;
		}
		tex.SetPixels(colors);
		
		tex.filterMode = FilterMode.Point;
		tex.wrapMode = TextureWrapMode.Clamp;
		tex.Apply();
		
		sprite = new SpriteObject(main, "BountyName");
		
		sprite.SetSprite( Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 1-(float)textSize[3]/tex.height), 1.0f) );

		sprite.SetPos(inCenterX - textSize[0]/2, inCenterY - 4);
		
		sprite.SetActive(false);
	}
	
	public void SetPos (float inCenterX, float inCenterY) {
		sprite.SetPos(inCenterX - textSize[0]/2, inCenterY - 4);
	}

	public void SetBossPos (bool atTop) {
		
		if (atTop) {
			
			sprite.SetLayer("Menu");
			
		} else if (!atTop) {
			
			sprite.SetLayer("GUI");
		}
		
		sprite.SetParent(null, false);

		int centerX = gfx.screenWidth/2;

		sprite.SetPos(centerX - textSize[0]*gfx.myRes/2, 4*gfx.myRes);
		sprite.SetScale(gfx.myRes);
	}
	
	public void StartMessage () {
		sprite.SetActive(true);
		// The second call overrides the first, so the sprite stays hidden while the HUD is hidden.
		sprite.SetActive( !main.gameData.HideHud );
		
		status = "type";
		textNr = 0;
		// Starting one short of typeSpeed makes the first character appear on the first
		// FrameEvent.
		typeTime = typeSpeed - 1;
		
		main.snd.PlayGameSound("Typewriter", 0);
	}

	public void StartMessageInstant () {
		sprite.SetActive(true);
		sprite.SetActive( !main.gameData.HideHud );
		
		status = "show";
		gfx.AddText(tex, bountyName, 0, 0, 0, "left");
	}
	
	public void StartFadeOut () {
		time = 0;
		status = "fadeOut";
	}
	
	public void FrameEvent () {
		if (status == "type") {
			
			DoType();
			
		} else if (status == "fadeOut") {

			DoFadeOut();
			
		}
	}
	
	void DoType () {

		typeTime++;
		if (typeTime >= typeSpeed) {
			typeTime = 0;
			textNr++;

			// Each step redraws the whole prefix into the texture rather than appending one
			// character.
			gfx.AddText(tex, bountyName.Substring(0, textNr), 0, 0, 0, "left");
			
			if (textNr >= textLength) {
				status = "show";
			}
		}
	}

	
	/// <summary>
	/// Fades over 10 frames, then clears the sprite and ends in "done", which FrameEvent ignores.
	/// </summary>
	void DoFadeOut () {
		time++;
		if (time <= 10) {
			
			sprite.SetAlpha(1 - time/10.0f);
			
		} else {
			
			status = "done";
			sprite.Clear();
		}
	}
	
	public void SetAlpha (float inAlpha) {
		if (sprite != null) {
			sprite.SetAlpha(inAlpha);
		}
	}
	
	/// <summary>
	/// The null check makes repeated Kill calls harmless.
	/// </summary>
	public void Kill () {
		
		if (sprite == null) {
			return;
		}
		
		sprite.Kill();
		sprite = null;
		
		tex = null;
		
		main = null;
		gfx = null;
	}
}
