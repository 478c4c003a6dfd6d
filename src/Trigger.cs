/*
 * Runs a queue of conditions in order and drops each one once it is met. Every frame, FrameEvent
 * takes the closest player's position and tests the head element through TriggerActivate. Whenever
 * the head fires, the next element is tested in the same frame, so conditions that are already met
 * chain together. Positional elements move the trigger to their rect centre and clear keepActive,
 * while the other factories mark elements global and set keepActive. Action elements wrap Event
 * subclasses, and their Activate result decides whether the element fires or waits. When the queue
 * empties, isOK turns false and FrameEvent returns it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Trigger : GeneralObject
{
	public struct Element
	{
		public TriggerType ver;
		public Rect rect;
		public float delay;
		public bool global;
		public Event action;

		public
		Element(TriggerType inVer, float inX, float inY, float inWidth = 0, float inHeight = 0)
		{
			ver = inVer;
			rect = new Rect(inX, inY, inWidth, inHeight);
			delay = 0;
			global = false;
			action = null;
		}
	}

	/// <summary>
	/// Base action that fires at once. Subclasses return false to keep their element at the head so
	/// it is tried again on the next FrameEvent.
	/// </summary>
	public class Event
	{
		public virtual bool Activate(Trigger inTrigger)
		{
			return true;
		}
	}

	public class ExecuteCodeEvent : Event
	{
		public delegate bool EventCode(Trigger inTrigger);

		public EventCode code;

		public ExecuteCodeEvent(EventCode inCode)
		{
			code = inCode;
		}

		public override bool Activate(Trigger inTrigger)
		{
			return code(inTrigger);
		}
	}

	public class SetPersistentFlagEvent : Event
	{
		string flag;
		bool on = true;

		public SetPersistentFlagEvent(string inFlag, bool inOn = true)
		{
			flag = inFlag;
			on = inOn;
		}

		/// <summary>
		/// Always succeeds. Turning a flag on only adds it when absent, so the list holds no
		/// duplicates, and turning it off removes it.
		/// </summary>
		public override bool Activate(Trigger inTrigger)
		{
			if (on == true)
			{
				if (inTrigger.main.game.levelPersistentFlags.Contains(flag) == false)
				{
					inTrigger.main.game.levelPersistentFlags.Add(flag);
				}
			}
			else
			{
				inTrigger.main.game.levelPersistentFlags.Remove(flag);
			}

			return true;
		}
	}

	public class VoiceEvent : Event
	{
		protected string clip;
		protected bool special;

		public VoiceEvent(string inClip, bool inSpecial = true)
		{
			clip = inClip;
			special = inSpecial;
		}

		public override bool Activate(Trigger inTrigger)
		{
			// When special, the "special" category plays with clip passed as the extra argument;
			// otherwise clip itself is played. A failed play leaves the element waiting.
			if (inTrigger.main.snd.PlayPlayerLevelClip(inTrigger.player, special ? "special" : clip, false, true, true, special ? clip : null, null) == true)
			{
				return true;
			}
			return false;
		}
	}

	public class HateVoiceEvent : Event
	{
		protected string clip;

		public HateVoiceEvent(string inClip)
		{
			clip = inClip;
		}

		public override bool Activate(Trigger inTrigger)
		{
			Game game = inTrigger.main.game;
			Player player = null;
			// Only a Mamba player can speak the line, player A first; with none present it
			// returns false and the element waits.
			if (game.playerOnA == true && game.player.character == Character.Mamba)
			{
				player = game.player;
			}
			else if (game.playerOnB == true && game.playerB.character == Character.Mamba)
			{
				player = game.playerB;
			}
			if (player != null && inTrigger.main.snd.PlayPlayerLevelClip(player, "hate", false, true, true, clip, null) == true)
			{
				// On success the clip name is also stored as a persistent flag, at most once.
				if (inTrigger.main.game.levelPersistentFlags.Contains(clip) == false)
				{
					inTrigger.main.game.levelPersistentFlags.Add(clip);
				}

				return true;
			}
			return false;
		}
	}

	List<Element> elements;
	Vector2 point;
	public Player player;
	int time;

	public
	Trigger(Main inMain, params Element[] inElements)
	{
		// The first element sets the trigger's starting position, so at least one element must be
		// passed.
		elements = new List<Element>(inElements);
		SetGeneralVars(inMain, (int)elements[0].rect.center.x, (int)elements[0].rect.center.y);
		point = new Vector2();
	}

	public override bool FrameEvent()
	{
		player = os.GetClosestPlayer(x, y, true);
		point.x = player.locX;
		point.y = player.locY;

		// Several elements can fire in one frame. For example, SetPersistentFlag followed by
		// PlayPlayerClip both complete in the same call.
		while (TriggerActivate() == true) //this has a side effect but...
		{
			elements.RemoveAt(0);
			if (elements.Count > 0)
			{
				// Resetting time lets each Delay count from the moment it reaches the head.
				time = 0;

				if (elements[0].global == true)
				{
					keepActive = true;
				}
				else
				{
					keepActive = false;
					x = elements[0].rect.center.x;
					y = elements[0].rect.center.y;
				}
			}
			else
			{
				isOK = false;
				break;
			}
		}
		return isOK;
	}

	public
	bool TriggerActivate()
	{
		switch (elements[0].ver)
		{
			case TriggerType.PlayerEnter:
				return elements[0].rect.Contains(point);
			case TriggerType.EnemiesDead:
				// Fires when no active hostiles remain in the rect; zero counts as clear.
				return os.GetActiveHostilesinRect(elements[0].rect) <= 0;
			case TriggerType.Delay:
				time++;
				// The comparison is strict, so Delay(60) fires on the 61st frame after it reaches
				// the head.
				return time > elements[0].delay;
			case TriggerType.WaitNoTalk:
				return snd.CheckAnyCommentTime(elements[0].delay);
			case TriggerType.Action:
				return elements[0].action.Activate(this);
			default:
				// Any other type fires immediately.
				return true;
		}
	}

	public static Element PlayerEnter(float inX, float inY, float inWidth = 0, float inHeight = 0)
	{
		return new Element(TriggerType.PlayerEnter, inX, inY, inWidth, inHeight);
	}

	public static Element EnemiesDead(float inX, float inY, float inWidth = 0, float inHeight = 0)
	{
		return new Element(TriggerType.EnemiesDead, inX, inY, inWidth, inHeight);
	}

	/// <summary>
	/// The int delay is stored in the float field. The default Element leaves rect at zero, so
	/// these elements do not move the trigger.
	/// </summary>
	public static Element Delay(int inDelay)
	{
		return new Element() { ver = TriggerType.Delay, delay = inDelay, global = true };
	}

	public static Element WaitNoTalk(float inDelay)
	{
		return new Element() { ver = TriggerType.WaitNoTalk, delay = inDelay, global = true };
	}

	static Element InitEvent(Event inEvent)
	{
		return new Element() { ver = TriggerType.Action, action = inEvent, global = true };
	}

	public static Element ExecuteCode(ExecuteCodeEvent.EventCode inCode)
	{
		return Trigger.InitEvent(new ExecuteCodeEvent(inCode));
	}

	public static Element SetPersistentFlag(string inFlag, bool inOn = true)
	{
		return Trigger.InitEvent(new Trigger.SetPersistentFlagEvent(inFlag, inOn));
	}

	public static Element PlayPlayerClip(string inClip, bool inSpecial = true)
	{
		return Trigger.InitEvent(new Trigger.VoiceEvent(inClip, inSpecial));
	}

	public static Element PlayHateClip(string inClip)
	{
		return Trigger.InitEvent(new Trigger.HateVoiceEvent(inClip));
	}
}
