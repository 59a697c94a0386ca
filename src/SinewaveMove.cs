/*
 * Bobs the object up and down around its starting position along a sine wave.
 */
using UnityEngine;

public class SinewaveMove : MonoBehaviour
{    
    public float waveRange;
    public float speed;
    private float time;
    private Vector3 initialPosition;
    void Start()
    {
        initialPosition = transform.position;
        // Both arguments are integers, so the start phase is a whole number from 0 to 49; this
        // keeps several instances from moving in step.
        time = Random.Range(0, 50);
        
    }
    void Update()
    {
        time += Time.deltaTime;
        // speed is in degrees per second: speed 90 gives a full cycle every 4 s, between
        // −waveRange and +waveRange. The position is rebuilt from the start each frame, so any
        // other movement is overwritten.
        float yVal = Mathf.Sin(Degtorad(time * speed)) * waveRange;
        transform.position = initialPosition + new Vector3(0, yVal, 0);
    }
    private float Degtorad(float degree)
    {
        return degree * Mathf.PI / 180f;
    }
}
