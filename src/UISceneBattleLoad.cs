/*
 * Battle loading screen: Load stores the BattleLoadModel and starts the battle through the
 * controller, and each time the object is enabled a random tip from a JSON TextAsset is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// <see cref="UIScene"/> 抽象クラスを継承し、バトル画面の宣言を行うクラスです。
/// Inspectorから接続を行うため、Unity上で同時に使用するコンストラクタは使用できません。
/// </summary>
public class UISceneBattleLoad : UIScene
{
    public BattleLoadModel	model;
    public BattleLoadController	controller;

	 private string[] tips;
    /// <summary>
    /// Tips用 TextAsset JSON
    /// </summary>
    public TextAsset Tips;

    public Text TipsText;

    /// <summary>
    /// イベントデータ解析処理です。画面の読み込みなどに使います。
    /// </summary>
    public override void Load(IModel data)
    {
        this.model = (BattleLoadModel)data;

        this.controller.BattleStart(this.model);

    }

    void OnEnable()
    {
        InitTips();
        ShowRandomTip();
    }

    private void ShowRandomTip()
    {
        // Random.Range with int bounds excludes the maximum, so the index runs from 0 to Length-1;
        // an empty tips array throws IndexOutOfRangeException.
        this.TipsText.text = GameUtils.NormalizeCarriageReturns(this.tips[UnityEngine.Random.Range(0,this.tips.Length)]);
    }

    private void InitTips()
    {
        // The tips are parsed once and cached for later enables; the JSON must be an object with a
        // "tips" array of strings.
        if (this.tips != null)
            return;

        var rootData = FullSerializer.fsJsonParser.Parse(this.Tips.text);
        List<string> cTipList = new List<string>();
        foreach (FullSerializer.fsData d in rootData.AsDictionary["tips"].AsList)
        {
            cTipList.Add(d.AsString);
        }
        this.tips = cTipList.ToArray();
    }
}
