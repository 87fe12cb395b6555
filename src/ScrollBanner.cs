/*
 * Runs a banner carousel: each enable fetches the banners for the player's level, clones one
 * clickable element per banner from the prefab, parks them at the left position, centers the first
 * and starts the timer whose end advances the carousel in Update. Navigate slides the current
 * element off one side and brings its neighbor to the center, blocking further moves until both
 * slides report done. A click splits the banner target into a scene id and an optional parameter
 * and routes it through the gacha navigation button, an overlay transition, or the home navigation
 * button. Disabling destroys the clones.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using AW_GameInfoManager;

public class ScrollBanner : MonoBehaviour
{
    public SlideshowElement SlideshowElementPrefab;

    [SerializeField]
    private int waitAnimation = 0;
    
    public Transform CenterPosition;
    public Transform LeftPosition;
    public Transform RightPosition;
    
    [SerializeField]
    private BannerMarker bannerMarker;
    
    private List<SlideshowElement> elements = new List<SlideshowElement>();
    private Dictionary<SlideshowElement, int> markerRelation = new Dictionary<SlideshowElement, int>();
    
    private int index = 0;
    private int dot_index = 0;
    
    [SerializeField]
    private float RotationSpeed;

    private NavigateTo homeToggle_;
    private NavigateTo gashaToggle_;

    private ELMERIA.Util.DeltaTimer bannerTimer = new ELMERIA.Util.DeltaTimer();

    private void Awake()
    {
        // The template stays inactive; only clones made in Add are shown.
        SlideshowElementPrefab.gameObject.SetActive(false);
        //バナーからのナビゲート
        homeToggle_ = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 1").GetComponent<NavigateTo>();
        gashaToggle_ = GameObject.Find("_GAMEUI/Canvas/UISceneManager/Navigation bar/GameObject/Button 4").GetComponent<NavigateTo>();

    }

    protected void OnEnable()
    {
        index = 0;
        dot_index = 0;
        waitAnimation = 0;

        List<BannerData> banners = GameInfoManager.Instance.getBanner(UserStatusManager.Instance.UserStatusModel.Level);
        if (banners == null) return;

        foreach (BannerData banner in banners)
        {
            AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();
            loader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.AddArmorBanner);
            loader.childrenName = banner.file_name;
            Sprite sprite = new Sprite();
            loader.LoadCompCallbackSprite = (Sprite asset) => {
                sprite = asset;
            };
            AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);

            Add(banner, sprite, (BannerData curbanner) => {
                // Target format is a scene id, optionally followed by a semicolon and a parameter:
                // "5;x" gives target 5 and param "x", "5" gives an empty param, and a non-numeric
                // id makes Convert.ToInt32 throw.
                string[] parameters = curbanner.target.Split(';');
                int target = System.Convert.ToInt32(parameters[0]);
                string param = (parameters.Length > 1) ? parameters[1] : string.Empty;

                if (target == (int)UIScene.Id.Gacha)
                {
                    gashaToggle_.ToggleNavigateSwitchToggleFromScript(((UIScene.Id)target), null, true, param);
                }
                else if (UISceneManager.Instance.IsOverlay((UIScene.Id)target))
                {
                    UISceneManager.Instance.Transition((UIScene.Id)target, null, false, param);
                }
                else
                {
                    homeToggle_.ToggleNavigateSwitchToggleFromScript(((UIScene.Id)target), null, false, param);
                }
            })
                .transform.position = LeftPosition.position;
        }
        // Direction 0 places element 0 at the center without sound or animation.
        Navigate(0, false);
        bannerTimer.Set(0, 1, 6f, true);
    }

    private void OnDisable()
    {
        foreach (SlideshowElement e in elements)
        {
            GameObject.Destroy(e.gameObject);
        }
        elements.Clear();
    }


    public void Apply()
    {
        SlideshowElement[] elems = transform.GetComponentsInChildren<SlideshowElement>();

        foreach (var e in elems)
            e.Apply();
    }

    public GameObject Add(BannerData banner, Sprite sprite, System.Action<BannerData> onClick)
    {
        GameObject wrapper = Utils.CloneObject(SlideshowElementPrefab.gameObject, transform);
        wrapper.name = "BannerId " + banner.id;
        wrapper.SetActive(true);
        SlideshowElement newElement = wrapper.GetComponent<SlideshowElement>();
        newElement.GetComponent<Image>().sprite = sprite;

        Button button = wrapper.GetComponent<Button>();
        button.onClick.AddListener(() => onClick(banner));

        elements.Add(newElement);
        // Maps each element to its banner id so Navigate can tell bannerMarker which dot to
        // highlight.
        markerRelation.Add(newElement, banner.id);
        bannerMarker.Add(banner.id);

        return wrapper;
    }

    public bool IsControllable()
    {
        return waitAnimation <= 0;
    }

	void Update ()
    {
        // Navigate resets this timer, so a manual move restarts the auto-advance countdown.
        bannerTimer.Update(Time.deltaTime);
        if (bannerTimer.IsEnd())
        {
            Navigate(1, true);
            bannerTimer.Reset();
        }
	}

    public void Navigate(int direction, bool useSe = true)
    {
        if (!IsControllable())
            return;

        if (useSe)
        {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotSlide();
        }        

        bannerTimer.Reset();
        // Two because each of the two MoveTo completions subtracts one; IsControllable stays false
        // until both finish.
        waitAnimation = 2;
        // Each slide takes the inverse of RotationSpeed: a speed of 2 gives a period of 0.5.
        var period = 1/RotationSpeed;
        if (direction > 0)
        {
            elements[index].MoveTo(LeftPosition, period, () => { waitAnimation--; });
            index = GetNextIndex();
            // dot_index steps opposite to index: with three banners, index 0 and dot_index 0
            // become index 1 and dot_index 2.
            dot_index = GetPrevDotIndex();
            elements[index].transform.position = RightPosition.position;
            elements[index].MoveTo(CenterPosition, period, () => { waitAnimation--; });
        } else if (direction < 0)
        {
            elements[index].MoveTo(RightPosition, period, () => { waitAnimation--; });
            index = GetPrevIndex();
            dot_index = GetNextDotIndex();
            elements[index].transform.position = LeftPosition.position;
            elements[index].MoveTo(CenterPosition, period, () => { waitAnimation--; });
        } else
        {
            elements[index].gameObject.transform.position = CenterPosition.position;
            waitAnimation = 0;
        }

        bannerMarker.Hilite(markerRelation[elements[dot_index]]);
    }

    public void PressCenterPlaceholder()
    {
        // Triggers the click of whichever banner sits at the center; the implicit bool test skips
        // a missing Button.
        var button = elements[index].GetComponent<Button>();
        if (button) button.onClick.Invoke();
    }

    /// <summary>
    /// The left arrow advances forward and the right arrow goes back.
    /// </summary>
    public void OnClickLeftArrow()
    {
        Navigate(1, true);
    }

    public void OnClickRightArrow()
    {
        Navigate(-1, true);
    }

    /// <summary>
    /// The index helpers wrap at both ends: with three elements the next of 2 is 0 and the previous
    /// of 0 is 2.
    /// </summary>
    private int GetNextIndex()
    {
        return index + 1 >= elements.Count ? 0 : index + 1;
    }

    private int GetPrevIndex()
    {
        return index - 1 < 0 ? elements.Count - 1 : index - 1;
    }

    private int GetNextDotIndex()
    {
        return dot_index + 1 >= elements.Count ? 0 : dot_index + 1;
    }

    private int GetPrevDotIndex()
    {
        return dot_index - 1 < 0 ? elements.Count - 1 : dot_index - 1;
    }
}
