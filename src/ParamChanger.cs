/*
 * Cycles a UI selector through the ParamType values. For each type it shows the text set for that
 * type in changeImage. The chosen type goes to the callback stored by Init. When advancing, it
 * skips types that have no matching entry. Init runs ChangeValue once, so the callback gets the
 * starting type at once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Param changer.
/// </summary>
public class ParamChanger : MonoBehaviour {

	/// <summary>
	/// パラメータタイプ.
	/// </summary>
	public enum ParamType{
		Empty,          //なし-----
		Level,			//レベル
		Hp,				//HP
		Atk,			//攻撃力.
		Def,			//防御力.
		Vel,			//素早さ.
		FriendShip,		//フレンドシップ
		Overlap,		//所持数
	};
	
	public ParamType currentParam;            /// 現在のタイプ
	public Text stringText;              /// 表示テキスト

	public ParamChangerImage changeImage;

	/// タイプ変更時のコールバック.
	private Action<ParamChanger.ParamType> changeCallback;

	public void Init(Action<ParamChanger.ParamType> changeCallback)
	{
		this.changeCallback = changeCallback;
		ChangeValue();
	}

	/// <summary>
	/// 現在のタイプを取得.
	/// </summary>
	public ParamChanger.ParamType GetParmType(){
		return currentParam;
	}

	/// <summary>
	/// 現在のタイプを反映.
	/// </summary>
	public void SetParam(){
		ChangeValue();
		if(changeCallback != null) changeCallback(currentParam);
	}

	/// <summary>
	/// タイプを指定して反映.
	/// </summary>
	public void SetParam(ParamChanger.ParamType param){
		currentParam = param;
		SetParam();
	}
	
	/// <summary>
	/// 変更.
	/// </summary>
	public void OnChange(){
		Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
		// Adds one and wraps around. With eight values, Overlap (7) becomes (7+1) % 8 = 0, which
		// is Empty. ChangeValue then moves further on if that type has no entry.
		currentParam = (ParamChanger.ParamType)((((int)currentParam) + 1) % Enum.GetValues(typeof(ParamType)).Length);
		ChangeValue();
	}

	public void ChangeValue(){
		// Tries at most one full pass over the types. If no type has an entry, or changeImage is
		// null, the eight increments bring currentParam back to its starting value and the text is
		// left as it was.
		for(var i = Enum.GetValues(typeof(ParamType)).Length; i > 0;i--){
			var data = changeImage != null ? changeImage.data.Find(d => d.type == currentParam) : null;
			if(changeImage == null || data == null){
				currentParam = (ParamChanger.ParamType)((((int)currentParam) + 1) % Enum.GetValues(typeof(ParamType)).Length);
			}else{
				stringText.text = data.text;
				break;
			}
		}

		// Runs whether or not a matching entry was found.
		if(changeCallback != null) changeCallback(currentParam);
	}
}
