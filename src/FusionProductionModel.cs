/// <summary>
/// Holds what the fusion production scene needs: the source FusionModel, the fused card and its
/// result view, the base card id, the resulting levels, a success flag and whether the materials
/// were cards or items. The long constructor copies the material ids from the model's current
/// selections. It fills material_cards_id when is_cards is true and material_items_id otherwise, so
/// the other array stays null.
/// </summary>
public class FusionProductionModel : Model
{
    public FusionModel model;
    public UserCardModel fusionedUserCard;
    public FusionMainCardView mainCardView;

    public int main_card_id;            // ベースカードID
    public int[] material_cards_id;     // 素材カードID
    public int[] material_items_id;     // 素材アイテムID
    public int fusionedLevel;
    public int fusionedSkillLevel;
    public int success_flag;
    public bool is_cards = true;

    public FusionProductionModel(FusionModel data)
    {
        model = data;
    }

    public FusionProductionModel(
        FusionModel model, UserCardModel fusionedUserCard, FusionMainCardView mainCardView, 
        int main_card_id, int fusionedLevel, int fusionedSkillLevel, int success_flag, bool is_cards)
    {
        this.model = model;
        this.fusionedUserCard = fusionedUserCard;
        this.mainCardView = mainCardView;

        this.main_card_id = main_card_id;
        this.fusionedLevel = fusionedLevel;
        this.fusionedSkillLevel = fusionedSkillLevel;
        this.success_flag = success_flag;
        this.is_cards = is_cards;

        // The ids are copied here because the production scene clears CardsSelected and
        // CardsSelectedItem when it ends.
        if (is_cards)
        {
            // カード素材
            this.material_cards_id = new int[this.model.CardsSelected.Count];
            for (int i = 0; i < this.model.CardsSelected.Count; i++)
            {
                this.material_cards_id[i] = this.model.CardsSelected[i].CardId;
            }
        }
        else
        {
            // アイテム素材
            this.material_items_id = new int[this.model.CardsSelectedItem.Count];
            for (int i = 0; i < this.model.CardsSelectedItem.Count; i++)
            {
                this.material_items_id[i] = this.model.CardsSelectedItem[i].Id;
            }
        }
    }
}
