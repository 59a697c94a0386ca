using UnityEngine;

/// <summary>
/// The images of Nirmala's fairy-tale pages, in page order.
/// </summary>
[CreateAssetMenu]
public class NirmalaStoryLibrary : ScriptableObject
{
    public Sprite[] imageArr;
}
