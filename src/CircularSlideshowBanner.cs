/*
 * Builds a rotating banner carousel from the server's banner list and moves its elements between
 * left, top, right and hidden anchor points. OnEnable resets buffer from InitialBuffer, then for
 * each banner loads a sprite, clones the element prefab through Add and attaches a click handler
 * that turns the banner's target into a scene id and a parameter. Navigate tweens every element to
 * the anchor chosen by its slot and counts finished tweens in waitAnimation, so input is refused
 * until all of them land; NavigateFast places the elements instantly. markerRelation links each
 * added element to its banner id, so bannerMarker highlights the marker of whichever element
 * reaches the top slot.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using DG.Tweening;


public class CircularSlideshowBanner : CircularSlideshow
{
	// 演出中フラグ
	private int waitAnimation;

    /// <summary>
    /// Receives each banner id in Add and is told which id to highlight whenever an element takes
    /// slot 1.
    /// </summary>
    [SerializeField]
    private BannerMarker bannerMarker;

    // バナー画像
    [SerializeField]
    private Sprite[] debug_sprites;

    /// <summary>
    /// Invoked at the start of each Navigate and NavigateFast call that gets past the waitAnimation
    /// guard, before any element moves.
    /// </summary>
    private Action moveCallback;

    /// <summary>
    /// Optional timer that Navigate resets after every accepted move; it stays null unless SetTimer
    /// is called.
    /// </summary>
    private ELMERIA.Util.DeltaTimer timer;

    /// <summary>
    /// Navigation bar toggles for the five scenes that have one, looked up by hierarchy path in
    /// OnEnable. A null entry makes TransitionScene_ fall back to a plain UISceneManager
    /// transition.
    /// </summary>
    private NavigateTo homeToggle_;
    private NavigateTo partyToggle_;
    private NavigateTo addArmorToggle_;
    private NavigateTo gashaToggle_;
    private NavigateTo shopToggle_;

    /// <summary>
    /// バナーはマスクIDでマーカーの表示非表示をするため、リレーションしておく
    /// </summary>
    private Dictionary<SlideshowElement, int> markerRelation = new Dictionary<SlideshowElement, int>();

    /// <summary>
    /// Runs each time the component is enabled and rebuilds the carousel from scratch; OnDisable
    /// destroys what it built.
    /// </summary>
    protected void OnEnable()
    {
        GameObject obj = null;

        // Each lookup runs only while its field is still null, so a toggle that was found is kept
        // across disable and enable, and a missing object just leaves the field null.
        if (homeToggle_ == null)
        {
            obj = null;
            obj = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 1");
            if (obj != null)
            {
                homeToggle_ = obj.GetComponent<NavigateTo>();
            }
        }
        if (partyToggle_ == null)
        {
            obj = null;
            obj = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 2");
            if (obj != null)
            {
                partyToggle_ = obj.GetComponent<NavigateTo>();
            }
        }
        if (addArmorToggle_ == null)
        {
            obj = null;
            obj = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 3");
            if (obj != null)
            {
                addArmorToggle_ = obj.GetComponent<NavigateTo>();
            }
        }
        if (gashaToggle_ == null)
        {
            obj = null;
            obj = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 4");
            if (obj != null)
            {
                gashaToggle_ = obj.GetComponent<NavigateTo>();
            }
        }
        if (shopToggle_ == null)
        {
            obj = null;
            obj = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 5");
            if (obj != null)
            {
                shopToggle_ = obj.GetComponent<NavigateTo>();
            }
        }

        //初期化
        buffer = (SlideshowElement[])InitialBuffer.Clone();
        // Reset together with buffer, so the first NavigateFast(0) computes every slot from a
        // fresh index rather than the one left from the previous enable.
        index = 1;

        {
        	List<AW_GameInfoManager.BannerData> banners = AW_GameInfoManager.GameInfoManager.Instance.getBanner(UserStatusManager.Instance.UserStatusModel.Level);
        	// With no banner list, OnEnable returns here and skips the first NavigateFast, leaving
        	// buffer as the cloned InitialBuffer.
        	if (banners == null)
        	{
        		return;
        	}
        	int imageNumber = banners.Count;
        	foreach (var banner in banners) {
        		Debug.Log("sprite load  = " + banner.file_name);

	            AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();
			    loader.parentName   = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.MyPageBunner);
			    loader.childrenName = banner.file_name;

			    // The completion callback writes the loaded asset into this local, which is then
			    // passed to Add below.
			    Sprite sprite = new Sprite();
			    loader.LoadCompCallbackSprite = (asset) =>
			    {
			        sprite = asset;
			    };
			    AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);

        	    // The click handler reads the banner's target as "sceneId;param". For example,
        	    // "5;abc" gives scene id 5 and param "abc", while "5" alone gives an empty param.
        	    // A non-numeric first part makes Convert.ToInt32 throw FormatException.
        	    Add(banner, sprite, (b)=>{
                    string[] words = b.target.Split(';');
                    int id = System.Convert.ToInt32(words[0]);
                    UIScene.Id sceneId = (UIScene.Id)id;
                    string param = words.Length > 1 ? words[1] : string.Empty;

                    // Scenes that have a navigation bar button go through the matching toggle by
                    // way of TransitionScene_; any other scene id goes straight to UISceneManager.
                    switch (sceneId)
                    {
                        case UIScene.Id.Main:
                            TransitionScene_(sceneId, param, homeToggle_);
                            break;
                        case UIScene.Id.PartyFormation:
                            TransitionScene_(sceneId, param, partyToggle_);
                            break;
                        case UIScene.Id.AddArmor:
                            TransitionScene_(sceneId, param, addArmorToggle_);
                            break;
                        case UIScene.Id.Gacha:
                            TransitionScene_(sceneId, param, gashaToggle_);
                            break;
                        case UIScene.Id.Shop:
                            TransitionScene_(sceneId, param, shopToggle_);
                            break;
                        default:
                            UISceneManager.Instance.Transition(sceneId, null, true, param);
                            break;
                    }
                });
        	}
        }

        // RotationSpeed is saved, raised and restored around the first NavigateFast(0).
        // waitAnimation is zeroed first so that IsControllable does not refuse the call.
        var working = RotationSpeed;
        RotationSpeed = 99999f;
        waitAnimation = 0;

        NavigateFast(0);

        RotationSpeed = working;
    }

    /// <summary>
    /// Uses the navigation toggle's scripted switch when the toggle was found; otherwise it
    /// transitions through UISceneManager with the same scene id and param.
    /// </summary>
    private void TransitionScene_(UIScene.Id id, string param, NavigateTo navigateTo)
    {
        if (navigateTo != null)
        {
            navigateTo.ToggleNavigateSwitchToggleFromScript(id, null, true, param, true);
        }
        else
        {
            UISceneManager.Instance.Transition(id, null, true, param);
        }
    }

    /// <summary>
    /// Destroys the GameObject of every non-null element in buffer and clears markerRelation, so
    /// the next OnEnable can register new elements without duplicate keys.
    /// </summary>
    private void OnDisable()
    {
        //破棄
        if (buffer == null) {
            return;
        }

        // An exception stops the loop for the remaining elements, but it is caught, so
        // markerRelation is still cleared.
        try {
	        foreach (SlideshowElement o in buffer) {
	            if (o != null) {
	                Destroy(o.gameObject);
	            }
	        }
        } catch (Exception) {
		}

        markerRelation.Clear();
    }

    /// <summary>
    /// Calls Apply on each SlideshowElement below this transform. GetComponentsInChildren with no
    /// argument skips inactive objects.
    /// </summary>
    public void Apply()
    {
        SlideshowElement[] elms = transform.GetComponentsInChildren<SlideshowElement>();

        foreach(var e in elms)
        {
            e.Apply();
        }
    }

    /// <summary>
    /// Clones the element prefab under this transform, shows the sprite and wires the button to
    /// call onClick with this banner. It then appends the element to the end of buffer and records
    /// its banner id in markerRelation and bannerMarker.
    /// </summary>
    public void Add(AW_GameInfoManager.BannerData banner,Sprite sprite, Action<AW_GameInfoManager.BannerData> onClick)
    {
        GameObject obj = Utils.CloneObject(SlideshowElementPrefab.gameObject, transform, false, false);

        obj.name = "BannerId " + banner.id;
        obj.SetActive(true);
        SlideshowElement slideshowElement = obj.GetComponent<SlideshowElement>();
        slideshowElement.GetComponent<Image>().sprite = sprite;
        Button btn = obj.GetComponent<Button>();

        btn.onClick.AddListener(() => { onClick(banner); });
        
        // 一度配列を挿入して終了する
        List<SlideshowElement> buffers = new List<SlideshowElement>(buffer);
        // buffer is an array, so each Add copies it into a list, appends the element and rebuilds
        // the array.
        buffers.Add(slideshowElement);
        buffer = buffers.ToArray(); 

        // バナー表示携帯を格納しておく
        markerRelation.Add(slideshowElement, banner.id);
        bannerMarker.Add(banner.id);
    }

    /// <summary>
    /// The field holds the object that the caller's variable referred to at the time of the call;
    /// reassigning that variable later does not change the field.
    /// </summary>
    public void SetTimer(ref ELMERIA.Util.DeltaTimer dt)
    {
        timer = dt;
    }

    // コントローラの入力を受け付けるかどうか
    public bool IsControllable()
    {
        return waitAnimation <= 0;
    }


	public void SetMoveCallback(Action moveCallback)
	{
		this.moveCallback = moveCallback;
	}

    // 移動
    public override void Navigate(int direction)
    {
        // Refused while an earlier move is still animating, so ignored input plays no sound, fires
        // no callback and leaves the index unchanged.
        if (IsControllable() == false)
        {
            return;
        }

		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide();


		if(this.moveCallback != null)
		{
			this.moveCallback();
		}


        // Each element's MoveTo completion subtracts one. The three-element wrap case chains two
        // moves and subtracts only in the second, so the count still falls by exactly one per
        // element.
        waitAnimation = buffer.Length;

        float step = 0;

        // Direction 0 keeps step at 0, so every element moves to its anchor with zero duration.
        // Any other direction uses 1/RotationSpeed, e.g. RotationSpeed 4 gives 0.25 per move.
        if (direction != 0)
        {
            step = 1f / RotationSpeed;
        }



        // Slot j = Mod(index - i) decides each element's anchor: 1 is TopPosition, 2 is
        // RightPosition, 0 is LeftPosition, and any other value moves the element to
        // HiddenPosition and hides it.
        this.index = Mod(this.index + direction);
        for (int i = 0; i < buffer.Length; i++)
        {
            SlideshowElement element = buffer[i];
            int j = Mod(this.index - i);

            // The element entering slot 1 must have been registered through Add, because the
            // markerRelation indexer throws KeyNotFoundException for an element it does not hold.
            if (j == 1) {
                element.Hilite(1f / RotationSpeed);

                // バナーマーカーをハイライトさせる
                bannerMarker.Hilite(markerRelation[element]);
            }
            else
            {
                element.Lowlite(1f / RotationSpeed);
            }

            if (element != null)
            {
                if (j == 1)
                {
                    element.Show();
                    element.MoveTo(this.TopPosition, step, () => { waitAnimation--; });
                }
                else if (j == 2)
                {
                    element.Show();
                    // 3つだけの特色で左矢印の場合に巻き回っている演出に見えないので非表示を挟んでいる
                    if (buffer.Length == 3 && direction < 0)
                    {
                        // Splitting step in half keeps the total duration the same: with step
                        // 0.25, the element takes 0.125 to reach HiddenPosition and another 0.125
                        // to reach RightPosition.
                        element.MoveTo(this.HiddenPosition, step / 2, () => {
                            element.MoveTo(this.RightPosition, step / 2, () => { waitAnimation--; });
                        });
                    }
                    else
                    {
                        element.MoveTo(this.RightPosition, step, () => { waitAnimation--; });
                    }
                }
                else if (j == 0)
                {
                    element.Show();
                    // 3つだけの特色で右矢印の場合に巻き回っている演出に見えないので非表示を挟んでいる
                    if (buffer.Length == 3 && direction > 0)
                    {
                        element.MoveTo(this.HiddenPosition, step / 2, () => {
                            element.MoveTo(this.LeftPosition, step / 2, () => { waitAnimation--; });
                        });
                    }
                    else
                    {
                        element.MoveTo(this.LeftPosition, step, () => { waitAnimation--; });
                    }
                }
                else
                {
                    // Hide runs in the completion callback, only after the move to HiddenPosition
                    // has finished.
                    element.MoveTo(this.HiddenPosition, step, () => { element.Hide(); waitAnimation--; });
                }
            }
        }

        // When a timer is set, it restarts after every accepted move, including moves with
        // direction 0.
        if (timer != null)
        {
            timer.Reset();
        }
    }

    /// <summary>
    /// Uses the same slot rules as Navigate, but snaps each element's position and localScale to
    /// its anchor at once and sets the highlight with liteFast instead of a tween. It plays no
    /// sound, does not reset the timer, and brings waitAnimation back to zero within the same call.
    /// </summary>
    public void NavigateFast(int direction)
    {
        if (IsControllable() == false)
        {
            return;
        }

        if (this.moveCallback != null)
        {
            this.moveCallback();
        }


        waitAnimation = buffer.Length;

        float step = 0;

        this.index = Mod(this.index + direction);
        for (int i = 0; i < buffer.Length; i++)
        {
            SlideshowElement element = buffer[i];
            int j = Mod(this.index - i);

            if (j == 1) {
                element.liteFast(true);

                // バナーマーカーをハイライトさせる
                bannerMarker.Hilite(markerRelation[element]);
            }
            else
            {
                element.liteFast(false);
            }

            if (element != null)
            {
                if (j == 1)
                {
                    element.Show();
                    element.transform.position = this.TopPosition.position;
                    element.transform.localScale = this.TopPosition.localScale;

                    waitAnimation--;
                }
                else if (j == 2)
                {
                    element.Show();
                    element.transform.position = this.RightPosition.position;
                    element.transform.localScale = this.RightPosition.localScale;

                    waitAnimation--;
                }
                else if (j == 0)
                {
                    element.Show();
                    element.transform.position = this.LeftPosition.position;
                    element.transform.localScale = this.LeftPosition.localScale;

                    waitAnimation--;
                }
                else
                {
                    element.transform.position = this.HiddenPosition.position;
                    element.transform.localScale = this.HiddenPosition.localScale;
                    element.Hide();

                    waitAnimation--;
                }
            }
        }
    }

    /// <summary>
    /// 写真をタップしたかのように遷移先に飛ぶ
    /// </summary>
    public void PressTopPlaceholder()
    {
        SlideshowElement top = null;

        // Looks for the element whose world position equals TopPosition; Unity's Vector3 equality
        // allows a tiny tolerance. While elements are mid-tween none may match, and the method
        // then does nothing.
        foreach(var element in this.buffer)
        {
            if(element.transform.position == this.TopPosition.position)
            {
                top = element;
                break;
            }
        }

        if (top == null)
            return;

        Button btn = top.GetComponent<Button>();

        // Invoking onClick runs the listener added in Add, so the same transition happens as with
        // a real tap.
        if (btn)
        {
            btn.onClick.Invoke();
        }
    }
}
