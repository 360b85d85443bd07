/*
 * Welcome screen whose buttons switch to signup or login; Init hides the splash panel.
 */
using UnityEngine;
using SimpleJSON;
using UnityEngine.UI;

public class FirstWelcomeScreen : BaseScreen
{
    public void OnRegister()
    {
        ScreenManager.Instance.Switch(ScreenType.Signup);
    }

    public void OnLogin()
    {
        ScreenManager.Instance.Switch(ScreenType.Login);
    }

    public void Init()
    {
        ScreenManager.Instance.SplashPanel.SetActive(false);
    }    
}
