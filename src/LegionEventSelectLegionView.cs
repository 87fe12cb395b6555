using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// レギオン選択確認View
/// </summary>
public class LegionEventSelectLegionView : MonoBehaviour
{
	/// <summary>選択しているレギオン名</summary>
	public Text legion_name;
	/// <summary>OKボタン</summary>
	public Button OkButton;
	/// <summary>キャンセルボタン</summary>
	public Button CancelButton;

	/// <summary>
	/// 選択しているレギオン名
	/// </summary>
	/// <param name="name">レギオン名</param>
	public void Display(string name)
	{
		legion_name.text = string.Format("本当に「{0}」に\nはいりますか？", name);
	}
}
