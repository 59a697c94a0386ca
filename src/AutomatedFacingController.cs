/*
 * Flips a sprite horizontally to face either the player or an assigned transform. It flips only
 * when the target is at least safeDistance away on the x axis, so a nearby target keeps the
 * current facing. While the type is Object, targetObject must be set.
 */
using com.alvaren.asftu;
using UnityEngine;

public class AutomatedFacingController : MonoBehaviour
{
    public TargetType targetType;

    [SerializeField]
    private Transform targetObject;

    private SpriteRenderer spriteRenderer;

    public float safeDistance;
    
    public enum TargetType
    {
        Player,
        Object
    }

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetTargetToPlayer()
    {
        targetType = TargetType.Player;
        targetObject = null;
    }
    
    public void SetTargetToObject(Transform target)
    {
        targetType = TargetType.Object;
        targetObject = target;
    }

    private void Update()
    {
        float targetX = 0;
        switch (targetType)
        {
            case TargetType.Player:
                targetX = PlayerController.Instance.transform.position.x;
                break;
            case TargetType.Object:
                targetX = targetObject.position.x;
                break;
        }

        if (Mathf.Abs(transform.position.x - targetX) >= safeDistance)
        {
            // For example, with safeDistance 0.5 and this object at x 3, a target at 2.6 (0.4
            // away) leaves the facing unchanged. A target at 2.4 (0.6 away) sets flipX to true,
            // because the target is to the left.
            spriteRenderer.flipX = targetX < transform.position.x;
        }
    }
}
