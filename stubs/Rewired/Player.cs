// Replaces Rewired's Player: one player holding the joysticks assigned to it. Actions are read by
// name from those joysticks through ActionMap (a button or axis index per action).
using System.Collections.Generic;

namespace Rewired
{
	public class Player
	{
		public readonly ControllerHelper controllers = new ControllerHelper();

		internal Player()
		{
		}

		public bool GetButton(string actionName)
		{
			int index = ActionMap.buttons[actionName];
			foreach (Joystick joystick in controllers.joysticks)
				if (joystick.GetButton(index)) return true;
			return false;
		}

		public bool GetButtonDown(string actionName)
		{
			int index = ActionMap.buttons[actionName];
			foreach (Joystick joystick in controllers.joysticks)
				if (joystick.GetButtonDown(index)) return true;
			return false;
		}

		public bool GetButtonUp(string actionName)
		{
			int index = ActionMap.buttons[actionName];
			foreach (Joystick joystick in controllers.joysticks)
				if (joystick.GetButtonUp(index)) return true;
			return false;
		}

		/// <summary>True while any mapped button of the player's joysticks is held.</summary>
		public bool GetAnyButton()
		{
			foreach (Joystick joystick in controllers.joysticks)
				foreach (int index in ActionMap.buttons.Values)
					if (joystick.GetButton(index)) return true;
			return false;
		}

		/// <summary>With several joysticks, the value furthest from 0 wins.</summary>
		public float GetAxis(string actionName)
		{
			int index = ActionMap.axes[actionName];
			float value = 0f;
			foreach (Joystick joystick in controllers.joysticks)
			{
				float v = joystick.GetAxis(index);
				if (System.Math.Abs(v) > System.Math.Abs(value)) value = v;
			}
			return value;
		}

		public void SetVibration(int motorIndex, float motorLevel, float duration, bool stopOtherMotors)
		{
			foreach (Joystick joystick in controllers.joysticks)
				joystick.SetVibration(motorIndex, motorLevel, duration, stopOtherMotors);
		}

		public sealed class ControllerHelper
		{
			internal readonly List<Joystick> joysticks = new List<Joystick>();

			public int joystickCount { get { return joysticks.Count; } }

			public IList<Joystick> Joysticks { get { return joysticks.AsReadOnly(); } }

			public void AddController(Controller controller, bool removeFromOtherPlayers)
			{
				Joystick joystick = controller as Joystick;
				// Only joysticks are kept here, and any other controller is dropped without
				// notice, unlike Rewired, where a player's controllers can also include the
				// keyboard and mouse. So every action in this stub is read from the joystick list
				// alone.
				if (joystick == null) return;
				if (removeFromOtherPlayers)
					foreach (Player player in ReInput.players.list)
						player.controllers.joysticks.Remove(joystick);
				if (!joysticks.Contains(joystick))
					joysticks.Add(joystick);
			}

			public void ClearAllControllers()
			{
				joysticks.Clear();
			}
		}
	}
}
