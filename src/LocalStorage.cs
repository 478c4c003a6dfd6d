using System;
using System.IO;
using UnityEngine;

/// <summary>
/// GameData's save storage on this machine: the info, slot and highscore bytes that GameData
/// builds are kept as files under Application.persistentDataPath. Each Start call does its file
/// work at once and answers through GameData's Complete* call, so the result is there when the
/// call returns (Main.ReinstantiateState loads a slot straight after StartLoadInfo). A missing
/// file answers NotFound, bytes GameData can't read answer CorruptData, and a full disk answers
/// NotEnoughSpace.
/// </summary>
public class LocalStorage
{
	Main main;
	GameData gameData;

	public LocalStorage(Main inMain, GameData inGameData)
	{
		main = inMain;
		gameData = inGameData;
	}

	string GetPath(string inName)
	{
		return Path.Combine(Application.persistentDataPath, inName);
	}

	string GetSlotName(int inSlotId)
	{
		return "slot" + inSlotId;
	}

	public void StartLoadInfo()
	{
		AsyncReturnCode returnCode;
		byte[] data = Read("info", out returnCode);
		if (data != null && !Parse(gameData.LoadInfo, data, out returnCode))
		{
			data = null;
		}
		gameData.CompleteLoadInfo(data != null, returnCode);
	}

	public void StartLoadSlot()
	{
		AsyncReturnCode returnCode;
		byte[] data = Read(GetSlotName(gameData.slotId), out returnCode);
		if (data != null && !Parse(gameData.LoadSlot, data, out returnCode))
		{
			data = null;
		}
		gameData.CompleteLoadSlot(data != null, returnCode);
	}

	public void StartLoadHighscore()
	{
		AsyncReturnCode returnCode;
		byte[] data = Read("highscore", out returnCode);
		if (data != null && !Parse(gameData.LoadHighscore, data, out returnCode))
		{
			data = null;
		}
		gameData.CompleteLoadHighscore(data != null, returnCode);
	}

	public void StartSaveInfo()
	{
		AsyncReturnCode returnCode;
		bool success = Write("info", gameData.BufferInfo(), out returnCode);
		gameData.CompleteSaveInfo(success, returnCode);
	}

	/// <summary>
	/// The info holds each slot's summary (completion, characters, area, last play) and
	/// gameCompletion, which StartSaveSlot's callers change, so it is written with the slot.
	/// </summary>
	public void StartSaveSlot()
	{
		AsyncReturnCode returnCode;
		bool success = Write(GetSlotName(gameData.slotId), gameData.BufferSlot(), out returnCode) && Write("info", gameData.BufferInfo(), out returnCode);
		gameData.CompleteSaveSlot(success, returnCode);
	}

	public void StartSaveHighscore()
	{
		AsyncReturnCode returnCode;
		bool success = Write("highscore", gameData.BufferHighscore(), out returnCode);
		gameData.CompleteSaveHighscore(success, returnCode);
	}

	public void StartDeleteSlot(int inSlotId)
	{
		bool success = true;
		try
		{
			File.Delete(GetPath(GetSlotName(inSlotId)));
		}
		catch (Exception e)
		{
			Debug.LogError("Failed to delete slot " + inSlotId + ": " + e.Message);
			success = false;
		}
		gameData.CompleteDeleteSlot(success, inSlotId);
	}

	byte[] Read(string inName, out AsyncReturnCode returnCode)
	{
		returnCode = AsyncReturnCode.None;
		try
		{
			return File.ReadAllBytes(GetPath(inName));
		}
		catch (Exception e) when (e is FileNotFoundException || e is DirectoryNotFoundException)
		{
			returnCode = AsyncReturnCode.NotFound;
		}
		catch (Exception e)
		{
			Debug.LogError("Failed to read " + inName + ": " + e.Message);
		}
		return null;
	}

	/// <summary>
	/// Bytes GameData's reader can't read (too short, or a value out of range such as a bad date)
	/// count as corrupt, like a reader answering false.
	/// </summary>
	bool Parse(Func<byte[], bool> inLoad, byte[] inData, out AsyncReturnCode returnCode)
	{
		returnCode = AsyncReturnCode.None;
		bool success;
		try
		{
			success = inLoad(inData);
		}
		catch (Exception e)
		{
			Debug.LogError("Failed to read saved data: " + e.Message);
			success = false;
		}
		if (!success) { returnCode = AsyncReturnCode.CorruptData; }
		return success;
	}

	bool Write(string inName, byte[] inData, out AsyncReturnCode returnCode)
	{
		returnCode = AsyncReturnCode.None;
		try
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllBytes(GetPath(inName), inData);
			return true;
		}
		catch (IOException e)
		{
			// Disk full: ENOSPC (28) on Unix, ERROR_HANDLE_DISK_FULL / ERROR_DISK_FULL on Windows.
			int code = e.HResult & 0xFFFF;
			if (e.HResult == 28 || code == 0x27 || code == 0x70) { returnCode = AsyncReturnCode.NotEnoughSpace; }
			Debug.LogError("Failed to write " + inName + ": " + e.Message);
		}
		catch (Exception e)
		{
			Debug.LogError("Failed to write " + inName + ": " + e.Message);
		}
		return false;
	}
}
