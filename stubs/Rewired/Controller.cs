// Replaces Rewired's Controller, Joystick and ControllerType: a pad with buttons, axes and two
// rumble motors. A host or test sets its state (SetButton, SetAxis); the state is taken once per
// frame (UnityEngine.Time.frameCount), at the first read in that frame, so GetButtonDown and
// GetButtonUp report the change against the previous frame.
using UnityEngine;

namespace Rewired
{
	public enum ControllerType
	{
		Joystick = 2
	}

	public class Controller
	{
		internal const int buttonCount = 16;

		public readonly int id;
		public readonly string name;
		public readonly ControllerType type;

		readonly bool[] live = new bool[buttonCount];
		readonly bool[] current = new bool[buttonCount];
		readonly bool[] previous = new bool[buttonCount];
		int frame = -1;

		internal Controller(int inId, string inName, ControllerType inType)
		{
			id = inId;
			name = inName;
			type = inType;
		}

		/// <summary>Host/test hook: holds or releases a button.</summary>
		public void SetButton(int index, bool pressed)
		{
			live[index] = pressed;
		}

		void Sample()
		{
			if (frame == Time.frameCount) return;
			frame = Time.frameCount;
			current.CopyTo(previous, 0);
			live.CopyTo(current, 0);
		}

		internal bool GetButton(int index)
		{
			Sample();
			return current[index];
		}

		internal bool GetButtonDown(int index)
		{
			Sample();
			return current[index] && !previous[index];
		}

		internal bool GetButtonUp(int index)
		{
			Sample();
			return !current[index] && previous[index];
		}

		public bool GetAnyButtonDown()
		{
			for (int i = 0; i < buttonCount; i++)
				if (GetButtonDown(i)) return true;
			return false;
		}
	}

	public class Joystick : Controller
	{
		internal const int axisCount = 4;
		internal const int motorCount = 2;

		readonly float[] axes = new float[axisCount];
		readonly float[] motorLevels = new float[motorCount];
		readonly float[] motorEnds = new float[motorCount];

		internal Joystick(int inId, string inName) : base(inId, inName, ControllerType.Joystick)
		{
		}

		/// <summary>Host/test hook: sets an axis, -1 to 1.</summary>
		public void SetAxis(int index, float value)
		{
			axes[index] = Mathf.Clamp(value, -1f, 1f);
		}

		internal float GetAxis(int index)
		{
			return axes[index];
		}

		internal void SetVibration(int motorIndex, float motorLevel, float duration, bool stopOtherMotors)
		{
			if (stopOtherMotors)
				for (int i = 0; i < motorCount; i++)
					motorLevels[i] = 0f;
			motorLevels[motorIndex] = Mathf.Clamp01(motorLevel);
			motorEnds[motorIndex] = Time.time + duration;
		}

		/// <summary>The motor's level while its last SetVibration lasts, else 0.</summary>
		public float GetVibration(int motorIndex)
		{
			return Time.time < motorEnds[motorIndex] ? motorLevels[motorIndex] : 0f;
		}
	}
}
