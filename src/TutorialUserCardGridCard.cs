using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Class to handle card selection inside flyouts, users card grid, etc
/// </summary>
public class TutorialUserCardGridCard : MonoBehaviour
{
		[SerializeField]
		protected Image Portrait;
		[SerializeField]
		protected Button Trigger;
		[SerializeField]
		protected Image SelectFrame;
		[SerializeField]
		protected GameObject sub;
		[SerializeField]
		protected GameObject main;
	
		public OnTapEvent onTap = new OnTapEvent ();

		public enum DispType
		{
				None,
				Main,
				Sub
		}
		/// <summary>
		/// Loads the card portrait and shows the main/sub marker
		/// </summary>
		/// <param name="card_id">card id</param>
		/// <param name="flg">main/sub display type</param>
		/// <param name="gray">disable the card trigger</param>
		public void Display (
				int card_id,
				DispType flg,
				bool gray = true
		)
		{
				var portraitLoader = new AssetBundles.ChildrenAssetLoader ();
				portraitLoader.parentName = AssetBundles.Utility.GetBundlePath (AssetBundles.Utility.PathList.CARD_PATH);
				portraitLoader.childrenName = PortraitPath (card_id);
				portraitLoader.LoadCompCallbackSprite = (asset) => {
						if (asset) {
								Portrait.sprite = asset;
						}
				};
				AssetBundles.AssetBundleManager.Instance.LoadAssetStorage (portraitLoader);
				switch (flg) {
				case DispType.Main:
						SetMain ();
						break;
				case DispType.Sub:
						SetSub ();
						break;
				default:
						UnSetMainSub ();
						break;
				}
				if (gray) {
						SetGray ();
				}
		}

		public string PortraitPath (int card_id)
		{
				return CardPaths.WholeCard (card_id);
		}

		/// <summary>
		/// Sets the main.
		/// </summary>
		private void SetMain ()
		{
				if (main != null) {
						main.SetActive (true);
				}
				if (sub != null) {
						sub.SetActive (false);
				}
		}
		/// <summary>
		/// Sets the sub.
		/// </summary>
		private void SetSub ()
		{
				if (main != null) {
						main.SetActive (false);
				}
				if (sub != null) {
						sub.SetActive (true);
				}
		}
		/// <summary>
		/// UnSets the main sub.
		/// </summary>
		private void UnSetMainSub ()
		{
				if (main != null) {
						main.SetActive (false);
				}
				if (sub != null) {
						sub.SetActive (false);
				}
		}
		/// <summary>
		/// Resets the gray and top state.
		/// </summary>
		public void ResetGrayTop ()
		{
				if (SelectFrame != null) {
						SelectFrame.gameObject.SetActive (false);
				}
				Trigger.interactable = true;
		}
		/// <summary>
		/// Sets the top.
		/// </summary>
		public virtual void SetTop ()
		{
				if (SelectFrame != null) {
						SelectFrame.gameObject.SetActive (true);
				}
		}
		/// <summary>
		/// Sets the gray.
		/// </summary>
		public virtual void SetGray ()
		{
				Trigger.interactable = false;
		}
		/// <summary>
		/// Raises the card tap event.
		/// </summary>
		public void onCardTap ()
		{
				onTap.Invoke ();
		}

		public class OnTapEvent: UnityEngine.Events.UnityEvent
		{
		}
}
