// The grid data of the fusion item picker: the item units, those already chosen (top, in order)
// and those that cannot be chosen (gray).
public class UserItemDisplayGridModel : GridModelBase<UserItemDisplayModel>
{
    public UserItemDisplayGridModel(UserItemDisplayModel[] pool, UserItemDisplayModel[] top, UserItemDisplayModel[] gray)
        : base(pool, top, gray)
    {
    }
}
