/*
 * Drives the fading on-screen action prompt for up to two players and decides what each press and
 * release of a player's action input does. Pickups, interact objects and general objects report
 * themselves through GetPickup, StartInteractObject and StartGeneralObject, which set per-player
 * flags and fade the prompt in. Click/ClickOff (player 1) and Click2/ClickOff2 (player 2) read
 * those flags to interact or pick up. When a press uses nothing, it becomes a hold-to-drop or
 * tap-to-swap weapon gesture. FrameEvent steps through the states "idle", "fadeUp", "show" and
 * "fadeDown", returning isOK, which is set true on activation and false when the fade-down
 * finishes.
 */
using UnityEngine;

public class ActionButton : PlayObject {

	Game game;
	Gfx gfx;
	
	string status;
	bool frameOn;
	
	Pickup pickup;
	Pickup pickup2;
	/// <summary>
	/// Frames since a pickup was last reported for each player; -1 until the first GetPickup, reset
	/// to 0 by every GetPickup and counted up by CheckGoToIdle.
	/// </summary>
	int onTime1 = -1;
	int onTime2 = -1;	
	
	int time;
	
	public bool buttonOn;
	public bool buttonOn2;
	
	PlayerSign playerSign;
	PlayerSign playerSign2;

	PlayObject interactObject;
	PlayObject interactObject2;
	
	GeneralObject generalObject;
	GeneralObject generalObject2;
	public bool generalOn;
	public bool generalOn2;

	public bool interactOn;
	public bool interactOn2;
	
	public bool actionOn;
	public bool actionOn2;
	
	public bool plusButton;

	/// <summary>
	/// Weapon gesture counters: 0 means none pending, 1 is set by a press that used nothing, and
	/// each further Click while still held adds one. Reaching 30 drops the weapon; releasing before
	/// that swaps.
	/// </summary>
	int dropTime;
	int dropTime2;
		/// <summary>
		/// Shared by both players: Time.time of the last interact, general or revive action, used
		/// to block the weapon gesture for one second afterwards.
		/// </summary>
		public float lastAction;

	/// <summary>
	/// Time of each player's last weapon swap, used to ignore swaps closer than 0.3 s apart.
	/// </summary>
	float lastSwap1;
	float lastSwap2;
	
	public ActionButton(Main inMain) {
		main = inMain;
		game = main.game;
		StartLevel();
	}

	/// <summary>
	/// Clears every interaction flag and the touch action state, then re-reads the player signs,
	/// since the active players can differ per level.
	/// </summary>
	public void StartLevel () {
		gfx = main.gfx;
		status = "idle";
		frameOn = false;
		
		interactOn = false;
		interactOn2 = false;
		generalOn = false;
		main.touchButtons.SetActionActive(false);
		plusButton = false;
		generalOn2 = false;
		
		buttonOn = false;
		buttonOn2 = false;
		
		UpdatePlayers();
	}
	
	/// <summary>
	/// A missing player also loses its cached pickup, so GetPickup starts that player from an empty
	/// state.
	/// </summary>
	public void UpdatePlayers () {
		
		if (game.playerOnA) {
			playerSign = game.player.playerSign;
		} else {
			playerSign = null;
			pickup = null;
		}
		
		if (game.playerOnB) {
			playerSign2 = game.playerB.playerSign;
		} else {
			playerSign2 = null;
			pickup2 = null;
		}
	}
	
	/// <summary>
	/// frameOn keeps the object from being activated twice; a prompt already fading down is
	/// reversed into a fresh fade-up, while "fadeUp" and "show" are left untouched.
	/// </summary>
	public void StartButtonFromIdle () {
		if (status == "idle") {
			if (!frameOn) {
				game.ActivatePlayObject(this);
				
				frameOn = true;
				isOK = true;
			}
			
			status = "fadeUp";
			time = 0;
			
		} else if (status == "fadeDown") {
			
			status = "fadeUp";
			time = 0;
		}
	}
	
	/// <summary>
	/// Player 1's button state is re-derived from the single active player instead of being set
	/// directly.
	/// </summary>
	bool CheckActionButtonOn () {
		Player player = game.GetSingleActivePlayer();
		return player.CheckActionButtonOn();
	}
	
	public void StartInteractObject (PlayObject inObj, int inPlayerNr) {
		if (inPlayerNr == 1) {

			interactObject = inObj;
			interactOn = true;
			
			buttonOn = CheckActionButtonOn();

		} else {

			interactObject2 = inObj;
			interactOn2 = true;
			
			buttonOn2 = false;
		}
		
		StartButtonFromIdle();
	}
	
	public void EndInteractObject (int inPlayerNr) {
		if (inPlayerNr == 1) {

			interactObject = null;
			interactOn = false;

		} else {
			
			interactObject2 = null;
			interactOn2 = false;
		}
	}

	public void StartGeneralObject (GeneralObject inObj, int inPlayerNr) {
		if (inPlayerNr == 1) {

			generalObject = inObj;
			generalOn = true;
			
			main.touchButtons.SetActionActive(true);
			plusButton = true;

			buttonOn = CheckActionButtonOn();
			
		} else {
			
			generalObject2 = inObj;
			generalOn2 = true;
			
			buttonOn2 = false;
		}
		
		StartButtonFromIdle();
	}
	
