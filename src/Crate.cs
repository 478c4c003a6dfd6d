using UnityEngine;

/// <summary>
/// Breakable wooden crate, 2 by 2 tiles with (x, y) its top-left corner. While standing it is
/// solid in the level's tiles and a "crate" move object (enemies jump over it); inDamage is the
/// damage it takes before it breaks into debris and frees its tiles.
/// </summary>
public class Crate : Hurtable {
	private const int SIZE = 32;

	private SpriteObject sprite;
	private Sprite[] frames;
	private string status = "idle";
	private int[] oldMaterials;
	private int hitTime;

	public Crate(Main inMain, int inX, int inY, int inVer, int inTriggerX, int inTriggerY, int inDamage) {
		SetGeneralVars(inMain, inX, inY);
		if (inTriggerX != 0 || inTriggerY != 0) SetTrigger(inTriggerX, inTriggerY);
		moveVersion = "crate";
		frames = gfx.GetLevelGfx("LevelObjects/Crates/Crate" + inVer);
		sprite = new SpriteObject(main, "crate", frames[0], inX, inY, null, "Enemies1", 0);
		// The hit box is measured from the crate's bottom middle.
		xOffset = -SIZE / 2;
		yOffset = -SIZE;
		SetHitSize(SIZE / 2, SIZE / 2, SIZE);
		hitRect = new Rect(inX, inY, SIZE, SIZE);
		health = inDamage > 0 ? inDamage : 1;
		SetMargins(SIZE, SIZE);
	}

	public override void ActivateObject() {
		if (status != "idle") return;
		sprite.SetActive(true);
		SetCanBeHurt(true);
		os.AddMoveObject(this);
		if (oldMaterials == null) SetTiles(true);
	}

	public override void InactivateObject() {
		sprite.SetActive(false);
		if (status == "idle") {
			SetCanBeHurt(false);
			os.RemoveMoveObject(this);
		}
	}

	public override void DoFrameEvent() {
		if (hitTime > 0) {
			hitTime--;
			if (hitTime == 0) gfx.SetNormalColor(sprite.renderer);
		}
		if (status == "idle") CheckShot();
	}

	/// <summary>
	/// Makes the crate's tiles solid (material 2), or gives them back what they held before.
	/// </summary>
	private void SetTiles(bool inSolid) {
		int tileSize = os.tileSize;
		int tiles = SIZE / tileSize;
		if (inSolid) oldMaterials = new int[tiles * tiles];
		for (int i = 0; i < tiles; i++) {
			for (int j = 0; j < tiles; j++) {
				int tileX = (int)x / tileSize + i;
				int tileY = (int)y / tileSize + j;
				if (inSolid) {
					oldMaterials[i * tiles + j] = os.GetTileMaterial(tileX, tileY);
					os.SetTileMaterialFromXY(tileX, tileY, 2);
				} else {
					os.SetTileMaterialFromXY(tileX, tileY, oldMaterials[i * tiles + j]);
				}
			}
		}
	}

	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0) {
		if (status != "idle") return false;
		health -= inVal;
		if (health > 0) {
			gfx.SetHitColor(sprite.renderer);
			hitTime = 4;
			return true;
		}
		Break();
		return true;
	}

	private void Break() {
		status = "broken";
		health = 0;
		SetCanBeHurt(false);
		os.RemoveMoveObject(this);
		if (oldMaterials != null) SetTiles(false);
		sprite.SetActive(false);
		// Wooden debris (kind 2) flies out of the crate's box.
		os.flyingObjects.StartDebrisExplosion(2, x, x + SIZE, y, y + SIZE, 8, 0, true);
	}

	public override void Kill() {
		if (status == "idle") {
			SetCanBeHurt(false);
			os.RemoveMoveObject(this);
		}
		if (sprite != null) { sprite.Kill(); sprite = null; }
		frames = null;
		keepInactive = false;
		isOK = false;
	}
}
