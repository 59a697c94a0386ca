using UnityEngine;

public class SixtyFPS : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Caps rendering at 60 frames per second for the whole application.
        Application.targetFrameRate = 60;
    }

}
