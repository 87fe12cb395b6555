using System.Collections.Generic;

// What the ability popup is opened with: the deck shown, the helper's card view (null when
// there is no helper), each slot's ability id, and the helper's data.
public class AbilityModel : Model
{
    public DeckView deck;
    public DeckCardView friend_view;
    public Dictionary<int, int> ability_ids;
    public FriendSelectCardModel friend_model;

    public AbilityModel(DeckView deck, DeckCardView friendView, Dictionary<int, int> abilityIds, FriendSelectCardModel friendModel)
    {
        this.deck = deck;
        friend_view = friendView;
        ability_ids = abilityIds;
        friend_model = friendModel;
    }
}
