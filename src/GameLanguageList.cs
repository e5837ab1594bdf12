/*
 * Exposes language names as fixed strings; Korea is matched against LocalizationManager.Language
 * when choosing the startup text.
 */
using UnityEngine;

public struct GameLanguageList
{
	public static string English
	{
		get
		{
			return "English";
		}
	}
	public static string Korea
	{
		get
		{
			return "Korea";
		}
	}
	public static string Japanese
	{
		get
		{
			return "Japanese";
		}
	}
	public static string Chinese
	{
		get
		{
			return "Chinese";
		}
	}
}
