/*
 * Groups fixed text tokens as static get-only properties on a struct with no instance state. Each
 * getter returns one string literal, and every literal here is distinct, so no two properties
 * yield the same token. Because these are properties rather than const fields, callers in other
 * assemblies read the current value at run time instead of copying it in at compile time.
 */
using UnityEngine;

public struct CommonNetworkString
{
	public static string SplitText 
	{
		get
		{
			return ":";
		}
	}

	public static string NextPlayer
	{
		get
		{
			return "NextPlayer";
		}
	}

	/// <summary>
	/// Returns "Check", so the property name and its text differ; other code only ever sees the
	/// literal.
	/// </summary>
	public static string LastCheck
	{
		get
		{
			return "Check";
		}
	}

	public static string HostUserCheck
	{
		get
		{
			return "h";
		}
	}

	public static string PlayerReady
	{
		get
		{
			return "PlayerReady";
		}
	}

	public static string LimitTime
	{
		get
		{
			return "lt";
		}
	}

	public static string ClickSlot
	{
		get
		{
			return "ClickSlot";
		}
	}

	public static string StartGame
	{
		get
		{
			return "StartGame";
		}
	}
	public static string SeedChange
	{
		get
		{
			return "SdC";
		}
	}

	public static string LatencyCall
	{
		get
		{
			return "lc";
		}
	}

	public static string LatencyBack
	{
		get
		{
			return "lb";
		}
	}

	public static string PlayerDead
	{
		get
		{
			return "PlayerDead";
		}
	}
	public static string ChangeUIString
	{
		get
		{
			return "ChangeUIString";
		}
	}
	public static string TimeCheck
	{
		get
		{
			return "t";
		}
	}
	public static string GameWin
	{
		get
		{
			return "GameWin";
		}
	}
	public static string GameOver
	{
		get
		{
			return "GameOver";
		}
	}
	public static string CheckplayerSelect
	{
		get
		{
			return "pSelect";
		}
	}

	public static string AddplayerSelectNum
	{
		get
		{
			return "AddpS";
		}
	}

	public static string SelectMenu
	{
		get
		{
			return "SelM";
		}
	}

	public static string StartplayerGame
	{
		get
		{
			return "pGS";
		}
	}

	public static string showEndScreen
    {
		get
        {
			return "es";
        }
    }

	public static string playerEnd
    {
		get
        {
			return "pe";
        }
    }
	public static string playerEndCheck
	{
		get
		{
			return "pec";
		}
	}

	public static string playerSetAnswer
	{
		get
		{
			return "se";
		}
	}

	public static string SelectplayerID
	{
		get
		{
			return "SpID";
		}
	}
}
