using UnityEngine;

/// <summary>
/// Per-scene sky sprites. WeatherManager decides whether to use them by checking customSkyNormal
/// alone.
/// </summary>
public class SkyBackground : MonoBehaviour
{
    public Sprite customSkyNormal;      //sprite for sunny weather, leave empty if you want to
    public Sprite customSkyRainNormal;  //sprite for normal rain weather, leave empty if you want to
    public Sprite customSkyRainHeavy;   //sprite for heavy rain weather, leave empty if you want to
}
