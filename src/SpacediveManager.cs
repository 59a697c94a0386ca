/*
 * A singleton that persists across scenes and runs the transitions into and out of a spacedive.
 * StartSpacedive records where the player was, then a coroutine plays the flower animations, puts
 * duplicates of the player and target NPC over a black fade and starts an Animator state.
 * Animation events then call EnterSpacediveScene, which loads the target scene, and
 * EnterSpacediveSceneEnd, which lifts the black and raises a Fungus event. ExitSpacedive loads the
 * earlier scene at the recorded position; ExitSpacediveEnd then removes the record, sets up the
 * map, raises prepare and finish events with the NPC name and returns control. The object follows
 * the camera every frame so its full-screen sprites stay in view.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using Fungus;
using static Fungus.EnterSpacedive;
using UnityEngine.SceneManagement;
using static Fungus.PrepareExitSpacedive;
using static Fungus.FinishExitSpacedive;
using com.alvaren.asftu;

public class SpacediveManager : MonoBehaviour {
    
    private static SpacediveManager instance;
    public static SpacediveManager Instance
    {
        get { return instance; }
    }

    public const int FLOWER_SPRITE_ORDER = 5;

    void Awake()
    {
        instance = this;
        // Kept across the scene loads that the spacedive itself starts.
        DontDestroyOnLoad(this.gameObject);
        // Black stays hidden until InitSpaceDiveAnimation shows it at zero alpha.
        black.gameObject.SetActive(false);
    }

    public SpriteRenderer black;
    public SpriteRenderer white;
    public Animator animator;
    public GameObject flower;
    public SpriteRenderer duplicatedMainChar;
    public SpriteRenderer duplicatedTargetNPC;

    private SpriteRenderer tempTargetNPC;
    /// <summary>
    /// Tweened from 0 to 1 and written into the duplicate NPC material's "_Opacity" float on every
    /// tween update.
    /// </summary>
    private float duplicatedTargetNPCOpacity;
    
    private string targetScene;
    private string currentSpacediveScene;
    private GameObject sceneContainer;

    private NPCController targetNPC;

    public GameObject spaceDiveFlowerTargetPrefab;
    
    /// <summary>
    /// Set while the entry coroutine runs until the scene load is requested, and during each exit
    /// stage.
    /// </summary>
    private bool isAnimating = false;
    public bool IsAnimating
    {
        get {
            return isAnimating;
        }
    }

    void Update()
    {
        RecenterPositionToCamera();
    }
    
    /// <summary>
    /// targetNPC must have a spacediveFlower and a SpriteRenderer. isRayaTitan picks the Animator
    /// state that plays without the flower.
    /// </summary>
    public void StartSpacedive(NPCController targetNPC, string targetScene, bool isRayaTitan = false)
    {
		isAnimating = true;
        // Recentring first keeps the sprites on screen before the first Update.
        RecenterPositionToCamera();
        this.targetNPC = targetNPC;
        this.targetScene = targetScene;

        // add before data
        SpacediveBeforeData spacediveBeforeData = new SpacediveBeforeData();
        // The record lets the exit restore the scene, position and facing, and name the NPC for
        // the completion events.
        spacediveBeforeData.scene = SceneManager.GetActiveScene().name;
        spacediveBeforeData.targetSpacediveNpcName = targetNPC.name;
        spacediveBeforeData.playerPositionBeforeSpacedive = PlayerController.Instance.transform.position;
        spacediveBeforeData.playerDirectionBeforeSpacediveIsLeft = PlayerController.Instance.sr.flipX;
        AsftuMainManager.CurrentSessionData.spacediveData.AddSpacediveBeforeData(spacediveBeforeData);

        black.gameObject.SetActive(false);
        StartCoroutine(StartSpacediveCoroutine(isRayaTitan));
    }


    public IEnumerator StartSpacediveCoroutine(bool isRayaTitan)
    {
        // disable player controller
        AsftuMainManager.CurrentSessionData.spacediveData.justEnterSpacedive = true;
        // justEnterSpacedive stays true until EnterSpacediveSceneEnd clears it.
        AsftuMainManager.SetPlayerControl(false);
        PlayerController.Instance.SetAnimation("openBookSpacedive");
        AudioManager.Instance.StopAmbience();
        AudioManager.Instance.StopBGM();
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_SpaceDive_Start");
        yield return new WaitForSeconds(0.6f);
        // set up bloom
        PlayerController.Instance.SpacediveFlowerSetVisibility(true);
        // There are 0.6 s between each of the steps: book animation, flowers shown, then
        // duplicates and fades.
        targetNPC.spacediveFlower.MoveFlowerToFront();
        yield return new WaitForSeconds(0.6f);
        InitSpaceDiveAnimation();
        
        // duplicate fade in / out
        Color mainCharColor = duplicatedMainChar.GetComponent<SpriteRenderer>().color;
        // The player duplicate starts fully transparent and fades in over 0.6 s.
        mainCharColor.a = 0;
        duplicatedMainChar.color = mainCharColor;
        duplicatedMainChar.DOFade(1, .6f);

        duplicatedTargetNPC.gameObject.SetActive(true);
        duplicatedTargetNPCOpacity = 0;
        duplicatedTargetNPC.material.SetFloat("_Opacity", duplicatedTargetNPCOpacity);
        // The getter and setter drive the field, and OnUpdate copies it into the material at each
        // step.
        DOTween.To(() => duplicatedTargetNPCOpacity, x => duplicatedTargetNPCOpacity = x, 1f, 0.6f).OnUpdate(UpdateDuplicatedTargetNPCOpacity);
        // The NPC duplicate's colour is set to white with zero alpha, apart from the _Opacity
        // tween.
        Color npcColor = new Color(1, 1, 1, 0);
        UpdateDuplicatedTargetNPCTint(npcColor);

        // fade in black
        yield return black.DOFade(1, 0.6f).WaitForCompletion();

        // trigger bloom
        targetNPC.spacediveFlower.Bloom();
        // Only the black fade was awaited; all three fades last 0.6 s, so they end together just
        // before the bloom.
        PlayerController.Instance.SpacediveFlowerBloom();
        yield return new WaitForSeconds(0.6f);
        PlayerController.Instance.SetAnimation("idle");
        PlayerController.Instance.SpacediveFlowerSetVisibility(false);
		// Layer −1 with normalized time 0 starts the named state from its beginning even if it is
		// already playing.
		animator.Play(isRayaTitan ? "StartSpacediveNoFlower" : "StartSpacedive", -1, 0);

    }

    /// <summary>
    /// Places the flower 0.56 units above the NPC, shifted by the flower's x offset, then sets up
    /// the duplicates and the black sprite at zero alpha.
    /// </summary>
    private void InitSpaceDiveAnimation()
    {
        Vector3 flowerPos = targetNPC.transform.position;
        flowerPos.y += 0.56f;
        flowerPos.x += targetNPC.spacediveFlower.Position.x;
        bool setBehind = true;
        int targetSortingOrder = targetNPC.GetComponent<SpriteRenderer>().sortingOrder;
        int mainCharSortingOrder = PlayerController.Instance.sr.sortingOrder;
        // The flower goes in front (z −0.1) if the NPC sorts above the player, or if the orders
        // are equal and the NPC's z is below the player's; both at order 3 with NPC z 0.5 and
        // player z 1 gives front. Otherwise it goes behind at z 0.2.
        if (targetSortingOrder > mainCharSortingOrder)
        {
            setBehind = false;
        }
        else if (targetSortingOrder == mainCharSortingOrder && flowerPos.z < PlayerController.Instance.transform.position.z)
        {
            setBehind = false;
        }
        flowerPos.z = setBehind ? 0.2f : -0.1f;
        flower.transform.position = flowerPos;

        currentSpacediveScene = targetScene;
        DuplicateChar(duplicatedMainChar, PlayerController.Instance.sr);
        DuplicateChar(duplicatedTargetNPC, targetNPC.GetComponent<SpriteRenderer>());
        tempTargetNPC = targetNPC.GetComponent<SpriteRenderer>();
        
        black.gameObject.SetActive(true);
        black.color = new Color(0, 0, 0, 0);

        duplicatedMainChar.sprite = PlayerController.Instance.sr.sprite;
    }
    private void UpdateDuplicatedTargetNPCOpacity()
    {
        duplicatedTargetNPC.material.SetFloat("_Opacity", duplicatedTargetNPCOpacity);
    }

    private void UpdateDuplicatedTargetNPCTint(Color color)
    {
        duplicatedTargetNPC.color = color;
    }

    /// <summary>
    /// Shows the duplicate and copies only position, sprite and flipX from the source renderer.
    /// </summary>
    private SpriteRenderer DuplicateChar(SpriteRenderer duplicatedChar, SpriteRenderer targetChar)
    {
        duplicatedChar.gameObject.SetActive(true);
        duplicatedChar.transform.position = targetChar.transform.position;
        duplicatedChar.sprite = targetChar.sprite;
        duplicatedChar.flipX = targetChar.flipX;
        return duplicatedChar;
    }
    public void HideDuplicateTargetNPC()
    {
        duplicatedTargetNPC.gameObject.SetActive(false);
    }
    public void HideDuplicatedMainChar()
    {
        duplicatedMainChar.gameObject.SetActive(false);
    }

    // called by animation "start_spacedive"
    public void EnterSpacediveScene()
    {
        StartCoroutine(EnterSpacediveSceneCoroutine());
    }

    // called by animation "start_spacedive"
    public IEnumerator EnterSpacediveSceneCoroutine()
    {
        // There are two one-second waits, so the load starts 2 s after the animation event.
        yield return new WaitForSeconds(1);
        yield return new WaitForSeconds(1);
        SceneLoad.MoveScene
        (new SceneLoadSetting()
        {
            sceneName = targetScene,
            fadeColor = Color.white,
            fadeTimer = 0,
        }, true);
        isAnimating = false;
    }

    // called by animation "start_spacedive"
    public void EnterSpacediveSceneEnd()
    {
        // The black fade lasts 2 s with an out-quad ease; it is not awaited, so the event is
        // raised right away.
        black.DOFade(0, 2).SetEase(Ease.OutQuad);
        FungusManager.Instance.EventDispatcher.Raise(new EnterSpacediveEvent());
        AsftuMainManager.CurrentSessionData.spacediveData.justEnterSpacedive = false;
    }

    private void RecenterPositionToCamera()
    {
        // z is zeroed so the object stays on the 2D plane while following the camera.
        Vector3 cameraPos = Camera.main.transform.position;
        cameraPos.z = 0;
        transform.position = cameraPos;
    }

    public void ExitSpacedive(string targetScene)
    {
        StartCoroutine(ExitSpacediveCoroutine(targetScene));
    }

    private IEnumerator ExitSpacediveCoroutine(string targetScene)
    {
        isAnimating = true;
        // justExitFromSpacedive stays true until ExitSpacediveEnd clears it.
        AsftuMainManager.CurrentSessionData.spacediveData.justExitFromSpacedive = true;
        AsftuMainManager.SetPlayerControl(false);
        AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_SpaceDive_End");
        SceneLoadSetting sceneLoadSetting = new SceneLoadSetting()
        {
            sceneName = targetScene,
            fadeType = SceneLoad.SceneLoadFadeType.Fade,
            fadeColor = Color.white,
            fadeTimer = 1,
            waitTimer = 1,
            playerControl = false,
        };

        // With no record for targetScene, the load goes ahead without a target position or facing.
        SpacediveBeforeData spacediveBeforeData = AsftuMainManager.CurrentSessionData.spacediveData.GetSpacediveBeforeData(targetScene, false);
        if (spacediveBeforeData != null)
        {
            sceneLoadSetting.moveToPosition = spacediveBeforeData.playerPositionBeforeSpacedive;
            sceneLoadSetting.isDirectLeft = spacediveBeforeData.playerDirectionBeforeSpacediveIsLeft;
        }
        
        SceneLoad.MoveScene(sceneLoadSetting, true);
        // After one frame isAnimating is cleared, and ExitSpacediveEnd later sets it again.
        yield return null;
        isAnimating = false;

    }

    public void ExitSpacediveEnd()
    {
        // The flag is set before the coroutine starts, so it already reads true on return.
        isAnimating = true;
        StartCoroutine(ExitSpacediveEndCoroutine());
    }

    private IEnumerator ExitSpacediveEndCoroutine()
    {
        AsftuMainManager.CurrentSessionData.spacediveData.justExitFromSpacedive = false;

        // trigger completion event so npc trigger its dialog
        string targetNPCName = "";
        // The exit call only read the entry; it is removed here. The NPC name stays empty when
        // nothing is found.
        SpacediveBeforeData spacediveBeforeData = AsftuMainManager.CurrentSessionData.spacediveData.GetSpacediveBeforeData(SceneManager.GetActiveScene().name, true);
        if (spacediveBeforeData != null)
        {
            targetNPCName = spacediveBeforeData.targetSpacediveNpcName;
        }


        // A MapInfo has to exist in the scene that was just loaded.
        FindObjectOfType<MapInfo>().SetupMap();
        FungusManager.Instance.EventDispatcher.Raise(new PrepareExitSpacediveEvent(targetNPCName));


        // The camera snaps to the player while the screen is still white; control returns only
        // after the 0.5 s wait and the 0.5 s fade, and camera tracking starts after that.
        AsftuMainCamera.Instance.CenterCameraToPlayerImmediately();
        yield return new WaitForSeconds(.5f);
        yield return white.DOFade(0, .5f).WaitForCompletion();
        AsftuMainManager.SetPlayerControl(true);
        AsftuMainCamera.Instance.SetToTrackPlayer();
        FungusManager.Instance.EventDispatcher.Raise(new FinishExitSpacediveEvent(targetNPCName));

        targetNPC = null;
        isAnimating = false;
    }

	/// <summary>
	/// Restores position and facing from a record without loading a scene.
	/// </summary>
	public void ResetPlayerToBeforeSpacedive(SpacediveBeforeData spacediveBeforeData)
	{
		PlayerController.Instance.transform.position = spacediveBeforeData.playerPositionBeforeSpacedive;
		PlayerController.Instance.sr.flipX = spacediveBeforeData.playerDirectionBeforeSpacediveIsLeft;
	}

	/// <summary>
	/// Stops every coroutine on this component, including a running enter or exit sequence, but
	/// leaves isAnimating and the session flags unchanged. Unity also calls a method with this name
	/// when the component is reset in the editor.
	/// </summary>
	public void Reset()
	{
		this.StopAllCoroutines();
	}
    
}
