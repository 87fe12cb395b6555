/*
 * Shows a story image as a timed event: the constructor stores the sprite ID, target image, layer
 * and transition, and takes the event's duration from the transition. On the Update call where
 * currentTime is zero, it activates the image, sets its layer and starts a DOTween fade or slide
 * chosen by the transition's type string, then lets the base Event handle timing. Complete forces
 * any running tween to its end state before completing the event.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ShowImgEvent : Event
{
    /// <summary>
    /// Pairs a transition type name, matched against the string cases in Update, with its length in
    /// seconds, which also becomes the event's duration.
    /// </summary>
    public class Transition
    {
        public Transition(string type, float duration)
        {
            this.type = type;
            this.duration = duration;
        }

        public string type;
        public float duration;
    }

    /// <summary>
    /// 表示先の画像
    /// </summary>
    public NovelImage targetImage;

    /// <summary>
    /// 表示する画像のID
    /// </summary>
    private int spriteID;

    /// <summary>
    /// 表示レイヤー
    /// </summary>
    private int layer;

    /// <summary>
    /// 画像を表示する際の演出
    /// </summary>
    private Transition transition;

    /// <summary>
    /// トランジション用のトゥイーン
    /// </summary>
    private Tweener tween;

    public ShowImgEvent(int spr, NovelImage img, int lyr, Transition tr)
    {
        spriteID = spr;
        layer = lyr;
        transition = tr;
        targetImage = img;

        // Dereferences the transition, so a null Transition throws here; the event lasts exactly
        // as long as its entrance effect.
        duration = transition.duration;
    }

    public override void Update(float deltaTime)
    {
        //始まったら…
        if (currentTime == 0f)
        {
            //表示先の画像を表示状態にする
            targetImage.gameObject.SetActive(true);

            Image img = targetImage.GetComponent<Image>();
            RectTransform imgTr = targetImage.GetComponent<RectTransform>();

            // The rect size sets how far away a slide starts, so the image enters from one full
            // width or height off its final position.
            float width = imgTr.rect.width;
            float height = imgTr.rect.height;

            //レイヤー設定
            targetImage.SetLayer(layer);
            
            //トランジション開始
            switch (transition.type)
            {
                //演出なし
                case "None":
                    img.color = Color.white;
                    break;

                //フェードイン
                case "FadeIn":
                    img.color = new Color(1, 1, 1, 0);

                    tween = DOTween.ToAlpha
                    (
                        () => img.color,
                        color => img.color = color,
                        1,
                        transition.duration
                    );
                    break;

                //左からIn
                case "InFromLeft":
                    img.color = Color.white;
                    // For an 800-wide rect, x starts at -800 and tweens to 0; the setter also
                    // forces y to 0, so the image always ends anchored at (0, 0).
                    imgTr.anchoredPosition = new Vector2(-width, 0);

                    tween = DOTween.To
                    (
                        () => imgTr.anchoredPosition.x,
                        x => imgTr.anchoredPosition = new Vector2(x, 0),
                        0,
                        transition.duration
                    );
                    break;

                //右からIn
                case "InFromRight":
                    img.color = Color.white;
                    imgTr.anchoredPosition = new Vector2(width, 0);

                    tween = DOTween.To
                    (
                        () => imgTr.anchoredPosition.x,
                        x => imgTr.anchoredPosition = new Vector2(x, 0),
                        0,
                        transition.duration
                    );
                    break;

                //上からIn
                case "InFromTop":
                    img.color = Color.white;
                    // Vertical slides mirror the horizontal ones on y and force x to 0; an
                    // unmatched type string leaves the image active with its color and position
                    // untouched and creates no tween.
                    imgTr.anchoredPosition = new Vector2(0, height);

                    tween = DOTween.To
                    (
                        () => imgTr.anchoredPosition.y,
                        y => imgTr.anchoredPosition = new Vector2(0, y),
                        0,
                        transition.duration
                    );
                    break;

                //下からIn
                case "InFromBottom":
                    img.color = Color.white;
                    imgTr.anchoredPosition = new Vector2(0, -height);

                    tween = DOTween.To
                    (
                        () => imgTr.anchoredPosition.y,
                        y => imgTr.anchoredPosition = new Vector2(0, y),
                        0,
                        transition.duration
                    );
                    break;
            }
        }

        base.Update(deltaTime);
    }

    public override void Complete()
    {
        try
        {
            // tween is null when the type was "None" or unmatched; the empty catch swallows that
            // failure so base.Complete still runs.
            tween.Complete();
        }
        catch (System.Exception)
        {
        }

        base.Complete();
    }
}