	public void EndGeneralObject (int inPlayerNr) {
		if (inPlayerNr == 1) {

			generalObject = null;
			generalOn = false;
			
			main.touchButtons.SetActionActive(false);
			plusButton = false;
			
		} else {
			generalObject2 = null;
			generalOn2 = false;
		}
	}
	
	/// <summary>
	/// An active interact or general object for the same player takes priority: the pickup is
	/// ignored entirely and the prompt is not started for it.
	/// </summary>
	public void GetPickup (Pickup inPickup, int inPlayerNr) {
		
		if (inPlayerNr == 1 && interactOn) {
			return;
		}
		if (inPlayerNr == 2 && interactOn2) {
			return;
		}
		
		if (inPlayerNr == 1 && generalOn) {
			return;
		}
		if (inPlayerNr == 2 && generalOn2) {
			return;
		}
		
		
		StartButtonFromIdle();

		if (inPlayerNr == 1) {
		
			onTime1 = 0;
			buttonOn = true;
			
			// The first pickup reported becomes current and returns early; the sign starts on it
			// and the touch action button is enabled.
			if (pickup == null) {
				
				pickup = inPickup;
				playerSign.Start(pickup);
				
				main.touchButtons.SetActionActive(true);
				plusButton = true;
				return;
					
			} else if (pickup != inPickup && Mathf.Abs(game.player.locX - inPickup.x) + Mathf.Abs(game.player.locY - inPickup.y) <
			           Mathf.Abs(game.player.locX - pickup.x) + Mathf.Abs(game.player.locY - pickup.y)) {
		
				// Reached only when the new pickup is strictly closer by Manhattan distance, e.g.
				// player at (10,10), current at (14,10) gives 4, new at (11,12) gives 3, so the
				// new one takes over.
				pickup = inPickup;
				playerSign.SetPickup(pickup);
			}
		
			// If the player's sign is not yet on and the pickup has a version, it is made current
			// regardless of distance and the sign is restarted; setting playerSignOn stops this
			// from repeating until it is cleared elsewhere.
			if (game.playerOnA && !game.player.playerSignOn && inPickup.version != null) {
				
				pickup = inPickup;
				playerSign.Start(pickup);

				game.player.playerSignOn = true;

				main.touchButtons.SetActionActive(true);
				plusButton = true;
			}
		
		} else {
		
			onTime2 = 0;
			buttonOn2 = true;
		
			if (pickup2 == null) {
				
				pickup2 = inPickup;
				playerSign2.Start(pickup2);
				return;
				
			} else if (pickup2 != inPickup && 
					Mathf.Abs(game.playerB.locX - inPickup.x) + Mathf.Abs(game.playerB.locY - inPickup.y) <
					Mathf.Abs(game.playerB.locX - pickup2.x) + Mathf.Abs(game.playerB.locY - pickup2.y)) {
	
				pickup2 = inPickup;
				playerSign2.SetPickup(pickup2);
			}
			
			if (game.playerOnB && !game.playerB.playerSignOn && inPickup.version != null) {
				
				pickup2 = inPickup;
				playerSign2.Start(pickup2);

				game.playerB.playerSignOn = true;
			}
		}
	}
	
	public void Click () {
		
		// While held, Click only advances the drop counter; starting from 1 it hits 30 after 29
		// more calls, and the drop fires once because later counts pass 30.
		if (actionOn) {
			if (dropTime > 0) {
				dropTime++;
				if (dropTime == 30) {
					
					game.DropCurrentWeaponForMain( game.player );
				}
			}
			return;
		}

		bool isUsed = false;
		if (generalOn) {
			// Interact's return value decides whether the object stays active for the next press.
			generalOn = generalObject.Interact(1);
			isUsed = true;
			lastAction = Time.time;
		}
		
		if (interactOn) {
			interactOn = interactObject.Interact();
			isUsed = true;
			lastAction = Time.time;
		}
	
		// Reviving claims the press and returns before pickups and before the drop gesture is
		// armed.
		if (game.player.gameStatus == "revive") {
			
			actionOn = true;
			lastAction = Time.time;
			return;
		}
	
		if (buttonOn && pickup != null) {
			
			// When both players target the same pickup, player 2's prompt is cleared so it cannot
			// be collected twice.
			if (pickup == pickup2) {
				buttonOn2 = false;
				playerSign2.Stop();
			}
			
			pickup.DoPickup(game.player);
			buttonOn = CheckActionButtonOn();
			playerSign.Stop();
			
			isUsed = true;
		}
		
		// A press that did nothing arms the weapon gesture that ClickOff resolves.
		if (!isUsed) {
			dropTime = 1;
		}

		actionOn = true;
	}
	
