/*
 * One deck slot: Display records the slot number and loads the card portrait and EA button sprites
 * through the asset bundle manager. Taps on the portrait or the button raise events that the party
 * formation scene listens to.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialDeckCardView : MonoBehaviour
{
		public Image Portrait;
		public Image Placeholder;
		public Image button;
		public int slot;
	
		private UnityEngine.Events.UnityEvent onPortraitSelection;
		/// <summary>
		/// Created on first access, so listeners can be added before any tap has happened.
		/// </summary>
		public UnityEngine.Events.UnityEvent OnPortraitSelection {
				get {
						if (onPortraitSelection == null) {
								onPortraitSelection = new UnityEngine.Events.UnityEvent ();
						}
						return onPortraitSelection;
				}
		}
	
		private UnityEngine.Events.UnityEvent onButtonSelection;
		public UnityEngine.Events.UnityEvent OnButtonSelection {
				get {
						if (onButtonSelection == null) {
								onButtonSelection = new UnityEngine.Events.UnityEvent ();
						}
						return onButtonSelection;
				}
		}

		public void Display (int card_masters_id, int ea_masters_id, int slot, bool non_select = false)
		{

				this.slot = slot;
				string path;
				// An id of 0 or below shows the placeholder instead; the empty-card sprite is
				// loaded into it only when non_select is set.
				if (card_masters_id > 0) {


						Portrait.gameObject.SetActive (true);
						if (Placeholder != null) {
								Placeholder.gameObject.SetActive (false);
						}
						string cardPath = CardPaths.WholeCard (card_masters_id);
						var portraitLoader = new AssetBundles.ChildrenAssetLoader ();

						portraitLoader.parentName = AssetBundles.Utility.GetBundlePath (AssetBundles.Utility.PathList.CARD_PATH);

						if (non_select) {
								Portrait.gameObject.GetComponent<Button> ().interactable = false;
						}
						// The sprite is set once the bundle arrives; if the card is missing from
						// the bundle, the not-found sprite is used instead.
						portraitLoader.LoadCompCallbackAssetBundle = (bundle) => {
								var card = bundle.LoadSprite (cardPath);
								if (card) {
										Portrait.sprite = card;
								} else {
										Portrait.sprite = bundle.LoadSprite (CardPaths.CardNotFound ());
								}
						};
						AssetBundles.AssetBundleManager.Instance.LoadAssetStorage (portraitLoader);
				} else {

						if (Placeholder != null) {
								Portrait.gameObject.SetActive (false);
								Placeholder.gameObject.SetActive (true);
								if (non_select) {
										var NotFileLoader = new AssetBundles.ChildrenAssetLoader ();
										NotFileLoader.parentName = AssetBundles.Utility.GetBundlePath (AssetBundles.Utility.PathList.CARD_PATH);

										NotFileLoader.childrenName = CardPaths.CardEmpty ();
										NotFileLoader.LoadCompCallbackSprite = (notFile) => {
												if (notFile) {
														Placeholder.sprite = notFile;
												}
												if (non_select) {
														Placeholder.gameObject.GetComponent<Button> ().interactable = false;
												}
										};
										AssetBundles.AssetBundleManager.Instance.LoadAssetAsyncStorage(NotFileLoader);
								}

						}
				}                               

				// Without a button image the EA sprite is not loaded at all, for filled and empty
				// slots alike.
				if (button == null) {
						return;
				}
				if (non_select) {
						button.gameObject.GetComponent<Button> ().interactable = false;
				}
				// The EA sprite is looked up even when the id is 0; a missing sprite falls back to
				// the "no" sprite when non_select is set and to the "empty" sprite otherwise.
				path = CardPaths.EnhancedArmor (ea_masters_id, true);
				var buttonLoader = new AssetBundles.ChildrenAssetLoader ();
				buttonLoader.parentName = AssetBundles.Utility.GetBundleName (AssetBundles.Utility.BundleList.Enhancedarmor);
				buttonLoader.LoadCompCallbackAssetBundle = (bundle) => {
						var armor = bundle.LoadSprite (path);
						if (armor) {
								button.sprite = armor;
						} else {
								button.sprite = non_select ? bundle.LoadSprite (CardPaths.EnhancedArmorNo ()) : bundle.LoadSprite (CardPaths.EnhancedArmorEmpty ());
						}
				};
				AssetBundles.AssetBundleManager.Instance.LoadAssetStorage (buttonLoader);
		}

		public void OnCardTap ()
		{
				OnPortraitSelection.Invoke ();
		}

		public void OnButtonTap ()
		{
				OnButtonSelection.Invoke ();
		}
}
