/*
 * Moves a companion sprite along x after the player with an idle/walk/run state machine.
 * FollowerManager calls UpdateDefault each frame, which recomputes a target half a unit behind the
 * player. The current state then waits, steps toward that target, or switches state through
 * ChangeState, which also plays the state's animation. Pausing skips updates, and Spawn and Reset
 * prepare the object for reuse by the manager.
 */
using com.alvaren.asftu;
using DG.Tweening;
using UnityEngine;

public class CharacterFollower : MonoBehaviour
{
  [SerializeField] protected FollowerManager.FollowerType followerType;
  private float targetX;
  protected float speed = 1f;
  [SerializeField] protected SpriteRenderer sr;
  [SerializeField] protected Animator anim;
  [SerializeField] private Vector3 defaultRelativePosToPlayer;
  private bool paused;
  protected CharacterFollower.CharacterState _characterState;
  /// <summary>
  /// Indexed by CharacterState ordinal (idleA 0, walk 1, run 2), so it needs one entry per state,
  /// in that order.
  /// </summary>
  [SerializeField] protected string[] animationNames;

  public FollowerManager.FollowerType FollowerType => this.followerType;

  public SpriteRenderer SpriteRenderer => this.sr;

  public Animator Anim => this.anim;

  public Vector3 DefaultRelativePosToPlayer => this.defaultRelativePosToPlayer;

  public void UpdateDefault(float deltaTime)
  {
    if (this.paused)
      return;
    this.CalculateTarget();
    switch (this._characterState)
    {
      case CharacterFollower.CharacterState.idleA:
        this.UpdateIdle(deltaTime);
        break;
      case CharacterFollower.CharacterState.walk:
        this.UpdateWalk(deltaTime);
        break;
      case CharacterFollower.CharacterState.run:
        this.UpdateRun(deltaTime);
        break;
    }
  }

  /// <summary>
  /// Example: a player at x 3 facing Left gives targetX 3.5, so the follower trails on the side the
  /// player is walking away from.
  /// </summary>
  protected void CalculateTarget()
  {
    this.targetX = PlayerController.Instance.transform.position.x;
    if (PlayerController.Instance.CurrentDirection == PlayerController.Direction.Left)
      this.targetX += 0.5f;
    else
      this.targetX -= 0.5f;
  }

  public virtual void ChangeState(CharacterFollower.CharacterState characterState)
  {
    this._characterState = characterState;
    this.anim.Play(this.animationNames[(int) this._characterState]);
  }

  protected void UpdateIdle(float deltaTime)
  {
    Vector3 position = this.transform.position;
    bool playerFacesAway = false;
    // Walking starts only when the target lies on the side the player faces and is more than 0.4
    // away. Example: player at 0 facing Left and follower at 1 give targetX 0.5; the distance is
    // 0.5, so the follower walks.
    if (this.targetX < position.x)
    {
      if (PlayerController.Instance.CurrentDirection == PlayerController.Direction.Left)
        playerFacesAway = true;
    }
    else if (PlayerController.Instance.CurrentDirection == PlayerController.Direction.Right)
      playerFacesAway = true;
    this.UpdateDirection(PlayerController.Instance.transform.position.x < position.x);
    if (!playerFacesAway || Mathf.Abs(this.targetX - position.x) <= 0.4f)
      return;
    this.ChangeState(CharacterFollower.CharacterState.walk);
  }

  protected void UpdateWalk(float deltaTime)
  {
    // Walk moves up to run once the player runs. Run has no path back to walk, so it drops
    // straight to idle from MoveCharacter.
    if (PlayerController.Instance.State == PlayerController.CharacterState.Run)
      this.ChangeState(CharacterFollower.CharacterState.run);
    else
      this.MoveCharacter(1f, deltaTime);
  }

  protected void UpdateRun(float deltaTime) => this.MoveCharacter(2.5f, deltaTime);

  protected virtual void MoveCharacter(float speed, float deltaTime)
  {
    this.speed = speed;
    Vector3 position = this.transform.position;
    // The follower moves only while the player still faces its direction of travel; if the player
    // turns, it idles. An overshoot is clamped to targetX, so a large deltaTime cannot carry it
    // past the target.
    if (this.targetX < position.x)
    {
      this.UpdateDirection(true);
      if (PlayerController.Instance.CurrentDirection == PlayerController.Direction.Left)
      {
        position.x -= speed * deltaTime;
        if (position.x <= this.targetX)
        {
          position.x = this.targetX;
          this.ChangeState(CharacterFollower.CharacterState.idleA);
        }
      }
      else
        this.ChangeState(CharacterFollower.CharacterState.idleA);
    }
    else
    {
      this.UpdateDirection(false);
      if (PlayerController.Instance.CurrentDirection == PlayerController.Direction.Right)
      {
        position.x += speed * deltaTime;
        if (position.x >= this.targetX)
        {
          position.x = this.targetX;
          this.ChangeState(CharacterFollower.CharacterState.idleA);
        }
      }
      else
        this.ChangeState(CharacterFollower.CharacterState.idleA);
    }
    this.transform.position = position;
  }

  protected virtual void UpdateDirection(bool left) => this.sr.flipX = left;

  public void Spawn()
  {
    this.paused = false;
    this.gameObject.SetActive(true);
    this.SpawnOverride();
    this.ChangeState(CharacterFollower.CharacterState.idleA);
  }

  protected virtual void SpawnOverride()
  {
  }

  public void SetPause(bool paused)
  {
    this.paused = paused;
    if (paused)
      return;
    this.ChangeState(this._characterState);
  }

  public void Reset()
  {
    this.paused = false;
    // Kills DOTween tweens on this transform, so none keeps moving the follower after
    // FollowerManager hides it.
    this.transform.DOKill();
  }

  public enum CharacterState
  {
    idleA,
    walk,
    run,
  }
}
