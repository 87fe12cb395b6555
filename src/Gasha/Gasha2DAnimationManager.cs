using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Gasha
{
    public class Gasha2DAnimationManager : MonoBehaviour
    {
        public GashaInput gashaInput;           // ガシャの入力処理
        public int maxSwipeOffset = 500;        // マックススワイプの限界
        public float autoTime = 0.5f;           // 自動補正の時間
        public Image cutin2backImage;
        private bool isPlayArrow;               // 矢印アニメーションが再生されたらtrue
        private const float WAIT_TIME = 1.0f;   // スワイプ処理を行うまでに"最低"かかる時間
        private enum Status
        {
            Wait,
            Swipe,
            End,
        }
        
        // スワイプがドラッグされているフラグ処理
        private bool touchBegin = false;

        // 矢印ギミックの管理
        public List<Transform> swipeAnimationList = new List<Transform>();
        private Animator playSwaipeAnimator;
        private GashaArrow playSwaipeArrow;

        // カットインの管理
        public List<Transform> cutinList = new List<Transform>();
        private Animator playCutinAnimator;
        private Animator playCutinAnimator2;

        // SyncAnimator
        SyncAnimator syncAnimator;

        // タッチ管理タイマー
        private ELMERIA.Util.DeltaTimer waitTimer = new ELMERIA.Util.DeltaTimer();

        private Status status = Status.End;                           // 現在のステータス 
        private GashaAnimSetting.DirectionData playDirection;     // 再生する演出データ

        // 画面をタッチした位置を取得(スワイプの判定用)
        private Vector3 tempSwipePosition;

        // サウンドコールバック
        GashaInterface.AudioCallback audioCallback;

        void OnEnable()
        {
            Reset();
        }

        void OnDisable()
        {
            Reset();
        }

        void Update()
        {
            // アニメーション再生チェック
            if (status == Status.Swipe)
            {
                // タイマーチェック
                waitTimer.Update(Time.deltaTime);
                if (!waitTimer.IsEnd()) return;

                // スワイプ処理
                if (gashaInput.GetTouch() == GashaInput.TouchInfo.None)
                {
                    // 初期化
                    playSwaipeArrow.SetMoveOffset(0);

                    // onTouchを一度でも実行したなら
                    if (touchBegin)
                    {
                        touchBegin = false;

                        // 自動補正に変更
                        playSwaipeArrow.AutoMove(autoTime);
                    }
                }
                else
                {
                    // 現在のタッチタイプを取得
                    GashaInput.TouchInfo touch = gashaInput.GetTouch();

                    // Began
                    if (touch == GashaInput.TouchInfo.Began)
                    {
                        touchBegin = true;
                        tempSwipePosition = gashaInput.GetTouchPosition();
                    }

                    // Moved
                    if (touch == GashaInput.TouchInfo.Moved)
                    {
                        // スワイプ処理
                        Vector3 currentSwipePosition = gashaInput.GetTouchPosition();
                        int offset = (int)(currentSwipePosition.y - tempSwipePosition.y);

                        // 矢印アニメーションに反映
                        playSwaipeArrow.SetMoveOffset(offset);

                        // 自動補正に変更
                        if (offset >= maxSwipeOffset)
                        {
                            playSwaipeArrow.AutoMove(autoTime);
                        }
                    }
                }

                // スワイプでMax値に入ったかを取得
                if (playSwaipeArrow.IsMoveOk())
                {
                    // 矢印アニメーションの表示設定
                    playSwaipeAnimator.gameObject.SetActive(false);

                    // 音を再生
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_001, GashaInterface.PlayParam.Stop, -1);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_003, GashaInterface.PlayParam.PlayOnce, -1);
                    status = Status.End;
                }

            }
            else if (playCutin)
            {
                if (isPlayCutin2)
                {
                    // カットイン2の終了を判定 StateMachineにしてもいいかもしれない
                    AnimatorStateInfo info = playCutinAnimator2.GetCurrentAnimatorStateInfo(0);

                    if (playCutinAnimator2.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.98f)
                    {
                        playCutin = false;
                        playCutinAnimator2.Stop();
                        playCutinAnimator2.gameObject.SetActive(false);
                    }
                }
                else
                {
                    // カットインの終了を判定 StateMachineにしてもいいかもしれない
                    if (playCutinAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.98f)
                    {
                        playCutin = false;
                        playCutinAnimator.Stop();
                        playCutinAnimator.gameObject.SetActive(false);
                    }
                }
            }
        }

        // 初期化
        public void Reset()
        {
            status = Status.Wait;
            cutin2backImage.color = new Color(1, 1, 1, 0);
            playCutin = false;
            foreach (Transform obj in swipeAnimationList)
            {
                obj.gameObject.SetActive(false);
            }
            foreach (Transform obj in cutinList)
            {
                obj.gameObject.SetActive(false);
            }
            isPlayArrow = false;

            // タッチが始まったかを判定
            touchBegin = false;

            waitTimer.Set(0, 100, WAIT_TIME, true);
        }

        // サウンドコールバックの設定
        public void SetAudioCallback(GashaInterface.AudioCallback audioCallback)
        {
            this.audioCallback = audioCallback;
        }

        // 再生演出を設定
        public void SetAnimationDirection(GashaAnimSetting.DirectionData playDirection)
        {
            Reset();
            this.playDirection = playDirection;


            // 矢印のオブジェクトを参照設定
            switch ((int)playDirection.arrow)
            {
                case 0:
                    playSwaipeAnimator = swipeAnimationList[0].GetComponent<Animator>();
                    playSwaipeArrow = swipeAnimationList[0].GetComponent<GashaArrow>();
                    break;
                case 1:
                    playSwaipeAnimator = swipeAnimationList[1].GetComponent<Animator>();
                    playSwaipeArrow = swipeAnimationList[1].GetComponent<GashaArrow>();
                    break;
                case 2:
                    playSwaipeAnimator = swipeAnimationList[2].GetComponent<Animator>();
                    playSwaipeArrow = swipeAnimationList[2].GetComponent<GashaArrow>();
                    break;
                case 3:
                    playSwaipeAnimator = swipeAnimationList[3].GetComponent<Animator>();
                    playSwaipeArrow = swipeAnimationList[3].GetComponent<GashaArrow>();
                    break;
                default:
                    Debug.LogError("Error : SwipeAnimation [arrow] index out of range");
                    playSwaipeAnimator = swipeAnimationList[0].GetComponent<Animator>();
                    playSwaipeArrow = swipeAnimationList[0].GetComponent<GashaArrow>();
                    break;
            }

            // カットインのオブジェクトを参照設定
            switch (playDirection.cutinType)
            {
                case GashaAnimSetting.CutinType.None:
                    playCutinAnimator = null;
                    break;
                case GashaAnimSetting.CutinType.Haruyuki:
                    playCutinAnimator = cutinList[0].GetComponent<Animator>();
                    break;
                case GashaAnimSetting.CutinType.HaruKuro:
                    playCutinAnimator = cutinList[2].GetComponent<Animator>();
                    break;
                default:
                    Debug.LogError("Error : SwipeAnimation [CutinType] index out of range");
                    playCutinAnimator = null;
                    break;
            }
            
            playCutinAnimator2 = cutinList[1].GetComponent<Animator>();
            
            status = Status.Wait;

            // サウンドコールバックの設定
            playSwaipeArrow.SetAudioCallback(audioCallback);
        }

        // アニメーションを再生
        public void PlayArrowAnimation()
        {
            // 矢印のアニメーション
            // 音は矢印と共に再生するように
            audioCallback(GashaInterface.AudioParam.SE_Gasha_001, GashaInterface.PlayParam.PlayLoop, -1);
            playSwaipeAnimator.gameObject.SetActive(true);
            isPlayArrow = true;
            status = Status.Swipe;
            waitTimer.Set(0, 100, WAIT_TIME, true);
        }

        // カットインの再生
        public void PlayCutinAnimation(bool isSingle)
        {
            if (isSingle)
            {
                playCutinAnimator2.gameObject.SetActive(true);
                playCutinAnimator2.Play(0);
                playCutinAnimator2.SetTrigger("Play");
                syncAnimator = playCutinAnimator2.GetBehaviour<SyncAnimator>();
                syncAnimator.stateEnter = AnimStateEnter;
                cutin2backImage.color = new Color(1, 1, 1, 1);
                isPlayCutin2 = true;
            }
            else
            {
                playCutinAnimator.gameObject.SetActive(true);
                playCutinAnimator.Play(0);
                playCutinAnimator.SetTrigger("Play");
                syncAnimator = playCutinAnimator.GetBehaviour<SyncAnimator>();
                syncAnimator.stateEnter = AnimStateEnter;
                isPlayCutin2 = false;
            }


        }

        // アニメーションが再生されてアニメーションの再生が終了したかどうか
        public bool IsArrowEnd()
        {
            return isPlayArrow && status != Status.Swipe;
        }

        public bool IsEndCutin() { return !playCutin; }
        private bool isPlayCutin2;
        private bool playCutin = false;
        public void AnimStateEnter(AnimatorStateInfo stateInfo )
        {
            if(stateInfo.IsName("Base Layer.GasyaCutin"))
            {
                playCutin = true;
            }

        }



    }
}
