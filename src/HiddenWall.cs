/*
 * Hides a breakable wall section that only a bomb blast reveals. While hidden, the wall registers
 * with the game as hurtable. A bomb whose center lies within its range of the wall's center
 * reveals the wall: it shows the sprite, spawns debris, drops any pickup once and can add three
 * Cover objects. The status moves from hidden to hit to show, and the next DoFrameEvent after a
 * hit unregisters the wall.
 */
using UnityEngine;

public class HiddenWall : GeneralObject {
	SpriteObject sprite;
	string status = "hidden";
	string pickup;
	int pickupValue;
	int cover;
	int coverX;
	int coverY;
	//
	float width;
	float height;
	//
	int material;
	//
	public HiddenWall (Main inMain, string inSpriteSheet, int inFrame, int inX, int inY, string inPickup = null, int inPickupValue = 0, int inCover = 0, int inMaterial = 0) {
		SetGeneralVars(inMain, inX, inY);
		UnityEngine.Sprite frameSprite = gfx.GetLevelGfxFrame("LevelObjects/Anims/" + inSpriteSheet, inFrame);
		sprite = new SpriteObject(main, "hidden", frameSprite, inX, inY, gfx.levelSprite.transform, "Level", 500);
		width = sprite.renderer.bounds.size.x / gfx.myRes;
		height = sprite.renderer.bounds.size.y / gfx.myRes;
		// Shifts x and y by half the sprite size to its center, which the blast distance and the
		// debris area use.
		x += width / 2;
		y += height / 2;
		cover = inCover;
		coverX = inX + 8;
		coverY = (int) (inY + sprite.renderer.size.y);
		material = inMaterial;
		//
		pickup = inPickup;
		pickupValue = inPickupValue;
		if (pickup != null) {
			snd.AddLevelClipsFromId(pickup);
		}
	}
	public override void ActivateObject() {
		if (status == "show" || status == "hit") {
			sprite.SetActive(true);
		} else {
			os.AddCanBeHurt(this);
		}
	}
	public override void InactivateObject() {
		if (status == "show" || status == "hit") {
			sprite.SetActive(false);
		} else {
			os.RemoveCanBeHurt(this);
		}
	}
	public override void DoFrameEvent() {
		if (status  == "hit") {
			status = "show";
			os.RemoveCanBeHurt(this);
		}
	}
	public override bool CheckBeHurt (Hurt.Standard inHurt) {
		if ((status == "hidden") && (inHurt.type == "bomb")) {
			Hurt.Bomb bomb = (Hurt.Bomb)inHurt;
			// Example: a bomb 30 px to the side and 40 px away vertically is 50 from the center,
			// so it reveals the wall only if bomb.range is above 50.
			if (Mathf.Sqrt (Mathf.Pow (inHurt.x - x, 2) + Mathf.Pow (inHurt.y - y, 2)) < bomb.range) {
				status = "hit";
				sprite.SetActive(true);
				//
				if (material > 0) {
					int sound = 6;
					if (material == 5) {sound = 12;}
					if (material == 8) {sound = 0;}
					if (material == 9) {sound = 0;}
					//
					os.flyingObjects.StartDebrisExplosion(material, x - width / 2 * 0.6f, x + width / 2 * 0.6f, y - height / 2 * 0.6f, y + height / 2 * 0.6f, sound, 0, true, 0.8f, 1f);
				}
				//
				if (pickup != null && pickup != "") {
					if (pickup == "score") {
						gfx.GetPickup("score", x, y, (ScoreType)pickupValue);
					} else {
						gfx.GetPickup(pickup, x, y, ScoreType.None, "", pickupValue);
					}
					pickup = null;
				}
				if (cover == 1) {
					for (int i=0; i < 3; i++) {
						// The covers sit 16 px apart, starting at inX + 24, at inY plus the sprite
						// height.
						os.AddLevelObject(new Cover(main, coverX + 16 + (i * 16), coverY));
					}
				}
			}
		}
		// Always returns false, whether or not the wall was revealed.
		return false;
	}
	public override void Kill () {
		status = "killed";
		isOK = false;
		//
		if (sprite != null) { sprite.Kill(); sprite = null; }
	}
}
