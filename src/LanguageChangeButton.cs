/*
 * A language button that maps its LanguageList value to a language name and sets the localization
 * manager's language when clicked. It highlights itself while that language is active. While
 * enabled it listens for the localization change event, so its highlight is refreshed whenever
 * that event fires.
 */
using UnityEngine;
using UnityEngine.UI;

public enum LanguageList
{
    Korea,
    En,
    Jp,
    Cn
}

public class LanguageChangeButton : BaseButton
{
    public LanguageList languageList;
    public GameObject activeEffect;

    private string languageName;

    protected override void Awake()
    {
        base.Awake();
        // languageName is resolved once in Awake, before the first ChangeLanguage call, and is
        // what the highlight compares against.
        if (languageList == LanguageList.Korea)
        {
            languageName = GameLanguageList.Korea;
        }
        else if (languageList == LanguageList.En)
        {
            languageName = GameLanguageList.English;
        }
        else if (languageList == LanguageList.Jp)
        {
            languageName = GameLanguageList.Japanese;
        }
        else if (languageList == LanguageList.Cn)
        {
            languageName = GameLanguageList.Chinese;
        }
        ChangeLanguage();
    }

    public override void ClickButton()
    {
        if (languageList == LanguageList.Korea)
        {
            Assets.SimpleLocalization.LocalizationManager.Language = GameLanguageList.Korea;
        }
        else if (languageList == LanguageList.En)
        {
            Assets.SimpleLocalization.LocalizationManager.Language = GameLanguageList.English;
        }
        else if (languageList == LanguageList.Jp)
        {
            Assets.SimpleLocalization.LocalizationManager.Language = GameLanguageList.Japanese;
        }
        else if (languageList == LanguageList.Cn)
        {
            Assets.SimpleLocalization.LocalizationManager.Language = GameLanguageList.Chinese;
        }
        // Repaints this button directly as well as through any change event.
        ChangeLanguage();
    }

    protected override void OnDisable()
    {
        Assets.SimpleLocalization.LocalizationManager.changeEvent.RemoveListener(ChangeLanguage);
    }

    protected override void OnEnable()
    {
        Assets.SimpleLocalization.LocalizationManager.changeEvent.AddListener(ChangeLanguage);
    }

    void ChangeLanguage()
    {

        // Compares the manager's current language with this button's: a match gets the active
        // color and effect, anything else the inactive ones.
        if (Assets.SimpleLocalization.LocalizationManager.Language == languageName)
        {
            GetButton.image.color = SingletonGeneric<UIManager>.Instance.menuActiveColor;
            activeEffect.SetActive(true);
        }
        else
        {
            GetButton.image.color = SingletonGeneric<UIManager>.Instance.menuDeActiveColor;
            activeEffect.SetActive(false);
        }
    }
}
