/*
 * Before a transition, plays the rows animator's exit and then signals onBeforeTransitionComplete.
 */
using UnityEngine;
using DG.Tweening;

public class AlbumScene : UIScene {

    public RowsAnimator animator;

    public override void BeforeTransition()
    {
        animator.Exit(() =>
        {
            onBeforeTransitionComplete.Invoke();
        });
    }
}
