/*
 * Banner carousel for the tutorial. On enable, each banner_data entry becomes a BannerData whose
 * id and display_number are its position and whose target is the entry's id as text. For each one,
 * its sprite is requested and a clickable clone of the prefab is added and parked at the left
 * position; Navigate(0) then centers the first. Navigate slides the centered element out and a
 * neighbour in, counting running tweens in waitAnimation so further input is refused until both
 * finish. OnDisable destroys the clones, so each enable rebuilds them.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.UI;
using Pjfb.UserData;
using DG.Tweening;
using GameCore;
using Battle.Formula;
using AssetBundles;

namespace Tutorial
{
    public class TutorialScrollBanner : MonoBehaviour
    {
        public SlideshowElement SlideshowElementPrefab;
        public Transform CenterPosition;
        public Transform LeftPosition;
        public Transform RightPosition;
        /// <summary>
        /// Position in elements of the banner currently at the center.
        /// </summary>
        int index;

        List<SlideshowElement> elements = new List<SlideshowElement>();
        /// <summary>
        /// Maps each element to its banner id so Navigate can highlight the matching marker.
        /// </summary>
        Dictionary<SlideshowElement, int> markerRelation = new Dictionary<SlideshowElement, int>(); // SEに紐づくid管理用

        /// <summary>
        /// Number of slide tweens still running; Navigate refuses input while this is above zero.
        /// </summary>
        int waitAnimation;

        [SerializeField]
        BannerMarker bannerMarker;

        [SerializeField]
        float RotationSpeed;

        void Awake()
        {
            // The prefab is a hidden template; Add activates each clone.
            SlideshowElementPrefab.gameObject.SetActive(false);
        }

        protected void OnEnable()
        {
            index = 0;
            TutorialData tutorial_data = TutorialBootManager.Instance.tutorial_data;

            List<AW_GameInfoManager.BannerData> banners = new List<AW_GameInfoManager.BannerData>();
            for (int i = 0; i < tutorial_data.banner_data.Length; i++)
            {
                AW_GameInfoManager.BannerData bannerdata = new AW_GameInfoManager.BannerData();
                bannerdata.type = 1;
                // On tap, target is converted back to an int and used as a UIScene.Id, so an entry
                // with id 12 gets target "12" and transitions to scene id 12.
                bannerdata.target = tutorial_data.banner_data[i].id.ToString();
                bannerdata.file_name = tutorial_data.banner_data[i].file_name;
                bannerdata.display_number = i;
                bannerdata.id = i;

                banners.Add(bannerdata);
            }

            int bannerCount = banners.Count;
            foreach (var banner in banners)
            {
                ChildrenAssetLoader loader = new ChildrenAssetLoader();
                loader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.AddArmorBanner);
                loader.childrenName = banner.file_name;
                Sprite sprite = new Sprite();
                loader.LoadCompCallbackSprite = (asset) =>
                {
                    sprite = asset;
                };
                AssetBundleManager.Instance.LoadAssetStorage(loader);

                Add(banner, sprite, (b) =>
                {
                    // 画像クリック時の挙動
                    //　遷移先指定
                    int id = System.Convert.ToInt32(b.target);
                    //　遷移
                    UISceneManager.Instance.Transition((UIScene.Id)id);
                }).transform.position = LeftPosition.position;
            }

            // Centers element 0 without animation; this needs at least one banner, since
            // elements[0] is indexed.
            Navigate(0);
        }

        void OnDisable()
        {
            // Destroys the clones and empties elements so the next OnEnable starts from an empty
            // list.
            foreach (var element in elements)
            {
                Destroy(element.gameObject);
            }
            elements.Clear();
        }

        /// <summary>
        /// Copies each child element's sprite value into its Image's overrideSprite.
        /// </summary>
        public void Apply()
        {
            SlideshowElement[] slideshows = transform.GetComponentsInChildren<SlideshowElement>();
            foreach (var slideshow in slideshows)
            {
                slideshow.GetComponent<Image>().overrideSprite = slideshow.sprite.value;
            }
        }

        /// <summary>
        /// Clones the prefab under this transform and wires its button to pass this banner to
        /// onClick. It registers the element in elements and markerRelation and the banner id with
        /// bannerMarker, then returns the clone so the caller can position it.
        /// </summary>
        public GameObject Add(AW_GameInfoManager.BannerData banner, Sprite sprite, Action<AW_GameInfoManager.BannerData> onClick)
        {
            GameObject obj = Utils.CloneObject(SlideshowElementPrefab.gameObject, this.transform);
            obj.name = "BannerId " + banner.id;
            obj.SetActive(true);

            var element      = obj.GetComponent<SlideshowElement>();
            var image        = element.GetComponent<Image>();
            image.sprite     = sprite;
            var button       = obj.GetComponent<Button>();
            button.onClick.AddListener(() =>
           {
               onClick(banner);
           });
            elements.Add(element);
            markerRelation.Add(element, banner.id);
            bannerMarker.Add(banner.id);

            return obj;
        }

        public bool IsControllable()
        {
            return waitAnimation <= 0;
        }

        void Update()
        {
        }

        /// <summary>
        /// A negative direction moves the center element to the left and brings the next element
        /// (index+1, wrapping) in from the right. A positive direction does the mirror with the
        /// previous element. Zero snaps the current element to center and resets the counter. With
        /// 3 elements at index 2 and direction -1, element 2 slides left and index wraps to 0,
        /// which is placed at the right and slides to center. Each tween's callback decrements
        /// waitAnimation.
        /// </summary>
        public void Navigate( int direction )
        {
            // 操作不能時は終了
            if ( !IsControllable() ) { 
                return ;
            }

            const int WAIT_ANIMATIONS_ON_TRANSITION = 2; // アニメーションが入れ替わるためアニメーション数2
            waitAnimation          = WAIT_ANIMATIONS_ON_TRANSITION;

            // RotationSpeed is slides per second: a speed of 2 gives a duration of 0.5 seconds.
            float duration = 1 / RotationSpeed;

            if ( direction < 0 ) {
                elements[index].MoveTo( LeftPosition, duration, ()=>{
                    waitAnimation --;
                } );
                index = GetNextIndex ();
                elements[index].transform.position = RightPosition.position;
                elements[index].MoveTo( CenterPosition, duration, ()=>{
                    waitAnimation --;
                } );
            } else if ( direction > 0 ) {
                elements[index].MoveTo( RightPosition, duration, ()=>{
                    waitAnimation --;
                } );
                index = GetPrevIndex ();
                elements[index].transform.position = LeftPosition.position;
                elements[index].MoveTo( CenterPosition, duration, () => {
                    waitAnimation --;
                });
            } else {
                elements[index].gameObject.transform.position = CenterPosition.position;
                waitAnimation = 0;
            }

            bannerMarker.Hilite(markerRelation[elements[index]]);
        }

        //中央の位置にあるゲームオブジェクト配下にあるボタンを押す
        public void PressCenterPlaceholder()
        {
            // Invokes the centered element's button listeners as if it had been tapped, doing
            // nothing if it has no Button.
            var button = elements[index].GetComponent<Button>();
            if( button)
            {
                button.onClick.Invoke();
            }
        }

        /// <summary>
        /// The left arrow brings in the previous banner from the left; the right arrow brings in
        /// the next one from the right.
        /// </summary>
        public void OnClickLeftArrow()
        {
            Navigate(1);
        }

        public void OnClickRightArrow()
        {
            Navigate(-1);
        }

        /// <summary>
        /// Wraps past the last index back to 0.
        /// </summary>
        int GetNextIndex()
        {
            if (index + 1 >= elements.Count)
            {
                return 0;
            }

            return index + 1;
        }

        /// <summary>
        /// Wraps from 0 to the last index.
        /// </summary>
        int GetPrevIndex()
        {
            if (index - 1 < 0)
            {
                return elements.Count - 1;
            }

            return index - 1;
        }
    }
}
