/*
 * Offers "try again" or OK after a save action fails. The target names which save to retry.
 * Retrying restarts that save and locks the page, which dims the entries and ignores input. The
 * matching completion callback then closes the page. Init raises its draw order by 1200.
 */
using UnityEngine;

public class RetryMessageMenu : MenuPage
{
	public AsyncActionCode target;

	private bool locked;

	public RetryMessageMenu(AsyncActionCode inTarget, string inMessage, string[] inSubheading = null, int inController = 1)
	{
		target = inTarget;
		headlineString = inMessage;
		subheading = inSubheading;
		controller = inController;
	}

	public override void Init(Main inMain)
	{
		menuId = "RetryMessageMenu";
		orderOffset += 1200;
		outlineEnabled = true;
		headlineVer = 2;
		se = new string[2]
		{
			inMain.gameText.GetString("tryAgain"),
			inMain.gameText.GetString("ok")
		};
		base.Init(inMain);
	}

	public void Lock()
	{
		locked = true;
		// Lock can run before the selection objects exist; then only the flag is set.
		if (selectionObjects == null)
		{
			return;
		}
		for (int i = 0; i < selectionObjects.Length; i++)
		{
			selectionObjects[i].SetAlpha(0.5f);
		}
	}

	public override bool ClickStart(int player, int button)
	{
		if (InputDenied(player) || button != 0 || locked)
		{
			return false;
		}
		if (sf == 0)
		{
			// Only SaveInfo and SaveSlot can be retried; any other target logs an error and leaves
			// the page unlocked.
			switch (target)
			{
			case AsyncActionCode.SaveInfo:
				main.gameData.StartSaveInfo();
				Lock();
				break;
			case AsyncActionCode.SaveSlot:
				main.gameData.StartSaveSlot();
				Lock();
				break;
			default:
				Debug.LogError("Retry messsage is trying to retry something with an unhandled action; " + target);
				return false;
			}
			return true;
		}
		if (sf == 1)
		{
			ClickBack(player);
		}
		return false;
	}

	public override void CompleteSaveInfo(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		// The page closes whether the save succeeded or failed; completion of the other save kind
		// is ignored.
		if (target == AsyncActionCode.SaveInfo)
		{
			Resume();
		}
	}

	public override void CompleteSaveSlot(bool success, AsyncReturnCode returnCode = AsyncReturnCode.None)
	{
		if (target == AsyncActionCode.SaveSlot)
		{
			Resume();
		}
	}

	public override bool ClickBack(int player)
	{
		if (InputDenied(player) || locked)
		{
			return false;
		}
		Resume();
		return true;
	}
}
