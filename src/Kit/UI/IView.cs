using UnityEngine;

namespace Kit.UI {
	///<summary>
	/// Viewインターフェース
	///</summary>
	public interface IView {

		/// <summary>
		/// 自身のRectTransformリファレンス.
		/// </summary>
		/// <value>RectTransform.</value>
		RectTransform rectTransform { get; set;}

	}
}
