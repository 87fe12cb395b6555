/// <summary>
/// Requires a Display method taking a value of type M, which must implement IModel.
/// </summary>
public interface IView<M> where M : IModel
{
    void Display(M data);
}
