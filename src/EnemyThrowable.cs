using UnityEngine;

/// <summary>
/// Throwable thrown by an enemy (grenade, shuriken, molotov...): the hostile sibling of the
/// player's Throwable. FlyingObjects keeps the pool; once started, ThrowableBase runs its flight,
/// bounces, hits and explosion with the hostile owner, so it hurts players.
/// </summary>
public class EnemyThrowable : ThrowableBase
{
    public EnemyThrowable(Main inMain) : base(inMain) { }

    public void Start(string inVersion, int inX, int inY, float inSpeedX, float inSpeedY)
    {
        owner = Hurt.Source.hostile;
        version = inVersion;
        SetupGfx();
        if (version == "shuriken") weaponPower = main.gameValues.GetEnemyWeaponPower("shuriken");

        x = inX;
        y = inY;
        speedX = inSpeedX;
        speedY = inSpeedY;
        dir = inSpeedX < 0 ? -1 : 1;
        bounceVal = 1f;
        spriteObject.Start(x, y, 0f, 0f, 0, "Enemies1", 0, 0, 0, 4);
        spriteObject.SetSprite(gfxArray[1]);
        spriteObject.SetDir(version == "shuriken" ? dir : 1, false);
        topY = y;
        startY = y;
        fallY = -1000f;
        status = "run";
        time = 0;
        frameNr = Random.Range(1, frameMax);
        frameTime = frameSpeed;
        isOK = true;
    }
}
