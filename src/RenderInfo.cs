/*
 * Both Log overloads have empty bodies, so any call does nothing.
 */
using UnityEngine;

public class RenderInfo : MonoBehaviour
{

	public static void Log(int inValue, int inVer = 0, float displayTime = 0)
	{
	}

	public static void Log(string inString, int inVer = 0, float displayTime = 0)
	{
	}
}
