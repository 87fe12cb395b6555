/*
 * Plays comeback bonus animations one after another while the object is enabled, then moves to the
 * main scene and on to news. OnEnable starts the first bonus; each animation end fetches the next
 * bonus id and plays it, and an id of -1 ends the chain.
 */
using UnityEngine;
using AW_LoginBonusManager;
using WebAPI2D;

public class ComebackBounsController : Controller<Model>
{
    public ComebackCore core;

    public void OnEnable()
    {
        int id = LoginBonusManager.Instance.getCombackNextBonusId();
        BonusData bonus = LoginBonusManager.Instance.Bonus[id];

        core.init(bonus);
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

    /// <summary>
    /// At the end of the chain the login time is stored. A one-shot transition-end listener then
    /// opens News once the Main transition finishes, removing itself first so later transitions do
    /// not repeat it.
    /// </summary>
    private void CallBackEndAnination()
    {
        int id = LoginBonusManager.Instance.getCombackNextBonusId();
        if (id != -1)
        {
            BonusData bonus = LoginBonusManager.Instance.Bonus[id];
            core.init(bonus);
            core.StartAnimation();

            return;
        }

		// ここでログイン日時を更新
		UserLoginManager.Instance.LoginTime = AW_GameTimeManager.GameTimeManager.Instance.Now.ToString();

		UISceneManager.Instance.OnTransitionEnd.AddListener(CallBackTranstionEnd);
		UISceneManager.Instance.Transition(UIScene.Id.Main);


    }

    public void OnDisable()
    {
        core.Clear();
        Resources.UnloadUnusedAssets();
    }

    private void CallBackTranstionEnd(UIScene s)
    {
        UISceneManager.Instance.OnTransitionEnd.RemoveListener(CallBackTranstionEnd);
        UISceneManager.Instance.Transition(UIScene.Id.News);
    }
}
