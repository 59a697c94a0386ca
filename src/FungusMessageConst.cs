/// <summary>
/// Keeps message name strings in one place as compile-time constants, so each is referenced by name
/// rather than retyped.
/// </summary>
public static class FungusMessageConst
{
    public const string EnterSpaceDive = "EnterSpacedive";
    public const string _PrepareExitSpacedive = "_PrepareExitSpacedive";
    public const string _FinishExitSpacedive = "_FinishExitSpacedive";
    public const string EnterFrom_ = "EnterFrom_";
    public const string GoTo_ = "GoTo_";

}
