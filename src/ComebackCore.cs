/*
 * Drives a login-bonus presentation. init stores the bonus data, hides the tap button and loads a
 * randomly chosen character sprite. StartAnimation then builds one card per reward for the current
 * login day and runs a timed sequence that fills the header, reveals the cards and fades in the
 * tap button. A state field gates input: onSkip only completes the intro, the first onTap plays a
 * closing voice, and a second tap hands control back through EndCallBack. Voice clips come from
 * the same character bundle as the sprite, so StartAnimation relies on init having set the data
 * and the character index.
 */
using System.Collections.Generic;
using System.Linq;
using AssetBundles;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class ComebackCore : MonoBehaviour
{

    [SerializeField]
    Canvas canvas;
    [SerializeField]
    Image header;
    [SerializeField]
    PathsCheck paths;
    [SerializeField]
    GameObject tap_button;
    [SerializeField]
    GameObject item_template;
    [SerializeField]
    RectTransform item_parent;
    [SerializeField]
    GameObject card_template;
    public Image character_image;

    /// <summary>
    /// Exclusive upper bounds for the random character pick in init; the extra count applies when
    /// SixQuest is 1.
    /// </summary>
    const int LOGIN_CHAR_MAX = 11;
    const int LOGIN_EXTRA_CHAR_MAX = 20;
    const int VOICE_CHAR_MAX = 2;
    int char_index;
    /// <summary>
    /// Tracks which voice was last requested. The closing tap sets it to 3 so that the end of voice
    /// 1 no longer chains voice 2.
    /// </summary>
    int play_voice_index = 1;

    private AW_LoginBonusManager.BonusData data_;
    /// <summary>
    /// Source of the voice 1 clip, kept so it can be cut off when another voice starts.
    /// </summary>
    private Audio.SimpleAudioSource stop_check;

    /// <summary>
    /// Wraps one reward card clone and looks up its Card image and Text children once, so later
    /// tweens can reach them.
    /// </summary>
    class CardItem
    {
        public GameObject self;
        public Image item;
        public Text text;

        public CardItem(GameObject _self)
        {
            self = _self;
            item = FindChildComponent<Image>(_self, "Card");
            text = FindChildComponent<Text>(_self, "Text");
            // Text starts fully transparent; onTweenerItemText fades it to alpha 1 during the
            // intro.
            text.color = new Color(1, 1, 1, 0);
        }

        public void onAsset(int item_type, int masters_id, int value)
        {

            ChildrenAssetLoader l = new ChildrenAssetLoader();

            Utils.SetItemSpritePath(l, item_type, masters_id);
            // Label is the item name, a line break and the count, so a quantity of 3 ends with
            // "x3".
            text.text = Utils.GetItemName(item_type, masters_id) + "\nx" + value;

            // The sprite arrives asynchronously, so the image stays as it is until the load
            // finishes.
            l.LoadCompCallbackSprite = (_sprite =>
            {
                item.sprite = _sprite;
            });

            AssetBundleManager.Instance.LoadAssetStorage(l);
        }
    }

    public void init(AW_LoginBonusManager.BonusData data)
    {
        data_ = data;
        // Header starts empty so onTweenerHeader, which targets 1 minus the current fill, animates
        // it from 0 to 1.
        header.fillAmount = 0;
        var tap_button_image = tap_button.GetComponent<Image>();
        tap_button_image.color = new Color(1, 1, 1, 0);
        // Button stays invisible and ignores raycasts until the intro fade turns raycasting back
        // on.
        tap_button_image.raycastTarget = false;
        MoveingLoop(tap_button.GetComponent<RectTransform>(), 0.8f);
        bool sixGrowth = UserLoginManager.Instance.SixQuest == 1;
        
        // Random.Range with ints excludes the maximum, so the index is 0 to 10, or 0 to 19 when
        // SixQuest is 1.
        char_index = UnityEngine.Random.Range(0, sixGrowth ? LOGIN_EXTRA_CHAR_MAX : LOGIN_CHAR_MAX);
        
        // Bundle name is one-based, so index 0 gives BounsCharacter1. PlayVoice builds the same
        // name, which makes the voices match the shown character.
        string addString = string.Format("BounsCharacter{0}", char_index + 1);

        ChildrenAssetLoader l = new ChildrenAssetLoader();
        // With LoadingDataResources the bundle path prefix is added; otherwise the lowercased name
        // is used as the bundle name.
        l.parentName = AssetBundleManager.LoadingDataResources ? AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.BOUNSDATA) + addString : addString.ToLower();
        l.childrenName = "IMG_1";
        l.LoadCompCallbackSprite = (_sprite =>
        {
            character_image.sprite = _sprite;
        });

        AssetBundleManager.Instance.LoadAssetStorage(l);
    }

    void Awake()
    {
    }

    void OnEnable()
    {
    }

    void OnDestroy()
    {
        // The bob loop repeats forever, so it is killed here to stop it driving a destroyed
        // transform.
        if (move_loop != null)
            move_loop.Kill();
    }

    Sequence first_animation;
    Sequence move_loop;
    List<CardItem> model_list = new List<CardItem>();
    public System.Action EndCallBack;

    public void StartAnimation()
    {
        // Destroys cards from an earlier run so repeated calls don't stack clones.
        foreach (var item in model_list)
            Destroy(item.self);
        model_list.Clear();

        // Clamps the day so it never exceeds period_count before it indexes reward; the clamped
        // value is written back into the stored data.
        if (data_.login_count > data_.period_count)
            data_.login_count = data_.period_count;

        var data_list = data_.reward[data_.login_count];
        foreach (var i in data_list)
        {
            // Clones start inactive and are switched on by a callback inside the intro sequence.
            var model = new CardItem(addClone(item_parent, item_template));
            int type = i.item_type;
            int id = i.masters_id;
            model.onAsset(type, id, i.quantity);
            model_list.Add(model);
        }

        onFirstAnimation();
        // Resets the chain so the end of voice 1 starts voice 2 again.
        play_voice_index = 1;
        PlayVoice(1);
    }

    public void Clear()
    {
    }

    public void onSkip()
    {
        // Complete(true) jumps to the end and fires the callbacks it passes over, so the cards
        // still get activated and OnComplete moves the state to NEXT_VOICE.
        if (state == STATE.FIRST_ANIMATION)
            first_animation.Complete(true);
    }

    public void onTap()
    {
        if (state == STATE.NEXT_VOICE)
        {
            // Setting 3 before playing stops VoiceEndCallBack from queuing voice 2 once voice 1
            // ends.
            play_voice_index = 3;
            PlayVoice(3);
            state = STATE.NEXT_SCENE;
        }
        else if (state == STATE.NEXT_SCENE)
        {
            EndCallBack();
            return;
        }

    }

    /// <summary>
    /// Intro flow: FIRST_ANIMATION while the sequence runs, NEXT_VOICE after it, and NEXT_SCENE
    /// after the first tap; DISABLE is the default value.
    /// </summary>
    enum STATE
    {
        DISABLE,
        FIRST_ANIMATION,
        NEXT_VOICE,
        NEXT_SCENE,
    }

    [SerializeField]
    STATE state;

    void onFirstAnimation()
    {

        // Timeline: the header fills from 0 to 0.5 s, then pauses until 1.0 s. At 1.0 s the cards
        // are activated, and the tap fade (0.3 s) and every card text fade (0.5 s) start together,
        // because Join aligns each tween with the last appended step.
        first_animation = DOTween.Sequence();
        first_animation
            .OnStart(() =>
            {
                state = STATE.FIRST_ANIMATION;
            })
            .Append(onTweenerHeader(0.5f))
            .AppendInterval(0.5f)
            .AppendCallback(() =>
            {
                foreach (var item in model_list)
                    item.self.SetActive(true);
            })
            .Join(onTweenerTap(0.3f));

        foreach (var item in onTweenerItemText(model_list.ToArray(), 0.5f))
            first_animation.Join(item);

        first_animation.OnComplete(() =>
        {
            state = STATE.NEXT_VOICE;
        });

        first_animation.Play();
    }

    void PlayVoice(int index)
    {
        // Stops any running voice, including the tracked voice 1, so clips never overlap.
        Audio.SimpleAudioPlayer.Instance.StopDefaultVOICE();
        if (stop_check != null)
        {
            stop_check.Stop(false, true);
            stop_check = null;
        }

        string addString = string.Format("BounsCharacter{0}", char_index + 1);

        ChildrenAssetLoader l = new ChildrenAssetLoader();
        l.parentName = AssetBundleManager.LoadingDataResources ? AssetBundles.Utility.GetBundlePath(AssetBundles.Utility.PathList.BOUNSDATA) + addString : addString.ToLower();
        l.childrenName = string.Format("V_COM_{0}", index);
        l.LoadCompCallbackAudio = (_audio =>
        {
            var clip = _audio;
            // Only voice 1 is played with an end callback and tracked; voices 2 and 3 play as
            // one-shots.
            if (index != 1)
                Audio.SimpleAudioPlayer.Instance.PlayVoiceOneShot(clip, 1.0f);
            else
                stop_check = Audio.SimpleAudioPlayer.Instance.PlayVoice(clip, VoiceEndCallBack, 1.0f);
        });

        AssetBundleManager.Instance.LoadAssetStorage(l);

    }

    void VoiceEndCallBack(Audio.SimpleAudioSource playSource)
    {
        // Runs when voice 1 ends and follows it with voice 2, unless the closing tap already asked
        // for voice 3.
        if (play_voice_index != 3)
            PlayVoice(2);
    }

    DG.Tweening.Tweener onTweenerHeader(float duration)
    {

        // Tweens to 1 minus the current fill; after init sets it to 0, this fills from 0 to 1.
        var end_amount = 1.0f - header.fillAmount;
        return DOTween.To(
                () => header.fillAmount,
                (v) => header.fillAmount = v,
                end_amount,
                duration
            );
    }

    /// <summary>
    /// Builds three tweens meant to run together: a card flies from paths.Parent along the path
    /// while shrinking from scale 3 to 1 and spinning one full turn.
    /// </summary>
    DG.Tweening.Tweener[] onImageRollingAnimation(int index, RectTransform template, float duration)
    {

        var original_path = paths.Paths;
        // Each card's path is shifted down by 28 units per index; index 2, for example, moves
        // every point by -56 on y.
        var converted_path = original_path
            .Select(t => new Vector3(t.x, t.y + (index * -28), t.z))
            .ToArray();

        var rect = template.GetComponent<RectTransform>();
        rect.gameObject.SetActive(true);
        rect.position = paths.Parent;
        rect.localScale = new Vector3(3, 3, 3);
        rect.localRotation = Quaternion.identity;

        // SetRelative makes the path points offsets from the start position set above.
        var path_tween = rect.DOPath(converted_path, duration, PathType.CatmullRom)
            .SetEase(Ease.Linear)
            .SetRelative(true);

        var scale_tween = rect.DOScale(new Vector3(1, 1, 1), duration);
        // FastBeyond360 lets the tween make a full turn; a plain 360 target would otherwise match
        // the start rotation and produce no spin.
        var rotate_tween = rect.DORotate(new Vector3(0, 0, 360), duration, RotateMode.FastBeyond360);


        return new Tweener[] { path_tween, scale_tween, rotate_tween };

    }

    /// <summary>
    /// One alpha tween per card text, each ending at full opacity.
    /// </summary>
    Tweener[] onTweenerItemText(CardItem[] items, float duration)
    {

        var end_alpha = 1.0f;

        return items
            .Select(x => DOTween.ToAlpha(
                () => x.text.color,
                color => x.text.color = color,
                end_alpha,
                duration
            ))
            .ToArray();
    }

    Tweener onTweenerTap(float duration)
    {
        var tap = tap_button.GetComponent<UnityEngine.UI.Image>();
        // Targets 1 minus the current alpha, so from the alpha 0 set in init it fades to 1.
        var end_alpha = 1.0f - tap.color.a;

        // Raycasting is enabled when the fade starts, so the button only takes taps once it begins
        // to appear.
        return DOTween.ToAlpha(
            () => tap.color,
            color => tap.color = color,
            end_alpha,
            duration
        )
        .OnStart(() => tap.raycastTarget = true)
    ;
    }

    public void MoveingLoop(RectTransform obj, float duration)
    {

        // Rewinding first puts the object back at its starting position before the old loop is
        // killed, so the new loop does not start from an offset.
        if (move_loop != null && move_loop.IsActive())
        {
            move_loop.Rewind();
            move_loop.Kill();
        }
        var s = DOTween.Sequence();
        move_loop = s;
        // Moves up 5 and then back down 5 relative to the current position, each over duration
        // seconds, repeating forever through SetLoops(-1).
        s
            .Append(obj.DOMoveY(5, duration).SetRelative())
            .Append(obj.DOMoveY(-5, duration).SetRelative())
            .SetLoops(-1)
        ;
    }

    /// return NOT parent but first found component in parent GameObject
    static T FindChildComponent<T>(GameObject parent, string path) where T : class
    {
        var obj = parent.transform.FindChild(path);
        if (obj == null) return null;
        return obj.GetComponent<T>();
    }

    GameObject addClone(RectTransform parent, GameObject prefab)
    {
        var clone = Object.Instantiate(prefab);
        // worldPositionStays false keeps the prefab's local layout under the new parent.
        clone.transform.SetParent(parent, false);
        clone.SetActive(false);
        return clone;
    }
    GameObject[] addClones(int count, RectTransform parent, GameObject prefab)
    {
        // Calls addClone count times under the same parent.
        return Enumerable.Range(0, count)
            .Select(i => addClone(parent, prefab))
            .ToArray();
    }

}
