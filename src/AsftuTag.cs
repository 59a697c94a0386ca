/// <summary>
/// Holds one string constant, Obstacle, for use wherever that tag name is compared.
/// </summary>
public struct AsftuTag
{
    public const string Obstacle = "Obstacle";
}
