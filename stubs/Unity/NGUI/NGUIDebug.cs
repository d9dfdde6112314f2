// Stand-in for NGUI's NGUIDebug: on-screen log lines go to the Unity log.
using UnityEngine;

public static class NGUIDebug
{
	public static void Log(params object[] objs)
	{
		Debug.Log(objs == null ? "" : string.Join(", ", objs));
	}
}
