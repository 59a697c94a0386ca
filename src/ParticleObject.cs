/*
 * A MonoBehaviour component with no fields, exposing Start and Update hooks.
 */
using UnityEngine;

public class ParticleObject : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
