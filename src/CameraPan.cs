using System.Collections;
using UnityEngine;

public class CameraPan : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Pan());
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// Loops forever: waits two seconds, slides right until x reaches 1, waits, then slides left
    /// until x reaches 0.
    /// </summary>
    IEnumerator Pan()
    {
        while (true)
        {
            yield return new WaitForSeconds(2);
            
            // At 0.2 units per second, each leg from 0 to 1 takes about five seconds.
            while (transform.position.x < 1)
            {
                transform.Translate(.2F * Time.deltaTime, 0,0); // move towards 1
                yield return null;
            }

            yield return new WaitForSeconds(2);

            while (transform.position.x > 0)
            {
                transform.Translate(-.2F * Time.deltaTime, 0,0); // move towards 0
                yield return null;
            }
        }
        
    }
}
