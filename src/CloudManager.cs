/*
 * Pooled cloud spawner that places clouds at random spots inside a configurable box and scrolls
 * every active cloud leftward each frame. When a cloud's right edge passes minX, it is recycled to
 * just beyond maxX with a new random speed and sprite, so active clouds loop endlessly.
 */
using System.Collections.Generic;
using UnityEngine;

public class CloudManager: ObjectPool<Cloud>
{
    public float minX, maxX;
    public float minY, maxY;
    public List<Sprite> spriteList;

    public void SetMinMaxX(float min, float max)
    {
        minX = min;
        maxX = max;
    }

    public void Spawn()
    {
        Cloud cloud = Get();
        Vector3 pos = cloud.transform.localPosition;
        pos.x = UnityEngine.Random.Range(minX, maxX);
        pos.y = UnityEngine.Random.Range(minY, maxY);
        cloud.transform.localPosition = pos;
        cloud.SetSpeed(UnityEngine.Random.Range(0.05f, 0.1f));
        // spriteList needs at least one sprite; the int Range excludes its upper bound, so the
        // index is always in range.
        cloud.SetSprite(spriteList[UnityEngine.Random.Range(0, spriteList.Count)]);
        cloud.gameObject.SetActive(true);
    }

    public void Update()
    {
        Cloud cloud;
        Vector3 pos;
        for(int i = 0; i < m_usedList.Count; ++i)
        {
            cloud = m_usedList[i];
            pos = cloud.transform.position;
            pos.x -= cloud.speed * Time.deltaTime;

            // Example: x 0.4 and sprite width 2 give a right edge at 1.4; the cloud wraps once
            // that falls below minX, reappearing with its left edge at maxX.
            if(pos.x + cloud.spriteRenderer.size.x * 0.5f < minX)
            {
                cloud.SetSpeed(UnityEngine.Random.Range(0.05f, 0.1f));
                cloud.SetSprite(spriteList[UnityEngine.Random.Range(0, spriteList.Count)]);
                pos.x = maxX + cloud.spriteRenderer.size.x * 0.5f;
            }

            cloud.transform.position = pos;
        }
    }
}
