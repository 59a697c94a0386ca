/// <summary>
/// How a move target is given: by scene name, by gate or by room.
/// </summary>
public enum TargetSceneToMoveType
{
    SceneName, Gate, Room
}
