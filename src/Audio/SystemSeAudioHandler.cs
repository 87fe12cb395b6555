/*
 * Holds Inspector-assigned system sound clips and plays them one at a time through
 * SimpleAudioPlayer. The first instance to wake registers itself as the static Instance, and
 * callers reach it there, either through a named method per sound or through the overload that
 * takes a SystemSeSfx value. Both routes end in the private PlaySystemSeOneshot(sfx, clip), which
 * logs the request and hands the clip to SimpleAudioPlayer at full volume. Only the thirteen enum
 * values can be chosen through the enum overload.
 */
using UnityEngine;

namespace Audio
{
    /// <summary>
    /// システムSEを再生するハンドラ
    /// </summary>
    public class SystemSeAudioHandler : MonoBehaviour
    {

        // System SE タイプ
        public enum SystemSeSfx
        {
            /// <summary>
            /// Each value is matched in the switch of PlaySystemSeOneshot(SystemSeSfx), so a value
            /// added here plays nothing until it gets its own case and clip field there.
            /// </summary>
            TITLE_BURST,    //local_se_sys_003	タイトルボタン
            PUSH_MENU,      //local_se_sys_004	メニューボタン押下
            OK_BUTTON,      //local_se_sys_005	決定系ボタン
            CANCEL_BUTTON,  //local_se_sys_006	キャンセル系ボタン
            DIALOG_OPEN,    //local_se_sys_017	ダイアログ表示時
            LEVEL_UP,       //local_se_sys_018	レベルアップ音
            EXP_GAGE,       //local_se_sys_019	経験値ゲージアップ音
            ADD_ARMOR_MAKE,       //local_se_sys_020	強化外装作成時
            ADD_ARMOR_PUSH_LIMIT,       //local_se_sys_021	強化外装限界突破時
            CHARACTER_SELECT,       //local_se_sys_022	キャラクター選択時
            CHARACTER_SALE,       //local_se_sys_023	キャラクター売却時
            ITEM_TRADE,       //local_se_sys_029	通信交換音
            SLIDE,       //local_se_sys_038	スライド音
        }

        #region Fields

        /// <summary>
        /// Every clip is assigned in the Inspector; a clip left empty still reaches
        /// PlaySystemSeOneshot, which then logs a warning instead of the clip name.
        /// </summary>
        [Header("タイトルボタン")]
        public AudioClip titleBurstLink;

        [Header("メニューボタン押下")]
        public AudioClip PushMenuButton;

        [Header("決定系ボタン")]
        public AudioClip okButton;

        [Header("キャンセル系ボタン")]
        public AudioClip cancelButton;

        [Header("ダイアログ表示時")]
        public AudioClip dialogOpen;

        [Header("レベルアップ音")]
        public AudioClip levelUp;

        [Header("経験値ゲージアップ音")]
        public AudioClip expGage;

        [Header("強化外装作成時")]
        public AudioClip addArmorMake;

        [Header("強化外装限界突破時")]
        public AudioClip addArmorPushLimit;

        [Header("キャラクター選択時")]
        public AudioClip characterSelect;

        [Header("キャラクター売却時")]
        public AudioClip characterSale;

        [Header("アイテム交換音")]
        public AudioClip itemTrade;

        [Header("スライド音")]
        public AudioClip slide;

        /// <summary>
        /// The clips from here down have no SystemSeSfx value, so neither the enum overload nor the
        /// named play methods in this class select them.
        /// </summary>
        [Header("キャラクター強化演出時1")]
        public AudioClip character_fusion_effect_1;

        [Header("キャラクター強化演出時2")]
        public AudioClip character_fusion_effect_2;

        [Header("キャラクター強化演出時3")]
        public AudioClip character_fusion_effect_3;

        [Header("キャラクター限界突破演出時1")]
        public AudioClip character_push_limit_effect_1;

        [Header("キャラクター限界突破演出時2")]
        public AudioClip character_push_limit_effect_2;

        [Header("キャラクター限界突破演出時3")]
        public AudioClip character_push_limit_effect_3;

        [Header("エフェクトとともに覚醒するカードを消すときのSE")]
        public AudioClip se_sys_024;

        [Header("カードが実体化するときのSE")]
        public AudioClip se_sys_025;

