/*
 * Drives the persistent main camera. It follows a list of tracked transforms, clamps its x between
 * minX and maxX, and owns the fade overlays, the eye-shaped transition panels, the cinematic bars
 * and the camera filter effects. On each FixedUpdate or LateUpdate, depending on updateType,
 * UpdateDefault moves toward the center from CalculateCenterPosFromListObject, and
 * ConstraintPosition then clamps the result. The player is followed with dead-zone smoothing,
 * while SetTrackedObject switches to snapping onto a group's midpoint. Reset returns faders,
 * scene-loader borders, eyes, tracking and update loop to their starting state, and it relies on
 * SceneLoad.Instance and PlayerController.Instance existing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Fungus;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.U2D;
using com.alvaren.asftu;

public class AsftuMainCamera : MonoBehaviour
{
    private static AsftuMainCamera instance;
    public static AsftuMainCamera Instance { get { return instance; } }

    public SpriteRenderer dialogueFader;
    public Image screenOverlay;
    public SpriteRenderer unboundFader;
    public Transform transitionContainer;
    [SerializeField] private Transform[] transitionEye = null;

    //transition
    Vector3 camPos;
    private Camera mainCamera;
    [SerializeField] private Camera uiCamera;

    public enum CameraType
    {
        Main, UI
    }

    public bool rightOnly;

    public bool leftOnly;
    public bool lockVertical;

    private float dampTime = 0.25f;
    private float dampAfter = 0.35f;
    private Vector3 velocity = Vector3.zero;
    private float lockedZ;
    [HideInInspector] public float minX;
    [HideInInspector] public float maxX;
    protected float offsetX = 0;

    [HideInInspector] public PixelPerfectCamera pixelPerfectCamera;
    private float outerlimit = 2.1f;
    private float transitionTime = 0.5f;


    public RayaSpellCameraEffect rayaSpellCameraEffect;
    public RiftDetectedCameraEffect riftDetectedCameraEffect;
    [SerializeField] private CameraFilterPack_Color_Sepia sepiaCameraEffect;

    public List<Transform> trackedObject;

    public enum UpdateType
    {
        Fixed, Late
    }

    private bool trackX = true;
    private bool trackY = false;
    public bool useSmartMovement = true;
    UpdateType updateType = UpdateType.Fixed;

    /// <summary>
    /// Keeps the first camera as the singleton and carries it across scene loads. Any later camera
    /// destroys itself before caching components, so only the first one is ever returned by
    /// Instance.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;

            //Prepare eye transition
            foreach (var eye in transitionEye)
            {
                // A zero-duration tween sets each eye panel's local z at once.
                eye.DOLocalMoveZ(0.5f, 0f);
            }

            DontDestroyOnLoad(gameObject);
            pixelPerfectCamera = GetComponent<PixelPerfectCamera>();
            mainCamera = GetComponent<Camera>();
        }
        else
        {
            Destroy(gameObject);
            return;
        }
    }

    /// <summary>
    /// Used to get the camera ref based on the <see cref="CameraType"/>
    /// </summary>
    /// <param name="type">The type of camera you want to retrieve</param>
    /// <returns>The <see cref="Camera"/> ref that has the <see cref="CameraType"/> provided</returns>
    public Camera GetCamera(CameraType type)
    {
        switch (type)
        {
            case CameraType.Main:
                return mainCamera;
            case CameraType.UI:
                return uiCamera;
        }

        return null;
    }

    public Camera UICamera { get { return uiCamera; } }

    /// <summary>
    /// Needs PlayerController.Instance to be set already. It puts the camera's x on the player so
    /// the first frame starts centered instead of damping in.
    /// </summary>
    void Start()
    {
        //Center camera
        lockedZ = transform.position.z;
        SetToTrackPlayer();
        transform.position = new Vector3(PlayerController.Instance.transform.position.x, transform.position.y, lockedZ);
    }

    void UpdateDefault()
    {
        // With tracking cleared the camera stops following but is still clamped.
        if (trackedObject != null)
        {
            UpdateFollowTarget();
        }

        ConstraintPosition();
    }

    void FixedUpdate()
    {
        // Following runs in exactly one of FixedUpdate or LateUpdate, chosen by updateType through
        // SetUpdateType.
        if (updateType == UpdateType.Fixed)
        {
            UpdateDefault();
        }
    }

    void Update()
    {
        // Sepia is on whenever the global flowchart integer ch4_timelineIndex is nonzero. This is
        // checked every frame, so visibility set elsewhere, as in Reset, is replaced on the next
        // Update.
        SetSepiaCameraEffectVisibility(GlobalFlowchart.GetFlowchart().GetVariable<Fungus.IntegerVariable>("ch4_timelineIndex").Value != 0);
    }

    void LateUpdate()
    {
        if (updateType == UpdateType.Late)
        {
            UpdateDefault();
        }

        // Clamps every frame in LateUpdate whatever the updateType, so a position set elsewhere
        // during the frame still ends between minX and maxX.
        ConstraintPosition();
    }

    public void ConstraintPosition()
    {
        // Each clamp also forces z to -10 and leaves y as it is.
        transform.position = new Vector3(Mathf.Clamp(transform.position.x, minX, maxX), transform.position.y, -10);
    }

    public void UpdateFollowTarget()
    {
        Vector3 calculatedPos = CalculateCenterPosFromListObject(trackedObject, trackX, trackY);

        if (useSmartMovement)
        {
            Vector2 offset = UnityEngine.Camera.main.transform.position - calculatedPos;
            if (Mathf.Abs(offset.x) > 0.3f)
            {
                if (offset.x > 0)
                {
                    offsetX = 0.3f;
                }
                else
                {
                    offsetX = -0.3f;
                }

                // The goal keeps the current y, so smart movement never moves the camera
                // vertically.
                Vector3 goal = new Vector3(calculatedPos.x + offsetX, transform.position.y, -10);

                transform.position = Vector3.SmoothDamp(transform.position, goal, ref cameraVelocity, 0.2f, 10f, Time.deltaTime);
            }
            else
            {
                cameraVelocity = Vector3.zero;
            }
        }
        else
        {
            // Group tracking snaps straight to the computed center each update, without damping.
            transform.position = calculatedPos;
        }
    }

    /// <summary>
    /// SmoothDamp's running velocity. It is cleared inside the dead zone so the next move starts
    /// from rest.
    /// </summary>
    private Vector3 cameraVelocity;

    private float RoundToNearestPixel(float unityUnits)
    {
        // Pixels per unit is Screen.height / (2 * orthographicSize). The value is scaled to
        // pixels, rounded and scaled back. Example: height 360 and size 5.625 give 32 pixels per
        // unit, so 1.23 units becomes 39.36, then 39 pixels, then 1.21875 units.
        float valueInPixels = UnityEngine.Screen.height / (UnityEngine.Camera.main.orthographicSize * 2) * unityUnits;
        valueInPixels = Mathf.Round(valueInPixels);
        float roundedUnityValue = valueInPixels / (UnityEngine.Screen.height / (UnityEngine.Camera.main.orthographicSize * 2));
        return roundedUnityValue;
    }

    /// <summary>
    /// Closing moves eye 0 to y -4.9 and eye 1 to y 4.9 over transitionTime; opening returns them
    /// to 2.1 and -2.1. The coroutine overloads wait the given time, which does not depend on the
    /// 0.5 second tween.
    /// </summary>
    public IEnumerator CloseEyeTransition(float time)
    {
        transitionEye[0].DOLocalMoveY(outerlimit - 7, transitionTime);
        transitionEye[1].DOLocalMoveY(-outerlimit + 7, transitionTime);
        yield return new WaitForSeconds(time);
    }
    public IEnumerator OpenEyeTransition(float time)
    {
        transitionEye[0].DOLocalMoveY(outerlimit, transitionTime);
        transitionEye[1].DOLocalMoveY(-outerlimit, transitionTime);
        yield return new WaitForSeconds(time);
    }

    public void CloseEyeTransition()
    {
        transitionEye[0].DOLocalMoveY(outerlimit - 7, transitionTime);
        transitionEye[1].DOLocalMoveY(-outerlimit + 7, transitionTime);
    }

    public void OpenEyeTransition()
    {
        transitionEye[0].DOLocalMoveY(outerlimit, transitionTime);
        transitionEye[1].DOLocalMoveY(-outerlimit, transitionTime);
    }

    /// <summary>
    /// Sets x to the player's, keeps y and z, and clamps. It then moves the parallax layers at once
    /// so backgrounds do not lag behind the jump.
    /// </summary>
    public void CenterCameraToPlayerImmediately()
    {
        Vector3 pos = PlayerController.Instance.transform.position;
        pos.y = transform.position.y;
        pos.z = transform.position.z;

        transform.position = pos;

        ConstraintPosition();
        Parallax.MoveAllParallaxImmediately();
    }

    public void Reset()
    {
        // Each tween is killed before its value is set, so a running fade cannot overwrite the
        // reset value.
        screenOverlay.DOKill();
        screenOverlay.SetAlpha(0f);
        dialogueFader.DOKill();
        dialogueFader.SetAlpha(0f);
        unboundFader.DOKill();
        unboundFader.SetAlpha(0f);

        //reset scene loader animation
        SceneLoad.Instance.border.DOKill();
        SceneLoad.Instance.borderTop.DOKill();
        SceneLoad.Instance.borderBot.DOKill();
        // Scene-loader borders come back active and fully opaque, while the overlay faders come
        // back transparent.
        SceneLoad.Instance.border.gameObject.SetActive(true);
        SceneLoad.Instance.borderTop.gameObject.SetActive(true);
        SceneLoad.Instance.borderBot.gameObject.SetActive(true);
        SceneLoad.Instance.border.SetAlpha(1f);
        SceneLoad.Instance.borderTop.SetAlpha(1f);
        SceneLoad.Instance.borderBot.SetAlpha(1f);
        SceneLoad.Instance.fader.DOKill();
        SceneLoad.Instance.fader.SetAlpha(0f);

        transitionEye[0].DOKill();
        transitionEye[1].DOKill();
        // Zero-duration moves put the eyes at their open positions at once.
        transitionEye[0].DOLocalMoveY(outerlimit, 0f);
        transitionEye[1].DOLocalMoveY(-outerlimit, 0f);
        SetToTrackPlayer();

        base.transform.DOKill();
        UnityEngine.Camera.main.transform.DOKill();

        riftDetectedCameraEffect.Hide(true);
        SetSepiaCameraEffectVisibility(false);
        HideCinematicBar();
        trackX = true;
        trackY = false;

        SetUpdateType(UpdateType.Fixed);
    }

    /// <summary>
    /// trackX and trackY are stored before any early return, so they apply even when tracking is
    /// cleared or falls back to the player. A list holding only the player's transform goes back to
    /// smart player tracking. Any other list is kept by reference, so later edits by the caller
    /// change what is tracked, and smart movement is turned off.
    /// </summary>
    public void SetTrackedObject(List<Transform> trackedObject, bool trackX, bool trackY)
    {
        this.trackX = trackX;
        this.trackY = trackY;
        if (trackedObject == null || trackedObject.Count == 0)
        {
            ClearTrackedObject();
            return;
        }

        if (trackedObject.Count == 1
            && trackedObject[0] == PlayerController.Instance.transform)
        {
            SetToTrackPlayer();
            return;
        }

        this.trackedObject = trackedObject;
        useSmartMovement = false;
    }

    public void SetToTrackPlayer()
    {
        trackedObject = new List<Transform> { PlayerController.Instance.transform };
        useSmartMovement = true;
    }

    public void ClearTrackedObject()
    {
        trackedObject = null;
    }

    public Vector3 CalculateCenterPosFromListObject(List<Transform> objectList, bool targetAxisX, bool targetAxisY)
    {
        // For each enabled axis the result is the midpoint of the smallest and largest positions.
        // The first entry seeds both, and later null entries are skipped. Example: x values 2, 8
        // and 5 give min 2, max 8 and center 5. A disabled axis, and z, copy Camera.main's current
        // position.
        Vector3 calculatedPos = default;
        var currentCameraPos = UnityEngine.Camera.main.transform.position;
        float minAxis, maxAxis, curAxis;
        Transform curObject;

        if (targetAxisX)
        {
            minAxis = objectList[0].position.x;
            maxAxis = minAxis;
            for (int i = 1; i < objectList.Count; i++)
            {
                curObject = objectList[i];
                if (curObject != null)
                {
                    curAxis = curObject.position.x;
                    if (curAxis < minAxis)
                    {
                        minAxis = curAxis;
                    }

                    if (curAxis > maxAxis)
                    {
                        maxAxis = curAxis;
                    }
                }
            }

            calculatedPos.x = (minAxis + maxAxis) * 0.5f;
        }
        else
        {
            calculatedPos.x = currentCameraPos.x;
        }

        if (targetAxisY)
        {
            minAxis = objectList[0].position.y;
            maxAxis = minAxis;
            for (int i = 1; i < objectList.Count; i++)
            {
                curObject = objectList[i];
                if (curObject != null)
                {
                    curAxis = curObject.position.y;
                    if (curAxis < minAxis)
                    {
                        minAxis = curAxis;
                    }

                    if (curAxis > maxAxis)
                    {
                        maxAxis = curAxis;
                    }
                }
            }

            calculatedPos.y = (minAxis + maxAxis) * 0.5f;
        }
        else
        {
            calculatedPos.y = currentCameraPos.y;
        }

        calculatedPos.z = currentCameraPos.z;

        return calculatedPos;
    }

    /// <summary>
    /// Both bars tween their size over 0.25 seconds, to height 34 when shown and 25 when hidden.
    /// The callback is attached only to the bottom bar's tween, which ends together with the top
    /// one. Killing first stops an earlier show or hide from fighting the new one.
    /// </summary>
    public void ShowCinematicBar(TweenCallback finishedAction = null)
    {
        SceneLoad.Instance.borderTop.rectTransform.DOKill();
        SceneLoad.Instance.borderBot.rectTransform.DOKill();

        var finalSize = new Vector2(600, 34);
        SceneLoad.Instance.borderTop.rectTransform.DOSizeDelta(finalSize, 0.25f);
        SceneLoad.Instance.borderBot.rectTransform.DOSizeDelta(finalSize, 0.25f)
            .OnComplete(finishedAction);
    }

    public void HideCinematicBar(TweenCallback finishedAction = null)
    {
        SceneLoad.Instance.borderTop.rectTransform.DOKill();
        SceneLoad.Instance.borderBot.rectTransform.DOKill();

        var finalSize = new Vector2(600, 25);
        SceneLoad.Instance.borderTop.rectTransform.DOSizeDelta(finalSize, 0.25f);
        SceneLoad.Instance.borderBot.rectTransform.DOSizeDelta(finalSize, 0.25f)
            .OnComplete(finishedAction);
    }

    public void SetSepiaCameraEffectVisibility(bool visible)
    {
        sepiaCameraEffect.enabled = visible;
    }

    /// <summary>
    /// finishedAction runs when the border has faded out; ShowBorder never uses its own, so callers get
    /// no completion callback from it.
    /// </summary>
    public void HideBorder(TweenCallback finishedAction = null)
    {
        SceneLoad.Instance.borderTop.DOKill();
        SceneLoad.Instance.borderBot.DOKill();
        SceneLoad.Instance.border.DOKill();

        var finalAlpha = 0;

        SceneLoad.Instance.borderTop.DOFade(finalAlpha, 0.25f);
        SceneLoad.Instance.borderBot.DOFade(finalAlpha, 0.25f);
        SceneLoad.Instance.border.DOFade(finalAlpha, 0.25f).OnComplete(finishedAction);
    }

    public void ShowBorder(TweenCallback finishedAction = null)
    {
        SceneLoad.Instance.borderTop.DOKill();
        SceneLoad.Instance.borderBot.DOKill();
        SceneLoad.Instance.border.DOKill();

        var finalAlpha = 1;

        SceneLoad.Instance.borderTop.DOFade(finalAlpha, 0.25f);
        SceneLoad.Instance.borderBot.DOFade(finalAlpha, 0.25f);
        SceneLoad.Instance.border.DOFade(finalAlpha, 0.25f);
    }

    public void SetUpdateType(UpdateType type)
    {
        updateType = type;
    }
}
