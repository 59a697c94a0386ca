using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A pool of copies of a prefab, kept under this object. Get hands out a free copy, inactive, for the
/// caller to set up and activate; Clear deactivates every copy in use and takes it back.
/// </summary>
public class ObjectPool<T> : MonoBehaviour where T : Component
{
    [SerializeField]
    protected T m_prefab;

    protected List<T> m_freeList = new List<T>();
    protected List<T> m_usedList = new List<T>();

    public T Get()
    {
        T item;
        if (m_freeList.Count > 0)
        {
            item = m_freeList[m_freeList.Count - 1];
            m_freeList.RemoveAt(m_freeList.Count - 1);
        }
        else
        {
            item = Instantiate(m_prefab, transform);
            item.gameObject.SetActive(false);
        }
        m_usedList.Add(item);
        return item;
    }

    public void Clear()
    {
        foreach (T item in m_usedList)
        {
            item.gameObject.SetActive(false);
            m_freeList.Add(item);
        }
        m_usedList.Clear();
    }
}
