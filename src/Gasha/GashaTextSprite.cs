/*
 * Plays a staggered open and close animation over the Image objects set up for one card rarity.
 * Play hides any earlier items and wraps each GameObject of the chosen rarity list in a TextData
 * that fades alpha from 0 to 255 and scales from 0 to 100 percent. It also arms playTimer so the
 * items start one after another. PlayEnd switches every item to a fade-out while it grows to 120
 * percent. Update(float) advances playTimer and each item, moves the state from EndPlay to Wait
 * once all items finish, and deactivates this GameObject while waiting.
 */
using Priratix;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Gasha
{
    /// <summary>
    /// ガシャ時ガチャロールエフェクトの吹き出し
    /// </summary>
    public class GashaTextSprite : MonoBehaviour
    {
        /// <summary>
        /// レアリティ
        /// </summary>
        private enum PlayRaity { NONE, N, R, SR, SSR }
        /// <summary>
        /// アニメステータス
        /// </summary>
        private enum AnimStatus { Wait, StartPlay, EndPlay }
        /// <summary>
        /// アニメーションデータ
        /// </summary>
        private class TextData
        {
            /// <summary>
            /// 対象
            /// </summary>
            private GameObject target;
            /// <summary>
            /// 対象トランスフォーム
            /// </summary>
            private Transform targetTransForm;
            /// <summary>
            /// 対象のImage
            /// </summary>
            private Image targeImage;
            /// <summary>
            /// 透明度
            /// </summary>
            private DeltaTimer alpha;
            /// <summary>
            /// スケール
            /// </summary>
            private DeltaTimer scale;
            /// <summary>
            /// オープンの配置時か
            /// </summary>
            private bool isStartAnim = true;
            /// <summary>
            /// 初期化
            /// </summary>
            /// <param name="target">対象オブジェクト</param>
            public void Init(GameObject target)
            {
                // Init builds fresh timers, which report ended until Set is called, and caches the
                // transform and Image so later calls can write scale and color directly. target
                // must carry an Image component, because the color is written here without a
                // check.
                this.alpha = new DeltaTimer();
                this.scale = new DeltaTimer();
                this.target = target;
                targetTransForm = target.transform;
                targeImage = target.GetComponent<Image>();
                // スケールを0にする
                targetTransForm.localScale = new Vector3(0f, 0f, 0f);
                // 透明度を0にする
                targeImage.color = new Color(1f, 1f, 1f, 0f);
            }
            /// <summary>
            /// リセット
            /// </summary>
            public void Reset()
            {
                // Reset sets both timers to length 0, for which GetCurrentValue returns the end
                // value 0, so the object is left at scale 0 and alpha 0. The GameObject itself
                // stays active.
                alpha.Set(0f, 0f, 0f, true);
                scale.Set(0f, 0f, 0f, true);
                isStartAnim = true;
                if (targetTransForm != null)
                {
                    float value = scale.GetCurrentValue() / 100f;
                    targetTransForm.localScale = new Vector3(value, value, value);
                }
                if (targeImage != null)
                {
                    float value = alpha.GetCurrentValue() / 255f;
                    targeImage.color = new Color(1f, 1f, 1f, value);
                }
            }
            /// <summary>
            /// 終わっているか
            /// </summary>
            /// <returns>true:終わっている　false:回ってる</returns>
            public bool IsEnd()
            {
                // An item counts as finished only when both its alpha and scale timers are; a
                // timer of length 0 reports ended at once.
                bool end = (alpha.IsEnd() && scale.IsEnd());
                return end;
            }
            /// <summary>
            /// 更新
            /// </summary>
            /// <param name="deltaTime">Delta時間</param>
            public void Update(float deltaTime)
            {
                // Each timer advances only after its start flag is set, so an item that has not
                // been released keeps its start values and stays hidden.
                alpha.Update(deltaTime);
                scale.Update(deltaTime);
                if (targetTransForm != null)
                {
                    // The timers hold percentages: scale runs 0 to 100 and is divided by 100 for
                    // localScale, and alpha runs 0 to 255 and is divided by 255 for Color. A scale
                    // reading of 50 gives a uniform scale of 0.5.
                    float value = scale.GetCurrentValue() / 100f;
                    targetTransForm.localScale = new Vector3(value, value, value);
                }
                if (targeImage != null)
                {
                    float value = alpha.GetCurrentValue() / 255f;
                    targeImage.color = new Color(1f, 1f, 1f, value);
                }
            }
            /// <summary>
            /// 更新を一回開始にする
            /// </summary>
            public void StartOnce()
            {
                // StartOnce leaves an already started timer alone, so the parent can call it on
                // every frame after the stagger threshold is passed without restarting the
                // animation.
                alpha.StartOnce();
                scale.StartOnce();
            }
            /// <summary>
            /// オープンアニメの開始
            /// </summary>
            /// <param name="animOneTime">アニメの時間</param>
            public void PlayStartAnim(float animOneTime)
            {
                // The timers are set with the start flag off, so the item is active but holds at
                // alpha 0 and scale 0 until the parent's stagger calls StartOnce.
                target.SetActive(true);
                alpha.Set(0f, 255f, animOneTime, false);
                scale.Set(0f, 100f, animOneTime, false);
                isStartAnim = true;
            }
            /// <summary>
            /// クローズアニメの開始
            /// </summary>
            /// <param name="animOneTime">アニメの時間</param>
            public void PlayEndAnim(float animOneTime)
            {
                // These timers are set already started, so the close runs at once on every item
                // and the later StartOnce calls in the EndPlay loop change nothing. Scale grows
                // from 100 to 120 percent while alpha falls to 0.
                alpha.Set(255f, 0f, animOneTime, true);
                scale.Set(100f, 120f, animOneTime, true);
                isStartAnim = false;
            }
            /// <summary>
            /// 数値をアニメの終了値にする
            /// </summary>
            public void SetAnimEnd()
            {
                // isStartAnim picks the end to jump to. After PlayStartAnim the item snaps to
                // fully shown (255, 100); after PlayEndAnim it snaps to hidden at 120 percent. The
                // flag then flips, so a second call snaps to the other end. Length 0 makes
                // GetCurrentValue return the end value and IsEnd report true.
                if (isStartAnim)
                {
                    alpha.Set(  255, 255, 0f, true);
                    scale.Set(100f, 100f, 0f, true);
                    isStartAnim = false;
                }
                else
                {
                    alpha.Set(0, 0, 0f, true);
                    scale.Set(  120, 120, 0f, true);
                    isStartAnim = true;
                }
                if (targetTransForm != null)
                {
                    float value = scale.GetCurrentValue() / 100f;
                    targetTransForm.localScale = new Vector3(value, value, value);
                }
                if (targeImage != null)
                {
                    float value = alpha.GetCurrentValue() / 255f;
                    targeImage.color = new Color(1f, 1f, 1f, value);
                }
            }
        }
        /// <summary>
        /// オープン時のアニメーション時間の範囲
        /// </summary>
        public float startAnimTimeRange;
        /// <summary>
        /// オープン時のアニメーション一つの時間
        /// </summary>
        public float startAnimOneTime;
        /// <summary>
        /// クローズ時のアニメーション時間の範囲
        /// </summary>
        public float endAnimTimeRange;
        /// <summary>
        /// クローズ時のアニメーション一つの時間
        /// </summary>
        public float endAnimTime;

        /// <summary>
        /// プレイしているレアリティ
        /// </summary>
        private PlayRaity playRaity;
        /// <summary>
        /// レアリティNのロールエフェクト
        /// </summary>
        public List<GameObject> raityN = new List<GameObject>();
        /// <summary>
        /// レアリティRのロールエフェクト
        /// </summary>
        public List<GameObject> raityR = new List<GameObject>();
        /// <summary>
        /// レアリティSRのロールエフェクト
        /// </summary>
        public List<GameObject> raitySR = new List<GameObject>();
        /// <summary>
        /// レアリティSSRのロールエフェクト
        /// </summary>
        public List<GameObject> raitySSR = new List<GameObject>();

        /// <summary>
        /// アニメステータス
        /// </summary>
        private AnimStatus animStatus;
        /// <summary>
        /// プレイタイマー
        /// </summary>
        private DeltaTimer playTimer = new DeltaTimer();
        /// <summary>
        /// 文字データのリスト
        /// </summary>
        private List<TextData> textDataList = new List<TextData>();

        // Use this for initialization
        private void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Unity's per-frame message passes the frame time to the public overload, which other
            // code can also call with its own delta.
            Update(Time.deltaTime);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="deltaTime">Delta時間</param>
        public void Update(float deltaTime)
        {
            // During StartPlay, playTimer counts from 0 up to the item count over
            // startAnimTimeRange, and item i is released once the count reaches i. With 4 items
            // and a range of 1 second the count rises by 4 per second, so the items start at 0,
            // 0.25, 0.5 and 0.75 seconds. The state stays StartPlay until PlayEnd or PlayEndFixed
            // is called.
            if (animStatus == AnimStatus.StartPlay)
            {
                // プレイ中
                // ロールの動く時間更新
                playTimer.Update(deltaTime);
                this.gameObject.SetActive(true);
                //順番に流していく
                for (int i = 0; i < textDataList.Count; i++)
                {
                    if (playTimer.GetCurrentValue() >= i)
                    {
                        textDataList[i].StartOnce();
                    }
                    textDataList[i].Update(deltaTime);
                }
            }
            // EndPlay finishes only when every item's timers report ended: end starts true and any
            // running item clears it. An empty list finishes on the first frame.
            if (animStatus == AnimStatus.EndPlay)
            {
                // プレイ終了中
                // ロールの動く時間更新
                playTimer.Update(deltaTime);
                bool end = true;
                //順番に流していく
                for (int i = 0; i < textDataList.Count; i++)
                {
                    if (playTimer.GetCurrentValue() >= i)
                    {
                        textDataList[i].StartOnce();
                    }
                    textDataList[i].Update(deltaTime);
                    if (!textDataList[i].IsEnd())
                    {
                        end = false;
                    }
                }
                if(end)
                {
                    // The Wait check comes after this block, so the GameObject is deactivated in
                    // this same call.
                    animStatus = AnimStatus.Wait;
                }
            }
            // While waiting the object is deactivated, so Unity sends it no more Update messages
            // until something activates it again, as Play does.
            if (animStatus == AnimStatus.Wait)
            {
                // 待機中
                this.gameObject.SetActive(false);
            }

        }
        /// <summary>
        /// 表示設定する
        /// </summary>
        /// <param name="raity">レアリティ</param>
        public void Set(int raity)
        {

        }

        /// <summary>
        /// ロールエフェクト開始
        /// </summary>
        /// <param name="rarity"></param>
        public void Play(GashaOutCardScene.Rarity rarity)
        {
            //データ検出
            //表示しているものを削除する
            foreach (var data in textDataList)
            {
                // Items from the previous Play are reset to hidden before the list is dropped, so
                // objects of an earlier rarity do not stay visible.
                data.Reset();
            }
            textDataList.Clear();
            switch (rarity)
            {
                case GashaOutCardScene.Rarity.TypeN:
                    playRaity = PlayRaity.N;
                    break;
                case GashaOutCardScene.Rarity.TypeR:
                    playRaity = PlayRaity.R;
                    break;
                case GashaOutCardScene.Rarity.TypeSR:
                    playRaity = PlayRaity.SR;
                    break;
                case GashaOutCardScene.Rarity.TypeSSR:
                    playRaity = PlayRaity.SSR;
                    break;
                // An unknown rarity returns here after the old list has been cleared, leaving
                // animStatus and the active state as they were.
                default:
                    // 失敗
                    return;
            }
            //テキストデータを作成する
            textDataList = new List<TextData>();
            // Each GameObject of the chosen rarity gets a new TextData in list order, and that
            // order fixes the stagger order. Init hides each object at once.
            switch (playRaity)
            {
                case PlayRaity.N:
                    foreach(var obj in raityN)
                    {
                        TextData data = new TextData();
                        data.Init(obj);
                        textDataList.Add(data);
                    }
                    break;
                case PlayRaity.R:
                    foreach (var obj in raityR)
                    {
                        TextData data = new TextData();
                        data.Init(obj);
                        textDataList.Add(data);
                    }
                    break;
                case PlayRaity.SR:
                    foreach (var obj in raitySR)
                    {
                        TextData data = new TextData();
                        data.Init(obj);
                        textDataList.Add(data);
                    }
                    break;
                case PlayRaity.SSR:
                    foreach (var obj in raitySSR)
                    {
                        TextData data = new TextData();
                        data.Init(obj);
                        textDataList.Add(data);
                    }
                    break;
            }
            foreach(var data in textDataList)
            {
                data.PlayStartAnim(startAnimOneTime);
            }

            animStatus = AnimStatus.StartPlay;

            // playTimer is created already running. Its end value equals the item count, so its
            // current value is read as the highest item index allowed to start.
            playTimer.Set(0f, textDataList.Count, startAnimTimeRange, true);
            this.gameObject.SetActive(true);

        }
        /// <summary>
        /// ロールエフェクトを終了させる
        /// </summary>
        public void PlayEnd()
        {
            foreach (var data in textDataList)
            {
                // PlayEnd acts on the items built by the latest Play. endAnimTime is the fade
                // length of each item, and endAnimTimeRange spreads the release threshold in the
                // same way as on opening.
                data.PlayEndAnim(endAnimTime);
            }

            playTimer.Set(0f, textDataList.Count, endAnimTimeRange, true);

            animStatus = AnimStatus.EndPlay;
        }
        /// <summary>
        /// ロールエフェクトを終了させる
        /// </summary>
        public void PlayEndFixed()
        {
            // PlayEndFixed skips the close animation. Items keep their current alpha and scale,
            // only the state and the active flag change, and IsEnd becomes true at once.
            animStatus = AnimStatus.Wait;
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 各テキストを終了アニメまで行かせる
        /// </summary>
        public void SetAnimEnd()
        {
            foreach (var data in textDataList)
            {
                // SetAnimEnd snaps the items but leaves animStatus unchanged; the state still
                // changes only through Update or PlayEndFixed.
                data.SetAnimEnd();
            }
        }
        /// <summary>
        /// 終了しているか
        /// </summary>
        /// <returns>true:終了　false:動作中</returns>
        public bool IsEnd()
        {
            // animStatus starts as Wait, the first enum value, so IsEnd is true before any Play.
            return (animStatus == AnimStatus.Wait);
        }
    }
}
