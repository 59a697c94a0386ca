/*
 * Plays a two-part scripted scene around the player character, with Fungus dialogue before,
 * between and after the parts. StartCutscene places a flower beside the player and a paper above
 * them, then runs a coroutine of chained tweens and waits: a black fade, the flower burst, a white
 * flash, the paper floating down, the player's idea animation, and a white cover that reveals a
 * cutscene sprite. That coroutine ends by broadcasting a Fungus message, and nothing continues
 * until StartCutscenePart2 is called. Part 2 fades everything out, resumes audio, weather and fog,
 * broadcasts a last message and destroys this object. While the scene runs, Update copies the
 * player's current sprite onto a duplicate renderer every frame.
 */
using System.Collections;
using System.Collections.Generic;
using com.alvaren.asftu;
using DG.Tweening;
using FMODUnity;
using Fungus;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BottlecapCutsceneManager : MonoBehaviour
{
    // get instance
    public static BottlecapCutsceneManager instance;

    // ref
    [SerializeField]
    private SpriteRenderer black;

    [SerializeField]
    private SpriteRenderer white;

    [SerializeField]
    private SpriteRenderer cutscene;

    [SerializeField]
    private SpriteRenderer atmaDuplicate;
    [SerializeField]
    private Animator atmaAnim;
    [SerializeField]
    private Animator rayaAnim;

    [SerializeField]
    private GameObject flower;
    [SerializeField]
    private GameObject paper;
    /// <summary>
    /// Taken from the player's flipX when StartCutscene runs; it only chooses which side of the
    /// player the flower goes on.
    /// </summary>
    private bool isLeft;
    /// <summary>
    /// True from the start of part 1 until part 2 hides the duplicate; Update only mirrors the
    /// player while it is set.
    /// </summary>
    private bool followCharacterAnim;
    private PlayerController player;
    /// <summary>
    /// Filled by HandleFog with the renderers of scene objects whose name equals fogName.
    /// </summary>
    [SerializeField]
    List<SpriteRenderer> fogs = new List<SpriteRenderer>();
    /// <summary>
    /// Compared with GameObject names exactly, so renamed or suffixed fog objects are not found.
    /// </summary>
    private string fogName = "VFX_Fog";

    //config
    [SerializeField]
    private float blackFadeInDuration;

    [SerializeField]
    private float flowerFadeinDuration;

    [SerializeField]
    private float whiteFadeinDuration;

    [SerializeField]
    private float animationWait;

    [SerializeField]
    private float paperFadeInDuration;

    [SerializeField]
    private float paperInitY;

    [SerializeField]
    private float paperTargetY;

    [SerializeField]
    private float paperFloatingDownDuration;

    [SerializeField]
    private float fadeOutDuration;

    [SerializeField]
    private string dialogueMsg1;

    [SerializeField]
    private string dialogueMsg2;

    [SerializeField]
    private string dialogueMsg3;

    // set up value
    private SpriteRenderer flowerSR;

    [EventRef]
    [SerializeField]
    private string flowerPop;

    [EventRef]
    [SerializeField]
    private string ideaGet;

    // state
    private void Awake()
    {
        // The static instance is cleared again in OnDestroy. The player is cached here, so
        // PlayerController.Instance must already exist when this object wakes, and the cutscene
        // sprite stays hidden until the white cover in part 1.
        instance = this;
        player = PlayerController.Instance;
        flowerSR = flower.GetComponent<SpriteRenderer>();
        cutscene.gameObject.SetActive(false);
    }

    private void Update() {
        if (followCharacterAnim) {
            // Copies position, sprite and flip each frame, so the duplicate follows the player's
            // animation frame by frame.
            DuplicateChar(atmaDuplicate, player.sr);
        }
    }

    public void InitDialogue()
    {
        Flowchart.BroadcastFungusMessage(dialogueMsg1);
    }

    public void StartCutscene()
    {
        // init flower position
        isLeft = player.sr.flipX;
        // The flower goes 0.7 units toward the side the player faces and keeps its own y and z; a
        // player at x = 3 with flipX set puts it at x = 2.3.
        Vector3 curFlowerPos = flower.transform.position;
        flower.transform.position = new Vector3(isLeft ? player.transform.position.x - 0.7f: player.transform.position.x + 0.7f, curFlowerPos.y, curFlowerPos.z);

        // init paper position
        Vector3 curPaperPos = paper.transform.position;
        // The paper starts at the fixed world height paperInitY, centred on the player's x.
        paper.transform.position = new Vector3(player.transform.position.x, paperInitY, curPaperPos.z);
        flower.GetComponent<Animator>().Play("FlowerOfIdea");
        paper.GetComponent<Animator>().Play("paper");

        StartCoroutine(CutsceneSequence());
    }

    IEnumerator CutsceneSequence()
    {
        // Fog fades out over one second here, and HandleFog(true) in part 2 brings it back.
        HandleFog(false);
        SpriteRenderer paperSR = paper.GetComponent<SpriteRenderer>();

        // atma
        followCharacterAnim = true;

        // Audio is paused and weather switched off only once the screen is fully black, so the
        // changes are hidden.
        yield return black.DOFade(1, blackFadeInDuration).WaitForCompletion(); // black fade in
        AudioManager.Instance.BGMSetPaused(true);
        AudioManager.Instance.AmbienceSetPaused(true);
        WeatherManager.Instance.SetActivity(false);
        player.SetAnimation(AnimationStateAtma.idle);
        yield return flowerSR.DOFade(1, flowerFadeinDuration).WaitForCompletion(); // flower fade in
        flower.GetComponent<Animator>().Play("burst");
        yield return new WaitForSeconds(2);
        // A zero-length fade snaps the white to opaque at once; the two-second fade that follows
        // turns it into a flash while the pop sound plays.
        yield return white.DOFade(1, 0).WaitForCompletion(); // white fade in
        AudioManager.Instance.PlaySFX(flowerPop);
        yield return white.DOFade(0, 2).WaitForCompletion(); // white fade out
        yield return paperSR.DOFade(1, paperFadeInDuration); // paper appear
        // The target height is relative to the player: player y plus paperTargetY, reached at a
        // constant speed.
        yield return paper.transform.DOMoveY(player.transform.position.y + paperTargetY, paperFloatingDownDuration).SetEase(Ease.Linear).WaitForCompletion();
        player.SetAnimation(AnimationStateAtma.ideaGet);
        // The paper is hidden 0.16 s after the idea animation starts.
        yield return new WaitForSeconds(0.16f);
        paper.SetActive(false);
        AudioManager.Instance.PlaySFX(ideaGet, 0);
        yield return new WaitForSeconds(animationWait * 3);

        /// part 2
        yield return white.DOFade(1, whiteFadeinDuration).WaitForCompletion(); // white fade in
        // The cutscene sprite is enabled and its alpha snapped to 1 only while the white is
        // opaque, so it appears as the white fades away.
        cutscene.gameObject.SetActive(true);

        yield return cutscene.DOFade(1, 0).WaitForCompletion(); 
        yield return white.DOFade(0, whiteFadeinDuration).WaitForCompletion(); // white fade out
        // Part 1 stops here; the dialogue started by this message has to lead to
        // StartCutscenePart2.
        Flowchart.BroadcastFungusMessage(dialogueMsg2);
    }

    public void StartCutscenePart2()
    {
        StartCoroutine(CutsceneSequence2());
    }

    IEnumerator CutsceneSequence2()
    {
        // fade out
        yield return white.DOFade(1, whiteFadeinDuration).WaitForCompletion(); // white fade in
        // Audio resumes under the white cover, before the cutscene sprite is hidden.
        AudioManager.Instance.BGMSetPaused(false);
        AudioManager.Instance.AmbienceSetPaused(false);

        cutscene.gameObject.SetActive(false);

        // This holds the white for another whiteFadeinDuration before anything behind it changes.
        yield return new WaitForSeconds(whiteFadeinDuration);

        // stop following the player, hide duplicate
        followCharacterAnim = false;
        // From here on Update no longer writes to the duplicate, so it stays hidden.
        atmaDuplicate.gameObject.SetActive(false);

        // These fades run side by side; only the cutscene fade is awaited, and all of them share
        // fadeOutDuration.
        black.DOFade(0, fadeOutDuration); // black fade out
        flowerSR.DOFade(0, fadeOutDuration); // flower fade out
        yield return cutscene.DOFade(0, fadeOutDuration).WaitForCompletion(); // cutscene fade out
        white.DOFade(0, fadeOutDuration).WaitForCompletion(); // white fade out

        Flowchart.BroadcastFungusMessage(dialogueMsg3);
        // Weather only comes back when the scene's MapInfo enables it, and a MapInfo has to be in
        // the scene.
        if (FindObjectOfType<MapInfo>().showWeather)
        {
            WeatherManager.Instance.SetActivity(true);
        }
        HandleFog(true);

        // Destroying the object runs OnDestroy, which clears the static instance.
        Destroy(gameObject);
    }

    /// <summary>
    /// Shows the duplicate and copies only position, sprite and flipX; scale, colour and sorting
    /// stay as they were.
    /// </summary>
    private SpriteRenderer DuplicateChar(SpriteRenderer duplicatedChar, SpriteRenderer targetChar)
    {
        duplicatedChar.gameObject.SetActive(true);
        duplicatedChar.transform.position = targetChar.transform.position;
        duplicatedChar.sprite = targetChar.sprite;
        duplicatedChar.flipX = targetChar.flipX;
        return duplicatedChar;
    }

    public void SetAtmaAnimation(string anim)
    {
        atmaAnim.Play(anim);
    }

    public void SetNirmalaAnimation(string anim)
    {
        rayaAnim.Play(anim);
    }

    public void OnDestroy()
    {
        instance = null;
    }
    /// <summary>
    /// Finds every active HorizontalMovingObject each time it is called, keeps those named fogName,
    /// and fades the listed fog renderers to alpha 1 or 0 over one second.
    /// </summary>
    void HandleFog(bool enable)
    {
        HorizontalMovingObject[] movingObjects = FindObjectsOfType<HorizontalMovingObject>();
        foreach (HorizontalMovingObject movingObject in movingObjects)
        {
             if (movingObject.gameObject.name == fogName)
            {
                fogs.Add(movingObject.gameObject.GetComponent<SpriteRenderer>());
            }
        }

        if (fogs.Count > 0)
        {
            foreach(SpriteRenderer fog in fogs)
            {
                    fog.DOFade(enable ? 1 : 0, 1);
            }
        }
    }
}
