/*
 * Drives the login bonus screen. init lays out one card per item prefab for the current seven-day
 * week, the day counter, a banner listing today's rewards and a randomly chosen character, most of
 * them transparent. StartAnimation then plays a DOTween sequence that fades these in and marks
 * today's card. The state field decides what a tap on the full-screen button does: the first tap
 * after the intro swaps the banner to a next-bonus message, and the next tap stops voice and calls
 * EndCallBack. Sprites and voices load asynchronously from asset bundles, so init must run before
 * StartAnimation.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Linq;
using System.Collections.Generic;

using AW_GameDefine;

using DG.Tweening;

namespace login_bonus
{
public class LoginBounsCore : MonoBehaviour
{
    [SerializeField] List<GameObject> item_prefab = new List<GameObject>();
    [SerializeField] List<AudioClip> voices;

    /// <summary>
    /// Set to 3 once the next-bonus voice starts, which stops VoiceEndCallBack from chaining voice
    /// 2.
    /// </summary>
    private int play_voice_index = 1;
    [SerializeField] UnityEngine.UI.Image header;
    [SerializeField] GameObject days;
    [SerializeField] Image next_week;
    [SerializeField] GameObject tap_image;
    [SerializeField] Button whole_range_button;
    [SerializeField] GameObject text_panel;
    [SerializeField] ImageNumber numbers;
    [SerializeField] Image character_image;

    /// <summary>
    /// Zero-based position of today within its week, used to pick today's card in model_list.
    /// </summary>
    private int bonus_counter;
    private Sequence first_animation;
    /// <summary>
    /// Decides what onTap does. The sequences change it as they start and finish.
    /// </summary>
    [SerializeField] LoginBounsCore.STATE state;
    private AW_LoginBonusManager.BonusData data_;

    public System.Action EndCallBack;

    /// <summary>
    /// Number of characters drawn from normally; LOGIN_EXTRA_CHAR_MAX replaces it when SixQuest is
    /// 1.
    /// </summary>
    private const int LOGIN_CHAR_MAX = 11;
    private const int LOGIN_EXTRA_CHAR_MAX = 20;
    private const int VOICE_CHAR_MAX = 2;
    /// <summary>
    /// Rewards per week. Login counts are grouped into blocks of this size for the cards.
    /// </summary>
    private const int MAX_REWARD = 7;

    /// <summary>
    /// Zero-based character picked in init. Bundle names use char_index + 1, so the image and every
    /// voice come from the same character.
    /// </summary>
    private int char_index;

    /// <summary>
    /// Source playing voice 1, kept so PlayVoice can stop it before starting another voice.
    /// </summary>
    private Audio.SimpleAudioSource stop_check;

    private List<CardItem> model_list = new List<CardItem>();

    /// <summary>
    /// Final alpha of the dimming overlay on completed and today's cards.
    /// </summary>
    private const float black_alpha = 0.4f;
    /// <summary>
    /// Final alpha of the banner panel after the intro.
    /// </summary>
    private const float panel_alpha = 0.4f;

    public void init(AW_LoginBonusManager.BonusData data)
    {
        data_ = data;
        state = LoginBounsCore.STATE.FIRST_ANIMATION;
        // For example, login_count 9 gives (9 - 1) % 7 = 1, so the second card is today's.
        // login_count 7 gives 6, the last card.
        bonus_counter = (data.login_count - 1) % MAX_REWARD;

        // Cards are appended below, so a repeated init would otherwise stack on old entries.
        model_list.Clear();

        // 現在のボーナス 数値
        header.fillAmount = 0.0f;

        // ボーナス型によるテキスト切り替え処理
        if (data.type == (int)LOGIN_BONUS_TYPE.ON_THE_SPOT)
        {
            // 即時ボーナスはすべて非表示
            days.SetActive(false);
        }
        else
        {
            // デイリーボーナスは数値と1回目テキストを変更
            days.SetActive(true);
            // 現在のボーナス数値
            Text counter = FindChildComponent<Text>(days, "number");
            counter.text = data.login_count.ToString();
            // Starts transparent; onTweenerDayNumber later fades it to full alpha.
            counter.color = new Color(1, 1, 1, 0);
            Image count_text = FindChildComponent<Image>(days, "day");
            count_text.color = new Color(1, 1, 1, 0);
        }

        // First reward key of the current week. For login_count 9, ((8 / 7) * 7) + 1 = 8, so the
        // cards show days 8 to 14.
        int reward = (((data.login_count - 1) / MAX_REWARD) * MAX_REWARD) + 1;
        // ボーナスアイテム
        foreach (int index in Enumerable.Range(0, item_prefab.Count))
        {      
            GameObject obj = item_prefab[index];
            // continue skips the increment below, so once one card is hidden every later card is
            // too, and model_list index i still matches prefab i.
            if (reward > data.reward.Count)
            {
                obj.SetActive(false);
                continue;
            }
            else
            {
                obj.SetActive(true);
            }
            // data.reward is keyed by day number. CardItem uses only the first reward of that day
            // for its icon.
            model_list.Add(new CardItem(obj, data.reward[reward]));

            CardItem card = model_list[model_list.Count - 1];
            card.check.gameObject.SetActive(false);
            card.black.gameObject.SetActive(false);

            // Days already passed this week are drawn as done: an overlay at black_alpha and,
            // except for type 3, a full check.
            if (index < bonus_counter)
            {
                //　コンプリートバージョン 
                card.black.gameObject.SetActive(true);
                card.black.fillAmount = 1;
                card.black.color = new Color(0f, 0f, 0f, black_alpha);

                if (data.type != 3)
                {
                    card.check.gameObject.SetActive(true);
                    card.check.fillAmount = 1;
                }
            }
            else
            {
                // 最後のチェックは残す（アニメーションのため）
                card.black.gameObject.SetActive(true);
                card.black.fillAmount = 1;
                // Today and later days get a transparent overlay and an empty check. The intro
                // tweens fill only today's card, at index bonus_counter.
                card.black.color = new Color(0, 0, 0, 0);

                card.check.gameObject.SetActive(true);
                card.check.fillAmount = 0.0f;
            }

            ++reward;
        }


        // タップ！
        UnityEngine.UI.Image tap = tap_image.GetComponent<UnityEngine.UI.Image>();
        tap.color = new Color(1, 1, 1, 0);

        // Taps do nothing until the intro sequence reaches the callback that enables the button.
        whole_range_button.interactable = false;
        whole_range_button.onClick.AddListener(onTap);

        // バナーテキスト
        Image text_panel_image = text_panel.GetComponent<UnityEngine.UI.Image>();
        text_panel_image.color = new Color(text_panel_image.color.r, text_panel_image.color.g, text_panel_image.color.b, 0.0f);
        Text banner_caption = FindChildComponent<Text>(text_panel_image.gameObject, "Text");
        // Today's rewards are looked up by login_count itself, not by the week-relative card
        // index.
        List<AW_LoginBonusManager.BonusReward> d_reward = data.reward[data.login_count];
        string item_message = string.Empty;
        foreach (AW_LoginBonusManager.BonusReward item in d_reward)
        {
            item_message += GetItemDescription(item);
        }
        // A fixed closing sentence follows the item lines, each of which already ends with a
        // newline.
        item_message += "プレゼントボックスに送りました";
        banner_caption.text = item_message;
        // The text and panel start transparent, and the intro fades them in together with the tap
        // prompt.
        banner_caption.color = new Color(banner_caption.color.r, banner_caption.color.g, banner_caption.color.b, 0.0f);

        int char_max = LOGIN_CHAR_MAX;
        
        // 6章クリアフラグがオンの場合はボイスキャラの数を増やす
        if (UserLoginManager.Instance.SixQuest == 1)
        {
            char_max = LOGIN_EXTRA_CHAR_MAX;
        }

        // The integer Random.Range excludes its max, so char_index is 0 to 10, or 0 to 19 with the
        // flag.
        char_index = UnityEngine.Random.Range(0, char_max);
        string bonus_character_path = string.Format("BounsCharacter{0}", char_index + 1);
        AssetBundles.ChildrenAssetLoader loader_I = new AssetBundles.ChildrenAssetLoader();
        // When bundle loading is on, the name is the bundle path prefix plus the character name;
        // otherwise the lowercased name is used.
        loader_I.parentName = AssetBundles.AssetBundleManager.LoadingDataResources ? AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.BOUNSDATA) + bonus_character_path : bonus_character_path.ToLower();
        loader_I.childrenName = "IMG_1";
        loader_I.LoadCompCallbackSprite =
        (UnityEngine.Sprite asset) =>
        {
            character_image.sprite = asset;
        };

        // Loading is asynchronous, so character_image keeps its old sprite until the callback
        // fires.
        AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader_I);
    }

    public void StartAnimation()
    {
        onFirstAnimation();
    }

    # region Callback
    /// <summary>
    /// Taps while state is FIRST_ANIMATION or DISABLE fall through both branches and do nothing,
    /// including during the next-bonus crossfade.
    /// </summary>
    public void onTap()
    {
        if (state == STATE.NEXT_BONUS)
        {
            onNextBonus();
        }
        else if (state == STATE.NEXT_SCENE)
        {
            Audio.SimpleAudioPlayer.Instance.StopDefaultVOICE();
            // Switching to DISABLE before the callback makes any further tap a no-op.
            state = STATE.DISABLE;
            EndCallBack();
        }
    }
    #endregion

    #region First Animation
    /// <summary>
    /// DISABLE and FIRST_ANIMATION ignore taps. NEXT_BONUS and NEXT_SCENE choose the onTap branch.
    /// </summary>
    private enum STATE
    {
        DISABLE,
        FIRST_ANIMATION,
        NEXT_BONUS,
        NEXT_SCENE
    }
    /// <summary>
    /// Timeline: voice 1 starts and the header fills over 0.5s. The day number and day image fade
    /// in together over 0.3s, then a 0.15s pause. Today's overlay darkens over 0.15s and its check
    /// fills over 0.3s. The button is then enabled while the tap prompt, panel and banner text fade
    /// in. Completion sets NEXT_BONUS.
    /// </summary>
    void onFirstAnimation()
    {
        first_animation = DOTween.Sequence();
        first_animation
            .OnStart(() =>
            {
                state = STATE.FIRST_ANIMATION;
            })
            .AppendCallback(onLoginVoice)
            .Append(onTweenerHeader(0.5f))
                .Append(onTweenerDayNumber(0.3f))
                .Join(onTweenerDayText(0.3f))
                .AppendInterval(0.15f)
                .Append(onTweenerBlack(0.15f))
                .Append(onTweenerCheck(0.3f))
                .AppendCallback(() =>
                {
                    whole_range_button.interactable = true;
                })
                .Join(onTweenerTap(0.3f))
                .Join(onTweenerPanel(0.3f))
                .Join(onTweenerPanelText(0.3f))
            .OnComplete(() =>
            {
                state = STATE.NEXT_BONUS;
            })
            .Play();
    }
    
    public void onLoginVoice()
    {
        PlayVoice(1);
    }

    DG.Tweening.Tweener onTweenerHeader(float duration)
    {
        // Tweens are built when the sequence is created, so end values use what init left. A fill
        // of 0 gives an end value of 1.
        float end_value = 1.0f - header.fillAmount;
        return DOTween.To(() =>
            {
                return header.fillAmount;
            },
            (float v) =>
            {
                header.fillAmount = v;
            }, end_value, duration);
    }

    DG.Tweening.Tweener onTweenerDayNumber(float duration)
    {
        Text number = FindChildComponent<Text>(days, "number");
        float end_value = 1 - number.color.a;
        return DOTween.ToAlpha(() =>
            {
                return number.color;
            },
            (Color color) =>
            {
                number.color = color;
            }, end_value, duration);
    }

    DG.Tweening.Tweener onTweenerDayText(float duration)
    {
        Image day = FindChildComponent<Image>(days, "day");
        float end_value = 1 - day.color.a;
        return DOTween.ToAlpha(() =>
            {
                return day.color;
            },
            (Color color) =>
            {
                day.color = color;
            }, end_value, duration);
    }

    DG.Tweening.Tweener onTweenerCheck(float duration)
    {
        // Assumes model_list has more than bonus_counter entries, that is, today's card was not
        // hidden in init.
        UnityEngine.UI.Image check = model_list[bonus_counter].check;

        float end_value = 1.0f - check.fillAmount;
        return DOTween.To(() =>
            {
                return check.fillAmount;
            },
            (float v) =>
            {
                check.fillAmount = v;
            }, end_value, duration);
    }

    DG.Tweening.Tweener onTweenerBlack(float duration)
    {
        Image black = model_list[bonus_counter].black;
        // With the overlay left at alpha 0 by init, this targets black_alpha, 0.4. ToAlpha tweens
        // only the alpha channel.
        float end_value = black_alpha - black.color.a;
        return DOTween.ToAlpha(() =>
            {
                return black.color;
            },
            (Color color) =>
            {
                black.color = color;
            }, end_value, duration);
    }

    DG.Tweening.Tweener onTweenerPanel(float duration)
    {
        Image panel = text_panel.GetComponent<UnityEngine.UI.Image>();
        // Starting from alpha 0 set in init, this fades the panel up to panel_alpha.
        float end_value = panel_alpha - panel.color.a;
        return DOTween.ToAlpha(() =>
            {
                return panel.color;
            },
            (Color color) =>
            {
                panel.color = color;
            }, end_value, duration);
    }

    DG.Tweening.Tweener onTweenerPanelText(float duration)
    {
        Text text = FindChildComponent<Text>(text_panel, "Text");
        float end_value = 1.0f - text.color.a;
        return DOTween.ToAlpha(() =>
            {
                return text.color;
            },
            (Color color) =>
            {
                text.color = color;
            }, end_value, duration);
    }

    DG.Tweening.Tweener onTweenerTap(float duration)
    {
        UnityEngine.UI.Image tap = tap_image.GetComponent<UnityEngine.UI.Image>();
        float end_value = 1.0f - tap.color.a;
        return DOTween.ToAlpha(() =>
            {
                return tap.color;
            },
            (Color color) =>
            {
                tap.color = color;
            }, end_value, duration);
    }
    
    /// <summary>
    /// Crossfades the banner text: out over 0.5s, then the text and voice 3 change while it is
    /// invisible, then back in over 0.5s. DISABLE blocks taps until NEXT_SCENE is set.
    /// </summary>
    void onNextBonus()
    {
        Sequence seq = DOTween.Sequence();
        seq.OnStart(() =>
            {
                state = STATE.DISABLE;
            })
            .Append(onTweenerPanelTextAlpha(0.0f, 0.5f))
            .AppendCallback(nextBonusText)
            .Append(onTweenerPanelTextAlpha(1.0f, 0.5f))
            .OnComplete(() =>
            {
                state = STATE.NEXT_SCENE;
            }
            );
        seq.Play();
    }

    /// <summary>
    /// Unlike the intro tweens, end_alpha here is an absolute target and not derived from the
    /// current alpha.
    /// </summary>
    DG.Tweening.Tweener onTweenerPanelTextAlpha(float end_alpha, float duration)
    {
        Text text = FindChildComponent<Text>(text_panel, "Text");
        return DOTween.ToAlpha(() =>
            {
                return text.color;
            },
            (Color color) =>
            {
                text.color = color;
            }, end_alpha, duration);
    }

    void nextBonusText()
    {
        Audio.SimpleAudioPlayer.Instance.StopDefaultVOICE();
        // Set before PlayVoice so that voice 1 ending later does not queue voice 2.
        play_voice_index = 3;
        PlayVoice(3);

        Text banner_text = FindChildComponent<Text>(text_panel, "Text");

        // テキスト変更
        string next_bonus = string.Empty;
        // On the last day of the period there is no next reward to preview.
        if (data_.login_count == data_.period_count)
        {
            next_bonus += "次回もログインして\nアイテムを手に入れよう";
        }
        else
        {
            next_bonus += "次のログインボーナスは\n";
            // Previews only the first of tomorrow's items, with a suffix when there are more. If
            // tomorrow has no entry, only the closing line follows the heading.
            if (data_.reward.ContainsKey(data_.login_count + 1))
            {
                List<AW_LoginBonusManager.BonusReward> n_reward = data_.reward[data_.login_count + 1];

                next_bonus += GetItemDescription(n_reward[0]);
                if (n_reward.Count != 1)
                {
                    next_bonus += "など";
                }
            }
            next_bonus += "明日もログインして手に入れよう";
        }
        banner_text.text = next_bonus;
    }
    #endregion

    #region Func
    //アイテム名と個数を返す
    private string GetItemDescription(AW_LoginBonusManager.BonusReward reward)
    {
        // Money gets a fixed label instead of a looked-up item name. Each description ends with a
        // newline so several items stack in the banner.
        GameDefine.itemType type = (GameDefine.itemType)reward.item_type;
        Func<string> func = () =>
        {
            switch (type)
            {
                case GameDefine.itemType.Money: return "LC";
                default: return Utils.GetItemName(reward.item_type, reward.masters_id);
            }
        };

        return string.Format("{0} ×{1}\n", func(), reward.quantity);
    }
    

    
    /// <summary>
    /// Returns null when the path is missing. A slash-separated path walks nested children, as
    /// CardItem does for Check-bg/Check.
    /// </summary>
    private static T FindChildComponent<T>(GameObject parent, string path) where T : class
    {
        Transform target = parent.transform.FindChild(path);
        if(target == null){
            return null;
        }
        return target.GetComponent<T>();
    }

    /// <summary>
    /// Each loop moves the object up 3 units and then down 3 relative to its position, repeating
    /// endlessly because the loop count is -1.
    /// </summary>
    public void MoveingLoop(RectTransform obj, float duration)
    {
        Sequence seq = DOTween.Sequence();
        // -3 3で震度を決める
        seq.Append(obj.DOMoveY(3, duration).SetRelative()).Append((obj.DOMoveY(-3.0f, duration).SetRelative())).SetLoops(-1);
    }
    #endregion

    /// <summary>
    /// Wraps one card: its icon image, the Check-bg overlay and the nested Check. The icon sprite
    /// loads asynchronously from the first reward of that day.
    /// </summary>
    class CardItem
    {
        public UnityEngine.UI.Image item;
        public UnityEngine.UI.Image black;
        public UnityEngine.UI.Image check;

        public CardItem(GameObject _self, List<AW_LoginBonusManager.BonusReward> reward)
        {
            item = _self.GetComponent<UnityEngine.UI.Image>();
            item.material = null;
            black = LoginBounsCore.FindChildComponent<UnityEngine.UI.Image>(_self, "Check-bg");
            check = LoginBounsCore.FindChildComponent<UnityEngine.UI.Image>(_self, "Check-bg/Check");
            AW_LoginBonusManager.BonusReward reward_item = reward[0];
            
            AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();
            Utils.SetItemSpritePath(loader, reward_item.item_type, reward_item.masters_id);
            loader.LoadCompCallbackSprite =
            (UnityEngine.Sprite asset) =>
            {
                item.sprite = asset;
            };

            AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);
        }
    }

    /// <summary>
    /// Drops sprite references on the character and card icons and empties model_list, so init must
    /// run again before another StartAnimation.
    /// </summary>
    public void Clear()
    {
        if (character_image != null)
        {
            character_image.sprite = null;
        }
        if (model_list != null)
        {
            foreach (var model in model_list)
            {
                if (model.item != null)
                {
                    model.item.sprite = null;
                }
            }
            model_list.Clear();
        }
    }

    /// <summary>
    /// Stops the default voice and any tracked voice 1, then loads V_LOG_{index} from the chosen
    /// character's bundle. Only voice 1 is tracked and reports its end to VoiceEndCallBack; other
    /// voices play as one-shots.
    /// </summary>
    private void PlayVoice(int index)
    {
         Audio.SimpleAudioPlayer.Instance.StopDefaultVOICE();
        if (stop_check != null)
        {
            stop_check.Stop();
            stop_check = null;
        }

        string bonus_character_path = string.Format("BounsCharacter{0}", char_index + 1);
        AssetBundles.ChildrenAssetLoader loader_I = new AssetBundles.ChildrenAssetLoader();
        loader_I.parentName = AssetBundles.AssetBundleManager.LoadingDataResources ? AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.BOUNSDATA) + bonus_character_path : bonus_character_path.ToLower();
        loader_I.childrenName = string.Format("V_LOG_{0}", index);
        loader_I.LoadCompCallbackAudio = (UnityEngine.AudioClip asset) =>
        {
            AudioClip audio = asset;
            if (index == 1)
            {
                stop_check = Audio.SimpleAudioPlayer.Instance.PlayVoice(audio, VoiceEndCallBack);
            }
            else
            {
                 Audio.SimpleAudioPlayer.Instance.PlayVoiceOneShot(audio, 1.0f);
            }
        };

        AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader_I);
    }

    // 1を終了して２が鳴る
    void VoiceEndCallBack(Audio.SimpleAudioSource playSource)
    {
        // Skipped once nextBonusText has set play_voice_index to 3, so voice 2 never follows the
        // next-bonus voice.
        if (play_voice_index != 3)
        {
            PlayVoice(2);
        }
    }
}
}
