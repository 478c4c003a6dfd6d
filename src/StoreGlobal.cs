using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the "Global" object that Main keeps over a scene reload (DontDestroyOnLoad): the
/// menu callback, map status, area, level, player count, slot and the loaded audio clips, read
/// back by Main.GetStoredGlobal.
/// </summary>
public class StoreGlobal : MonoBehaviour
{
	public string reinstantiateCall;
	public string mapStatus;
	public int areaNr;
	public int levelNr;
	public int players;
	public int slotId;

	Dictionary<string, AudioClip> audioClips;

	public void StoreGlobalAudio(Dictionary<string, AudioClip> inClips)
	{
		audioClips = inClips;
	}

	public Dictionary<string, AudioClip> GetGlobalAudio()
	{
		return audioClips;
	}
}
