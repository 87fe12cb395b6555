/*
 * Passes an InputField's text through Utility.SurrogateToSquare and cuts it to at most length
 * characters, finding the field on this GameObject when it is unset.
 */
namespace AssetBundles
{
	using UnityEngine;
	using UnityEngine.UI;

	public class SurrogateToSquare : MonoBehaviour
	{
		public InputField text;
		public int length = 10;

		public void ValueChangeSquare()
		{
			if (this.text == null)
			{
				this.text = this.GetComponent<InputField>();
			}
			string txt = Utility.SurrogateToSquare(this.text.text);
			this.text.text = txt.Substring(0, Mathf.Min(txt.Length, this.length));
			return;
		}
	}
}
