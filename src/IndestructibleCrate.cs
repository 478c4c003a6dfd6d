using UnityEngine;

/// <summary>
/// Metal crate that cannot be broken, 2 by 2 tiles with (x, y) its top-left corner: solid in the
/// level's tiles and a "crate" move object (enemies jump over it). Shots glance off it.
/// </summary>
public class IndestructibleCrate : GeneralObject {
	private const int SIZE = 32;

	private SpriteObject sprite;
	private bool tilesSet;
	private bool isOn;

	public IndestructibleCrate(Main inMain, int inX, int inY, int inVer, int inTriggerX, int inTriggerY, int inDamage) {
		SetGeneralVars(inMain, inX, inY);
		if (inTriggerX != 0 || inTriggerY != 0) SetTrigger(inTriggerX, inTriggerY);
		moveVersion = "crate";
		sprite = new SpriteObject(main, "crate", gfx.GetLevelGfxFrame("LevelObjects/Crates/Crate" + inVer, 0), inX, inY, null, "Enemies1", 0);
		hitRect = new Rect(inX, inY, SIZE, SIZE);
		SetMargins(SIZE, SIZE);
	}

	public override void ActivateObject() {
		if (isOn) return;
		isOn = true;
		sprite.SetActive(true);
		os.AddMoveObject(this);
		if (!tilesSet) {
			// Its tiles are solid (material 2) for good.
			tilesSet = true;
			int tileSize = os.tileSize;
			for (int i = 0; i < SIZE / tileSize; i++) {
				for (int j = 0; j < SIZE / tileSize; j++) {
					os.SetTileMaterialFromXY((int)x / tileSize + i, (int)y / tileSize + j, 2);
				}
			}
		}
	}

	public override void InactivateObject() {
		if (!isOn) return;
		isOn = false;
		sprite.SetActive(false);
		os.RemoveMoveObject(this);
	}

	public override void DoFrameEvent() {
		int[] gotHit = os.CheckGotShot(-1, hitRect.x, hitRect.xMax, hitRect.y, hitRect.yMax, true);
		if (gotHit != null) {
			os.effects.AddRichochet(gotHit[2], gotHit[3], gotHit[1]);
			snd.PlayRicochet(gotHit[2] - os.GetPlayerCenterX());
		}
	}

	public override void Kill() {
		InactivateObject();
		if (sprite != null) { sprite.Kill(); sprite = null; }
		keepInactive = false;
		isOK = false;
	}
}
