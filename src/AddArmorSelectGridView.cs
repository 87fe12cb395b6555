/*
 * Grid of enhanced armor cards whose small label shows either level or overlap count, chosen
 * through the ParamChanger; InitParamText hooks OnChangeParamText, which rewrites the label on
 * every current card.
 */
using UnityEngine;

public class AddArmorSelectGridView : GridViewBase<UserEnhancedArmorModel> {
    public AddArmorGridCard CardTemplate;
    protected override GridCardBase<UserEnhancedArmorModel> cardTemplate { get { return CardTemplate; } }
    public ParamChanger paramChanger;

    public override void InitParamText() {
        paramChanger.Init(OnChangeParamText);
    }

    public void OnChangeParamText(ParamChanger.ParamType paramType) {
        var cards = GetCards();
        foreach (var card in cards.Values) {
            SetParamText(card, paramType);
        }
    }

    public void SetParamText(GridCardBase<UserEnhancedArmorModel> card, ParamChanger.ParamType paramType) {
        var model = card.GetModel();
        // Cards without a model are left unchanged.
        if (model == null) return;

        string paramVal = string.Empty;
        switch(paramType) {
        case ParamChanger.ParamType.Level:
            paramVal = model.Level.ToString();
            break;
        case ParamChanger.ParamType.Overlap:
            paramVal = model.OverlapCount.ToString();
            break;
        }
        // The label is shown only when text was set; a parameter type other than Level or Overlap
        // leaves it empty and hidden.
        card.SetParamString(paramVal, paramVal != string.Empty);
    }

    protected override void onCardInstantiate(GridCardBase<UserEnhancedArmorModel> card, UserEnhancedArmorModel cardModel) {
        card.OnTap.AddListener(Tap);
    }
    private void Tap(UserEnhancedArmorModel model) {}
    private void LongTap(UserEnhancedArmorModel model) {
        UISceneManager.Instance.SetCheckpoint();
        UISceneManager.Instance.LocalTransition(UIScene.Id.AddArmorDetails, model);
    }
}
