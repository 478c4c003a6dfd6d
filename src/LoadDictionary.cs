/*
 * Maps an id to arrays of asset paths, with one table for audio and one for graphics, both filled
 * in the constructor. Looking up an id that was never added throws KeyNotFoundException.
 */
using System.Collections.Generic;

public class LoadDictionary
{
	private Main main;

	private Dictionary<string, string[]> audioDictionary;

	private Dictionary<string, string[]> graphicsDictionary;

	public LoadDictionary(Main inMain)
	{
		main = inMain;
		audioDictionary = new Dictionary<string, string[]>();
		audioDictionary.Add("EnemyMurdoch", new string[1] { "audio/voices/enemymurdoch/*" });
		graphicsDictionary = new Dictionary<string, string[]>();
		graphicsDictionary.Add("EnemyMurdoch", new string[1] { "gfx/enemies/area2/EnemyMurdoch" });
	}

	public string[] GetAudio(string inId)
	{
		return audioDictionary[inId];
	}

	public string[] GetGraphics(string inId)
	{
		return graphicsDictionary[inId];
	}
}
