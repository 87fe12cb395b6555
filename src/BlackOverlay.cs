/*
 * Fades a full-screen Image from opaque to transparent over a timer, then lets input through it.
 * Awake and OnEnable reset it to fully opaque and blocking. OnStart arms the timer, and Update
 * lowers alpha while the timer runs. Once the timer ends, Update calls Skip, which clears the
 * image, stops raycasts, sets isSkip so Update does nothing more, and plays the optional clip.
 */
using UnityEngine;
using ELMERIA.Util;
using UnityEngine.UI;

/// <summary>
/// 画面演出で表のデータとして参照されるものではない
/// </summary>
public class BlackOverlay : MonoBehaviour {

    /// <summary>
    /// 消え始める時間
    /// </summary>
    public float decayTime;

    /// <summary>
    /// 消えた状態を監視する時間
    /// </summary>
    public float quiescentTime;

    /// <summary>
    /// 消え始めるための時間
    /// </summary>
    public float riseTime;

    /// <summary>
    /// 埋まっている状態の監視をスキップしているかのフラグ
    /// </summary>
    private bool isSkip;

    /// <summary>
    /// 音を流す時のクリップ
    /// </summary>
    public AudioClip clip;

    /// <summary>
    /// 挙動に関わってくるタイマー
    /// </summary>
    private DeltaTimer timer = new DeltaTimer();

    private void Awake()
    {
        Image image = GetComponent<Image>();
        Color color = image.color;
        color.a = 1.0f;
        image.color = color;
    }

    /// <summary>
    /// 表示されたときの初期化処理
    /// </summary>
    private void OnEnable()
    {
        Image image = GetComponent<Image>();
        Color color = image.color;
        color.a = 1.0f;
        image.color = color;
        // While the overlay is opaque it blocks raycasts, so taps do not reach the UI underneath
        // until Skip turns this off.
        image.raycastTarget = true;
        isSkip = false;
    }

    /// <summary>
    /// アニメーションを走らせるときの初期化処理
    /// </summary>
    public void OnStart()
    {
        timer.Set(0, 255, quiescentTime, true);
        isSkip = false;
    }

    private void Update() {
        if (isSkip)
        {
            return;
        }

        if(timer.IsEnd())
        {
            Skip();
            return;
        }

        timer.Update(Time.deltaTime);

        Image image = GetComponent<Image>();

        Color color = image.color;

        // Alpha is one minus the timer's ratio, so a ratio of 0.25 gives alpha 0.75.
        color.a = 1.0f - timer.GetCurrentTimeRatio();

        image.color = color;
    }

    /// <summary>
    /// 強制的にアニメーションをスキップさせる
    /// </summary>
    public void Skip()
    {
        // Until OnStart has armed the timer, Skip does nothing, so the overlay stays opaque and
        // blocking.
        if (!timer.IsStart())
        {
            return;
        }
        
        Image image = GetComponent<Image>();

        Color color = image.color;

        color.a = 0.0f;

        image.color = color;

        timer.SetEnd();

        isSkip = true;

        if (clip != null)
        {
            Audio.SimpleAudioPlayer.Instance.PlayVoiceOneShot(clip, 1.0f);
        }

        image.raycastTarget = false;

    }
}
