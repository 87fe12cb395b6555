/// <summary>
/// A card as the battle loader holds it (melnoZaLoadData.cardModel). Nothing reads it beyond the
/// field, so it carries no more than the Model base.
/// </summary>
public class BattleCardModel : Model
{
    public BattleCardModel()
    {
    }

    public BattleCardModel(BattleCardModel origin) : base(origin)
    {
    }
}