        [Header("エフェクトとともにカードが出現するときのSE")]
        public AudioClip se_sys_026;

        [Header("エフェクトとともに限界突破するカードを消すときのSE")]
        public AudioClip se_sys_027;

        [Header("演出サークルの回転と流線の音")]
        public AudioClip se_sys_030;

        [Header("限界突破のカードが引かれ合う音")]
        public AudioClip se_sys_032;

        [Header("強化成功時")]
        public AudioClip se_sys_034;

        [Header("強化大成功時")]
        public AudioClip se_sys_035;

        [Header("強化超成功時")]
        public AudioClip se_sys_036;

        [Header("ガシャ演出開始スワイプSE")]
        public AudioClip se_sys_037;

        [Header("SSR確定カットイン音1")]
        public AudioClip se_sys_049;

        [Header("SSR確定カットイン音2")]
        public AudioClip se_sys_050;

        #endregion

        #region インスタンス
        /// <summary>
        /// Set by the first handler's Awake and cleared by that same object's OnDestroy, so it is
        /// null before any handler has woken and after the registered one is destroyed.
        /// </summary>
        private static SystemSeAudioHandler instance = null;
        public static SystemSeAudioHandler Instance
        {
            get
            {
                // Gives null while no handler is registered, so callers see null rather than an
                // error in that state.
                if (instance == null)
                {
                    return null;
                }
                return instance;
            }
        }

