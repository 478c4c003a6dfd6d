// Replaces Rewired's ControllerStatusChangedEventArgs: which controller was connected or
// disconnected.
using System;

namespace Rewired
{
	public class ControllerStatusChangedEventArgs : EventArgs
	{
		public readonly string name;
		public readonly int controllerId;
		public readonly ControllerType controllerType;

		internal ControllerStatusChangedEventArgs(Controller controller)
		{
			name = controller.name;
			controllerId = controller.id;
			controllerType = controller.type;
		}
	}
}
