/// <summary>
/// Requires implementers to provide a public parameterless Initialize method and declares nothing
/// else.
/// </summary>
public interface ISingleton
{
    void Initialize();
}
