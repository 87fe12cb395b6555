/*
 * Rotates a character carousel with DOTween. Navigate shifts the index by direction, moves each
 * element to the left, top, right or hidden anchor according to its slot, and tweens its Canvas
 * sortingOrder so the top element draws above the sides. isTweenComplete_ blocks a new Navigate
 * until an interval of one step has passed.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class CircularSlideshowCharacter : CircularSlideshow
{
    // 両サイド
    public Transform TopOutrange;
    public Transform BottomOutrange;

    /// <summary>
    /// Cleared at the start of Navigate and set again by a DOTween interval of one step, so calls
    /// that arrive during a rotation return at once.
    /// </summary>
    private bool isTweenComplete_ = true;

    /// <summary>
    /// Added to every sorting order this class assigns: the top slot gets 11, left and right get
    /// 10, and hidden elements get 9.
    /// </summary>
    private int sortingOrderOffset = 10;

    public override void Navigate(int direction)
    {
        if (!isTweenComplete_) {
            return;
        }
        isTweenComplete_ = false;

        // step is 1/RotationSpeed even for direction 0, so Navigate(0) still animates over a full
        // step.
        float step = 1f / RotationSpeed;

        this.index = Mod(this.index + direction);
        for (int i = 0; i < buffer.Length; i++)
        {
            SlideshowElement element = buffer[i];
            // Slot is Mod(index + i): 1 goes to TopPosition, 2 to RightPosition, 0 to LeftPosition
            // and anything else to HiddenPosition.
            int j = Mod(this.index + i);

            if (j == 1) {
                element.Hilite(1f / RotationSpeed);
            }
            else
            {
                element.Lowlite(1f / RotationSpeed);
            }

            if (element != null)
            {
                if (j == 1)
                {
                    element.gameObject.SetActive(true);
                    element.transform.DOMove(this.TopPosition.position, step);

                    var sortOrder = element.GetComponent<Canvas>(); //ソートオーダーを変える                    
                    // sortingOrder is an int, so the tween runs through floats and rounds each
                    // value, going from the current order to getOrder(j) over step.
                    DOTween.To(() => (sortOrder.sortingOrder), s => { sortOrder.sortingOrder = Mathf.RoundToInt(s); },(float)getOrder(j),step);
                }
                else if (j == 2)
                {

                    element.gameObject.SetActive(true);
                    element.transform.DOMove(this.RightPosition.position, step);

                    var sortOrder = element.GetComponent<Canvas>(); //ソートオーダーを変える                    
                    DOTween.To(() => (sortOrder.sortingOrder), s => { sortOrder.sortingOrder = Mathf.RoundToInt(s); },(float)getOrder(j),step);
                }
                else if (j == 0)
                {
                    element.gameObject.SetActive(true);
                    element.transform.DOMove(this.LeftPosition.position, step);
                    
                    var sortOrder = element.GetComponent<Canvas>(); //ソートオーダーを変える                    
                    DOTween.To(() => (sortOrder.sortingOrder), s => { sortOrder.sortingOrder = Mathf.RoundToInt(s); },(float)getOrder(j),step);
                }
                else
                {
                    element.transform.DOMove(this.HiddenPosition.position, step);
                    //ソートオーダーを変える
                    var canvas = element.GetComponent<Canvas>();
                    // Hidden elements drop to order 9 at once instead of tweening. After step, a
                    // one-interval sequence deactivates them and also sets isTweenComplete_.
                    canvas.sortingOrder = -1 + sortingOrderOffset;
                    Action<SlideshowElement> setActiveFalse = (SlideshowElement target) =>
                    {
                        Sequence mySequence = DOTween.Sequence();
                        mySequence.AppendInterval(step).OnStepComplete(() =>
                        {
                            target.gameObject.SetActive(false);
                            isTweenComplete_ = true;
                        }).Play();
                    };
                    setActiveFalse(element);
                }
            }
        }
        // This interval releases the lock even when no element lands in a hidden slot.
        DOTween.Sequence().AppendInterval(step).OnStepComplete(() => { isTweenComplete_ = true; }).Play();
    }

    /// <summary>
    /// Returns 11 for slot 1 and 10 for any other value passed in.
    /// </summary>
    private int getOrder(int a){
        //LRの場合は、、真ん中
        if(a == 1){
            return 1 + sortingOrderOffset;
        }
        return 0 + sortingOrderOffset;
    }
}
