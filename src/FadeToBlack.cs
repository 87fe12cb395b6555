/*
 * Fades an Image to col and back. FadeIn activates the object at alpha 0, and Update samples curve
 * at an advancing time until alpha passes 0.99. It then holds full opacity, waits one frame,
 * raises callbacks with userdata and fades out along the same curve, so the curve must rise past
 * 0.99 and fall again. The object deactivates once time exceeds 1.
 */
using UnityEngine;
using System.Collections;
using System;

public class FadeToBlack : MonoBehaviour
{
    /// <summary>
    /// Raised once per fade at full opacity; at least one handler must be subscribed by then,
    /// because invoking an event with no subscribers throws.
    /// </summary>
    public delegate void OnOpaque(UnityEngine.Object userdata);
    public event OnOpaque callbacks;

    private enum State
    {
        FADE_IN,

        WAIT,

        FADE_OUT,
    }

    // ユーザーデータ。
    private UnityEngine.Object userdata;

    // フェード。
    public AnimationCurve curve;
    public Color col;
    public float duration = 1.0f;
    /// <summary>
    /// Curve input, advanced by deltaTime / duration: with duration 2 at 60 fps it grows by about
    /// 0.0083 per frame.
    /// </summary>
    private float time = 0.0f;

    private State state = State.FADE_IN;

    public void FadeIn(UnityEngine.Object userdata)
    {
        time = 0.0f;
        UpdateAlpha(0.0f);
        this.userdata = userdata;
        gameObject.SetActive(true);
        state = State.FADE_IN;
    }

    private void UpdateAlpha(float alpha)
    {
        col.a = alpha;
        // Needs an Image on this same object; col keeps the alpha last written.
        gameObject.GetComponent<UnityEngine.UI.Image>().color = col;
    }

    private IEnumerator ExecCallbacks()
    {
        yield return null;
        this.callbacks(this.userdata);
        state = State.FADE_OUT;
        yield break;
    }

    private void Update()
    {
        switch (state)
        {
            case State.FADE_IN:
                {
                    UpdateAlpha(this.curve.Evaluate(time));
                    time += Time.deltaTime / duration;
                    if (col.a > 0.99f)
                    {
                        UpdateAlpha(1.0f);
                        state = State.WAIT;
                        StartCoroutine(ExecCallbacks()); // Wait one frame then exec callbacks.
                    }
                }
                break;

            case State.WAIT:
                break;

            case State.FADE_OUT:
                {
                    // Deactivation stops Update, so the alpha written below is the last one until
                    // the next FadeIn.
                    if (time > 1.0f)
                    {
                        gameObject.SetActive(false);
                    }
                    UpdateAlpha(this.curve.Evaluate(time));
                    // MEMO : To avoid jumps caused by frame drops, the step is capped.
                    time += Mathf.Min(Time.deltaTime, 0.006f) / duration;
                }
                break;
        }
    }
}
