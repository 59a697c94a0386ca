using UnityEngine;

/// <summary>
/// An ambient sprite, such as a bird or the fog, that drifts sideways at speed units per second and
/// wraps around between minX and maxX.
/// </summary>
public class HorizontalMovingObject : MonoBehaviour
{
    public float minX;
    public float maxX;
    public float speed = 0.5f;

    void Update()
    {
        Vector3 pos = transform.position;
        pos.x += speed * Time.deltaTime;
        if (pos.x > maxX)
        {
            pos.x = minX;
        }
        else if (pos.x < minX)
        {
            pos.x = maxX;
        }
        transform.position = pos;
    }
}
