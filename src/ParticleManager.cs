/*
 * Holds prefab references for three particle kinds named by ParticleType: run dust, run end dust
 * and water.
 */
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    public enum ParticleType { runDust, runEndDust, runWater }

    public GameObject runDustPrefab;
    public GameObject runEndDustPrefab;
    public GameObject runWaterPrefab;

    public void Init()
    {
    }

    public void AddParticleRunDust(Vector3 pos)
    {
    }
}
