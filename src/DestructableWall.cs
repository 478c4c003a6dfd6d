using UnityEngine;

/// <summary>
/// Wall that blocks a passage until it is broken: 2 tiles wide and 4 high, standing on (x, y).
/// While it stands its tiles are solid (material 2); broken, it bursts into debris and gives the
/// tiles back. A HiddenWall is only broken by explosions; the others by any hurt.
/// </summary>
public class DestructableWall : Hurtable {

	public enum Version { WoodenPassage, HiddenWall, WindowPassage, CrateWall }

	private const int WIDTH = 32;
	private const int HEIGHT = 64;

	private Version version;
	private SpriteObject sprite;
	private string status = "idle";
	private int[] oldMaterials;
	private int hitTime;

	public DestructableWall(Main inMain, int inX, int inY, Version inVersion) {
		SetGeneralVars(inMain, inX, inY);
		version = inVersion;
		sprite = new SpriteObject(main, "destructableWall", gfx.GetLevelGfxFrame("LevelObjects/DestructableWall/" + version, 0), inX, inY - HEIGHT, null, "Enemies1", 0);
		// The hit box is measured from the bottom middle of the wall.
		xOffset = -WIDTH / 2;
		SetHitSize(WIDTH / 2, WIDTH / 2, HEIGHT);
		switch (version) {
			case Version.WoodenPassage: health = 100; break;
			case Version.HiddenWall: health = 1; break;
			case Version.WindowPassage: health = 20; break;
			case Version.CrateWall: health = 150; break;
		}
		SetMargins(WIDTH, HEIGHT);
	}

	public override void ActivateObject() {
		if (status != "idle") return;
		sprite.SetActive(true);
		SetCanBeHurt(true);
		if (oldMaterials == null) SetTiles(true);
	}

	public override void InactivateObject() {
		sprite.SetActive(false);
		if (status == "idle") SetCanBeHurt(false);
	}

	public override void DoFrameEvent() {
		if (hitTime > 0) {
			hitTime--;
			if (hitTime == 0) gfx.SetNormalColor(sprite.renderer);
		}
		if (status != "idle") return;
		if (version == Version.HiddenWall) {
			// Bullets glance off the hidden wall.
			int[] gotHit = os.CheckGotShot(-1, x, x + WIDTH, y - HEIGHT, y, true);
			if (gotHit != null) os.effects.AddRichochet(gotHit[2], gotHit[3], gotHit[1]);
			return;
		}
		CheckShot();
	}

	/// <summary>
	/// Makes the wall's tiles solid, or gives them back what they held before.
	/// </summary>
	private void SetTiles(bool inSolid) {
		int tileSize = os.tileSize;
		int tilesX = WIDTH / tileSize;
		int tilesY = HEIGHT / tileSize;
		int startX = (int)x / tileSize;
		int startY = ((int)y - HEIGHT) / tileSize;
		if (inSolid) oldMaterials = new int[tilesX * tilesY];
		for (int i = 0; i < tilesX; i++) {
			for (int j = 0; j < tilesY; j++) {
				if (inSolid) {
					oldMaterials[i * tilesY + j] = os.GetTileMaterial(startX + i, startY + j);
					os.SetTileMaterialFromXY(startX + i, startY + j, 2);
				} else {
					os.SetTileMaterialFromXY(startX + i, startY + j, oldMaterials[i * tilesY + j]);
				}
			}
		}
	}

	protected override bool DoGetHurt(string inVer, int inVal = 0, int inDir = 0) {
		if (status != "idle") return false;
		if (version == Version.HiddenWall && inVer != "bomb") return false;
		health -= inVal;
		if (health > 0) {
			gfx.SetHitColor(sprite.renderer);
			hitTime = 4;
			return true;
		}
		Break(inDir);
		return true;
	}

	private void Break(int inDir) {
		status = "broken";
		health = 0;
		SetCanBeHurt(false);
		if (oldMaterials != null) SetTiles(false);
		sprite.SetActive(false);
		// Debris kind by material: wood 2, stone 1, glass tiles 4.
		int debris = 2;
		if (version == Version.HiddenWall) debris = 1;
		else if (version == Version.WindowPassage) debris = 4;
		os.flyingObjects.StartDebrisExplosion(debris, x, x + WIDTH, y - HEIGHT, y, 10, inDir, true);
	}

	public override void Kill() {
		if (status == "idle") SetCanBeHurt(false);
		if (sprite != null) { sprite.Kill(); sprite = null; }
		keepInactive = false;
		isOK = false;
	}
}
