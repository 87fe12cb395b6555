/*
 * Plays the login bonus animations one after another. On enable it starts the next bonus, and each
 * animation's end callback starts the next one until getNextBounusId returns -1. It then records
 * the login time and either opens the comeback bonus or moves to Main and, once that transition
 * ends, on to News.
 */
using UnityEngine;
using AW_LoginBonusManager;


public class LoginBounsController : Controller<Model>
{
    public login_bonus.LoginBounsCore core;

    public void OnEnable()
    {
       int bonusId = LoginBonusManager.Instance.getNextBounusId();
       BonusData bounusData =  LoginBonusManager.Instance.Bonus[bonusId];
       core.init(bounusData);
       core.EndCallBack = CallBackEndAnination;
       core.StartAnimation();
    }

    public override void Dispatch(Model data)
    {
        Display();
    }

    public void Display()
    {
    }

    private void CallBackEndAnination()
    {
        int bonusId = LoginBonusManager.Instance.getNextBounusId();
        
        if (bonusId != -1)
        {
            BonusData bounusData = LoginBonusManager.Instance.Bonus[bonusId];
            core.init(bounusData);
            core.StartAnimation();
        }
        else
        {
            // The login time is saved only after every pending bonus has been shown.
            UserLoginManager.Instance.LoginTime = AW_GameTimeManager.GameTimeManager.Instance.Now.ToString();
            if (LoginBonusManager.Instance.isComback && LoginBonusManager.Instance.ComebackBonus.Count > 0)
            {
                UISceneManager.Instance.LocalTransition(UIScene.Id.ComebackBonus);
            }
            else
            {
                UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTranstionEnd);
                UISceneManager.Instance.Transition(UIScene.Id.Main);
            }
        }
    }

    public void OnDisable()
    {
        core.Clear();
        Resources.UnloadUnusedAssets();
    }

    private void CallBackTranstionEnd(UIScene s)
    {
        // The listener removes itself first, so later transitions do not trigger the jump to News
        // again.
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackTranstionEnd);
        UISceneManager.Instance.Transition(UIScene.Id.News);
    }
}
