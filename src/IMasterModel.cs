/// <summary>
/// Requires implementers to return a T, constrained to Model, for a given int id; internal by
/// default.
/// </summary>
interface IMasterModel<T> where T : Model
{
    T GetById(int id);
}
