/*
 * Serializable record of a tile position plus time and ver.
 */
using System;

[Serializable]
public class TileEffect
{
	public int x;
	public int y;
	public int time;
	public int ver;
}
