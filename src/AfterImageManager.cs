/*
 * Spawns after-images of a sprite at a fixed interval, using a stack as a pool. Awake fills the
 * pool with five inactive instances. Each time the timer runs out, one instance is popped and
 * spawned. BackToPool is given as its completion callback, so the instance deactivates and returns
 * to the pool when its tween ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class AfterImageManager : MonoBehaviour
{
    public SpriteRenderer sprite;
    public GameObject afterimagePrefab;
    public bool isLocal = true;

    public float timerMax = 0.2f;
    public float timer;
    

    private Stack<AfterImage> afterImagePool = new Stack<AfterImage>();

    void Awake()
    {
        PoolInstaller(5);
    }

    private void Update()
    {
        timer -= Time.deltaTime;

        if (timer <= 0)
        {
            // Adding timerMax, instead of setting the timer to it, keeps the spacing steady when a
            // frame overshoots. With timer at 0, the first spawn happens on the first frame.
            timer += timerMax;

            var spawnedAfterImage = GetFromPool();
            
            // The spawn position comes from afterimagePrefab's transform, not from this object's
            // transform.
            spawnedAfterImage.Spawn(afterimagePrefab.transform.position, sprite, BackToPool);
            spawnedAfterImage.transform.SetParent(isLocal ? transform : null);
        }
    }


    public void PoolInstaller(int size)
    {
        for (int i = 0; i < size; i++)
        {
            InstantiateObject();
        }
    }


    // getting the object from the pool
    public AfterImage GetFromPool()
    {
        if (afterImagePool.Count > 0)
        {
            return afterImagePool.Pop();
        }
        else
        {
            // An empty pool grows by one. InstantiateObject pushes the new instance, so the
            // recursive call then pops it.
            InstantiateObject(); // instantiate another object to the pool
            return GetFromPool();
        }
    }


    // back obj to the pool
    public void BackToPool(AfterImage obj)
    {
        obj.gameObject.SetActive(false);
        afterImagePool.Push(obj);
    }


    private AfterImage InstantiateObject() // instantiate object
    {
        var spawnedAfterImage = Instantiate(afterimagePrefab).GetComponent<AfterImage>();
        spawnedAfterImage.transform.SetParent(transform);
        spawnedAfterImage.gameObject.SetActive(false);

        afterImagePool.Push(spawnedAfterImage);

        return spawnedAfterImage;
    }
}
