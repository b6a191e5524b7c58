/*
 * Writes prefixed messages to the Unity console. info is dropped unless isDebugMode is set, which
 * the manager copies from its debug flag, while error always logs.
 */
using UnityEngine;

namespace Percent
{
	public class Logger
	{
		internal const string PREFIX_INFO = "[PERCENT] I : ";
		internal const string PREFIX_ERROR = "[PERCENT] E : ";

		internal static bool isDebugMode = true;

		internal static void info(string message)
		{
			if(isDebugMode)
			{
				Debug.Log(PREFIX_INFO+message); 
			}
		}

		internal static void error(string message)
		{
			Debug.Log(PREFIX_ERROR+message); 
		}
	}
}
