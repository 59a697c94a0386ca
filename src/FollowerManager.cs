/*
 * Keeps one persistent manager that owns four prebuilt follower objects and shows at most one of
 * them at a time. Awake registers the static instance and hides all four followers. ShowFollower
 * swaps in the requested follower, positions and spawns it, and records the choice in session
 * data. Update then drives the shown follower each frame, and RemoveFollower hides it and parks it
 * back under the manager.
 */
using System;
using UnityEngine;

public class FollowerManager : MonoBehaviour
{
  private static FollowerManager instance;
  private static bool hasInitiated;
  [SerializeField] private CharacterFollower admiralFollower;
  [SerializeField] private CharacterFollower luluFollower;
  [SerializeField] private CharacterFollower marinFollower;
  [SerializeField] private CharacterFollower atmaFollower;
  private CharacterFollower currentFollower;

  public static FollowerManager Instance => FollowerManager.instance;

  public static bool HasInitiated => FollowerManager.hasInitiated;

  /// <summary>
  /// Maps a follower type to its animation-state type; None and any unlisted value give null.
  /// </summary>
  public static Type GetAnimationState(FollowerManager.FollowerType followerType)
  {
    switch (followerType)
    {
      case FollowerManager.FollowerType.Admiral:
        return typeof (AnimationStateAdmiral);
      case FollowerManager.FollowerType.Lulu:
        return typeof (AnimationStateLulu);
      case FollowerManager.FollowerType.Marin:
        return typeof (AnimationStateMarin);
      case FollowerManager.FollowerType.Atma:
        return typeof (AnimationStateAtma);
      default:
        return null;
    }
  }

  public CharacterFollower CurrentFollower => this.currentFollower;

  private void Awake()
  {
    FollowerManager.instance = this;
    FollowerManager.hasInitiated = true;
    // The manager survives scene loads, and so do followers that RemoveFollower parks under it.
    DontDestroyOnLoad(this.gameObject);
    this.admiralFollower.gameObject.SetActive(false);
    this.luluFollower.gameObject.SetActive(false);
    this.marinFollower.gameObject.SetActive(false);
    this.atmaFollower.gameObject.SetActive(false);
  }

  private void Update()
  {
    if (this.currentFollower == null)
      return;
    this.currentFollower.UpdateDefault(Time.deltaTime);
  }

  /// <summary>
  /// A follower already shown is removed first. The type is looked up next. None returns null and
  /// would fail on the next access. The chosen follower is recorded in session data so it can be
  /// restored later.
  /// </summary>
  public void ShowFollower(
    FollowerManager.FollowerType type,
    Transform parent,
    Vector3 pos,
    bool addDefaultRelativePos = false)
  {
    this.RemoveFollower();
    this.currentFollower = this.GetFollower(type);
    if (addDefaultRelativePos)
      pos += this.currentFollower.DefaultRelativePosToPlayer;
    this.currentFollower.transform.parent = parent;
    this.currentFollower.transform.position = pos;
    // Spawn runs last, so the follower is activated at its final position and starts in idle.
    this.currentFollower.Spawn();
    AsftuMainManager.CurrentSessionData.currentFollower = type;
  }

  public CharacterFollower GetFollower(FollowerManager.FollowerType followerType)
  {
    switch (followerType)
    {
      case FollowerManager.FollowerType.Admiral:
        return this.admiralFollower;
      case FollowerManager.FollowerType.Lulu:
        return this.luluFollower;
      case FollowerManager.FollowerType.Marin:
        return this.marinFollower;
      case FollowerManager.FollowerType.Atma:
        return this.atmaFollower;
      default:
        return null;
    }
  }

  public void RemoveFollower(bool setCurrentFollowerNull = false)
  {
    if (this.currentFollower != null)
    {
      // Reparenting under the persistent manager keeps the hidden follower from being destroyed
      // when the scene it was placed in unloads.
      this.currentFollower.transform.parent = this.transform;
      this.currentFollower.gameObject.SetActive(false);
      this.currentFollower.Reset();
      this.currentFollower = null;
    }
    // A plain removal keeps the session's follower record because ShowFollower overwrites it next;
    // only Reset passes true to clear it.
    if (!setCurrentFollowerNull)
      return;
    AsftuMainManager.CurrentSessionData.currentFollower = null;
  }

  public void Reset() => this.RemoveFollower(true);

  public enum FollowerType
  {
    Admiral,
    Lulu,
    Marin,
    Atma,
    None,
  }
}
