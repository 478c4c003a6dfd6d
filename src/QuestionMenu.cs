/*
 * Yes/no prompt that reports its answer to the main menu under a callback string. The button
 * labels are text keys, "yes" and "no" by default. The first entry answers true; the second entry,
 * back and gamepad start all answer false.
 */
using UnityEngine;

public class QuestionMenu : MenuPage
{
	private string callback;

	private bool interactionBlocked;

	private string yes;

	private string no;

	public QuestionMenu(string inCallback, string inQuestion, string[] inSubheading, int inController, string inYes = "yes", string inNo = "no")
	{
		headlineString = inQuestion;
		subheading = inSubheading;
		callback = inCallback;
		controller = inController;
		yes = inYes;
		no = inNo;
	}

	public override void Init(Main inMain)
	{
		menuId = "QuestionMenu";
		outlineEnabled = true;
		headlineVer = 2;
		se = new string[2]
		{
			inMain.gameText.GetString(yes),
			inMain.gameText.GetString(no)
		};
		base.Init(inMain);
	}

	public override bool ClickStart(int player, int button)
	{
		if (InputDenied(player) || interactionBlocked)
		{
			return false;
		}
		if (sf == 0)
		{
			// The main menu is held in a local, and the page resumes before the answer is sent
			// through that reference.
			MainMenu mm2 = mainMenu;
			Resume();
			mm2.AnswerQuestion(callback, inAnswer: true);
			return true;
		}
		if (sf == 1)
		{
			MainMenu mm = mainMenu;
			Resume();
			mm.AnswerQuestion(callback, inAnswer: false);
			return true;
		}
		return false;
	}

	public override bool ClickBack(int player)
	{
		if (InputDenied(player) || interactionBlocked)
		{
			return false;
		}
		MainMenu mm = mainMenu;
		Resume();
		mm.AnswerQuestion(callback, inAnswer: false);
		return true;
	}

	public override bool ClickGamepadStart(int player)
	{
		// Gamepad start counts as a "no" answer.
		return ClickBack(player);
	}
}
