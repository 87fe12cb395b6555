/*
 * Slides a panel between ShowPosY and HidePosY with DOTween and switches the DontMove components
 * under it. Start snaps the panel hidden with no animation and subscribes to ShakeEvent, so
 * DontMove is off while a shake runs and back on when it ends. Moving out turns DontMove on.
 * Moving in does not change it.
 */
using UnityEngine;
using DG.Tweening;

public class BackgroundInterface : NovelInterface
{
    RectTransform rt;

    public float moveDuration = 1.5f;
    public float ShowPosY = 191.5f;
    public float HidePosY = -240f;

    float h;
    bool logOpen = false;

    private DG.Tweening.Tween tween;
    private UnityEngine.Events.UnityAction<Transform> onShakeStart, onShakeEnd;

    void Start()
    {
        rt = GetComponent<RectTransform>();
        // moveDuration is set to zero for this one call so the first MoveOut_impl places the panel
        // hidden at once. Passing false also leaves every DontMove disabled until the next
        // MoveOut.
        float keepMD = moveDuration;
        moveDuration = 0;
        h = rt.rect.height;

        MoveOut_impl(false);
        moveDuration = keepMD;

        onShakeStart = t => FreezeButtons(false);
        onShakeEnd = t => FreezeButtons(true);
        ShakeEvent.ShakeStart.AddListener(onShakeStart);
        ShakeEvent.ShakeEnd.AddListener(onShakeEnd);
        logOpen = false;
    }

    void OnDestroy()
    {
        if (onShakeStart == null) return;   // Start never ran
        ShakeEvent.ShakeStart.RemoveListener(onShakeStart);
        ShakeEvent.ShakeEnd.RemoveListener(onShakeEnd);
    }

    public override void MoveIn()
    {
        // Each move replaces the stored tween, so ForceCompletion only finishes the most recent
        // one.
        tween = rt.DOAnchorPosY(ShowPosY, moveDuration);
    }

    public override void MoveOut()
    {
        MoveOut_impl(true);
    }

    private void MoveOut_impl(bool freezeButtons)
    {
        FreezeButtons(freezeButtons);
        tween = rt.DOAnchorPosY(HidePosY, moveDuration);
    }

    private void FreezeButtons(bool freezeButtons)
    {
        // Passing true also collects DontMove components on inactive children.
        DontMove[] dms = GetComponentsInChildren<DontMove>(true);
        foreach (var item in dms)
        {
            item.enabled = freezeButtons;
        }
    }

    protected void ForceCompletion()
    {
        tween.Complete();
    }

    /// <summary>
    /// Sets the Y position directly with no tween. It fetches rt itself because
    /// DigitalNovelPlayer.Load can call it before this Start has run.
    /// </summary>
    public void FirtMove()
    {
        if (rt == null)
        {
            rt = GetComponent<RectTransform>();
        }
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, HidePosY);
    }
}
