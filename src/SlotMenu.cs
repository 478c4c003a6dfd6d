/*
 * Shows the save-slot selection page and turns a choice into loading a save, starting a new game
 * or deleting a save. Init puts the page in "waitAsync" and either builds the rows at once or asks
 * gameData for slot info, whose completion callback calls LoadSlots. LoadSlots builds exactly
 * three Slot rows, one per slot id 0–2, and switches the page to "show". Keyboard and gamepad
 * input go through ClickStart and ClickBack, and touch input goes through TouchMove and TouchEnd
 * into the same methods. The async load and delete results come back through CompletedLoadSlot and
 * CompleteSaveInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SlotMenu : MenuPage
{
	/// <summary>
	/// Player count cached from gameData; rows use it to lay out one or two avatars and shift their
	/// text.
	/// </summary>
	private int players;

	/// <summary>
	/// Text hint at the bottom-left telling which key or button deletes a slot; it has no text when
	/// touch iconography is used.
	/// </summary>
	private SpriteObject deleteInfo;

	/// <summary>
	/// On-screen buttons used only with touch iconography: index 0 is back and index 1 is delete.
	/// </summary>
	private SpriteObject[] touchButtons;

	/// <summary>
	/// Holds pairs per touch button: index id*2 is the normal sprite and id*2+1 is the pressed
	/// sprite.
	/// </summary>
	private Sprite[] touchButtonSprites;

	/// <summary>
	/// Set when a touch moved the selection to another row, so the next release on that row only
	/// selects it instead of activating it.
	/// </summary>
	protected bool touchSelectBlock;

	/// <summary>
	/// Sets menuId and headlineString before base.Init. The status stays "waitAsync" until
	/// LoadSlots sets "show".
	/// </summary>
	public override void Init(Main inMain)
	{
		this.menuId = "SlotMenu";
		this.headlineString = inMain.gameText.GetString("selectSlot");
		base.Init(inMain);
		this.status = "waitAsync";
		this.players = main.gameData.players;
		// The y value puts the hint 10 units above the bottom edge, since screenHeight/(maxRes*2)
		// is half the screen height in menu units.
		this.deleteInfo = new SpriteObject(main, "deleteInfo", null, 0, -gfx.screenHeight / (gfx.maxRes * 2) + 10, mainMenu.go.transform, "Menu", 80, 1f, 1f, false);
		this.UpdateDeleteInfo();
		this.touchButtons = new SpriteObject[2];
		this.touchButtonSprites = new Sprite[6];
		for (int i = 0; i < this.touchButtons.Length; i++)
		{
			this.touchButtons[i] = new SpriteObject(main, "touchButton" + i, null, 0, 0, mainMenu.go.transform, "Menu", 80, 1f, 1f, false);
			// version stores the fingerId currently pressing the button, and -1 means no finger is
			// on it.
			this.touchButtons[i].version = -1;
			this.touchButtons[i].status = "fade";
			this.touchButtons[i].SetAlpha(0.5f);
		}
		this.UpdateTouchButtons();
		main.GetFade().InstantFadeIn();
		// If slot info is already loaded, the rows are built now; otherwise CompletedLoadInfo
		// builds them when the async load finishes.
		if (main.gameData.infoLoaded)
		{
			this.LoadSlots();
			return;
		}
		main.gameData.StartLoadInfo();
	}

	/// <summary>
	/// Reloads slot info only while the page is idle in "show", so a reload already in progress is
	/// not restarted.
	/// </summary>
	private void keyValueStoreDidChangeEvent(List<object> keys)
	{
		if (this.status == "show")
		{
			this.status = "waitAsync";
			main.gameData.StartLoadInfo();
		}
	}

	public override bool ShowSelection()
	{
		return true;
	}

	/// <summary>
	/// Builds the hint text by putting the bound throw key or gamepad button into the "#0#"
	/// placeholder of the deleteSlot string.
	/// </summary>
	private void UpdateDeleteInfo()
	{
		string text;
		if (gfx.GetUsesIconography(1) == IconographyType.KeyboardAndMouse)
		{
			text = main.gameText.GetString("deleteSlot").Replace("#0#", mainMenu.KeyCodeToString(main.keyboard.ThrowKey_p0));
		}
		else if (gfx.GetUsesIconography(1) == IconographyType.Touch)
		{
			text = null;
		}
		else
		{
			text = main.gameText.GetString("deleteSlot").Replace("#0#", mainMenu.StringToButtonCode(main.gamepad.GetAssignedThrowButton(true, true)));
		}
		if (text != null)
		{
			int[] smallTextSize = gfx.GetSmallTextSize(text, 4, true);
			this.deleteInfo.SetSprite(gfx.GetSmallTextSprite(text, 4, smallTextSize, true));
		}
		else
		{
			this.deleteInfo.SetSprite(null);
		}
		this.deleteInfo.SetPosX((float)(-(float)gfx.screenWidth / (gfx.maxRes * 2) + 10));
		this.deleteInfo.SetVisible(!(gfx.GetUsesIconography(1) == IconographyType.Touch));
	}

	/// <summary>
	/// Builds the normal and pressed sprites for both buttons and places back at the bottom-left
	/// and delete at the bottom-right. Delete's x subtracts its own sprite width so that its right
	/// edge sits 12 units from the screen edge. The buttons are only active under touch
	/// iconography.
	/// </summary>
	private void UpdateTouchButtons()
	{
		this.touchButtonSprites[0] = gfx.GetTextButtonSprite(main.gameText.GetString("back"), 0);
		this.touchButtonSprites[1] = gfx.GetTextButtonSprite(main.gameText.GetString("back"), 1);
		this.touchButtons[0].SetSprite(this.touchButtonSprites[0]);
		this.touchButtons[0].SetPos((float)(-(float)gfx.screenWidth / (gfx.maxRes * 2) + 12), (float)(-(float)gfx.screenHeight / (gfx.maxRes * 2) + 12));
		this.touchButtons[0].status = "show";
		this.touchButtons[0].SetFade(1f);
		this.touchButtonSprites[2] = gfx.GetTextButtonSprite(main.gameText.GetString("delete"), 0);
		this.touchButtonSprites[3] = gfx.GetTextButtonSprite(main.gameText.GetString("delete"), 1);
		this.touchButtons[1].SetSprite(this.touchButtonSprites[2]);
		this.touchButtons[1].SetPos((float)(gfx.screenWidth / (gfx.maxRes * 2) - 12) - this.touchButtons[1].renderer.size.x, (float)(-(float)gfx.screenHeight / (gfx.maxRes * 2) + 12));
		for (int i = 0; i < this.touchButtons.Length; i++)
		{
			this.touchButtons[i].SetActive(gfx.GetUsesIconography(1) == IconographyType.Touch);
		}
	}

	/// <summary>
	/// Returns a pressed button to its released state and hides the selector skull, which TouchMove
	/// had placed on the button.
	/// </summary>
	public void UnselectTouchButton(int id)
	{
		this.touchButtons[id].version = -1;
		this.touchButtons[id].status = "show";
		this.touchButtons[id].SetSprite(this.touchButtonSprites[id * 2]);
		if (main.mainMenu.selectorSkull != null)
		{
			main.mainMenu.selectorSkull.SetActive(false);
		}
	}

	/// <summary>
	/// Makes the base layout see the rows' height, then restores containerHeight so repeated calls
	/// don't add up. With 3 rows it adds 27 + 3*56 - 17 = 178.
	/// </summary>
	public override void AdjustPosition()
	{
		int num = this.containerHeight;
		if (this.menuChoices.Count > 0)
		{
			this.containerHeight += 27 + this.menuChoices.Count * 56 - 17;
		}
		base.AdjustPosition();
		this.containerHeight = num;
	}

	/// <summary>
	/// Button 0 activates the selected row, and button 2 asks to delete it. Both are ignored while
	/// a save is active or nothing is selected (sf &lt; 0).
	/// </summary>
	public override bool ClickStart(int player, int button)
	{
		if (base.InputDenied(player))
		{
			return false;
		}
		if (button == 0 && !mainMenu.GetSaveActive() && this.sf >= 0)
		{
			main.gameData.SetCleanProgress();
			// A row with a save starts an async load by its index in saveSlots, and
			// CompletedLoadSlot picks the next menu. For an empty row, sf is used as slotId
			// because LoadSlots puts row k at slot id k.
			if (this.menuChoices[this.sf].slotIndex != -1)
			{
				this.status = "waitAsync";
				this.time = 0;
				main.gameData.StartLoadSlot(this.menuChoices[this.sf].slotIndex);
			}
			else
			{
				main.gameData.slotId = this.sf;
				main.gameData.slotIndex = -1;
				mainMenu.StartDifficultyMenu();
			}
			return true;
		}
		// Only rows holding a save (slotId != -1) can be deleted. A "yes" answer reaches
		// AnswerQuestion with the "DeleteSlot" callback.
		if (button == 2 && this.sf >= 0 && this.menuChoices[this.sf].slotId != -1)
		{
			main.snd.PlayMenuSound(mainMenu.startSound, 1f);
			mainMenu.DisplayQuestion("DeleteSlot", main.gameText.GetString("deleteSlotMessage"), new string[]
			{
				main.gameText.GetString("lostProgressMessage"),
				main.gameText.GetString("areYouSureMessage")
			}, 1, "yes", "no");
			this.deleteInfo.SetActive(false);
			return true;
		}
		return false;
	}

	public override bool ClickBack(int player)
	{
		if (base.InputDenied(player) && this.status == "show")
		{
			return false;
		}
		mainMenu.StartGameModeMenu();
		return true;
	}

	/// <summary>
	/// Hit-tests the touch buttons with a margin of maxRes*10 beyond their bounds, and the slot
	/// rows with their exact bounds. When a button takes the touch, the method returns true and no
	/// row is selected. A finger that slides off a held button releases it.
	/// </summary>
	public override bool TouchMove(Touch touch)
	{
		for (int i = 0; i < this.touchButtons.Length; i++)
		{
			if (Mathf.Abs(this.touchButtons[i].renderer.bounds.center.x - touch.position.x) < this.touchButtons[i].renderer.bounds.extents.x + (float)gfx.maxRes * 10f && Mathf.Abs(this.touchButtons[i].renderer.bounds.center.y - touch.position.y) < this.touchButtons[i].renderer.bounds.extents.y + (float)gfx.maxRes * 10f)
			{
				// A delete button in "fade" state (no deletable row selected) ignores touches.
				if (this.touchButtons[i].isActive && this.touchButtons[i].status != "fade")
				{
					this.touchButtons[i].version = touch.fingerId;
					this.touchButtons[i].status = "hold";
					this.touchButtons[i].SetSprite(this.touchButtonSprites[i * 2 + 1]);
					this.touchButtons[i].SetAlpha(1f);
					mainMenu.SetSkullPosition((int)this.touchButtons[i].x - 8, (int)this.touchButtons[i].y - 3, mainMenu.go.transform);
					return true;
				}
			}
			else if (this.touchButtons[i].status == "hold")
			{
				this.UnselectTouchButton(i);
			}
		}
		if (this.menuChoices == null)
		{
			return false;
		}
		int num = -1;
		// If the touch point lies in several rows, the last one that matches wins.
		for (int j = 0; j < this.menuChoices.Count; j++)
		{
			if (Mathf.Abs(this.menuChoices[j].background.renderer.bounds.center.x - touch.position.x) < this.menuChoices[j].background.renderer.bounds.extents.x && Mathf.Abs(this.menuChoices[j].background.renderer.bounds.center.y - touch.position.y) < this.menuChoices[j].background.renderer.bounds.extents.y)
			{
				num = j;
			}
		}
		if (num == -1)
		{
			return false;
		}
		this.touchSelect = true;
		// firstDown is true only for the first move after a release. A start sound plays when that
		// first contact lands on the row that is already selected.
		if (this.firstDown)
		{
			this.firstDown = false;
			if (this.sf == num)
			{
				mainMenu.TouchStartSound();
			}
		}
		if (this.sf != num)
		{
			this.touchSelectBlock = true;
			this.snd.PlayMenuSound("SelectDown", 1f);
		}
		this.sf = num;
		this.UpdateList();
		this.UpdateDeleteButton();
		return false;
	}

	/// <summary>
	/// Only runs while main.touchButtons is active. It enables delete only for a selected row that
	/// holds a save, and dims it to 0.5 with "fade" status otherwise.
	/// </summary>
	private void UpdateDeleteButton()
	{
		if (!main.touchButtons.active)
		{
			return;
		}
		bool active = this.sf >= 0 && this.menuChoices.Count > 0 && this.menuChoices[this.sf].slotId != -1;
		this.touchButtons[1].status = (active ? "show" : "fade");
		this.touchButtons[1].SetFade(active ? 1f : 0.5f);
	}

	/// <summary>
	/// A release first fires any touch button that this finger held, then checks whether the finger
	/// lifted inside the selected row. Lifting on a row the same touch had just selected only plays
	/// SelectUp and clears touchSelectBlock. Lifting on a row that was already selected activates
	/// it through ClickStart, and ClickStartRelease follows unless the page was killed.
	/// </summary>
	public override bool TouchEnd(Touch touch)
	{
		this.firstDown = true;
		for (int i = 0; i < this.touchButtons.Length; i++)
		{
			if (this.touchButtons[i].version == touch.fingerId)
			{
				this.touchButtons[i].version = -1;
				this.touchButtons[i].status = "show";
				this.touchButtons[i].SetSprite(this.touchButtonSprites[i * 2]);
				if (main.mainMenu.selectorSkull != null)
				{
					main.mainMenu.selectorSkull.SetActive(false);
				}
				switch (i)
				{
				case 0:
					return this.ClickBack(1);
				case 1:
					mainMenu.DisplayQuestion("DeleteSlot", main.gameText.GetString("deleteSlotMessage"), new string[]
					{
						main.gameText.GetString("lostProgressMessage"),
						main.gameText.GetString("areYouSureMessage")
					}, 1, "yes", "no");
					return true;
				case 2:
				{
					bool result = this.ClickStart(1, 0);
					if (result && this.status != "kill")
					{
						this.ClickStartRelease(1, 0);
					}
					return result;
				}
				default:
					return true;
				}
			}
		}
		if (this.touchSelect)
		{
			this.touchSelect = false;
			this.UpdateList();
		}
		if (this.sf >= 0 && Mathf.Abs(this.menuChoices[this.sf].background.renderer.bounds.center.x - touch.position.x) < this.menuChoices[this.sf].background.renderer.bounds.extents.x && Mathf.Abs(this.menuChoices[this.sf].background.renderer.bounds.center.y - touch.position.y) < this.menuChoices[this.sf].background.renderer.bounds.extents.y)
		{
			if (this.touchSelectBlock)
			{
				this.touchSelectBlock = false;
				this.snd.PlayMenuSound("SelectUp", 1f);
				return false;
			}
			bool result = this.ClickStart(1, 0);
			if (result && this.status != "kill")
			{
				this.ClickStartRelease(1, 0);
			}
			return result;
		}
		return false;
	}

	/// <summary>
	/// Re-lays out the rows for the new player count, since avatars and text positions depend on
	/// it.
	/// </summary>
	public override bool ChangedPlayerNumber()
	{
		this.players = main.gameData.players;
		this.UpdateList();
		mainMenu.PromptPlayerTwo(true);
		return false;
	}

	/// <summary>
	/// Refreshes the highlight on every row. The delete hint shows only when the selected row holds
	/// a save.
	/// </summary>
	public override void UpdateList()
	{
		for (int i = 0; i < this.menuChoices.Count; i++)
		{
			this.menuChoices[i].SetSelected(i == this.sf, this.players);
		}
		this.deleteInfo.SetActive(this.sf >= 0 && this.menuChoices.Count > 0 && this.menuChoices[this.sf].slotId != -1);
		if (mainMenu.selectorSkull != null)
		{
			mainMenu.selectorSkull.SetActive(false);
		}
		this.UpdateDeleteButton();
	}

	/// <summary>
	/// Deletion is async; the completed save callback CompleteSaveInfo rebuilds the rows through
	/// LoadSlots.
	/// </summary>
	public override void AnswerQuestion(string inCallback, bool inAnswer)
	{
		if (inCallback == "DeleteSlot" && inAnswer)
		{
			this.status = "waitAsync";
			this.time = 0;
			main.gameData.StartDeleteSlot(this.menuChoices[this.sf].slotId);
		}
	}

	/// <summary>
	/// Kills each row and the page's own sprites before base.Kill, and nulls the arrays so they are
	/// not used afterwards.
	/// </summary>
	public override void Kill()
	{
		foreach (SlotMenu.Slot slot in this.menuChoices)
		{
			slot.Kill();
		}
		this.menuChoices.Clear();
		this.deleteInfo.Kill();
		this.deleteInfo = null;
		if (this.touchButtons != null)
		{
			for (int i = 0; i < this.touchButtons.Length; i++)
			{
				this.touchButtons[i].Kill();
			}
			this.touchButtons = null;
		}
		this.touchButtonSprites = null;
		base.Kill();
	}

	public override void CompletedLoadInfo(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		this.LoadSlots();
	}

	/// <summary>
	/// May be called again after a delete, so old rows are killed before new ones are built. The
	/// fade-out runs only on the first build.
	/// </summary>
	public void LoadSlots()
	{
		if (this.firstFadeIn)
		{
			main.GetFade().FadeOut(null, 10, 0);
			this.firstFadeIn = false;
		}
		foreach (SlotMenu.Slot slot in this.menuChoices)
		{
			slot.Kill();
		}
		this.menuChoices.Clear();
		// When no saves exist there is nothing to choose, so the page goes straight to the
		// difficulty menu with clean progress.
		if (main.gameData.saveSlots.Count == 0)
		{
			main.gameData.SetCleanProgress();
			mainMenu.StartDifficultyMenu();
			return;
		}
		// Each id 0–2 gets a row, either the save with that id or a "new game" row. Saves with
		// other ids are not shown. Example: saveSlots [{id 2},{id 0}] gives rows id 0 (index 1),
		// empty, id 2 (index 0).
		for (int i = 0; i < 3; i++)
		{
			bool flag = false;
			for (int j = 0; j < main.gameData.saveSlots.Count; j++)
			{
				if (main.gameData.saveSlots[j].id == i)
				{
					this.menuChoices.Add(new SlotMenu.Slot(main, main.gameData.saveSlots[j], j));
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				this.menuChoices.Add(new SlotMenu.Slot(main));
			}
		}
		for (int k = 0; k < this.menuChoices.Count; k++)
		{
			this.menuChoices[k].background.SetParent(this.content.transform, false);
			// Rows are spaced 56 units apart starting at y -17, giving -17, 39 and 95 for three
			// rows, which matches the height added in AdjustPosition.
			this.menuChoices[k].background.SetPos(-154f, (float)(k * 56 - 17));
			this.menuChoices[k].SetSelected(k == this.sf, this.players);
		}
		this.menuLength = this.menuChoices.Count;
		this.status = "show";
		this.UpdateList();
		this.AdjustPosition();
	}

	/// <summary>
	/// On success, the page opens character selection when player 1 has no character, or when
	/// player 2 has none in a two-player game; otherwise the game starts. A failed load or a
	/// missing selection returns to the start menu.
	/// </summary>
	public override void CompletedLoadSlot(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		if (!success)
		{
			Debug.LogWarning("Failed to load slot");
			mainMenu.StartStartMenu();
			return;
		}
		if (this.sf < 0)
		{
			Debug.LogError("Slot loaded but no one selected");
			mainMenu.StartStartMenu();
			return;
		}
		if (this.menuChoices[this.sf].player1 == Character.None || (this.menuChoices[this.sf].player2 == Character.None && main.gameData.players == 2))
		{
			mainMenu.StartChoosePlayerMenu(this.menuId);
			return;
		}
		mainMenu.StartCarIntro(null);
	}

	/// <summary>
	/// Rebuilds the slot list after a save operation such as a delete, whatever the result.
	/// </summary>
	public override void CompleteSaveInfo(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		this.CompletedLoadInfo(true, AsyncReturnCode.None);
	}

	/// <summary>
	/// Only player 1's iconography (inPlayer 0 or 1) affects the hint and the touch buttons.
	/// </summary>
	public override void IconographyUpdated(int inPlayer)
	{
		if (inPlayer <= 1)
		{
			this.UpdateDeleteInfo();
			for (int i = 0; i < this.touchButtons.Length; i++)
			{
				this.touchButtons[i].SetVisible(gfx.GetUsesIconography(1) == IconographyType.Touch);
			}
		}
	}

	public override void LanguageUpdated()
	{
		this.UpdateDeleteInfo();
		this.UpdateTouchButtons();
	}

	/// <summary>
	/// Rows in slot id order, so row index equals slot id.
	/// </summary>
	private List<SlotMenu.Slot> menuChoices = new List<SlotMenu.Slot>();

	private bool firstDown = true;

	private bool firstFadeIn = true;

	/// <summary>
	/// One row of the page. The first constructor shows a stored save, and the second shows a "new
	/// game" row whose slotId and slotIndex stay -1. Each text comes as a pair of sprites: index 0
	/// is unselected and index 1 is selected.
	/// </summary>
	private class Slot
	{
		public Slot(Main inMain, SaveSlot inSlot, int index)
		{
			this.slotId = -1;
			this.slotIndex = -1;
			this.player1 = Character.None;
			this.player2 = Character.None;
			this.main = inMain;
			this.slot = inSlot;
			this.slotId = this.slot.id;
			this.slotIndex = index;
			this.lastPlay = this.slot.lastPlay;
			this.difficulty = this.slot.difficulty;
			this.player1 = this.slot.player1Character;
			this.player2 = this.slot.player2Character;
			this.background = new SpriteObject(this.main, "SlotBackground", null, 0, 0, this.main.mainMenu.go.transform, "Menu", 40, 1f, 1f, true);
			this.areaPicture = new SpriteObject(this.main, "AreaPicture", null, 161, 3, this.background.GetTransform(), "Menu", 41, 1f, 1f, true);
			this.difficultyOverlay = new SpriteObject(this.main, "DifficultyOverlay", null, 0, 0, this.background.GetTransform(), "Menu", 42, 1f, 1f, true);
			this.levelSprites = new Sprite[2];
			string @string;
			// Picks an area label by slot.area, with a fallback label for values outside 1–5.
			switch (this.slot.area)
			{
				case 1:
					@string = "шальные куклы: ";
					break;
				case 2:
					@string = "бунтари: ";
					break;
				case 3:
					@string = "торпеды: ";
					break;
				case 4:
					@string = "первоклассные: ";
					break;
				case 5:
					@string = "бароны: ";
					break;
				default:
					@string = "the unassigned area: ";
					break;
			}
			// Builds "<label><area>-<level>  <completion>%". For example, area 2, level 3 and
			// completion 45 gives "<label>2-3  45%".
			@string = string.Concat(new object[]
			{
				@string,
				this.slot.area,
				"-",
				this.slot.level,
				"  ",
				this.slot.completion,
				"%"
			});
			this.main.gfx.GetTextSize(@string, 0, true);
			this.levelSprites[0] = this.main.gfx.GetTextSprite(@string, 0, null, true);
			this.levelSprites[1] = this.main.gfx.GetTextSprite(@string, 1, null, true);
			this.levelText = new SpriteObject(this.main, "SlotLevel", null, 0, 12, this.background.GetTransform(), "Menu", 43, 1f, 1f, true);
			this.timeSprites = new Sprite[2];
			// Formats the last-play time as day/month/year with a 24-hour clock, all in lower
			// case.
			@string = this.lastPlay.ToString("d/M/yyyy, HH:mm").Replace('I', 'i').ToLower();
			this.main.gfx.GetSmallTextSize(@string, 0, true);
			this.timeSprites[0] = this.main.gfx.GetSmallTextSprite(@string, 0, null, true);
			this.timeSprites[1] = this.main.gfx.GetSmallTextSprite(@string, 1, null, true);
			this.timeText = new SpriteObject(this.main, "SlotTime", null, 0, 24, this.background.GetTransform(), "Menu", 43, 1f, 1f, true);
			this.difficultySprites = new Sprite[2];
			// Looks up the localized name for this difficulty value with the key "difficulty" plus
			// the number, then appends the localized word "difficulty".
			@string = this.main.gameText.GetString("difficulty" + this.difficulty.ToString()) + " " + this.main.gameText.GetString("difficulty");
			this.main.gfx.GetSmallTextSize(@string, 0, true);
			this.difficultySprites[0] = this.main.gfx.GetSmallTextSprite(@string, 0, null, true);
			this.difficultySprites[1] = this.main.gfx.GetSmallTextSprite(@string, 1, null, true);
			this.difficultyText = new SpriteObject(this.main, "SlotDifficulty", null, 0, 34, this.background.GetTransform(), "Menu", 44, 1f, 1f, true);
			this.player1Avatar = new SpriteObject(this.main, "player1avatar", null, 4, 4, this.background.GetTransform(), "Menu", 44, 1f, 1f, true);
			this.player2Avatar = new SpriteObject(this.main, "player2avatar", null, 50, 4, this.background.GetTransform(), "Menu", 44, 1f, 1f, true);
			this.BaseInit();
		}
		/// <summary>
		/// Creates only the background and the "new game" label. The other row objects stay null,
		/// which is why SetSelected and Kill check them.
		/// </summary>
		public Slot(Main inMain)
		{
			this.main = inMain;
			this.difficulty = 0;
			this.player1 = Character.None;
			this.player2 = Character.None;
			this.background = new SpriteObject(this.main, "SlotBackground", null, 0, 0, this.main.mainMenu.go.transform, "Menu", 40, 1f, 1f, true);
			this.levelSprites = new Sprite[2];
			string @string = this.main.gameText.GetString("newGame");
			this.main.gfx.GetTextSize(@string, 0, true);
			this.levelSprites[0] = this.main.gfx.GetTextSprite(@string, 0, null, true);
			this.levelSprites[1] = this.main.gfx.GetTextSprite(@string, 1, null, true);
			this.levelText = new SpriteObject(this.main, "NewGameSlot", null, 0, 12, this.background.GetTransform(), "Menu", 41, 1f, 1f, true);
			this.BaseInit();
		}
		/// <summary>
		/// Builds the p1/p2 label sprites (indices 0–1 for p1 and 2–3 for p2) that both
		/// constructors need. player2Red starts inactive.
		/// </summary>
		public void BaseInit()
		{
			this.playerSprites = new Sprite[4];
			string text = "p1";
			this.main.gfx.GetTextSize(text, 0, true);
			this.playerSprites[0] = this.main.gfx.GetTextSprite(text, 0, null, true);
			this.playerSprites[1] = this.main.gfx.GetTextSprite(text, 1, null, true);
			text = "p2";
			this.main.gfx.GetTextSize(text, 0, true);
			this.playerSprites[2] = this.main.gfx.GetTextSprite(text, 0, null, true);
			this.playerSprites[3] = this.main.gfx.GetTextSprite(text, 1, null, true);
			this.p1 = new SpriteObject(this.main, "Pl1", null, 6, 6, this.background.GetTransform(), "Menu", 45, 1f, 1f, true);
			this.p2 = new SpriteObject(this.main, "Pl2", null, 52, 6, this.background.GetTransform(), "Menu", 45, 1f, 1f, true);
			this.player2Red = new SpriteObject(this.main, "player2Red", null, 49, 55, this.background.GetTransform(), "Menu", 43, 1f, 1f, false);
		}
		/// <summary>
		/// Swaps each part between its unselected and selected sprite, and shifts the text right by
		/// 46 per player. For example, x is 59 with one player and 105 with two, which clears the
		/// avatars at x 4 and 50.
		/// </summary>
		public void SetSelected(bool inSelected, int inPlayers)
		{
			this.background.SetSprite(this.main.mainMenu.sprites[inSelected ? 57 : 56]);
			if (this.areaPicture != null)
			{
				this.areaPicture.SetSprite(inSelected ? this.main.mainMenu.sprites[72 + this.slot.area] : null);
			}
			if (this.difficultyOverlay != null)
			{
				// Only difficulties above 1 get an overlay. Each one uses its own pair, so
				// difficulty 2 uses 58/59 and difficulty 3 uses 60/61.
				if (this.difficulty > 1)
				{
					this.difficultyOverlay.SetSprite(this.main.mainMenu.sprites[(inSelected ? 59 : 58) + (this.difficulty - 2) * 2]);
				}
				else
				{
					this.difficultyOverlay.SetSprite(null);
				}
			}
			if (this.timeText != null)
			{
				this.timeText.SetSprite(this.timeSprites[inSelected ? 1 : 0]);
			}
			if (this.difficultyText != null)
			{
				this.difficultyText.SetSprite(this.difficultySprites[inSelected ? 1 : 0]);
			}
			this.levelText.SetSprite(this.levelSprites[inSelected ? 1 : 0]);
			if (this.player1Avatar != null)
			{
				// Characters other than these three leave the avatar sprite as it was.
				if (this.player1 == Character.Mamba)
				{
					this.player1Avatar.SetSprite(this.main.mainMenu.sprites[inSelected ? 64 : 65]);
				}
				if (this.player1 == Character.SawJaw)
				{
					this.player1Avatar.SetSprite(this.main.mainMenu.sprites[inSelected ? 67 : 68]);
				}
				if (this.player1 == Character.MowMan)
				{
					this.player1Avatar.SetSprite(this.main.mainMenu.sprites[inSelected ? 70 : 71]);
				}
			}
			this.levelText.SetPosX((float)(13 + inPlayers * 46));
			if (this.player2Red != null)
			{
				this.player2Red.SetActive(inPlayers == 2);
				this.player2Red.SetSprite(inSelected ? this.main.mainMenu.sprites[63] : this.main.mainMenu.sprites[62]);
			}
			if (this.timeText != null)
			{
				this.timeText.SetPosX((float)(13 + inPlayers * 46));
			}
			if (this.difficultyText != null)
			{
				this.difficultyText.SetPosX((float)(13 + inPlayers * 46));
			}
			// The p1/p2 labels appear only in two-player mode.
			this.p1.SetSprite((inPlayers == 2) ? this.playerSprites[inSelected ? 1 : 0] : null);
			this.p2.SetSprite((inPlayers == 2) ? this.playerSprites[inSelected ? 3 : 2] : null);
			if (this.player2Avatar != null)
			{
				if (inPlayers == 2)
				{
					if (this.player2 == Character.Mamba)
					{
						this.player2Avatar.SetSprite(this.main.mainMenu.sprites[inSelected ? 64 : 65]);
					}
					if (this.player2 == Character.SawJaw)
					{
						this.player2Avatar.SetSprite(this.main.mainMenu.sprites[inSelected ? 67 : 68]);
					}
					if (this.player2 == Character.MowMan)
					{
						this.player2Avatar.SetSprite(this.main.mainMenu.sprites[inSelected ? 70 : 71]);
						return;
					}
				}
				else
				{
					this.player2Avatar.SetSprite(null);
				}
			}
		}

		/// <summary>
		/// Kills each created SpriteObject and nulls it; the null checks cover the parts an empty
		/// row never creates.
		/// </summary>
		public void Kill()
		{
			this.timeSprites = null;
			this.levelSprites = null;
			this.difficultySprites = null;
			this.playerSprites = null;
			if (this.levelText != null)
			{
				this.levelText.Kill();
				this.levelText = null;
			}
			if (this.timeText != null)
			{
				this.timeText.Kill();
				this.timeText = null;
			}
			if (this.difficultyText != null)
			{
				this.difficultyText.Kill();
				this.difficultyText = null;
			}
			if (this.background != null)
			{
				this.background.Kill();
				this.background = null;
			}
			if (this.difficultyOverlay != null)
			{
				this.difficultyOverlay.Kill();
				this.difficultyOverlay = null;
			}
			if (this.areaPicture != null)
			{
				this.areaPicture.Kill();
				this.areaPicture = null;
			}
			if (this.player1Avatar != null)
			{
				this.player1Avatar.Kill();
				this.player1Avatar = null;
			}
			if (this.player2Avatar != null)
			{
				this.player2Avatar.Kill();
				this.player2Avatar = null;
			}
			if (this.player2Red != null)
			{
				this.player2Red.Kill();
				this.player2Red = null;
			}
			if (this.p1 != null)
			{
				this.p1.Kill();
				this.p1 = null;
			}
			if (this.p2 != null)
			{
				this.p2.Kill();
				this.p2 = null;
			}
		}
		/// <summary>
		/// -1 marks an empty "new game" row; otherwise it is the save's id, which is also its row
		/// index.
		/// </summary>
		public int slotId = -1;
		/// <summary>
		/// Index into gameData.saveSlots that is passed to StartLoadSlot, or -1 for an empty row.
		/// </summary>
		public int slotIndex = -1;
		private Main main;
		public SaveSlot slot;
		public DateTime lastPlay;
		public int difficulty;
		public Character player1 = Character.None;
		public Character player2 = Character.None;
		public Sprite[] timeSprites;
		public Sprite[] levelSprites;
		public Sprite[] difficultySprites;
		public Sprite[] playerSprites;
		public SpriteObject background;
		public SpriteObject areaPicture;
		public SpriteObject difficultyOverlay;
		public SpriteObject levelText;
		public SpriteObject timeText;
		public SpriteObject difficultyText;
		public SpriteObject p1;
		public SpriteObject p2;
		public SpriteObject player1Avatar;
		public SpriteObject player2Avatar;
		public SpriteObject player2Red;
	}
}
