/*
 * Holds static decorative sprites taken from LevelObjects sheets as one object, so they need no
 * per-frame work and are removed together by Kill.
 */
using System.Collections.Generic;
using UnityEngine;

public class StillObjects : GeneralObject {
	
	private List<SpriteObject> sprites;
	
	public StillObjects(Main inMain) {
		SetGeneralVars(inMain, 0, 0);
		sprites = new List<SpriteObject>();
	}
	
	public void Add(string inSpriteSheet, int inFrame, int inX, int inY, string inLayerName = "Walls", int inSortOrder = 0) {
		SpriteObject newSprite = new SpriteObject(main, "StillObject");
		// Each added sprite is placed once and its sorting order set; it is never updated again.
		newSprite.Start(inX, inY, 0, 0, 0, inLayerName, 0, 0, 0, 4);
		newSprite.SetSortingOrder(inSortOrder);
		Sprite sprite = gfx.GetLevelGfxFrame("LevelObjects/" + inSpriteSheet, inFrame);
		newSprite.SetSprite(sprite);
		sprites.Add(newSprite);
	}
	
	public override bool IdleEvent() {
		return true;
	}
	
	public override void Kill() {
		int length = sprites.Count;
		for (int i = 0; i < length; i++) {
			sprites[i].Kill();
		}
		sprites.Clear();
		sprites = null;	
	}

}
