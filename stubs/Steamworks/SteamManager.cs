// Stands in for SteamManager, the Steamworks.NET helper script (global namespace): it starts the
// Steam stand-in when its object wakes, keeps that object over scene loads, and delivers Steam
// call results each frame (SteamAPI.RunCallbacks). There is no licence or ownership check.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
	static SteamManager s_instance;
	bool m_bInitialized;

	public static bool Initialized
	{
		get { return s_instance != null && s_instance.m_bInitialized; }
	}

	void Awake()
	{
		if (s_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		m_bInitialized = SteamAPI.Init();
	}

	void OnDestroy()
	{
		if (s_instance != this) return;
		s_instance = null;
		if (m_bInitialized) SteamAPI.Shutdown();
	}

	void Update()
	{
		if (m_bInitialized) SteamAPI.RunCallbacks();
	}
}
