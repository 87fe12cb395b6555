/*
 * Drives a character animation through a Unity Animator and plays sounds, voices and 2D cut-ins at
 * set points of each animator state. OnEnable hooks StateEnter and StateUpdate into the
 * SyncAnimator behaviour, so the Animator reports each state entry and its per-frame progress back
 * here. PlayMotion stores the DirectionData and fires the UseSwipe trigger. StateEnter then maps
 * each entered state name to a NodeType, and StateUpdate passes normalizedTime to that node's
 * handler, which plays its events in order using currentNodeEventCount. Entering Finish sets
 * endWait, and Update ends the run once the cut-in manager reports its cut-in done; StopMotion
 * ends the run at once.
 */
using UnityEngine;

namespace Gasha
{
    public class CharaActor : MonoBehaviour
    {
        /// <summary>
        /// Playback state read through IsAnimationEnd and IsAnimation: AnimWait after OnEnable,
        /// AnimPlay after PlayMotion, and AnimEnd after the Finish wait in Update or after
        /// StopMotion.
        /// </summary>
        private enum AnimationStatus
        {
            AnimWait,
            AnimPlay,
            AnimEnd,
        }

        /// <summary>
        /// Animator states this class reacts to. StateEnter finds each state's name by casting the
        /// value to an index into nodeNames, so the order here and in nodeNames must stay the same.
        /// The CloudAlone group is matched only when isPlungeBlack is false, and the CloudBlack
        /// group only when it is true.
        /// </summary>
        enum NodeType
        {
            NONE,
            SwipeWait,
            Rise,
            FirstFlight,
            Trajectory,

            CloudAlone,
            FlightSilver,
            OneFlight,
            AttackAlone,

            CloudBlack,
            FlightBlack,
            TowFlight,
            AttackTow,

            Finish,
        }

        /// <summary>
        /// Animator that carries the SyncAnimator behaviour and receives the Plunge, UseSwipe and
        /// Skip parameters; its GameObject must also hold a GashaAnimEventsReceiver.
        /// </summary>
        public Animator animator;

        /// <summary>
        /// Returned unchanged by GetCameraTransform.
        /// </summary>
        public Transform cameraTransform;

        /// <summary>
        /// Plays the cut-ins from the attack nodes and is polled through IsEndCutin while endWait
        /// is set.
        /// </summary>
        public Gasha2DAnimationManager gasha2DAnimationManager;

        /// <summary>
        /// Behaviour fetched from the animator in OnEnable; its callbacks are pointed at StateEnter
        /// and StateUpdate.
        /// </summary>
        SyncAnimator syncAnimator = null;

        /// <summary>
        /// State names indexed by NodeType. Each entry gets the prefix "Base Layer." before
        /// comparison, so the names must match the states in the controller's base layer.
        /// </summary>
        readonly string[] nodeNames = new string[] 
        {
            "NONE",
            "SwipeWait",
            "Rise",
            "FirstFlight",
            "Trajectory",

            "CloudAlone",
            "FlightSilver",
            "OneFlight",
            "AttackAlone",

            "CloudBlack",
            "FlightBlack",
            "TowFlight",
            "AttackTow",
            "Finish",
        };

        /// <summary>
        /// Receiver on the animator's GameObject; PlayMotion passes it the same DirectionData.
        /// </summary>
        GashaAnimEventsReceiver animReceiver = null;
        /// <summary>
        /// Set by PlayMotion. While it is null, StateEnter and StateUpdate return at once, so no
        /// node events run before the first PlayMotion.
        /// </summary>
        GashaAnimSetting.DirectionData playDirection = null;

        /// <summary>
        /// Set through Audiocallback and invoked without a null check, so it must be assigned
        /// before PlayMotion, StopMotion or the Finish wait in Update run.
        /// </summary>
        GashaInterface.AudioCallback audioCallback = null;

