/*
 * Holds the localization text asset, current language and a language-change callback; on Awake it
 * registers itself as the singleton instance and creates an empty two-key lookup table.
 */
using System;
using UnityEngine;

public class GameLocalizationManager : SingletonGeneric<GameLocalizationManager>
{
    public TextAsset LocalizationDB;
    public MultiKeyDictionary<string, string, string> LocalizationManagerDic;


    public Language currentLanguage;

    public Action<Language> LanguageChange; 

    private void Awake()
    {
        Instance = this;
        InitData();
    }

    private void InitData()
    {
        LocalizationManagerDic = new MultiKeyDictionary<string, string, string>();
        LocalizationManagerDic[""][""] = "";
    }
}
