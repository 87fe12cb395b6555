/// <summary>
/// A shop UI scene whose exit step either plays its rows' exit animation before signalling
/// completion or, while IsTransition is false, signals completion at once.
/// </summary>
public class ShopScene : UIScene
{
    /// <summary>
    /// 遷移のフラグ.
    /// falseの場合、遷移時のアニメーションを発生させない.
    /// 通常はtrue.
    /// </summary>
    private bool isTransition_ = true;
    public bool IsTransition
    {
        get{ return isTransition_; }
        set{ isTransition_ = value; }
    }

    public override void BeforeTransition()
    {
        if (IsTransition)
        {
            GetComponentInChildren<RowsAnimator>().Exit(() =>
            {
                onBeforeTransitionComplete.Invoke();
            });
        }
        else
        {
            onBeforeTransitionComplete.Invoke();
        }
    }
}