        NodeType currentNodeType = NodeType.NONE;
        /// <summary>
        /// Index of the next timed event in the current node's handler. StateEnter resets it to 0
        /// and each handler raises it by one per fired event, so each event fires once per state
        /// entry, even when normalizedTime climbs past 1 on a looping state.
        /// </summary>
        int currentNodeEventCount = 0;
        AnimationStatus animStatus = AnimationStatus.AnimWait;
        /// <summary>
        /// Set when the Finish state is entered. Update then waits for the cut-in to end before
        /// marking the run finished.
        /// </summary>
        bool endWait = false;

        // Use this for initialization
        void Start()
        {
            // Unity calls OnEnable before Start, so the reset and hookup run twice on first
            // activation. The delegates are assigned with = rather than +=, so the second run
            // replaces them instead of adding a second copy.
            OnEnable();
        }

        void OnEnable()
        {
            // Resets the run so a re-enabled actor starts from AnimWait with no pending finish.
            endWait = false;
            currentNodeEventCount = 0;
            currentNodeType = NodeType.NONE;
            animStatus = AnimationStatus.AnimWait;

            // The controller must carry a SyncAnimator behaviour, because the next line
            // dereferences the result.
            syncAnimator = animator.GetBehaviour<SyncAnimator>();
            // Both fields use the StateEnter delegate type, which takes an AnimatorStateInfo, so
            // StateUpdate fits it as well.
            syncAnimator.stateEnter = new SyncAnimator.StateEnter(StateEnter);
            syncAnimator.stateUpdate = new SyncAnimator.StateEnter(StateUpdate);

            GameObject obj = animator.gameObject;
            animReceiver = obj.GetComponent<GashaAnimEventsReceiver>();
        }


        // Update is called once per frame
        void Update()
        {
            // Active only between entering Finish and StopMotion. It polls every frame until the
            // cut-in manager reports its cut-in finished, then stops the looping Gasha_bgm00
            // started in AnimationRise and marks the run ended.
            if (endWait == true) {
                //突撃カットインが終了するのを待つ
                if (gasha2DAnimationManager.IsEndCutin() == true) {
                    audioCallback(GashaInterface.AudioParam.Gasha_bgm00, GashaInterface.PlayParam.Stop, -1);
                    animStatus = AnimationStatus.AnimEnd;
                    endWait = false;
                }
            }
        }

        /// <summary>
        /// 演出が終了したかどうかを返す
        /// </summary>
        /// <returns></returns>
        public bool IsAnimationEnd()
        {
            // True once the Finish wait completes or StopMotion runs. It stays true until
            // PlayMotion or OnEnable changes animStatus.
            return (animStatus == AnimationStatus.AnimEnd)? true: false;
        }

        /// <summary>
        /// 演出が再生中かどうかを返す
        /// </summary>
        /// <returns></returns>
        public bool IsAnimation()
        {
            // True from PlayMotion until the run ends; false before the first PlayMotion.
            return (animStatus == AnimationStatus.AnimPlay)? true: false;
        }

        /// <summary>
        /// オーディオ管理を行うクラス（Gasha）への参照渡し
        /// </summary>
        /// <param name="audioCallback"></param>
        public void Audiocallback(GashaInterface.AudioCallback audioCallback)
        {
            // Stores the delegate that every node handler, Update and StopMotion use to play and
            // stop audio.
            this.audioCallback = audioCallback;
        }

        /// <summary>
        /// アニメーションの再生
        /// </summary>
        /// <param name="playDirection">isPlungeBlack が true なら闇堕ち</param>
        public void PlayMotion(GashaAnimSetting.DirectionData playDirection)
        {
            // The format string has no placeholders, so this yields just the trigger name
            // UseSwipe.
            string triggerName = string.Format("UseSwipe");

            this.playDirection = playDirection;

            // The Plunge parameter and the isPlungeBlack checks in StateEnter and StateUpdate both
            // come from this one DirectionData, so they agree for the whole run.
            if (playDirection.isPlungeBlack == true) {
                animator.SetInteger("Plunge", 1);
            } else {
                animator.SetInteger("Plunge", 0);
            }

            animator.SetTrigger(triggerName);
            animStatus = AnimationStatus.AnimPlay;
            animReceiver.SetDirection(playDirection);
        }

