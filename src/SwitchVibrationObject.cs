/// <summary>
/// Takes its arguments but keeps none of them, so building one has no effect.
/// </summary>
public class SwitchVibrationObject
{
	public SwitchVibrationObject(string fileName, bool loop, bool ignoreTimeScale = false)
	{
	}
}
