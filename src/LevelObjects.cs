/*
 * Fills a level with its scripted objects during loading and spreads the work over several frames.
 * Init must run first so that the coroutine holds the Main reference and its Game. AddLevelObjects
 * then marks the objects as loaded, clears the boss flag, starts the cover objects and registers a
 * shared StillObjects instance. Only in development mode does it go on to pick a branch by the
 * exact development level name. Each branch adds backgrounds, enemies, triggers, trains,
 * elevators, water and rain through Game, yielding a frame between most additions, and at the end
 * it hands over to the development loader's own AddLevelObjects coroutine. Two helpers unpack flat
 * integer arrays into rain ground splashes and rain areas.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Being a MonoBehaviour is what lets this class call StartCoroutine for the development loader at
/// the end of AddLevelObjects.
/// </summary>
public class LevelObjects : MonoBehaviour
{
	// Main script
	Main main;
	/// <summary>
	/// Init copies this from main.game, and every method here reaches the level through it. If a
	/// method runs before Init, it hits a null reference on its first use of game.
	/// </summary>
	Game game;

	// Special objects
	public StillObjects still;

	// Init
	public void Init (Main inMain)
	{
		// Main
		main = inMain;
		// Game is read once at this point, so this component keeps whatever instance main.game
		// held during Init.
		game = main.game;
	}

	// Add level objects
	public IEnumerator AddLevelObjects (int inLevel)
	{
		// Set to loaded
		game.objectsLoaded = true;

		// Boss
		game.gameValues.SetIsBossLevel (false);

		// Start
		game.level.StartCoverObjects ();

		// Special objects
		still = new StillObjects (main);
		// objectsLoaded and the boss reset to false both happen before the first yield, so they
		// take effect in the frame the coroutine starts. StillObjects is created and kept in the
		// public still field on every call, in development mode or not.
		game.AddLevelObject (still);

		// If development mode
		if (main.devMode)
		{
			// If boss level
			if (main.devLevelName.Contains ("5a_"))
			{
				// Boss
				game.gameValues.SetIsBossLevel (true);
			}

			// If at bounty mode
			bool atBounty = game.atBounty;

			// 1_1
			if (main.devLevelName == "1-1_hoodlum")
			{
				// Background
				game.ActivatePlayObject (new Background1_1 (main));
				// Each yield return null ends this step of the coroutine, and Unity resumes it on
				// the next frame. This spreads object creation across frames instead of doing it
				// all in one frame.
				yield return null;

				// If not bounty
				if (!atBounty)
				{
					// A Trigger receives a list of steps built from the static Trigger helpers, in
					// the order written. Here two PlayerEnter regions come before the
					// WrongDirection player clip.
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.PlayerEnter (2220, 320, 32, 128),
					                                  Trigger.PlayerEnter (1680, 320, 32, 128),
					                                  Trigger.PlayPlayerClip ("WrongDirection")));
					// atBounty was read once before the branches. A change to game.atBounty during
					// the frames this coroutine spans therefore does not change which objects get
					// added.
					yield return null;

					// Intro
					if (main.gameData.gameMode == GameMode.Survival)
					{
						// Each of the three tutorial objects has its own Survival check. In other
						// game modes level 1-1 skips all of them but still gets the police NPCs
						// and the robot when not in bounty play.
						game.ActivateObject (new TutorialIntro (main));
						yield return null;
					}

					// Cover tutorial
					if (main.gameData.gameMode == GameMode.Survival)
					{
						game.ActivateObject (new CoverTutorial (main));
						yield return null;
					}

					// Jump down tutorial
					if (main.gameData.gameMode == GameMode.Survival)
					{
						game.AddLevelObject (new TutorialJumpDown (main));
						yield return null;
					}

					// Police firstguard
					game.AddLevelObject (new PoliceNpc (main, "29", 1255, 432, -1, "stand", "firstguard", 42));
					yield return null;

					// Police 1_3
					PoliceNpc police = new PoliceNpc (main, "1_3", 1373, 432, -1, "stand", "idle", 40);
					yield return null;
					// The portrait is set on the NPC's voice after construction but before the NPC
					// is handed to the game, with one frame yielded in between. It is the only NPC
					// in this file configured that way.
					police.voice.SetPortrait ("1_3S", 2);
					game.AddLevelObject (police);

					// Police robot
					game.AddLevelObject (new PoliceRobot (main));
					yield return null;

					// Police truck
					if (main.gameData.gameMode == GameMode.Survival)
					{
						game.AddLevelObject (new PoliceTruck (main));
						yield return null;
					}

					// Police stayingput car
					if (main.gameData.gameMode == GameMode.Survival)
					{
						game.AddLevelObject (new PoliceNpc (main, "29_B", 6286, 352, 1, "none", "stayingPut", 40));
						yield return null;
					}
				}
				else
				{
					// Checkpoints
					if (main.gameData.gameMode == GameMode.Survival)
					{
						// Checkpoint
						game.AddCheckpoint (null);
						// In bounty play the story objects above are skipped, and in Survival
						// AddCheckpoint is called twice with null instead.
						game.AddCheckpoint (null);
					}
				}

				// Enemy angel
				game.AddLevelObject (new EnemyAngel (main));
				// The angel added just above sits outside the bounty check, so it appears in both
				// bounty and normal play. Most branches place their main enemy the same way.
				yield return null;
			}

			// 1_2
			else if (main.devLevelName == "1-2_hoodlum")
			{
				// Background
				game.ActivatePlayObject (new Background1_2 (main));
				// In 1-2, everything except the background and EnemySid needs both non-bounty play
				// and Survival mode.
				yield return null;

				// If not bounty
				if (!atBounty)
				{
					// Survival
					if (main.gameData.gameMode == GameMode.Survival)
					{
						// Hoolgan gonna pay
						game.AddLevelObject (new HoodlumGonnaPay (main, 900, 336));
						yield return null;

						// Stash
						game.AddLevelObject (new StashIntro1_2 (main));
						yield return null;
					}
				}
				
				// Enemy sid
				game.AddLevelObject (new EnemySid (main));
				yield return null;
			}

			// 1_3
			else if (main.devLevelName == "1-3_hoodlum" || main.devLevelName == "robin_test2")
			{
				// Background
				game.ActivatePlayObject (new Background1_2 (main));
				yield return null;
				
				// Enemy bob
				game.AddLevelObject (new EnemyBob (main));
				yield return null;

				// If not bounty
				if (!atBounty)
				{
					// Dog intro
					game.AddLevelObject (new DogIntro1_3 (main));
					yield return null;

					// Talk
					if (!game.levelPersistentFlags.Contains ("HateSuburbs"))
					{
						// Each hate trigger is added only while its name is missing from
						// levelPersistentFlags. The yield after it sits outside that check, so a
						// frame is spent either way.
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.EnemiesDead (2200, 208, 600, 128),
						                                  Trigger.Delay (30),
						                                  Trigger.WaitNoTalk (1),
						                                  Trigger.PlayHateClip ("HateSuburbs")));
					}
					yield return null;
					
					// Plane
					game.AddLevelObject (new Plane1_4 (main));
					yield return null;

					// Clouds
					game.ActivatePlayObject (new Clouds (main, 1, 880));
					yield return null;

					// Wall effect
					game.AddLevelObject (new WallEffect (main, 3644, 506, "LevelObjects/Anims/level_1-3", new int[] {31, 32, 33, 28, 29, 30, 25, 26}, new Rect (3628, 478, 34, 50), 1, 528));
					yield return null;
				}
			}

			// 1_4
			else if (main.devLevelName == "1-4_hoodlum")
			{
				// Background
				game.ActivatePlayObject (new Background1_2 (main));
				yield return null;

				// If not bounty
				if (!atBounty)
				{
					// Elevator
					Elevator elevator = new Elevator ();
					// Every elevator here is built with the default constructor and configured
					// through SetVars before it is added to the game. The same order holds where a
					// level has two elevators.
					elevator.SetVars (main, 256, 560, 304, 2, false, 1, false);
					game.AddLevelObject (elevator);
					yield return null;
					
					// Destructable wall
					game.AddLevelObject (new DestructableWall (main, 2112, 240, DestructableWall.Version.WoodenPassage));
					yield return null;
					
					// Weird Nota
					game.AddLevelObject (new PsychonautEvent (main));
					yield return null;
					
					// Clue
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.PlayerEnter (3090, 304, 96, 142),
					                                  Trigger.EnemiesDead (3000, 304, 500, 142),
					                                  Trigger.Delay (60),
					                                  Trigger.WaitNoTalk (1),
					                                  Trigger.PlayPlayerClip ("ScensingPsychonaut", true)));
				}
				// The clue trigger above has no yield of its own. This yield runs after the bounty
				// block whether or not that block was entered.
				yield return null;

				// Enemy
				game.AddLevelObject (new EnemyPsychonaut (main));
				yield return null;
			}

			// 1_5
			else if (main.devLevelName == "1-5_hoodlum")
			{
				// Background
				game.ActivatePlayObject (new Background1_1 (main));
				// Level 1-5 has no bounty check, so its hate trigger, Troy and the clouds are
				// added in bounty play too.
				yield return null;

				// Talk
				if (!game.levelPersistentFlags.Contains ("HateRiots"))
				{
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.PlayerEnter (5400, 352, 400, 65),
					                                  Trigger.Delay (40),
					                                  Trigger.WaitNoTalk (1),
					                                  Trigger.PlayHateClip ("HateRiots")));
				}
				yield return null;

				// Troy
				game.AddLevelObject (new TroyToRiot (main));
				yield return null;

				// Clouds
				game.ActivatePlayObject (new Clouds (main, 2, 468));
				yield return null;
			}

			// 1_5
			else if (main.devLevelName == "1-5a_hoodlum")
			{
				// Boss
				game.gameValues.SetIsBossLevel (true);

				// Troy boss
				game.ActivateObject (new TroySystem (main));
				// '1-5a_hoodlum' contains '5a_', so the check near the top has already set the
				// boss flag. The explicit call above leaves it true.
				yield return null;
			}

			// 2_1
			else if (main.devLevelName == "2-1_misconducts")
			{
				// If not bounty
				if (!atBounty)
				{
					// Backgrounds
					game.ActivatePlayObject (new Background2_1 (main));
					// Unlike most levels, 2-1 adds its backgrounds only outside bounty play.
					yield return null;
					game.ActivatePlayObject (new Background2_1intro (main));
					yield return null;

					// If at checkpoint start
					if (game.checkpointId == -1)
					{
						// Intro at arcade
						if (main.gameData.gameMode == GameMode.Survival)
						{
							// A checkpointId of -1 gates the arcade intro, the nurse and calling
							// triggers and MisconductsWatchOut. A restart from any checkpoint
							// skips all of them, while the train, elevator and wall are still
							// added.
							game.ActivateObject (new MisconductsIntro (main));
							yield return null;
						}

						// Nurse (R1)
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.PlayerEnter (380, 128, 48, 256),
						                                  Trigger.PlayPlayerClip ("PassingMassacre" + Random.Range (1, 3), true)));
						// Random.Range with integer bounds leaves out the upper bound, so the clip
						// name is either PassingMassacre1 or PassingMassacre2. The choice is made
						// when the trigger is built, not when it fires.
						yield return null;

						// What's up
						if (main.gameData.gameMode == GameMode.Survival)
						{
							game.AddLevelObject (new MisconductsWatchOut (main));
							yield return null;
						}

						// Calling (R2)
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.PlayerEnter (2240, 235, 80, 16),
						                                  Trigger.PlayPlayerClip ("EncounterMisconducts", true)));
						yield return null;
					}

					// Train
					Train train = new Train (main);
					// Actions are queued with AddAction before ActivateObject hands the train to
					// the game. In Arcade mode an extra 'stop' action goes between the first stop
					// and the pass, so the length and order of the action list differ between
					// modes.
					train.AddAction ("stop", new Rect (2920, 0, 160, 600), 3440, 416, 2230, 2442, 60, "train1", 7);
					if (main.gameData.gameMode == GameMode.Arcade)
					{
						train.AddAction ("stop", new Rect (3950, 0, 160, 600), 3980, 416, 2230, 2442, 60, "trainfrenzy", 7);
						yield return null;
					}
					train.AddAction ("pass", new Rect (4180, 0, 128, 320), 5010, 416, 4510, 0, 0);
					train.AddAction ("stop", new Rect (5000, 0, 128, 512), 5444, 416, 4526, 4784, 240, "train2", 4);
					game.ActivateObject (train);
					yield return null;

					// Elevator
					Elevator elevator = new Elevator ();
					elevator.SetVars (main, 2240, 224, 416, 2, false, 1, false);
					game.AddLevelObject (elevator);
					yield return null;
					
					// Destructable wall
					game.AddLevelObject (new DestructableWall (main, 3783, 416, DestructableWall.Version.HiddenWall));
					yield return null;
				}

				// Enemy
				game.AddLevelObject (new EnemyRandy (main));
				yield return null;
			}

			// 2_2
			else if (main.devLevelName == "2-2_misconducts")
			{
				// If not bounty
				if (!atBounty)
				{
					// Backgrounds
					game.ActivatePlayObject (new Background2_1 (main));
					yield return null;

					// Easter egg (R3)
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.PlayerEnter (1304, 416, 32, 96),
					                                  Trigger.PlayPlayerClip ("EasterEgg2", true)));
					yield return null;
					
					// Talk
					if (!game.levelPersistentFlags.Contains ("HateRollerSkates"))
					{
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.PlayerEnter (1320, 224, 80, 81),
						                                  Trigger.PlayerEnter (1400, 224, 100, 81),
						                                  Trigger.EnemiesDead (1200, 224, 400, 81),
						                                  Trigger.Delay (30),
						                                  Trigger.WaitNoTalk (1),
						                                  Trigger.PlayHateClip ("HateRollerSkates")));
					}
					yield return null;

					// AddRain
					AddRainAreas (new int[] {
						// Train station
						745, 0, 239, 302,
						
						// Second area
						3062, 0, 412, 368,
						
						// Third area
						4242, 0, 278, 368
					});
					// Area values go straight into a Rect without scaling. The splash triples
					// below are multiplied by 16 inside AddRainSplashes instead.
					yield return null;
					
					// Rain ground effects
					AddRainSplashes (new int[] {
						// Train station
						50, 57, 15,
						204, 207, 15,
						211, 214, 15,
						46, 61, 19,
						211, 214, 19,
						191, 217, 23,
						264, 280, 23,
					});
					// As an example, the first splash triple 50, 57, 15 becomes a RainGround
					// created with 800, 912 and 240.
					yield return null;

					// Train
					Train train = new Train (main);
					train.AddAction ("pass", new Rect (1900, 0, 256, 512), 2360, 368, 1960, 0, 0);
					train.AddAction ("stop", new Rect (2800, 0, 512, 512), 3490, 368, 3020, 2870, 120, "train1", 3);
					// The four 'stop' actions on this Rect share their positions and differ in
					// clip name. Only the first carries a count of 0 and the extra 'doorevent1'
					// argument; the other three pass neither.
					train.AddAction ("stop", new Rect (3600, 280, 600, 512), 4200, 368, 3790, 3622, 360, "train2", 0, "doorevent1");
					train.AddAction ("stop", new Rect (3600, 280, 600, 512), 4200, 368, 3790, 3622, 360, "train2b");
					train.AddAction ("stop", new Rect (3600, 280, 600, 512), 4200, 368, 3790, 3622, 360, "train2c");
					train.AddAction ("stop", new Rect (3600, 280, 600, 512), 4200, 368, 3790, 3622, 360, "train2d");
					train.AddAction ("stop", new Rect (5060, 0, 512, 512), 5250, 368, 5090, 4510, 240, "train3", 7);
					game.ActivateObject (train);
					yield return null;
					
					// Elevator (R3)
					Elevator elevator = new Elevator ();
					elevator.SetVars (main, 6160, 416, 256, 2, false, 1, false);
					game.AddLevelObject (elevator);
					yield return null;
					
					// Door
					game.AddLevelObject (new DoorAuto (main, 4171, 304, 1));
					yield return null;
					
					// Secret
					game.AddLevelObject (new SecretFound (main, new Rect (1105, 384, 64, 120)));
					yield return null;
				}

				// Enemy
				game.AddLevelObject (new EnemyNatasha (main));
				yield return null;
			}
			
			// 2_3
			else if (main.devLevelName == "2-3_misconducts")
			{
				// Background
				game.ActivatePlayObject (new Background2_2 (main));
				yield return null;

				// Enemy
				game.AddLevelObject (new EnemyMurdoch (main, 5702, 304));
				// Murdoch gets explicit coordinates and, like the background, is added in bounty
				// play as well.
				yield return null;

				// If not bounty
				if (!atBounty)
				{
					// Rain teacher
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.PlayerEnter (472, 288, 48, 256),
					                                  Trigger.PlayPlayerClip ("SewersWaters" + Random.Range (1, 3), true)));
					yield return null;
					
					// Talk
					if (!game.levelPersistentFlags.Contains ("HateSewers"))
					{
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.EnemiesDead (1500, 224, 500, 128),
						                                  Trigger.Delay (120),
						                                  Trigger.WaitNoTalk (2),
						                                  Trigger.PlayHateClip ("HateSewers")));
					}
					yield return null;

					// Mine
					if (!game.levelPersistentFlags.Contains ("MineComment"))
					{
						// The last step passes MineComment to SetPersistentFlag. MineComment is
						// the same name whose presence in levelPersistentFlags stops this trigger,
						// and the ones in 3-5a and 4-5a, from being added.
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.PlayerEnter (3770, 288, 256, 96),
						                                  Trigger.PlayPlayerClip ("Mine" + Random.Range (1, 3), true),
						                                  Trigger.SetPersistentFlag ("MineComment", true)));
					}
					yield return null;

					// Garbage vehicle
					game.AddLevelObject (new EnemyGarbageVehicle (main));
					yield return null;

					// Waterfalls
					game.AddLevelObject (new Water (main, 3, 416, 320, 5, true));
					// Each waterfall here gets its own frame, whereas 2-4 adds up to three Water
					// objects per frame.
					yield return null;
					game.AddLevelObject (new Water (main, 3, 2384, 448, 5, false));
					yield return null;
					game.AddLevelObject (new Water (main, 3, 2880, 448, 4, true));
					yield return null;
				}
			}

			// 2_4
			else if (main.devLevelName == "2-4_misconducts")
			{
				// If not bounty
				if (!atBounty)
				{
					// Talk
					if (!game.levelPersistentFlags.Contains ("HateTunnels"))
					{
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.PlayerEnter (2035, 320, 200, 385),
						                                  Trigger.WaitNoTalk (0.5f),
						                                  Trigger.PlayHateClip ("HateTunnels")));
					}
					yield return null;

					// Gas traps
					if (main.gameData.gameMode == GameMode.Survival)
					{
						// Survival and Arcade both place the first two gas traps at 680 and 720,
						// but with different values for the fourth to seventh arguments. Any other
						// mode adds neither of them. The five traps that follow are added in every
						// mode.
						game.AddLevelObject (new GasTrap (main, 680, 64, 1, 40, 60, 120, 270));
						yield return null;
						game.AddLevelObject (new GasTrap (main, 720, 64, 1, 0, 60, 120, 270));
					}
					if (main.gameData.gameMode == GameMode.Arcade)
					{
						game.AddLevelObject (new GasTrap (main, 680, 64, 1, 30, 30, 180, 270));
						yield return null;
						game.AddLevelObject (new GasTrap (main, 720, 64, 1, 30, 30, 180, 270));
					}
					game.AddLevelObject (new GasTrap (main, 3208, 288, 1, 0, 60, 120, 270));
					game.AddLevelObject (new GasTrap (main, 4733, 49, 1, 0, 60, 120, 270));
					yield return null;
					game.AddLevelObject (new GasTrap (main, 4869, 49, 1, 0, 60, 120, 270));
					game.AddLevelObject (new GasTrap (main, 5575, 192, 1, 0, 60, 120, 270));
					game.AddLevelObject (new GasTrap (main, 5695, 192, 1, 0, 60, 120, 270));
					yield return null;

					// Waterfalls
					game.AddLevelObject (new Water (main, 1, 32, 192, 8, false));
					yield return null;
					game.AddLevelObject (new Water (main, 4, 1792, 400, 4, true));
					game.AddLevelObject (new Water (main, 1, 3072, 416, 3, false));
					game.AddLevelObject (new Water (main, 1, 3520, 416, 11, false));
					yield return null;
					game.AddLevelObject (new Water (main, 1, 5408, 272, 9, false));
					game.AddLevelObject (new Water (main, 1, 6032, 368, 7, false));
					yield return null;
					
					// Found it
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.PlayerEnter (2920, 128, 23, 128),
					                                  Trigger.Delay (720),
					                                  Trigger.EnemiesDead (2832, 128, 576, 128),
					                                  Trigger.Delay (90),
					                                  Trigger.WaitNoTalk (1),
					                                  Trigger.PlayPlayerClip ("AfterShootOut2", true)));
					// This trigger lists two Delay steps, 720 and 90, one on each side of its
					// EnemiesDead condition.
					yield return null;

					// Elevator
					Elevator elevator = new Elevator ();
					elevator.SetVars (main, 752, 160, 384, 2, false, 1, false);
					game.AddLevelObject (elevator);
					yield return null;
				}

				// Background
				game.ActivatePlayObject (new Background2_2 (main));
				// In 2-4 the background is added after the bounty block rather than first, and it
				// is added in bounty play too.
				yield return null;

				// Enemy
				game.AddLevelObject (new EnemyTeddy (main));
				yield return null;
			}

			// 2_5
			else if (main.devLevelName == "2-5_misconducts")
			{
				// Background
				game.ActivatePlayObject (new Background2_1 (main));
				// Level 2-5 has no bounty check, so everything in this branch is added in bounty
				// play.
				yield return null;

				// AddRain
				AddRainAreas (new int[] {
					// First area
					0, 0, 496, 192,
					
					// Second area
					1328, 0, 96, 320,
					
					// Third area
					1856, 0, 80, 592,
					
					// Fourth area
					3840, 0, 128, 944,

					// Fifth area
					3968, 0, 128, 720
				});
				yield return null;

				// Rain ground effects
				AddRainSplashes (new int[] {
					// First area
					0, 30, 12,
					
					// Second area
					83, 87, 12,
					83, 87, 16,
					83, 87, 20,
					
					// Third area
					116, 120, 20,
					
					// Fourth area
					118, 120, 38
				});
				// The fourth-area triple 118, 120, 38 reaches RainGround as 1888, 1920 and 608.
				// The fourth rain area above stays unscaled as Rect(3840, 0, 128, 944).
				yield return null;

				// Talk
				if (!game.levelPersistentFlags.Contains ("HateSubways"))
				{
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.PlayerEnter (176, 714, 300, 65),
					                                  Trigger.EnemiesDead (176, 714, 460, 65),
					                                  Trigger.Delay (10),
					                                  Trigger.WaitNoTalk (1),
					                                  Trigger.PlayHateClip ("HateSubways")));
				}
				yield return null;

				// Train
				Train train = new Train (main);
				train.AddAction ("pass", new Rect (130, 810, 256, 210), 690, 960, 470, 0, 0);
				train.AddAction ("stop", new Rect (840, 750, 128, 270), 1715, 960, 470, 890, 600, "train1", 7);
				train.AddAction ("pass", new Rect (2500, 820, 200, 200), 2860, 960, 1000, 0, 0);
				game.ActivateObject (train);
				yield return null;

				// Door right
				DoorRight doorRight = new DoorRight (main, 1332, 592, 2, "Walls");
				// The hidden area is set on the door before it is added to the game, the same
				// configure-then-add order used for the elevators.
				doorRight.SetHiddenArea (new Rect (940, 476, 340, 116));
				game.AddLevelObject (doorRight);
				yield return null;

				// Elevators
				Elevator elevator = new Elevator ();
				elevator.SetVars (main, 1856, 320, 592, 1, true, 1, false);
				game.AddLevelObject (elevator);
				yield return null;
				// A new Elevator is assigned to the same local. The first one stays registered
				// with the game exactly as it was configured.
				elevator = new Elevator ();
				elevator.SetVars (main, 176, 656, 960, 2, false, 1, false);
				game.AddLevelObject (elevator);
				yield return null;

				// Unholy to elevator clue
				game.AddLevelObject (new UnholyToElevator (main));
				yield return null;
			}

			// 2_5
			else if (main.devLevelName == "2-5a_misconducts")
			{
				// AddRain
				AddRainSplashes (new int[] {
					8, 13, 21,
					24, 29, 21,
					5, 32, 25
				});

				// Boss
				game.gameValues.SetIsBossLevel (true);
				// This branch adds splashes without calling AddRainAreas, so no rain pool is
				// started here. As an example, the triple 5, 32, 25 becomes 80, 512 and 400.
				yield return null;

				// Start
				game.ActivateObject (new UnholySystem (main));
				yield return null;
			}
			
			// 3_1
			else if (main.devLevelName == "3-1_heatseekers")
			{
				// Background
				game.ActivatePlayObject (new Background3_1 (main));
				yield return null;
				
				// Talk
				if (main.gameData.gameMode == GameMode.Survival)
				{
					if (!game.levelPersistentFlags.Contains ("HateMen"))
					{
						// With two players the HateMen region starts at x 256 instead of 165; the
						// rest of the trigger is the same.
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.PlayerEnter (main.gameData.players == 2 ? 256 : 165, 240, 320, 128),
						                                  Trigger.WaitNoTalk (0.5f),
						                                  Trigger.PlayHateClip ("HateMen")));
					}
				}
				yield return null;

				// Enemy
				game.AddLevelObject (new EnemyDean (main));
				yield return null;
				
				// If not bounty
				if (!atBounty)
				{
					// Intro at arcade
					if (main.gameData.gameMode == GameMode.Survival && game.checkpointId == -1)
					{
						// This intro has no yield of its own, so it is added in the same frame as
						// the calling trigger that follows.
						game.ActivateObject (new HeatseekersIntro (main));
					}
					
					// Calling (R1)
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.PlayerEnter (2160, 256, 204, 128),
					                                  Trigger.Delay (120),
					                                  Trigger.EnemiesDead (2100, 256, 364, 128),
					                                  Trigger.Delay (60),
					                                  Trigger.WaitNoTalk (1),
					                                  Trigger.PlayPlayerClip ("EncounterHeatseekers", true)));
					yield return null;
					
					// Car crush
					game.AddLevelObject (new CarCrush (main));
					yield return null;
					
					// Clouds
					game.ActivatePlayObject (new Clouds (main, 1, 432));
					yield return null;
					
					// Destructable wall
					game.AddLevelObject (new DestructableWall (main, 5136, 304, DestructableWall.Version.WindowPassage));
					yield return null;
					
					// Traffic
					game.AddLevelObject (new Traffic (main));
					yield return null;
				}
			}

			// 3_2
			else if (main.devLevelName == "3-2_heatseekers")
			{
				// Background
				game.ActivatePlayObject (new Background3_1 (main));
				yield return null;
				
				// Enemy
				game.AddLevelObject (new EnemyTbird (main));
				yield return null;

				// Start clouds:
				game.ActivatePlayObject (new Clouds (main, 2, 460));
				yield return null;
				
				// If not bounty
				if (!atBounty)
				{
					// Elevator
					Elevator elevator = new Elevator ();
					// The elevator and the optional jetpack clue share a frame; the single yield
					// after the bounty block follows them both.
					elevator.SetVars (main, 2176, 192, 400, 2, false, 1, false);
					game.AddLevelObject (elevator);
					
					// Clue (R1)
					if (main.gameData.gameMode == GameMode.Survival)
					{
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.PlayerEnter (3088, -80, 80, 129),
						                                  Trigger.PlayPlayerClip ("EncounterJetpack", true)));
					}
				}
				yield return null;
			}

			// 3_3
			else if (main.devLevelName == "3-3_heatseekers")
			{
				// Background
				game.ActivatePlayObject (new Background3_2 (main, true));
				// Levels 3-3 and 3-4 both use Background3_2 and differ only in the boolean passed
				// to it.
				yield return null;
				
				// If not bounty
				if (!atBounty)
				{
					// Secret
					game.AddLevelObject (new SecretFound (main, new Rect (1923, 304, 64, 120)));
					yield return null;
					
					// Dukes cars
					game.AddLevelObject (new DukesCars (main));
					yield return null;
				}

				// Enemy
				game.AddLevelObject (new EnemySlaveV8 (main, 7910, 288, 30, 0, 0, int.MaxValue));
				yield return null;
			}

			// 3_4
			else if (main.devLevelName == "3-4_heatseekers")
			{
				// Background
				game.ActivatePlayObject (new Background3_2 (main, false));
				yield return null;

				// Start clouds:
				game.ActivatePlayObject (new Clouds (main, 3, 368));
				yield return null;
				
				// Destructable wall
				game.AddLevelObject (new DestructableWall (main, 4656, 208, DestructableWall.Version.WindowPassage));
				game.AddLevelObject (new DestructableWall (main, 5104, 208, DestructableWall.Version.CrateWall));
				game.AddLevelObject (new DestructableWall (main, 5825, 192, DestructableWall.Version.WindowPassage));
				// The three walls are added in one frame. The Monstertruck that follows gets no
				// yield of its own before the shared yield at the end of the development block.
				yield return null;

				// Enemy
				game.AddLevelObject (new Monstertruck (main, 3930, 208));
			}

			// 3_5
			else if (main.devLevelName == "3-5_heatseekers")
			{
				// Start clouds:
				game.ActivatePlayObject (new Clouds (main, 2, 360, false, new int[] {
					0, 1090, 360, 1091,
					8190, 460
				}));
				// This Clouds call also passes false and a six-entry int array; 4-2 uses the same
				// form with true.
				yield return null;
				
				// Secret
				game.AddLevelObject (new SecretFound (main, new Rect (624, 322, 32, 120)));
				yield return null;
				
				// Ringo intro
				game.ActivateObject (new RingoMapIntro (main));
				yield return null;
			}
			
			// 3_5a
			else if (main.devLevelName == "3-5a_heatseekers")
			{
				// Start clouds:
				game.ActivatePlayObject (new Clouds (main, 1, 448));
				yield return null;
				
				// Wind
				game.AddMovePlayObject (new Wind (main));
				// Wind is the only object in this file added through AddMovePlayObject.
				yield return null;
				
				// Start
				game.ActivateObject (new RingoSystem (main));
				// Level 3-5a never calls SetIsBossLevel itself. Its boss flag comes only from the
				// '5a_' substring test at the start of the development block.
				yield return null;
				
				// Mine
				if (!game.levelPersistentFlags.Contains ("MineComment"))
				{
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.PlayerEnter (1948, 120, 48, 136),
					                                  Trigger.PlayPlayerClip ("Mine" + Random.Range (1, 3), true),
					                                  Trigger.SetPersistentFlag ("MineComment", true)));
				}
				yield return null;
			}

			// 4_1
			else if (main.devLevelName == "4-1_no1_suspects")
			{
				// Background
				game.ActivatePlayObject (new Background4_1 (main));
				yield return null;
				
				// Thunder
				game.ActivatePlayObject (new Thunder (main));
				yield return null;
				
				// If not bounty
				if (!atBounty)
				{
					// The drone background has no yield, so it shares a frame with the rain
					// splashes that follow.
					game.ActivatePlayObject (new Background4_Drones (main));

					// AddRain
					AddRainSplashes (new int[] {
						// Sky drone:
						377, 401, 5,
						345, 359, 7,
						363, 373, 7,
						413, 415, 7,
						270, 273, 10,
						338, 341, 10,
						402, 405, 10,
						276, 283, 14,
						334, 382, 14,
						386, 393, 14,
						64, 69, 16,
						402, 435, 17,
						74, 78, 18,
						270, 283, 18,
						0, 34, 19,
						38, 45, 19,
						243, 246, 22,
						268, 271, 22,
						277, 283, 22,
						38, 42, 23,
						112, 147, 23,
						35, 113, 26,
						148, 174, 26,
						243, 299, 26,
						402, 462, 26
					});
					// As an example, the first sky drone triple 377, 401, 5 becomes 6032, 6416 and
					// 80.
					yield return null;

					// Drone intro
					if (game.checkpointId == -1 && main.gameData.gameMode == GameMode.Survival)
					{
						// The No1 intro and the EncounterDrone trigger both need a start without a
						// checkpoint and Survival mode.
						game.ActivateObject (new No1Intro (main));
						yield return null;
						
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.PlayerEnter (1766, 336, 128, 96),
						                                  Trigger.Delay (180),
						                                  Trigger.WaitNoTalk (1),
						                                  Trigger.PlayPlayerClip ("EncounterDrone", true)));
					}
					
					// Enemy
					game.AddLevelObject (new EnemyHovercraft (main, 4620, 260, 416));
					yield return null;
					
					// Drone intro 2
					if (main.gameData.gameMode == GameMode.Survival)
					{
						game.AddLevelObject (new DroneIntro (main));
						game.AddLevelObject (new CrabIntro (main));
						yield return null;
					}
					
					// Waterfalls
					game.AddLevelObject (new Water (main, 5, 5072, 432, 5, false));
					game.AddLevelObject (new Water (main, 5, 5664, 432, 7, false));
					yield return null;
				}
				
				// Enemy
				game.AddLevelObject (new EnemySisters (main));
				// EnemySisters sits outside the bounty check, unlike the hovercraft above. Bounty
				// play in 4-1 therefore gets the sisters but not the hovercraft, waterfalls or
				// drone intros.
				yield return null;
			}

			// 4_2
			else if (main.devLevelName == "4-2_no1_suspects")
			{
				// Thunder
				game.ActivatePlayObject (new Thunder (main));
				yield return null;

				// AddRain
				AddRainSplashes (new int[] {
					153, 179, 2,
					178, 178, 11,
					388, 401, 11,
					203, 208, 13,
					95, 114, 14,
					310, 326, 15,
					383, 386, 15,
					398, 408, 15,
					464, 467, 16,
					68, 96, 17,
					220, 266, 18,
					290, 291, 18,
					294, 296, 18,
					469, 473, 18,
					482, 505, 18,
					310, 313, 19,
					388, 401, 19,
					406, 411, 19,
					446, 449, 19,
					118, 154, 20,
					180, 221, 20,
					453, 460, 20,
					51, 61, 21,
					68, 73, 21,
					22, 27, 22,
					482, 505, 22,
					302, 313, 23,
					382, 386, 23,
					412, 443, 23,
					5, 23, 25,
					33, 67, 25,
					74, 85, 25,
					90, 96, 27
				});
				// As in 2-5a, 4-2 adds splashes without rain areas, so StartRainPool is not called
				// for this level.
				yield return null;

				// Start clouds:
				game.ActivatePlayObject (new Clouds (main, 2, 442, true, new int[] {
					0, 1420, 442, 1421,
					8190, 400
				}));
				yield return null;
				
				// The HateCops trigger and the police helicopter below are both Survival-only,
				// each behind its own check.
				if (main.gameData.gameMode == GameMode.Survival)
				{
					// Talk
					if (!game.levelPersistentFlags.Contains ("HateCops"))
					{
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.PlayerEnter (1188, 208, 400, 65),
						                                  Trigger.EnemiesDead (1088, 208, 500, 65),
						                                  Trigger.Delay (30),
						                                  Trigger.WaitNoTalk (1),
						                                  Trigger.PlayHateClip ("HateCops")));
					}
					yield return null;
				}
				
				// Police heli (R1)
				if (main.gameData.gameMode == GameMode.Survival)
				{
					game.ActivateObject (new PoliceHeli (main, 2100, 501));
					yield return null;
				}

				// Enemy
				game.AddLevelObject (new EnemyTyler (main));
				yield return null;
			}

			// 4_3
			else if (main.devLevelName == "4-3_no1_suspects")
			{
				// Talk
				if (!game.levelPersistentFlags.Contains ("HateBruce"))
				{
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.PlayerEnter (1600, 368, 128, 65),
					                                  Trigger.Delay (30),
					                                  Trigger.WaitNoTalk (1),
					                                  Trigger.PlayHateClip ("HateBruceLee")));
				}
				yield return null;

				// Talk
				if (!game.levelPersistentFlags.Contains ("HateBirds"))
				{
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.PlayerEnter (2800, 256, 100, 128),
					                                  Trigger.WaitNoTalk (1),
					                                  Trigger.PlayHateClip ("HateBirds")));
				}
				yield return null;

				// Secret (R0)
				game.AddLevelObject (new SecretFound (main, new Rect (4948, 322, 84, 120)));
				yield return null;

				// Background
				game.ActivatePlayObject (new Background4_3 (main));
				yield return null;

				// Enemy
				game.AddLevelObject (new EnemyYuudai (main));
				yield return null;

				// If not bounty
				if (!atBounty)
				{
					// Museum
					game.AddLevelObject (new Museum (main));
					// In 4-3 only the Museum depends on non-bounty play; the talk triggers,
					// secret, background and enemy are added either way.
					yield return null;
				}
			}

			// 4_4
			else if (main.devLevelName == "4-4_no1_suspects")
			{
				// Enemy
				game.AddLevelObject (new EnemyCyra (main));
				yield return null;
				
				// If not bounty
				if (!atBounty)
				{
					// Background
					game.ActivatePlayObject (new Background4_Drones (main));

					// Cyra limo
					game.ActivatePlayObject (new CyraLimo (main));

					// Cyra bike
					game.AddLevelObject (new CyraBike (main));

					// Talk
					if (!game.levelPersistentFlags.Contains ("HateCasinos"))
					{
						// The drone background, limo and bike have no yields, so they share a
						// frame with this trigger. Here EnemiesDead comes before PlayerEnter, the
						// reverse of the similar triggers in 2-5 and 4-2.
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.EnemiesDead (525, 848, 300, 65),
						                                  Trigger.PlayerEnter (555, 848, 300, 65),
						                                  Trigger.Delay (60),
						                                  Trigger.WaitNoTalk (1),
						                                  Trigger.PlayHateClip ("HateCasinos")));
					}
					yield return null;
					
					// Elevator
					Elevator elevator = new Elevator ();
					elevator.SetVars (main, 3472, 912, 592, 2, false, 1, false);
					game.AddLevelObject (elevator);
					yield return null;
					
					// Secret (R0)
					game.AddLevelObject (new SecretFound (main, new Rect (3568, 448, 32, 96)));
					yield return null;

					// Blade runner
					game.AddLevelObject (new BladeRunner (main));
					yield return null;
				}
			}

			// 4_5
			else if (main.devLevelName == "4-5_no1_suspects")
			{
				// Shogun intro
				game.ActivateObject (new ShogunIntro (main));
				// Level 4-5 has no bounty check, so the intro, elevator and HateMechs trigger are
				// added in every case.
				yield return null;
				
				// Elevator
				Elevator elevator = new Elevator ();
				elevator.SetVars (main, 4704, 416, 192, 2, false, 1, false);
				game.AddLevelObject (elevator);
				yield return null;
				
				// Talk
				if (!game.levelPersistentFlags.Contains ("HateMechs"))
				{
					// This hate trigger has no WaitNoTalk step, only EnemiesDead followed by a
					// Delay of 10.
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.EnemiesDead (3780, 296, 600, 128),
					                                  Trigger.Delay (10),
					                                  Trigger.PlayHateClip ("HateMechs")));
				}
				yield return null;
			}

			// 4_5a
			else if (main.devLevelName == "4-5a_no1_suspects")
			{
				// Boss
				game.gameValues.SetIsBossLevel (true);

				// Start
				game.ActivateObject (new EnemyShogunMechSystem (main));
				yield return null;
				
				// Mine
				if (!game.levelPersistentFlags.Contains ("MineComment"))
				{
					game.AddLevelObject (new Trigger (main,
					                                  Trigger.PlayerEnter (613, 1888, 144, 144),
					                                  Trigger.PlayPlayerClip ("Mine" + Random.Range (1, 3), true),
					                                  Trigger.SetPersistentFlag ("MineComment", true)));
				}
				yield return null;
				
				// Elevator
				Elevator elevator = new Elevator ();
				elevator.SetVars (main, 352, 432, 48, 1, false, 1, false);
				game.AddLevelObject (elevator);
				yield return null;
				
				// Elevator
				elevator = new Elevator ();
				elevator.SetVars (main, 768, 1072, 688, 2, false, 1, false);
				game.AddLevelObject (elevator);
				yield return null;
			}
			
			// 4_5b
			else if (main.devLevelName == "4-5b_no1_suspects")
			{
				// Boss
				game.gameValues.SetIsBossLevel (true);
				
				// Start
				game.ActivateObject (new ShogunEndFightSystem (main));
				// '4-5b_no1_suspects' does not contain '5a_', so the explicit call above is what
				// sets the boss flag. Without it the flag would stay false from the reset at the
				// start.
				yield return null;
			}

			// 5_1
			else if (main.devLevelName == "5-1_warlords")
			{
				// Enemy
				game.AddLevelObject (new EnemyBountyRider (main, 2640, 256));
				yield return null;
			}

			// 5_2
			else if (main.devLevelName == "kim_test1")
			{
				// Clip
				main.snd.AddLevelClipsFromId ("arcadegun");

				// Pickup
				main.gfx.GetPickupInactive ("score", 304, 880, ScoreType.Life, "");
			}

			// 5_3
			else if (main.devLevelName == "sams_test1")
			{
				// Clip (Mac pickup)
				main.snd.AddLevelClipsFromId ("mac");

				// Big mac
				main.gfx.GetPickupInactive ("mac", 634, 384, ScoreType.None, "", 999);
			}

			// 5_4
			else if (main.devLevelName == "robin_test1")
			{
				// Enemy
				game.AddLevelObject (new EnemyCyra (main));
				// The two test branches above add their sound clips before creating their pickups
				// and never yield themselves. The shared yield at the end covers them.
				yield return null;
			}
			
			// 6_1
			else if (main.devLevelName == "6-1_test")
			{
				// Background
				game.ActivatePlayObject (new Background4_1 (main));
				// Level 6-1_test repeats the 4-1 background, thunder, drone background, splashes
				// and waterfalls. Its EncounterDrone trigger checks only checkpointId, not the
				// game mode, and it adds a HateNighClubs trigger instead of the 4-1 intros and
				// hovercraft.
				yield return null;
				
				// Thunder
				game.ActivatePlayObject (new Thunder (main));
				yield return null;

				if (!atBounty)
				{
					game.ActivatePlayObject (new Background4_Drones (main));

					// AddRain
					AddRainSplashes (new int[] {
						// Sky drone:
						377, 401, 5,
						345, 359, 7,
						363, 373, 7,
						413, 415, 7,
						270, 273, 10,
						338, 341, 10,
						402, 405, 10,
						276, 283, 14,
						334, 382, 14,
						386, 393, 14,
						64, 69, 16,
						402, 435, 17,
						74, 78, 18,
						270, 283, 18,
						0, 34, 19,
						38, 45, 19,
						243, 246, 22,
						268, 271, 22,
						277, 283, 22,
						38, 42, 23,
						112, 147, 23,
						35, 113, 26,
						148, 174, 26,
						243, 299, 26,
						402, 462, 26
					});
					yield return null;
					
					// Drone intro
					if (game.checkpointId == -1)
					{
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.PlayerEnter (1766, 336, 128, 96),
						                                  Trigger.Delay (180),
						                                  Trigger.WaitNoTalk (1),
						                                  Trigger.PlayPlayerClip ("EncounterDrone", true)));
					}

					// Waterfalls
					game.AddLevelObject (new Water (main, 5, 5072, 432, 5, false));
					game.AddLevelObject (new Water (main, 5, 5664, 432, 7, false));
					yield return null;
					
					// Talk
					if (!game.levelPersistentFlags.Contains ("HateNighClubs"))
					{
						game.AddLevelObject (new Trigger (main,
						                                  Trigger.PlayerEnter (3216, 352, 64, 65),
						                                  Trigger.WaitNoTalk (1),
						                                  Trigger.PlayHateClip ("HateNighClubs")));
					}
					yield return null;
				}
				
				// Enemy
				game.AddLevelObject (new EnemySisters (main));
				yield return null;
			}

			// Enemies
			yield return null;
			// After every branch, including a level name that matches none of them, one more frame
			// is yielded and then the development loader's AddLevelObjects starts as a separate
			// coroutine on this component. This coroutine does not wait for it to finish.
			StartCoroutine (main.devLoader.AddLevelObjects ());
		}
	}

	// AddRainSplashes
	void AddRainSplashes (params int[] inA)
	{
		// Rain splashes
		for (int a1 = inA.Length, a2 = 0; a2 < a1; a2 += 3)
		{
			// inA is read in triples, with a2 stepping by 3 up to the cached length, and each
			// value is multiplied by 16 before RainGround receives it. An empty array adds
			// nothing. A length that is not a multiple of 3 makes the last pass index past the end
			// and throw IndexOutOfRangeException.
			game.AddLevelObject (new RainGround (main, inA [a2] * 16, inA [a2 + 1] * 16, inA [a2 + 2] * 16));
		}
	}

	// AddRainAreas
	void AddRainAreas (params int[] inA)
	{
		// Pool
		game.flyingObjects.StartRainPool (180);

		// Add rain schedule from existing areas
		for (int i = inA.Length, j = 0; j < i; j += 4)
		{
			// The pool of 180 is started before the loop, even for an empty array. Quartets map
			// unscaled to Rect(x, y, width, height): 3062, 0, 412, 368 becomes a 412 by 368 rect
			// at x 3062, y 0. A length that is not a multiple of 4 throws IndexOutOfRangeException
			// on the last pass.
			game.AddLevelObject (new RainArea (main, new Rect (inA [j], inA [j + 1], inA [j + 2], inA [j + 3]), 1));
		}
	}
}
