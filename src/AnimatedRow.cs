/*
 * Slides a UI row with DOTween: on enable it jumps one width left at once and reports ready to the
 * parent RowsAnimator, which then calls Enter to slide it to x 0 or Exit to slide it back.
 */
using UnityEngine;
using DG.Tweening;

public class AnimatedRow : MonoBehaviour
{
    private RectTransform rt;
    private float width;
    private RowsAnimator anim;

    void Awake()
    {
        rt = GetComponent<RectTransform>();
        width = rt.rect.width;
    }

    void OnEnable()
    {
        anim = GetComponentInParent<RowsAnimator>();
        rt.DOAnchorPosX(-width, 0);
        anim.SetReady(this);
    }

    public void Enter(float movementDuration)
    {
        rt.DOAnchorPosX(0, movementDuration);
    }

    public void Exit(float movementDuration)
    {
        rt.DOAnchorPosX(-width, movementDuration);
    }
}
