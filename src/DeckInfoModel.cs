// What the deck stats panel (DeckInfoView) shows: a deck slot's main card and its sub cards; the stats
// are the main card's own, or with the subs added when there are any.
public class DeckInfoModel : Model
{
    public UserCardModel MainUserCard { get; set; }
    public UserCardModel[] SubUserCards { get; set; }
}
