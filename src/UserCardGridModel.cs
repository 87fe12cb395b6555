/// <summary>
/// Grid model over arrays of user cards. Pool is exposed through a protected setter backed by
/// _pool. Top and gray fall back to empty arrays when they are null or not given. The copy
/// constructor leaves everything to the base copy, and the parameterless constructor leaves pool
/// unset.
/// </summary>
public class UserCardGridModel : GridModelBase< UserCardModel >
{
    public UserCardGridModel(UserCardGridModel origin)
        : base(origin)
    {
        if (origin == null)
        {
            return;
        }
    }

    public UserCardGridModel(UserCardModel[] pool, UserCardModel[] top, UserCardModel[] gray, bool upgradableCards = false)
    {
        if (upgradableCards == true)
        {
            this.pool = pool;
        }
        else
        {
            this.pool = pool;
        }
        this.top = top != null ? top : new UserCardModel[0];
        this.gray = gray != null ? gray : new UserCardModel[0];
    }

    public UserCardGridModel()
    {
        this.gray = new UserCardModel[0];
        this.top = new UserCardModel[0];
    }

    public override UserCardModel[] pool
    {
        protected set
        {
            _pool = value;
        }
        get
        {
            return _pool;
        }
    }
}
