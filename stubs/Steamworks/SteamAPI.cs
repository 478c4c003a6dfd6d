// Stands in for Steamworks.NET's SteamAPI and its call results (SteamAPICall_t, CallResult<T>):
// an asynchronous Steam call finishes at once and its result is handed to the CallResult set on it
// at the next SteamAPI.RunCallbacks, as the Steam client does.
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamAPI
	{
		static ulong nextCall = 1;
		internal static readonly Dictionary<ulong, object> results = new Dictionary<ulong, object>();
		internal static readonly List<CallResult> waiting = new List<CallResult>();

		public static bool Init()
		{
			return true;
		}

		public static void Shutdown()
		{
			results.Clear();
			waiting.Clear();
		}

		public static void RunCallbacks()
		{
			foreach (CallResult callResult in waiting.ToArray())
				callResult.Deliver();
		}

		/// <summary>Registers a finished call; result null means nobody can be told about it.</summary>
		internal static SteamAPICall_t Finish(object result)
		{
			SteamAPICall_t call = new SteamAPICall_t(nextCall++);
			if (result != null)
				results[call.m_SteamAPICall] = result;
			return call;
		}
	}

	public struct SteamAPICall_t
	{
		public ulong m_SteamAPICall;

		public SteamAPICall_t(ulong value)
		{
			m_SteamAPICall = value;
		}
	}

	public abstract class CallResult
	{
		internal abstract void Deliver();
	}

	public sealed class CallResult<T> : CallResult
	{
		public delegate void APIDispatchDelegate(T param, bool bIOFailure);

		APIDispatchDelegate func;
		SteamAPICall_t call;

		CallResult(APIDispatchDelegate inFunc)
		{
			func = inFunc;
		}

		public static CallResult<T> Create(APIDispatchDelegate func = null)
		{
			return new CallResult<T>(func);
		}

		/// <summary>Waits for hAPICall instead of any call set before.</summary>
		public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
		{
			if (func != null) this.func = func;
			call = hAPICall;
			if (!SteamAPI.waiting.Contains(this))
				SteamAPI.waiting.Add(this);
		}

		internal override void Deliver()
		{
			object result;
			if (!SteamAPI.results.TryGetValue(call.m_SteamAPICall, out result)) return;
			SteamAPI.results.Remove(call.m_SteamAPICall);
			SteamAPI.waiting.Remove(this);
			if (func != null) func((T)result, false);
		}
	}
}
