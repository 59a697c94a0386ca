/*
 * A single speech balloon that persists across scenes and shows an interaction prompt. Instance
 * builds it from a Resources prefab the first time it is read. Callers then move it with
 * SetPosition and toggle it with Show and Hide.
 */
using UnityEngine;

public class InteractionBalloon : MonoBehaviour
{
    public enum Icon
    {
        signInteract,
        signLeft,
        signRight,
        signUp,
        signDown,
        signCompanion
    }

    private const string RESOURCE_PATH = "InteractionBalloon";

    private static InteractionBalloon instance;

    public static InteractionBalloon Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Instantiate(Resources.Load<GameObject>(RESOURCE_PATH)).GetComponent<InteractionBalloon>();
                DontDestroyOnLoad(instance.gameObject);
            }
            return instance;
        }
    }

    public Animator animator;

    void Awake()
    {
        if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void Show(string icon)
    {
        gameObject.SetActive(true);
        animator.Play(icon);
    }

    public void Show(Icon icon)
    {
        // Enum member names double as animator state names, so Icon.signLeft plays the state
        // signLeft.
        Show(icon.ToString());
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetPosition(Vector3 pos)
    {
        transform.position = pos;
    }
}
