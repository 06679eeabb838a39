/*
 * Shared helpers for the debug-build flag and the Unix time in whole seconds.
 */
using System;
using UnityEngine;

/// <summary>
/// 共通処理
/// </summary>
public static class Util
{
	public static bool IsDebug { get { return Debug.isDebugBuild; } }

	/// <summary>
	/// 現在のUNIXタイムスタンプ(秒)
	/// </summary>
	public static uint GetTimeStamp()
	{
		return (uint)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	public static uint GetTimeStampAddSeconds(int seconds)
	{
		// In C#'s default unchecked arithmetic a negative offset still subtracts: now 1000 with
		// -10 gives 990.
		return GetTimeStamp() + (uint)seconds;
	}
}
