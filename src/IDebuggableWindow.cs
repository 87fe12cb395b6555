/// <summary>
/// Requires implementers to provide a parameterless DebugWindow method returning void; with no
/// modifier, the interface is internal.
/// </summary>
interface IDebuggableWindow
{
    void DebugWindow();
}
