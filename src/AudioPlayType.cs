/// <summary>
/// On which platforms a sound plays. The Xbox port added it; every value plays here.
/// </summary>
public enum AudioPlayType
{
    PlayOnAllPlatform_XBOX,
}
