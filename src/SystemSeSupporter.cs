/*
 * Sits on a UI element and gates system sound requests before passing them to
 * SystemSeAudioHandler.Instance. Each public play method first runs Check, which blocks every
 * sound after SetCheckOff and, for a Toggle, lets one through only when the toggle has just turned
 * on. The toggle state is captured in OnEnable and captured again after each disable, because
 * OnDisable clears the onEnable flag one frame later through a coroutine on UISceneManager.
 */
using Audio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 各UIにアタッチ
/// SEを鳴らす
/// </summary>
public class SystemSeSupporter : MonoBehaviour
{
    /// <summary>
    /// Only Toggle changes behaviour: it makes OnEnable cache the Toggle component and makes Check
    /// compare its state.
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// Transition.Type.None or Transitionなし ボタン等
        /// </summary>
        Normal = 0,

        /// <summary>
        /// トグル
        /// </summary>
        Toggle,
    }

    /// <summary>
    /// Type
    /// </summary>
    [SerializeField]
    private Type type;

    /// <summary>
    /// Filled only for Type.Toggle; tempToggleIsOn keeps the last isOn value seen, so Check can
    /// tell a change from a repeat.
    /// </summary>
    private Toggle toggle;
    private bool tempToggleIsOn = false;
    /// <summary>
    /// While onEnable is true, OnEnable returns at once; checkOff changes only through SetCheckOff
    /// and SetCheckOn.
    /// </summary>
    private bool onEnable;
    private bool checkOff;

    private void OnEnable()
    {
        if (onEnable)
        {
            return;
        }

        onEnable = true;

        // Capturing the current isOn means a toggle that is already on when enabled does not play
        // on its first Check.
        if (type == Type.Toggle)
        {
            toggle = this.GetComponent<Toggle>();
            tempToggleIsOn = toggle.isOn;
        }
    }

    /// <summary>
    /// enableがOnになるたびにきてしまうのでチェック
    /// 1フレーム遅らせる
    /// </summary>
    private void OnDisable()
    {
        // Without an active UISceneManager no coroutine starts, so onEnable stays true and the
        // next OnEnable keeps the old toggle snapshot.
        if (UISceneManager.Instance == null || !(UISceneManager.Instance.gameObject.activeInHierarchy))
        {
            return;
        }

        // The coroutine runs on UISceneManager because Unity does not run coroutines on an object
        // that is being deactivated.
        UISceneManager.Instance.StartCoroutine(Delay());
    }

    private System.Collections.IEnumerator Delay()
    {
        yield return null;
        onEnable = false;
    }

    /// <summary>
    /// チェック
    /// </summary>
    /// <returns>OK通過</returns>
    private bool Check()
    {
        // A call that arrives after the delayed reset but before the next OnEnable runs the setup
        // here, so the toggle snapshot is taken fresh.
        if (!onEnable)
        {
            OnEnable();
        }

        // OFF
        if (checkOff)
        {
            return false;
        }

        // toggleの場合にNGの条件
        if (type == Type.Toggle && toggle != null)
        {
            // With the snapshot false, turning the toggle on gives isOn true, which differs, so
            // the sound plays and the snapshot becomes true. Turning it off then fails on !isOn
            // and stores false.
            if (!toggle.interactable || !toggle.isOn || tempToggleIsOn == toggle.isOn)
            {
                tempToggleIsOn = toggle.isOn;
                return false;
            }
            tempToggleIsOn = toggle.isOn;
        }

        return true;
    }

    public void SetCheckOff()
    {
        checkOff = true;
    }

    public void SetCheckOn()
    {
        checkOff = false;
    }

    /// <summary>
    /// systemSeハンドラー
    /// </summary>
    /// <param name="sfx"></param>
    public void PlaySystemSeOneshot(SystemSeAudioHandler.SystemSeSfx sfx)
    {
        if (!Check())
        {
            return;
        }

        // Instance is read without a null check, so a handler must have woken before any UI event
        // reaches this point.
        SystemSeAudioHandler.Instance.PlaySystemSeOneshot(sfx);
    }

    /// <summary>
    /// タイトルバースト
    /// </summary>
    public void PlaySystemSeOneshotTitleBurst()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotTitleBurst();
    }

    /// <summary>
    /// システムSEメニューボタン
    /// </summary>
    public void PlaySystemSeOneshotPushMenu()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
    }

    /// <summary>
    /// システムSE決定ボタン
    /// </summary>
    public void PlaySystemSeOneshotOkButton()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
    }

    /// <summary>
    /// システムSEキャンセルボタン
    /// </summary>
    public void PlaySystemSeOneshotCancelButton()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
    }

    /// <summary>
    /// システムSEダイアログボタン
    /// </summary>
    public void PlaySystemSeOneshotDialogOpen()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotDialogOpen();
    }
    /// <summary>
    /// システムSE戦闘後のリザルト、レベルアップ時
    /// </summary>
    public void PlaySystemSeOneshotLevelUp()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotLevelUp();
    }

    /// <summary>
    /// システムSE経験値ゲージアップ
    /// </summary>
    public void PlaySystemSeOneshotExpGage()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotExpGage();
    }


    /// <summary>
    /// システムSE強化外装作成
    /// </summary>
    public void PlaySystemSeOneshotAddArmorMake()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotAddArmorMake();
    }

    /// <summary>
    /// システムSE強化外装限界突破
    /// </summary>
    public void PlaySystemSeOneshotAddArmorPushLimit()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotAddArmorPushLimit();
    }

    /// <summary>
    /// キャラクター選択
    /// </summary>
    public void PlaySystemSeOneshotCharacterSelect()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotCharacterSelect();
    }

    /// <summary>
    /// キャラクター売却
    /// </summary>
    public void PlaySystemSeOneshotCharacterSale()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotCharacterSale();
    }

    /// <summary>
    /// アイテム交換
    /// </summary>
    public void PlaySystemSeOneshotItemTrade()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotItemTrade();
    }

    /// <summary>
    /// スライド
    /// </summary>
    public void PlaySystemSeOneshotSlide()
    {
        if (!Check())
        {
            return;
        }

        SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide();
    }
}
