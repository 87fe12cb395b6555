// The data of a grid of cards: the cards it holds (pool), those marked at the top in order
// (top) and those shown greyed out (gray).
public class GridModelBase<T> : Model
{
    protected T[] _pool;
    public T[] top;
    public T[] gray;

    public GridModelBase()
    {
        top = new T[0];
        gray = new T[0];
    }

    public GridModelBase(GridModelBase<T> origin) : base(origin)
    {
        if (origin == null)
        {
            return;
        }
        _pool = origin._pool;
        top = origin.top;
        gray = origin.gray;
    }

    public GridModelBase(T[] pool, T[] top, T[] gray)
    {
        _pool = pool;
        this.top = top ?? new T[0];
        this.gray = gray ?? new T[0];
    }

    public virtual T[] pool
    {
        get { return _pool; }
        protected set { _pool = value; }
    }
}
