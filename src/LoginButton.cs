/*
 * Declares the login providers and a button that carries a provider and an animation name; its
 * click does nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public enum LoginType
{
    Google,
    Facebook,
    Apple,
    Guest
}

public class LoginButton : BaseButton
{
    public LoginType loginType;
    public string animName = "LogoEnd";
    public override void ClickButton()
    {

    }

}
