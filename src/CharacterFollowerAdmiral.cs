/// <summary>
/// A CharacterFollower subclass that overrides nothing, so it behaves exactly like its base.
/// </summary>
public class CharacterFollowerAdmiral : CharacterFollower
{
}
