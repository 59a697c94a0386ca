/*
 * Turns the horizontal distance between this object and the player into a 0–1 value, reversed when
 * setting is nearestStronger so that nearer gives more.
 */
using UnityEngine;
using FMODUnity;
using com.alvaren.asftu;
public class FmodParameterVolumeModifierFromDistance : MonoBehaviour
{    
    public float lowDistance;
    public float highDistance;
    [SerializeField]
    private FmodSettingParameterVolumeFromDistanceSetting setting;
    private enum FmodSettingParameterVolumeFromDistanceSetting {nearestStronger, nearestWeakest};
    public float GetVolumeModifier()
    {
        float playerX = PlayerController.Instance.transform.position.x;
        float objectX = transform.position.x;
        // Only x counts. With lowDistance 2 and highDistance 8, a distance of 6 gives (6 − 2) / 8
        // = 0.5; anything up to 2 gives 0 (so 1 for nearestStronger), and 1 is reached at a
        // distance of 10.
        float volumeNormalize = Mathf.Abs(objectX - playerX);
        volumeNormalize = volumeNormalize - lowDistance;
        volumeNormalize = Mathf.Clamp(volumeNormalize / highDistance, 0, 1);
        if (setting == FmodSettingParameterVolumeFromDistanceSetting.nearestStronger)
        {
            return 1 - volumeNormalize;
        }
        return volumeNormalize;
    }
}