	public void ClickOff () {

		// The gesture resolves only if more than one second has passed since the last interaction.
		// Below 30 counts it is a tap and swaps; at 30 or more, Click has already dropped the
		// weapon.
		if (dropTime > 0 && Time.time - lastAction > 1) {
			if (dropTime < 30) {
				
				// Releases within 0.3 s of the last swap skip the swap.
				if (Time.time >= lastSwap1 + 0.3f) {
					lastSwap1 = Time.time;

					game.SwapCurrentWeaponForMain( game.player );
				}
				
			}
			dropTime = 0;
		}
		
		if (interactOn) {
			interactOn = interactObject.InteractOff();
			lastAction = Time.time;
		}
		
		if (generalOn) {
			generalOn = generalObject.InteractOff();
			lastAction = Time.time;
		}
		
		actionOn = false;
	}
	
	/// <summary>
	/// Mirrors Click for player B, with every step that touches playerB guarded by playerOnB.
	/// </summary>
	public void Click2 () {
	
		if (actionOn2 && game.playerOnB) {
			if (dropTime2 > 0) {
				dropTime2++;
				if (dropTime2 == 30) {

					game.DropCurrentWeaponForMain( game.playerB );
					
				}
			}
			return;
		}
		
		bool isUsed = false;
		
		if (generalOn2) {
			generalOn2 = generalObject2.Interact(2);
			lastAction = Time.time;

			isUsed = true;
		}
		
		if (interactOn2) {
			interactOn2 = interactObject2.Interact();
			lastAction = Time.time;
			
			isUsed = true;
		}
	
		if (game.playerOnB && game.playerB.gameStatus == "revive") {
			
			actionOn2 = true;
			lastAction = Time.time;
			return;
		}
	
	
		// Unlike player 1, player 2's button is simply switched off after the pickup.
		if (buttonOn2) {

			if (pickup == pickup2) {
				
				buttonOn = CheckActionButtonOn();
				playerSign.Stop();
			}
			
			pickup2.DoPickup(game.playerB);
			
			buttonOn2 = false;
			playerSign2.Stop();
		
			isUsed = true;
		}
		
		if (!isUsed) {
			dropTime2 = 1;
		}		
		
		actionOn2 = true;
	}
	
	/// <summary>
	/// Mirrors ClickOff for player B, with its own swap timer.
	/// </summary>
	public void ClickOff2 () {

		if (dropTime2 > 0 && Time.time - lastAction > 1) {
			if (dropTime2 < 30) {
			
				if (Time.time >= lastSwap2 + 0.3f) {
					lastSwap2 = Time.time;
					
					if (game.playerOnB) {
						game.SwapCurrentWeaponForMain( game.playerB );
					}
				}
			}
			dropTime2 = 0;
		}
		
		if (generalOn2) {
			generalOn2 = generalObject2.InteractOff();
			lastAction = Time.time;
		}
		
		if (interactOn2) {
			interactOn2 = interactObject2.InteractOff();
			lastAction = Time.time;
		}
		
		actionOn2 = false;
	}
	
	public override bool FrameEvent () {
	
		if (status == "show") {
			
			CheckGoToIdle();
			
		} else if (status == "fadeUp") {
			
			DoFadeUp();

		} else if (status == "fadeDown") {
			
			DoFadeDown();
		}
		
		return isOK;
	}
	
	/// <summary>
	/// A pickup not reported again within three frames is forgotten (onTime goes 1, 2, 3 and clears
	/// on 3). The touch button is disabled only if no interact or general object still needs it.
	/// </summary>
	void CheckGoToIdle () {
		if (onTime1 > -1) {
			onTime1++;
			if (onTime1 > 2) {

				buttonOn = CheckActionButtonOn();
				if (playerSign != null) {
					playerSign.Stop();
				}
				
				pickup = null;
				
				if (plusButton && !interactOn && !generalOn) {
					main.touchButtons.SetActionActive(false);
					plusButton = false;
				}
			}
		}
		
		if (onTime2 > -1) {
			onTime2++;
			if (onTime2 > 2) {
			
				buttonOn2 = false;
				if (playerSign2 != null) {
					playerSign2.Stop();
				}
				pickup2 = null;
			}
		}
		
		// The prompt fades out once neither player has any pickup, interact or general object
		// active.
		if (!buttonOn && !buttonOn2 && !interactOn && !interactOn2 && !generalOn && !generalOn2) {
			
			status = "fadeDown";
		}
	}
	
	/// <summary>
	/// Over 20 frames the value rises from 0.05 to 1.0; the 21st frame switches to "show".
	/// </summary>
	void DoFadeUp () {
		time++;
		if (time <= 20) {

			gfx.SetActionButtonVal(time/20.0f);
		} else {
	
			time = 0;
			status = "show";
		}
	}
	
	/// <summary>
	/// After 20 frames falling from 0.95 to 0, the value is forced to 0 and the object deactivates
	/// by returning isOK false, dropping both pickups.
	/// </summary>
	void DoFadeDown () {
		time++;
		if (time <= 20) {
			
			gfx.SetActionButtonVal(1 - time/20.0f);
		} else {
			
			gfx.SetActionButtonVal(0);
	
			time = 0;
			status = "idle";
			frameOn = false;
			isOK = false;
	
			pickup = null;
			pickup2 = null;
		}
	}
}
