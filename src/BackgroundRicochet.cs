/*
 * Plays a short ricochet burst: up to four sprite slots, each running a six-frame animation, plus
 * one looping sound placed relative to the player. Start updates the shared timer, sound position
 * and angle, opens the loop if none is playing, and claims the next slot in turn. DoPlay is called
 * once per tick: it steps each active slot's animation, keeps the loop's volume and pan tied to
 * the player's distance, and stops the loop with its end sound once the timer has run out and no
 * slot is active. Kill stops the loop and drops every reference.
 */
using UnityEngine;

class BackgroundRicochet
{
	Main main;
	Game game;
	Gfx gfx;
	int[] animVer;
	int[] frameNr;	
	int[] animTime;
	/// <summary>
	/// Ticks left before the loop may stop; Start only raises it via Mathf.Max, so overlapping
	/// calls extend the burst and never shorten it.
	/// </summary>
	int time;
	int angle;
	float panX;
	/// <summary>
	/// Next slot in round-robin order; if that slot is still animating, Start leaves it alone and
	/// the new hit gets no sprite.
	/// </summary>
	int ricochetIndex;

	SpriteObject[] ricochet;
	Sprite[] sprites;
	AudioSource loopSource;

	public BackgroundRicochet(Main inMain)
	{
		main = inMain;
		gfx = main.gfx;
		game = main.game;

		main.snd.AddLevelClip("RicochetLoop", "Audio/Effects/Effects/RicochetLoop");
		main.snd.AddLevelClip("RicochetEnd", "Audio/Effects/Effects/RicochetEnd");

		sprites = gfx.GetEffectFrames(706, 707, 708, 709, 710, 711, 712, 713, 714, 715, 716, 717);

		ricochet = new SpriteObject[4];
		for(int i = 0; i < ricochet.Length; ++i)
		{
			ricochet[i] = new SpriteObject(main, "BackgroundRicochet" + i, null, 0, 0, null, "Level", -143);
		}
		animVer = new int[ricochet.Length];
		frameNr = new int[ricochet.Length];
		animTime = new int[ricochet.Length];
	}

	public void Start(int inTime, float inX, float inY, int inAngle)
	{
		time = Mathf.Max(time, inTime);
		panX = inX;
		angle = inAngle;
		if(loopSource == null)
		{
			loopSource = main.snd.StartEnemyLoop("RicochetLoop", panX - game.GetPlayerCenterX(), "level");
		}
		if (ricochet[ricochetIndex].isActive)
		{ // Already on four
			return;
		}
		ricochet[ricochetIndex].SetActive(true);
		ricochet[ricochetIndex].SetPos(inX, inY);
		ricochet[ricochetIndex].SetRotation(angle);
		ricochet[ricochetIndex].SetScaleY(Random.value > 0.5f ? 1 : -1);
		
		animVer[ricochetIndex] = Random.Range(0, 2);
		frameNr[ricochetIndex] = 0;
		// The first frame lasts its listed duration plus one tick, so for variant 0 sprite 0 stays
		// up for three DoPlay calls.
		animTime[ricochetIndex] = animArray[animVer[ricochetIndex]][1] + 1;
		ricochet[ricochetIndex].SetSprite(sprites[animArray[animVer[ricochetIndex]][frameNr[ricochetIndex] * 2]]);

		ricochetIndex = (ricochetIndex + 1) % ricochet.Length;
	}

	public void StartAnimation()
	{

	}

	/// <summary>
	/// Each row holds six (sprite index, duration in DoPlay ticks) pairs; row 0 uses sprites 0 to 5
	/// and row 1 uses sprites 6 to 11.
	/// </summary>
	static readonly int[][] animArray = new int[][] { new[] { 0, 2, 1, 2, 2, 4, 3, 2, 4, 2, 5, 1 },
	new[] { 6, 2, 7, 2, 8, 3, 9, 2, 10, 2, 11, 1 }};

	public bool DoPlay()
	{
		--time;
		if (loopSource != null)
		{
			loopSource.volume = main.snd.GetDistanceVolume(panX - game.GetPlayerCenterX(), 500, 1);
			// The pan reaches full left or right at 250 units of offset, since Unity clamps
			// panStereo to the range -1 to 1.
			loopSource.panStereo = (panX - game.GetPlayerCenterX() ) / 250;
		}
		bool anyActive = false;
		for(int i = 0; i < ricochet.Length; ++i)
		{
			if(ricochet[i].isActive)
			{
				anyActive = true;

				animTime[i]--;
				if(animTime[i] <= 0)
				{
					frameNr[i]++;
					// After the sixth frame frameNr is 6, and 6 * 2 >= 12 frees the slot.
					if (frameNr[i] * 2 >= animArray[animVer[i]].Length)
					{
						ricochet[i].SetActive(false);
					}
					else
					{
						ricochet[i].SetSprite(sprites[animArray[animVer[i]][frameNr[i] * 2]]);
						animTime[i] = animArray[animVer[i]][frameNr[i]*2+1];

					}
				}
			}
		}
		if(time <= 0 && !anyActive)
		{
			StopSoundLoopInstant(true);
		}
		return true;
	}

	public void StopSoundLoopInstant(bool inEndSound = false)
	{
		if (loopSource == null)
		{
			return;
		}
		// When no end sound is wanted, an empty clip name is passed.
		main.snd.StopEnemyLoopInstant(loopSource, inEndSound ? "RicochetEnd" : "", panX - game.GetPlayerCenterX());
		loopSource = null;
	}

	public void Kill()
	{
		StopSoundLoopInstant();
		for(int i = 0; i < ricochet.Length; ++i)
		{
			ricochet[i].Kill();
			ricochet[i] = null;
		}
		sprites = null;
		gfx = null;
		game = null;
		main = null;
	}
}
