/*
 * Builds a tutorial banner carousel from the tutorial data each time the component is enabled, and
 * tears it down when it is disabled. OnEnable copies the initial element buffer, turns each
 * tutorial banner entry into a BannerData, asks the asset bundle manager for its sprite and passes
 * it to Add. Add clones the element prefab, appends it to buffer and records its id in
 * markerRelation and bannerMarker. Navigate moves the elements among the left, top, right and
 * hidden positions, and waitAnimation counts the moves still running so that input is refused
 * until they finish. PressTopPlaceholder finds the element at the top position and fires its
 * button.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;//DictionaryはSystem
using DG.Tweening;

namespace Tutorial
{
	public class TutorialCircularSlideshowBanner : CircularSlideshow
	{
		/// <summary>
		/// Count of element moves still running. Navigate sets it to buffer.Length and each MoveTo
		/// completion callback lowers it by one, so IsControllable turns true only after every move
		/// has finished.
		/// </summary>
		private int waitAnimation = 0;
		/// <summary>
		/// Maps each element created by Add to its banner id, so Navigate can highlight the
		/// matching marker.
		/// </summary>
		private Dictionary<SlideshowElement,int> markerRelation = new Dictionary<SlideshowElement, int>();

		[SerializeField]
		private BannerMarker bannerMarker = null;

		[SerializeField]
		private Sprite[] debug_sprites;

		protected void OnEnable()
		{
			// With no boot manager, setup is skipped and buffer is left as it was.
			if (TutorialBootManager.Instance == null) //MSS2020-283 ログイン時にCircularが呼び出されているかどうか
				return;

			// Works on a copy so that the Add calls grow the copy and not InitialBuffer. Navigate
			// treats slot 1 as the top position.
			buffer = (SlideshowElement[])InitialBuffer.Clone();
			index = 1;
			var tdata = TutorialBootManager.Instance.tutorial_data;
            List<AW_GameInfoManager.BannerData> bannerLists = new List<AW_GameInfoManager.BannerData>();
			for (int i = 0; i < tdata.banner_data.Length; i++)
			{
				AW_GameInfoManager.BannerData banner;

				banner = new AW_GameInfoManager.BannerData();
				banner.type = 1;
				// target keeps the tutorial scene id as text. The click handler turns it back with
				// Convert.ToInt32 and casts it to TutorialUIScene.Id.
				banner.target = tdata.banner_data[i].id.ToString();
				banner.file_name = tdata.banner_data[i].file_name;
				// display_number and id are both the array position, so the first banner gets id 0
				// and marker 0.
				banner.display_number = i;
				banner.id = i;

				bannerLists.Add(banner);
			}

			//MSS2020-283 ログインからMyPageに移動した時にここを通っていないと思われるパターンあり
			var BannerCount = bannerLists.Count;
			foreach (var banner in bannerLists)
			{
                UnityEngine.Debug.Log("sprite load  = " + banner.file_name);

                AssetBundles.ChildrenAssetLoader loader = new AssetBundles.ChildrenAssetLoader();
                loader.parentName = AssetBundles.Utility.GetBundleName(AssetBundles.Utility.BundleList.MyPageBunner);
                loader.childrenName = banner.file_name;
                Sprite sprite = new Sprite();

                loader.LoadCompCallbackSprite = (asset) =>
                {
                    sprite = asset;
                };

                AssetBundles.AssetBundleManager.Instance.LoadAssetStorage(loader);

				Add(banner, sprite, (b) =>
				{
                    int storyNo = Convert.ToInt32(b.target);
                    TutorialUISceneManager.Instance.LocalTransition((TutorialUIScene.Id)storyNo, null, true);
                });
			}

			// Raising RotationSpeed makes the move duration 1/99999 s, so Navigate(0) snaps every
			// element into its slot almost at once. The stored speed is restored right after.
			float storedRotationSpeed = RotationSpeed;
			RotationSpeed = 99999f;
			// Clears any count left over from earlier tweens, because a non-zero count would make
			// Navigate return early.
			waitAnimation = 0;
			Navigate(0);
			RotationSpeed = storedRotationSpeed;
		}

		private void OnDisable()
		{
			if (buffer == null)
				return;

			// Destroys every element in buffer, including those that came from InitialBuffer, and
			// ignores any exception the loop throws.
			try
			{

				foreach (var v in buffer)
				{
					if (v != null)
					{
						Destroy(v.gameObject);
					}
				}

			}
			catch (Exception) { }

			// Cleared so that no entries point at destroyed elements before the next OnEnable adds
			// new ones.
			markerRelation.Clear();
		}

		public void Apply()
		{
			var ss = transform.GetComponentsInChildren<SlideshowElement>();
			foreach (var i in ss)
			{
				// Copies each child element's sprite.value into its Image's overrideSprite.
				i.GetComponent<Image>().overrideSprite = i.sprite.value;
			}
		}

		public void Add(AW_GameInfoManager.BannerData banner, Sprite sprite, Action<AW_GameInfoManager.BannerData> onClick)
		{
			var obj = Utils.CloneObject(SlideshowElementPrefab.gameObject, transform, false);
			obj.name = "BannerId " + banner.id;
			obj.SetActive(true);
			var ele = obj.GetComponent<SlideshowElement>();
			ele.GetComponent<Image>().sprite = sprite;
			var btn = obj.GetComponent<Button>();
			// The lambda captures banner, so a click passes that banner's data to onClick.
			btn.onClick.AddListener(() => onClick(banner));

			// Arrays have a fixed size, so buffer is rebuilt through a list with the new element
			// at the end.
			var tmp = new List<SlideshowElement>(buffer);
			tmp.Add(ele);
			buffer = tmp.ToArray();

			// Dictionary.Add throws if the same element is added twice.
			markerRelation.Add(ele, banner.id);
			bannerMarker.Add(banner.id);
		}

		public bool IsControllable()
		{
			return waitAnimation <= 0;
		}
		public override void Navigate(int direction)
		{
			if (!IsControllable())
				return;

			// Example: with 5 elements, waitAnimation starts at 5 and reaches 0 only after all
			// five move callbacks have run.
			waitAnimation = buffer.Length;
			float duration = 1f / RotationSpeed;
			index = Mod(index + direction);
			for (int i = 0; i < buffer.Length; i++)
			{
				var e = buffer[i];
				int index_ = Mod(index + i);
				// Slot 1 is the top position. Its element is highlighted and its banner id is
				// passed to bannerMarker.Hilite.
				if (index_ == 1)
				{
					e.Hilite(1f / RotationSpeed);
					bannerMarker.Hilite(markerRelation[e]);
				}
				else
				{
					e.Lowlite(1f / RotationSpeed);
				}

				if (e != null)
				{
					if (index_ == 1)
					{
						e.Show();
						e.MoveTo(TopPosition, duration, () => { waitAnimation--; });
					}
					else if (index_ == 2)
					{
						e.Show();
						// With exactly three elements, moving backward splits the move to the
						// right into two half-duration moves through HiddenPosition. The count is
						// lowered only after the second move.
						if (buffer.Length == 3 && direction < 0)
						{
							e.MoveTo(HiddenPosition, duration / 2, () => { e.MoveTo(RightPosition, duration / 2, () => { waitAnimation--; }); });
						}
						else
						{
							e.MoveTo(RightPosition, duration, () => { waitAnimation--; });
						}
					}
					else if (index_ == 0)
					{
						e.Show();
						if (buffer.Length == 3 && direction > 0)
						{
							e.MoveTo(HiddenPosition, duration / 2, () => { e.MoveTo(LeftPosition, duration / 2, () => { waitAnimation--; }); });
						}
						else
						{
							e.MoveTo(LeftPosition, duration, () => { waitAnimation--; });

						}
					}
					else
					{
						// Any slot other than 0, 1 or 2 moves to HiddenPosition and the element is
						// hidden when it arrives.
						e.MoveTo(HiddenPosition, duration, () => { e.Hide(); waitAnimation--; });
					}
				}
			}
		}
		public void PressTopPlaceholder()
		{
			// 実際のElement を求める
			SlideshowElement element = null;
			// Elements are matched by exact world-position equality, so an element still moving
			// toward TopPosition is not found and the method returns without doing anything.
			foreach (var e in buffer)
			{
				if (e.transform.position == TopPosition.position)
				{
					element = e;
					break;
				}
			}
			if (element == null)
				return;

			var button = element.GetComponent<Button>();
			// The push sound plays only when the element has a Button, just before its onClick
			// fires.
			if (button)
			{
				//SE再生
				Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotPushMenu();
				button.onClick.Invoke();
			}
		}
	}
}
