/*
 * Copy constructor deep-copies the base card and each selected card through UserCardModel's copy
 * constructor.
 */
using System.Linq;

internal class StartFusion : Model
{
    UserCardModel mainCard;
    UserCardModel[] selectedCard;

    public StartFusion(StartFusion origin)
        : base(origin)
    {
        if (origin == null) return;
        mainCard = new UserCardModel(origin.mainCard);
        selectedCard = origin.selectedCard.Select(x => new UserCardModel(x)).ToArray();
    }
}
