// A grid of the user's items: one copy of the item card template per item of the grid data,
// passing on taps and long taps with the item.
public class UserItemGridView : GridViewBase<UserItemModel>
{
    public UserItemGridCard CardTemplate;

    protected override GridCardBase<UserItemModel> cardTemplate
    {
        get { return CardTemplate; }
    }
}
