using UnityEngine;

/// <summary>
/// One of Game's ring of big explosions (Game.StartBigExplosion). Start plays the blast: the
/// fireball and smoke through Effects (delayed by inWaitTime), flying debris, the sound and a
/// camera bounce. The damage is Game's part (a Hurt.Bomb sent with it).
/// </summary>
public class BigExplosion {
	private Main main;

	public BigExplosion(Main inMain) {
		main = inMain;
	}

	/// <summary>
	/// inVer 1 is the big blast, 2 the small one, 3 a blast on the ground (its smoke rises from
	/// above the point).
	/// </summary>
	public void Start(float inX, float inY, int inVer, float inSpeedX, float inSpeedY, string inLayer, bool inDebris, bool inSound, int inRotation, int inWaitTime, float inBouncePower) {
		Game os = main.game;
		float x = inX;
		float y = inY;
		int dir = inSpeedX < 0 ? -1 : 1;
		string blast = inVer == 2 ? "explosion2" : "explosion1";
		float blastY = inVer == 3 ? y - 24 : y;
		os.effects.AddEffect(blast, 3, x, blastY, inSpeedX, inSpeedY, dir, null, inLayer, 100, inRotation, null, inWaitTime);
		os.effects.AddEffect("smoke4", 5, x - 8, blastY - 12, inSpeedX * 0.5f, -0.4f, dir, null, inLayer, 90, 0, null, inWaitTime + 8);
		if (inVer != 2) {
			os.effects.AddEffect("smoke3", 5, x + 6, blastY - 4, inSpeedX * 0.5f, -0.3f, -dir, null, inLayer, 90, 0, null, inWaitTime + 12);
		}
		if (inDebris) {
			int pieces = inVer == 2 ? 4 : 8;
			for (int i = 0; i < pieces; i++) {
				int side = (i % 2 == 0) ? 1 : -1;
				os.flyingObjects.StartDebris(i % 3 == 0 ? 3 : 2, x, blastY - 8, side * (0.5f + Random.value * 3) + inSpeedX * 0.5f, -2 - Random.value * 3, 0, inWaitTime, 480);
			}
		}
		if (inSound) {
			main.snd.PlayExplosion("bigexplosion", (x - os.GetPlayerCenterX()) / 2, 1);
		}
		if (inBouncePower > 0) {
			os.BounceCam(0, (inVer == 2 ? 3 : 6) * inBouncePower);
		}
	}

	/// <summary>
	/// Nothing of a blast stays here: its sprites are Effects' (reset with the level) and its
	/// debris FlyingObjects'.
	/// </summary>
	public void Clear() {
	}
}
