// Replaces Rewired's ReInput (the library's static entry point): its players, the attached
// joysticks and the connect/disconnect events. No pad is attached on this machine; a host or a
// test attaches one with AttachJoystick and removes it with DetachJoystick, which raise the events.
using System;
using System.Collections.Generic;

namespace Rewired
{
	public static class ReInput
	{
		static readonly PlayerHelper playerHelper = new PlayerHelper();
		static readonly ControllerHelper controllerHelper = new ControllerHelper();
		static int nextJoystickId;

		/// <summary>The input manager is always there.</summary>
		public static bool isReady { get { return true; } }

		public static PlayerHelper players { get { return playerHelper; } }

		public static ControllerHelper controllers { get { return controllerHelper; } }

		public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;

		public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

		/// <summary>Host/test hook: plugs in a joystick and raises ControllerConnectedEvent.</summary>
		public static Joystick AttachJoystick(string name)
		{
			Joystick joystick = new Joystick(nextJoystickId++, name);
			controllerHelper.joysticks.Add(joystick);
			if (ControllerConnectedEvent != null)
				ControllerConnectedEvent(new ControllerStatusChangedEventArgs(joystick));
			return joystick;
		}

		/// <summary>
		/// Host/test hook: unplugs a joystick. It leaves its player first, then
		/// ControllerDisconnectedEvent is raised.
		/// </summary>
		public static void DetachJoystick(Joystick joystick)
		{
			if (!controllerHelper.joysticks.Remove(joystick))
				return;
			foreach (Player player in playerHelper.list)
				player.controllers.joysticks.Remove(joystick);
			if (ControllerDisconnectedEvent != null)
				ControllerDisconnectedEvent(new ControllerStatusChangedEventArgs(joystick));
		}

		public sealed class PlayerHelper
		{
			internal readonly List<Player> list = new List<Player>();

			/// <summary>Players are made on first request, with ids 0, 1, ...</summary>
			public Player GetPlayer(int playerId)
			{
				while (list.Count <= playerId)
					list.Add(new Player());
				return list[playerId];
			}
		}

		public sealed class ControllerHelper
		{
			internal readonly List<Joystick> joysticks = new List<Joystick>();

			public Joystick[] GetJoysticks()
			{
				return joysticks.ToArray();
			}

			public bool IsControllerAssigned(ControllerType controllerType, Controller controller)
			{
				foreach (Player player in playerHelper.list)
					if (controller.type == controllerType && player.controllers.joysticks.Contains(controller as Joystick))
						return true;
				return false;
			}
		}
	}
}
