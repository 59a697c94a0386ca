using UnityEngine;

public class RandomRotate : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Each axis gets a fresh random fraction of its rate every frame, so the spin jitters.
        transform.Rotate(230.43F * Time.deltaTime * Random.value, 150.52F * Time.deltaTime * Random.value ,40.34F * Time.deltaTime * Random.value);
    }
}