        private void OnDestroy()
        {
            // Only the registered object clears the field, so destroying a second, unregistered
            // handler leaves the first one reachable.
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Awake
        /// </summary>
        private void Awake()
        {
            // The first handler to wake wins; a later one keeps its own clips but Instance never
            // returns it, and it is not destroyed here.
            if (instance == null)
            {
                instance = this;
            }
        }
        #endregion

        #region メソッド

        /// <summary>
        /// システムSEを1回再生
        /// </summary>
        /// <param name="sfx">システムSEID</param>
        private void PlaySystemSeOneshot(SystemSeSfx sfx, AudioClip clip)
        {
            // A missing clip only logs a warning; the call below still goes ahead, passing the
            // null clip on.
            if (clip == null)
            {
                Debug.LogWarning("voice cllip is null : type=" + sfx);
            }
            else
            {
                Debug.Log(string.Format("Play voice : type={0} : name={1}", sfx, clip.name));
            }
            
            // Volume is fixed at 1f for every system sound, and playback is left to
            // SimpleAudioPlayer, whose Instance must exist whenever any play method here runs.
            SimpleAudioPlayer.Instance.PlaySystemSeOneShot(clip, 1f);
        }

        /// <summary>
        /// システムSEタイトルバースト再生
        /// </summary>
        public void PlaySystemSeOneshotTitleBurst()
        {
            // Each named method pairs one enum value with its clip field, the same pairing its
            // case uses in the enum overload below.
            PlaySystemSeOneshot(SystemSeSfx.TITLE_BURST, titleBurstLink);
        }

        /// <summary>
        /// システムSEメニューボタン<br/>
        /// </summary>
        public void PlaySystemSeOneshotPushMenu()
        {
            PlaySystemSeOneshot(SystemSeSfx.PUSH_MENU, PushMenuButton);
        }

        /// <summary>
        /// システムSE決定ボタン<br/>
        /// </summary>
        public void PlaySystemSeOneshotOkButton()
        {
            PlaySystemSeOneshot(SystemSeSfx.OK_BUTTON, okButton);
        }

        /// <summary>
        /// システムSEキャンセルボタン<br/>
        /// </summary>
        public void PlaySystemSeOneshotCancelButton()
        {
            PlaySystemSeOneshot(SystemSeSfx.CANCEL_BUTTON, cancelButton);
        }

        /// <summary>
        /// システムSEダイアログボタン<br/>
        /// </summary>
        public void PlaySystemSeOneshotDialogOpen()
        {
            PlaySystemSeOneshot(SystemSeSfx.DIALOG_OPEN, dialogOpen);
        }

        /// <summary>
        /// システムSE戦闘後のリザルト、レベルアップ時<br/>
        /// </summary>
        public void PlaySystemSeOneshotLevelUp()
        {
            PlaySystemSeOneshot(SystemSeSfx.LEVEL_UP, levelUp);
        }

        /// <summary>
        /// システムSE経験値ゲージアップ<br/>
        /// </summary>
        public void PlaySystemSeOneshotExpGage()
        {
            PlaySystemSeOneshot(SystemSeSfx.EXP_GAGE, expGage);
        }

        /// <summary>
        /// システムSE強化外装作成<br/>
        /// </summary>
        public void PlaySystemSeOneshotAddArmorMake()
        {
            PlaySystemSeOneshot(SystemSeSfx.ADD_ARMOR_MAKE, addArmorMake);
        }

        /// <summary>
        /// システムSE強化外装限界突破<br/>
        /// </summary>
        public void PlaySystemSeOneshotAddArmorPushLimit()
        {
            PlaySystemSeOneshot(SystemSeSfx.ADD_ARMOR_PUSH_LIMIT, addArmorPushLimit);
        }

        /// <summary>
        /// システムキャラクター選択<br/>
        /// </summary>
        public void PlaySystemSeOneshotCharacterSelect()
        {
            PlaySystemSeOneshot(SystemSeSfx.CHARACTER_SELECT, characterSelect);
        }


        /// <summary>
        /// システムキャラクター売却<br/>
        /// </summary>
        public void PlaySystemSeOneshotCharacterSale()
        {
            PlaySystemSeOneshot(SystemSeSfx.CHARACTER_SALE, characterSale);
        }

        /// <summary>
        /// システムアイテム交換<br/>
        /// </summary>
        public void PlaySystemSeOneshotItemTrade()
        {
            PlaySystemSeOneshot(SystemSeSfx.ITEM_TRADE, itemTrade);
        }

        /// <summary>
        /// システムスライド<br/>
        /// </summary>
        public void PlaySystemSeOneshotSlide()
        {
            PlaySystemSeOneshot(SystemSeSfx.SLIDE, slide);
        }

        /// <summary>
        /// SEを1回再生
        /// </summary>
        /// <param name="sfx">SEID</param>
        public void PlaySystemSeOneshot(SystemSeSfx sfx)
        {
            // Maps the value to the clip its named method uses; for example OK_BUTTON goes to
            // okButton with the same log line as PlaySystemSeOneshotOkButton.
            switch (sfx)
            {
                case SystemSeSfx.TITLE_BURST:
                    PlaySystemSeOneshot(sfx, titleBurstLink);
                    break;
                case SystemSeSfx.PUSH_MENU:
                    PlaySystemSeOneshot(sfx, PushMenuButton);
                    break;
                case SystemSeSfx.OK_BUTTON:
                    PlaySystemSeOneshot(sfx, okButton);
                    break;
                case SystemSeSfx.CANCEL_BUTTON:
                    PlaySystemSeOneshot(sfx, cancelButton);
                    break;
                case SystemSeSfx.DIALOG_OPEN:
                    PlaySystemSeOneshot(sfx, dialogOpen);
                    break;
                case SystemSeSfx.LEVEL_UP:
                    PlaySystemSeOneshot(sfx, levelUp);
                    break;
                case SystemSeSfx.EXP_GAGE:
                    PlaySystemSeOneshot(sfx, expGage);
                    break;
                case SystemSeSfx.ADD_ARMOR_MAKE:
                    PlaySystemSeOneshot(sfx, addArmorMake);
                    break;
                case SystemSeSfx.ADD_ARMOR_PUSH_LIMIT:
                    PlaySystemSeOneshot(sfx, addArmorPushLimit);
                    break;
                case SystemSeSfx.CHARACTER_SELECT:
                    PlaySystemSeOneshot(sfx, characterSelect);
                    break;
                case SystemSeSfx.CHARACTER_SALE:
                    PlaySystemSeOneshot(sfx, characterSale);
                    break;
                case SystemSeSfx.ITEM_TRADE:
                    PlaySystemSeOneshot(sfx, itemTrade);
                    break;
                case SystemSeSfx.SLIDE:
                    PlaySystemSeOneshot(sfx, slide);
                    break;
                // A value outside the thirteen cases, such as an integer cast to SystemSeSfx, ends
                // here, and nothing is logged or played.
                default:
                    break;
            }
        }
        #endregion
    }
}
