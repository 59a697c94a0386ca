/*
 * Makes a sprite wander around a center point with random acceleration, steering back on any axis
 * where it leaves the xLimit by yLimit box around that center. A primary object keeps the center
 * it had at Start, while a secondary one re-reads followObject's position every frame. Speed is
 * capped at speedLimit, and the sprite faces its direction of travel on x.
 */
using UnityEngine;


public class VFX_Butterfly_controller : MonoBehaviour {
    public bool isPrimary = true;
    public GameObject followObject;
    public float xLimit = 1;
    public float yLimit = 1;
    public float speedLimit = 1;
    public float accelerationLimit = 0.1f;

    private float targetFPS = 60;
    private Vector3 speed;
    private Vector3 centerPosition;
    private SpriteRenderer sr;
    private Vector3 startingPosition;
    /// <summary>
    /// This stays false in the editor until Start runs, which moves the gizmo from the current
    /// position to the center box.
    /// </summary>
    private bool gameIsRunning;

    // Use this for initialization
    void Start() {
        centerPosition = isPrimary ? transform.position : followObject.transform.position;
        startingPosition = transform.position;
        sr = GetComponent<SpriteRenderer>();
        speed = new Vector3(0, 0, 0);
        gameIsRunning = true;
    }

    // Update is called once per frame
    void Update() {
        if(!isPrimary) {
            centerPosition = followObject.transform.position;
        }
        float ax;
        float ay;
        // The pull toward the center is capped at 1.4 × accelerationLimit in total length. For
        // example, a limit of 0.1 with the center 3 units to the left gives (-0.14, 0, 0).
        Vector3 newAccel = Vector3.ClampMagnitude((centerPosition - transform.position), accelerationLimit * 1.4f);
        if(IsXOutOfBoundary()) {
            ax = newAccel.x;
        } else {
            ax = UnityEngine.Random.Range(-accelerationLimit, accelerationLimit);
        }

        if(IsYOutOfBoundary()) {
            ay = newAccel.y;
        } else {
            ay = UnityEngine.Random.Range(-accelerationLimit, accelerationLimit);
        }

        // TrueTime is 1 at 60 fps; the acceleration is scaled twice, so the drift still depends on
        // frame rate.
        ax = ax * TrueTime();
        ay = ay * TrueTime();

        speed += new Vector3(ax, ay, 0) * TrueTime();
        speed = Vector3.ClampMagnitude(speed, speedLimit);

        transform.position += speed * TrueTime();
        // The sprite is flipped while it moves right (speed.x greater than 0).
        sr.flipX = (speed.x > 0);
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = Color.yellow;
        if(gameIsRunning){ 
            Gizmos.DrawWireCube(isPrimary ? startingPosition: centerPosition, new Vector3(xLimit * 2, yLimit* 2, 0));
        } else {
            Gizmos.DrawWireCube(transform.position, new Vector3(xLimit * 2, yLimit * 2, 0));
        }
    }
    private bool IsXOutOfBoundary() {
        return (transform.position.x < centerPosition.x - xLimit || transform.position.x > centerPosition.x + xLimit);
    }
    private bool IsYOutOfBoundary() {
        return (transform.position.y < centerPosition.y - yLimit || transform.position.y > centerPosition.y + yLimit);
    }
    /// <summary>
    /// At 30 fps, deltaTime is about 0.033, which gives 2.
    /// </summary>
    private float TrueTime() {
        return Time.deltaTime * targetFPS;
    }
}
