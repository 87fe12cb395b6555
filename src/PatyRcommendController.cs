/*
 * Reads which status and attribute banners are highlighted and passes both as numbers to callbacks
 * supplied in the model. OK calls the OkBt callback; Cancel calls the CancelBt callback and then
 * goes back.
 */
using UnityEngine;
using UnityEngine.UI;
using QuavoVio;
using AW_DataClasses.DeckCreate;

public class PatyRcommendController : Controller<PatyRcommendModel>
{
    [SerializeField] private UIStyleBannerApplyer statusHp;

    [SerializeField] private UIStyleBannerApplyer statusAttack;

    [SerializeField] private UIStyleBannerApplyer statusDefence;

    [SerializeField] private UIStyleBannerApplyer statusAgirity;

    [SerializeField] private UIStyleBannerApplyer attributeBalance;

    [SerializeField] private UIStyleBannerApplyer attributeAttack;

    [SerializeField] private UIStyleBannerApplyer attributeDefence;

    [SerializeField] private UIStyleBannerApplyer attributeTechnical;

    [SerializeField] private UIStyleBannerApplyer attributeSupport;

    [SerializeField] private UIStyleBannerApplyer attributeJamming;

    //おすすめ画面モデル
    private PatyRcommendModel model;

    //おすすめ画面に値渡す
    public override void Dispatch(PatyRcommendModel data)
    {
        this.model = data;
    }

    //OKボタン
    public void OnOk()
    {
        // Without an OkBt callback, OK does nothing, not even play a sound.
        if (this.model.callbacks.ContainsKey(PatyRcommendModel.ComponentLabel.OkBt))
        {
            Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotOkButton();
            this.model.callbacks[PatyRcommendModel.ComponentLabel.OkBt](__getRecommendType(), __getAttribute());
        }
    }

    //キャンセルボタン
    public void OnCancel()
    {
        Audio.SystemSeAudioHandler.Instance.PlaySystemSeOneshotCancelButton();
        if (this.model.callbacks.ContainsKey(PatyRcommendModel.ComponentLabel.CancelBt))
        {
            this.model.callbacks[PatyRcommendModel.ComponentLabel.CancelBt](__getRecommendType(), __getAttribute());
        }

        // Goes back whether or not a CancelBt callback was supplied.
        UISceneManager.Instance.Back();
    }
    //属性格納点
    private int __getAttribute()
    {
        // Returns 0 when no attribute banner is highlighted. The checks run in order, so with
        // several highlighted the last one wins; Balance plus Jamming gives 6.
        int attribute = 0; 
        if (this.attributeBalance.Hilite)
        {
            attribute = 1;
        }
        if (this.attributeAttack.Hilite)
        {
            attribute = 2;
        }
        if (this.attributeDefence.Hilite)
        {
            attribute = 3;
        }
        if (this.attributeTechnical.Hilite)
        {
            attribute = 4;
        }
        if (this.attributeSupport.Hilite)
        {
            attribute = 5;
        }
        if (this.attributeJamming.Hilite)
        {
            attribute = 6;
        }
        return attribute;
    }

    //ステータス格納点
    private int __getRecommendType()
    {
        // Returns 0 when none is highlighted, otherwise HP 1, Attack 2, Defence 3, Agirity 4, with
        // the last highlighted one winning.
        int status = 0;
        if (this.statusHp.Hilite)
        {
            status = 1;
        }
        if (this.statusAttack.Hilite)
        {
            status = 2;
        }
        if (this.statusDefence.Hilite)
        {
            status = 3;
        }
        if (this.statusAgirity.Hilite)
        {
            status = 4;
        }
        return status;
    }
}
