/*
 * A Door facing left: it always uses version 2, sets dir to -1, and moves its hit area and tile
 * column to the left of x.
 */
using UnityEngine;

public class DoorRight : Door {
    public DoorRight(Main inMain, int inX, int inY, int inVer, string inLayer = "Walls") : base(inMain, inX, inY, 2, inLayer) {

        hitRect = new Rect(x - 64, y - 64, 64, 64 + 6);
        SetHitSize(48, -16, 48, 0, true);
        dir = -1;
    }

    protected override void AffectMaterial(int inMaterial)
    {
        os.SetTileMaterialFromLoc((int)x - 24, (int)y - 40, inMaterial);
        os.SetTileMaterialFromLoc((int)x - 24, (int)y - 24, inMaterial);
        os.SetTileMaterialFromLoc((int)x - 24, (int)y - 8, inMaterial);
    }
}
