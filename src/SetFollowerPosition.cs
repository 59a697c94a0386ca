using Fungus;
using UnityEngine;

/// <summary>
/// MonoBehaviour with empty Start and Update; it has no effect at run time.
/// </summary>
public class SetFollowerPosition : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
