// Replaces the action map of Rewired's input manager (set up in the editor in Rewired): which
// joystick button or axis each action name the game reads (GamePad.cs) is bound to.
using System.Collections.Generic;

namespace Rewired
{
	public static class ActionMap
	{
		/// <summary>Action name -> joystick button index.</summary>
		public static readonly Dictionary<string, int> buttons = new Dictionary<string, int>()
		{
			{ "Jump", 0 },
			{ "Fire2", 1 },
			{ "Fire", 2 },
			{ "Action", 3 },
			{ "B8", 4 },
			{ "B9", 5 },
			{ "Back", 6 },
			{ "Start", 7 },
			{ "B10", 8 },
			{ "Dash", 9 },
		};

		/// <summary>Action name -> joystick axis index: right and up are positive.</summary>
		public static readonly Dictionary<string, int> axes = new Dictionary<string, int>()
		{
			{ "Move Horizontal", 0 },
			{ "Move Vertical", 1 },
		};
	}
}
