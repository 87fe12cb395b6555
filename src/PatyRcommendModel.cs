/*
 * Holds the recommend screen's callbacks, keyed by button. Each callback receives the recommend
 * type number and the attribute number, where 0 means none was highlighted.
 */
using System;
using System.Collections.Generic;
using AW_DataClasses.DeckDetail;
using AW_DataClasses.SearchConditions;


public class PatyRcommendModel : Model
{
    public Dictionary<ComponentLabel, Action<int, int>> callbacks;

    //カードおすすめモデルの作成
    public PatyRcommendModel(Dictionary<ComponentLabel, Action<int, int>> callbacks)
    {
        this.callbacks = callbacks;
    }

    public enum ComponentLabel
    {
        //OKボタン
        OkBt,

        //キャンセルボタン
        CancelBt,
    }
}