        /// <summary>
        /// 現在再生中のアニメーションで使用しているカメラのTransform
        /// </summary>
        /// <returns></returns>
        public Transform GetCameraTransform()
        {
            return (cameraTransform);
        }

        /// <summary>
        /// スキップボタン押下でアニメーションを停止する
        /// </summary>
        public void StopMotion()
        {
            // Cleared first so a pending Finish wait in Update does not stop the BGM and set
            // AnimEnd a second time.
            endWait = false;
            // The jump on Skip is left to the controller; animStatus is set to AnimEnd here
            // without waiting for it.
            animator.SetTrigger("Skip");

            audioCallback(GashaInterface.AudioParam.Gasha_bgm00, GashaInterface.PlayParam.Stop, -1);
            animStatus = AnimationStatus.AnimEnd;
        }

        /// <summary>
        /// ステートの入口から呼び出される
        /// </summary>
        /// <param name="stateInfo"></param>
        public void StateEnter(AnimatorStateInfo stateInfo)
        {
            // Ignore state entries before the first PlayMotion.
            if (playDirection == null) {
                return;
            }

            // The entered state is tested against "Base Layer." plus each name in turn, and the
            // first match wins. A state that matches none of the shared names falls through to the
            // branch chosen by isPlungeBlack.
            if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.NONE])) {
                currentNodeType = NodeType.NONE;
            } 
            else if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.SwipeWait])) {
                currentNodeType = NodeType.SwipeWait;
            } else if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.Rise])) {
                currentNodeType = NodeType.Rise;
            } else if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.FirstFlight])) {
                currentNodeType = NodeType.FirstFlight;
            } else if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.Trajectory])) {
                currentNodeType = NodeType.Trajectory;
            }
            else if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.Finish])) {
                currentNodeType = NodeType.NONE;
                endWait = true;
            }
            //闇堕ち状態
            else if (playDirection.isPlungeBlack == true) {
                if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.CloudBlack])) {
                    currentNodeType = NodeType.CloudBlack;
                } else if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.FlightBlack])) {
                    currentNodeType = NodeType.FlightBlack;
                } else if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.TowFlight])) {
                    currentNodeType = NodeType.TowFlight;
                } else if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.AttackTow])) {
                    currentNodeType = NodeType.AttackTow;
                } else {
                    currentNodeType = NodeType.NONE;
                }
            } else {
                if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.CloudAlone])) {
                    currentNodeType = NodeType.CloudAlone;
                } else if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.FlightSilver])) {
                    currentNodeType = NodeType.FlightSilver;
                } else if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.OneFlight])) {
                    currentNodeType = NodeType.OneFlight;
                } else if (stateInfo.IsName("Base Layer." + nodeNames[(int)NodeType.AttackAlone])) {
                    currentNodeType = NodeType.AttackAlone;
                } else {
                    currentNodeType = NodeType.NONE;
                }
            }
            Debug.Log("Node = " + currentNodeType);

            // Every entry, recognized or not, restarts the event sequence at 0. For example,
            // re-entering Rise plays the BGM loop call again on its first update.
            currentNodeEventCount = 0;
        }

        /// <summary>
        /// ステート中に毎フレーム呼び出される
        /// </summary>
        /// <param name="stateInfo"></param>
        public void StateUpdate(AnimatorStateInfo stateInfo)
        {

            if (playDirection == null) {
                return;
            }

            // NONE does nothing. CloudBlack, Rise, FirstFlight and Trajectory are dispatched
            // whatever isPlungeBlack holds.
            if (currentNodeType == NodeType.NONE) {
            }
            else if (currentNodeType == NodeType.CloudBlack)
            {
                AnimationCloudBlack(stateInfo.normalizedTime);
            }
            else if (currentNodeType == NodeType.Rise)
            {
                AnimationRise(stateInfo.normalizedTime);
            }
            else if (currentNodeType == NodeType.FirstFlight)
            {
                AnimationFirstFlight(stateInfo.normalizedTime);
            }
            else if (currentNodeType == NodeType.Trajectory)
            {
                AnimationTrajectory(stateInfo.normalizedTime);
            }
            //闇堕ち状態
            else if (playDirection.isPlungeBlack == true)
            {
                if (currentNodeType == NodeType.CloudAlone)
                {
                    AnimationCloudAlone(stateInfo.normalizedTime);
                }
                else if (currentNodeType == NodeType.FlightBlack)
                {
                    AnimationFlightBlack(stateInfo.normalizedTime);
                }
                else if (currentNodeType == NodeType.TowFlight)
                {
                    AnimationTowFlight(stateInfo.normalizedTime);
                }
                else if (currentNodeType == NodeType.AttackTow)
                {
                    AnimationAttackTow(stateInfo.normalizedTime);
                }
                else
                {
                    currentNodeType = NodeType.NONE;
                }
            } 
            else 
            {
                if (currentNodeType == NodeType.CloudAlone)
                {
                    AnimationCloudAlone(stateInfo.normalizedTime);
                }
                else if (currentNodeType == NodeType.FlightSilver)
                {
                    AnimationFlightSilver(stateInfo.normalizedTime);
                }
                else if (currentNodeType == NodeType.OneFlight)
                {
                    AnimationOneFlight(stateInfo.normalizedTime);
                }
                else if (currentNodeType == NodeType.AttackAlone)
                {
                    AnimationAttackAlone(stateInfo.normalizedTime);
                }
                else
                {
                    currentNodeType = NodeType.NONE;
                }
            }
        }


        private void AnimationSwipeWait(float normalizeTime)
        {

        }

        private void AnimationRise(float normalizeTime)
        {

            // Events are chained by count, so several can fire in one call when the time has
            // passed more than one threshold. For example, if the first update arrives at 0.6,
            // step 0 starts the looping Gasha_bgm00 and sets the count to 1. The 0.5153 check then
            // passes in the same call and plays SE_Gasha_004.
            if (currentNodeEventCount == 0 && normalizeTime >= 0.0f)
            {
                audioCallback(GashaInterface.AudioParam.Gasha_bgm00, GashaInterface.PlayParam.PlayLoop, -1);
                currentNodeEventCount++;
            }
            if (currentNodeEventCount == 1 && normalizeTime >= 0.5153f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_004, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
        }

        private void AnimationFirstFlight(float normalizeTime)
        {
            // A threshold of 0.0 fires on the first update in the state.
            if (currentNodeEventCount == 0 && normalizeTime >= 0.0f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_005, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
        }

        private void AnimationTrajectory(float normalizeTime)
        {
            if (currentNodeEventCount == 0 && normalizeTime >= 0.0f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_007, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
            // Plays the voice line once 0.1074 of the state has played; step 0 must have run
            // first.
            if (currentNodeEventCount == 1 && normalizeTime >= 0.1074f)
            {
                audioCallback(GashaInterface.AudioParam.VO_Gasha_Haru01, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
        }

        private void AnimationCloudAlone(float normalizeTime)
        {
            // The only event here waits until 0.1729 of the state; frames before that only compare
            // and return.
            if (currentNodeEventCount == 0 && normalizeTime >= 0.1729f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_007, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
        }

        private void AnimationFlightSilver(float normalizeTime)
        {
            if (currentNodeEventCount == 0 && normalizeTime >= 0.0f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_008, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
        }

        private void AnimationOneFlight(float normalizeTime)
        {
            if (currentNodeEventCount == 0 && normalizeTime >= 0.0f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_005, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
        }

        private void AnimationAttackAlone(float normalizeTime)
        {
            // Step 0 runs on the first update whatever cutinType holds, but only Haruyuki plays
            // the cut-in and its two sounds. The count still advances, so the later steps run for
            // every type.
            if (currentNodeEventCount == 0 && normalizeTime >= 0.000f)
            {
                if (playDirection.cutinType == GashaAnimSetting.CutinType.Haruyuki)
                {
                    gasha2DAnimationManager.PlayCutinAnimation(false);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_009, GashaInterface.PlayParam.PlayOnce, -1);
                    audioCallback(GashaInterface.AudioParam.VO_Gasha_Haru03, GashaInterface.PlayParam.PlayOnce, -1);
                }
                currentNodeEventCount++;
            }
            // Steps 0 and 1 both use 0.0, so on the first update SE_Gasha_006 plays right after
            // step 0 in the same call.
            if (currentNodeEventCount == 1 && normalizeTime >= 0.000f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_006, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
            // For example, with normalizedTime at 0.3, step 2 plays VO_Gasha_Haru02 while step 3
            // waits for 0.400.
            if (currentNodeEventCount == 2 && normalizeTime >= 0.245f)
            {
                audioCallback(GashaInterface.AudioParam.VO_Gasha_Haru02, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
            if (currentNodeEventCount == 3 && normalizeTime >= 0.400f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_010, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
            // Last step. At 0.850 the cut-in with argument true plays only when useSingleCutin is
            // set, and the count reaches 5 either way. After that, nothing in this handler fires
            // until StateEnter resets the count.
            if (currentNodeEventCount == 4 && normalizeTime >= 0.850f)
            {
                if (playDirection.useSingleCutin == true)
                {
                    gasha2DAnimationManager.PlayCutinAnimation(true);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_011, GashaInterface.PlayParam.PlayOnce, -1);
                    audioCallback(GashaInterface.AudioParam.VO_Gasha_Kuro02, GashaInterface.PlayParam.PlayOnce, -1);
                }
                currentNodeEventCount++;
            }
        }

        private void AnimationCloudBlack(float normalizeTime)
        {
            // Plays SE_Gasha_006 on entry and SE_Gasha_007 at 0.1729, the same point
            // AnimationCloudAlone uses for SE_Gasha_007.
            if (currentNodeEventCount == 0 && normalizeTime >= 0.0f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_006, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
            if (currentNodeEventCount == 1 && normalizeTime >= 0.1729f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_007, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
        }

        private void AnimationFlightBlack(float normalizeTime)
        {
            if (currentNodeEventCount == 0 && normalizeTime >= 0.0f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_008, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
        }

        private void AnimationTowFlight(float normalizeTime)
        {
            if (currentNodeEventCount == 0 && normalizeTime >= 0.0f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_005, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
        }

        private void AnimationAttackTow(float normalizeTime)
        {
            // Only the HaruKuro cut-in type plays the cut-in and SE_Gasha_011, but
            // VO_Gasha_HaruKuro plays for every type.
            if (currentNodeEventCount == 0 && normalizeTime >= 0.0f)
            {
                if (playDirection.cutinType == GashaAnimSetting.CutinType.HaruKuro)
                {
                    gasha2DAnimationManager.PlayCutinAnimation(false);
                    audioCallback(GashaInterface.AudioParam.SE_Gasha_011, GashaInterface.PlayParam.PlayOnce, -1);
                }
                audioCallback(GashaInterface.AudioParam.VO_Gasha_HaruKuro, GashaInterface.PlayParam.PlayOnce, -1);

                currentNodeEventCount++;
            }
            if (currentNodeEventCount == 1 && normalizeTime >= 0.000f)
            {
                audioCallback(GashaInterface.AudioParam.SE_Gasha_006, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
            // Steps 2 and 3 make no calls and only move the count along. Both pass at 0.245, so
            // the count goes from 2 to 4 in one call once that point is reached.
            if (currentNodeEventCount == 2 && normalizeTime >= 0.245f)
            {
                currentNodeEventCount++;
            }
            if (currentNodeEventCount == 3 && normalizeTime >= 0.245f)
            {
                currentNodeEventCount++;
            }
            if (currentNodeEventCount == 4 && normalizeTime >= 0.400f)
            {
                // Final step at 0.400. After it the count is 5, and the handler does nothing more
                // until the next state entry.
                audioCallback(GashaInterface.AudioParam.SE_Gasha_010, GashaInterface.PlayParam.PlayOnce, -1);
                currentNodeEventCount++;
            }
        }
    }
}
