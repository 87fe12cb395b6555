// The data of a grid of the user's items: the items it holds, those marked (top) and those greyed
// out (gray); made empty.
public class UserItemGridModel : GridModelBase<UserItemModel>
{
    public UserItemGridModel()
    {
    }
}
