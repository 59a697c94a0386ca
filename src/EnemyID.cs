/*
 * Returns an inspector-set integer id through GetEnemyID.
 */
using UnityEngine;

public class EnemyID : MonoBehaviour
{
    [SerializeField] int id;

    public int GetEnemyID()
    {
        return id;
    }
}
