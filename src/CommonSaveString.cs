/*
 * Provides fixed key strings as static get-only properties, one literal per getter, on a struct
 * with no instance state. All but two keys start with "SP_": LevelBuildList uses "LV_" and
 * MainCake has no prefix. Every value is distinct, so no two properties resolve to the same key; a
 * new property needs a literal not already used here.
 */
using UnityEngine;

public struct CommonSaveString
{

	public static string UID
	{
		get
		{
			return "SP_UID";
		}
	}
	public static string Money
	{
		get
		{
			return "SP_Money";
		}
	}
	public static string Gem
	{
		get
		{
			return "SP_Gem";
		}
	}
	public static string Level
	{
		get
		{
			return "SP_Level";
		}
	}
	public static string CakeLevel
	{
		get
		{
			return "SP_CakeLevel";
		}
	}
	public static string Skill
    {
		get
        {
			return "SP_Skill";
        }
    }
	public static string MenuItem
	{
		get
		{
			return "SP_MI";
		}
	}
	public static string Exp
	{
		get
		{
			return "SP_Exp";
		}
	}
	public static string Name
	{
		get
		{
			return "SP_Name";
		}
	}
	public static string StorageLevel
    {
		get
        {
			return "SP_StorageLevel";
        }
    }
	public static string SaveTime
	{
		get
		{
			return "SP_ST";
		}
	}

	public static string SaveMissionState
	{
		get
		{
			return "SP_SaveMissionState";
		}
	}
	public static string SaveAchiveState
	{
		get
		{
			return "SP_SAS";
		}
	}
	public static string SaveStartMissionTime
	{
		get
		{
			return "SP_SSMT";
		}
	}
	public static string SaveMissionTime
	{
		get
		{
			return "SP_SMT";
		}
	}
	public static string SaveStartQuestTime
	{
		get
		{
			return "SP_SSQT";
		}
	}
	public static string SaveQuestState
	{
		get
		{
			return "SP_SaveQuestState";
		}
	}
	public static string SaveQuestTime
	{
		get
		{
			return "SP_SQT";
		}
	}

	/// <summary>
	/// Text comparison is case-sensitive, so "SP_Ss" is a different key from those starting
	/// "SP_SS", such as "SP_SSMT".
	/// </summary>
	public static string SaveStaticAd
	{
		get
		{
			return "SP_Ss";
		}
	}

	public static string CharList
    {
		get
        {
			return "SP_CharList";
        }
    }


	public static string CakeMission
    {
		get
        {
			return "SP_CakeMission";
        }
    }

	public static string CakeMessage
	{
		get
		{
			return "SP_CakeMessage";
		}
	}
	public static string BuildList
	{
		get
		{
			return "SP_BuildList";
		}
	}
	public static string PlayerResources
	{
		get
		{
			return "SP_Resources";
		}
	}
	/// <summary>
	/// Differs from BuildList only by its prefix, "LV_" against "SP_", so the two name separate
	/// entries.
	/// </summary>
	public static string LevelBuildList
	{
		get
		{
			return "LV_BuildList";
		}
	}

    public static string Daily
    {
		get
        {
			return "SP_D";
        }
    }
	/// <summary>
	/// Returns "MK", while PlayerMainCakeList below returns "SP_MK", so these are two different
	/// keys.
	/// </summary>
	public static string MainCake
	{
		get
		{
			return "MK";
		}
	}
	public static string StorageList
	{
		get
		{
			return "SP_StorageList";
		}
	}
	public static string UnlockRegion
	{
		get
		{
			return "SP_UnlockRegion";
		}
	}
	public static string BuildSkin
	{
		get
		{
			return "SP_BS";
		}
	}
	public static string BuildSkinAmount
	{
		get
		{
			return "SP_BSA";
		}
	}
	public static string PlayerMainCakeList
	{
		get
		{
			return "SP_MK";
		}
	}

}
