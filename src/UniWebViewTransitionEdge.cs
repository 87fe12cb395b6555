/// <summary>
/// Five edge values with explicit numbers: None as 0, then the four sides as 1 through 4.
/// </summary>
public enum UniWebViewTransitionEdge
{
    None = 0,
    Top = 1,
    Left = 2,
    Bottom = 3,
    Right = 4,
}
