/*
 * Key asset identified as category/assetName, for example Global/Title for a Global asset named
 * Title.
 */
using UnityEngine;

[CreateAssetMenu]
public class LocalizationKey : ScriptableObject
{
    public LocalizationCategory category;
    public string desc;

    public virtual string GetId()
    {
        return string.Format("{0}/{1}", category, name);
    }
}
