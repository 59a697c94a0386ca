/*
 * Holds one play session's progress: the current navigator and follower, items, collectibles, play
 * time, spacedive state, quests and which story images were collected. The constructor sizes the
 * story flags from the library's image count. RepairData derives story flags when the saved array
 * is shorter than the library, and builds the bucket list when it is empty, both from global story
 * variables. It then unlocks achievements those variables already earn, so the global flowchart
 * must hold loaded values first.
 */
using System;
using System.Collections.Generic;
using com.alvaren.asftu;

[Serializable]
public class SessionData
{
  public NavigatorManager.NavigatorType? currentNavigator;
  public RoomReference currentNavigatorTargetRoom;
  public string currentNavigatorTargetObject;
  /// <summary>
  /// Null means no follower is recorded. FollowerManager writes this on show and clears it on
  /// Reset.
  /// </summary>
  public FollowerManager.FollowerType? currentFollower;
  public bool[] collectedNirmalaStoryList;
  public List<string> currentItemList = new List<string>();
  /// <summary>
  /// A new session starts with these two item names already collected.
  /// </summary>
  public List<string> collectedItemList = new List<string>()
  {
    "Baton",
    "Ladder"
  };
  public List<string> newItemList = new List<string>();
  public List<string> collectedCollectibleList = new List<string>();
  public List<string> newCollectibleList = new List<string>();
  public float playTime;
  public SpacediveData spacediveData = new SpacediveData();
  public List<QuestSaveData> activeTodoList = new List<QuestSaveData>();
  public List<QuestSaveData> bucketList = new List<QuestSaveData>();

  public SessionData()
  {
    // The library needs more than five images, because index 5 is set right after.
    this.collectedNirmalaStoryList = new bool[NirmalaStoryManager.library.imageArr.Length];
    this.collectedNirmalaStoryList[5] = true;
  }

  public void RepairData()
  {
    // Existing flags are copied, the gap is padded with false, and indices 0 to 10 are then
    // overwritten from story and sidequest variables; here index 11 can only be set true. Example:
    // a 6-entry array against 12 images gains six false slots, so the library needs at least 12
    // images.
    if (this.collectedNirmalaStoryList.Length < NirmalaStoryManager.library.imageArr.Length)
    {
      List<bool> paddedStoryList = new List<bool>(this.collectedNirmalaStoryList);
      for (int index = paddedStoryList.Count; index < NirmalaStoryManager.library.imageArr.Length; ++index)
        paddedStoryList.Add(false);
      this.collectedNirmalaStoryList = paddedStoryList.ToArray();
      this.collectedNirmalaStoryList[0] = GlobalVariableLibrary.Instance.ch5_nirmalaSequence.RuntimeValue >= 2.1f;
      // The chapter tests read as past chapter N, or in chapter N at or beyond a given state. For
      // example, chapter 2 with state 5.9 passes and chapter 2 with state 5.8 does not.
      this.collectedNirmalaStoryList[1] = GlobalVariableLibrary.Instance.general_chapter.RuntimeValue > 2 || GlobalVariableLibrary.Instance.general_chapter.RuntimeValue == 2 && GlobalVariableLibrary.Instance.general_chapterState.RuntimeValue >= 5.85f;
      this.collectedNirmalaStoryList[2] = GlobalVariableLibrary.Instance.ch3_luluSpacedive_step.RuntimeValue >= 7;
      this.collectedNirmalaStoryList[3] = GlobalVariableLibrary.Instance.general_chapter.RuntimeValue > 4 || GlobalVariableLibrary.Instance.general_chapter.RuntimeValue == 4 && GlobalVariableLibrary.Instance.general_chapterState.RuntimeValue >= 7f;
      this.collectedNirmalaStoryList[4] = GlobalVariableLibrary.Instance.ch1_cinemaStep.RuntimeValue >= 6;
      this.collectedNirmalaStoryList[5] = GlobalVariableLibrary.Instance.ch1_crashToMarinInFrontOfClass.RuntimeValue;
      if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue >= 5 && GlobalVariableLibrary.Instance.general_chapterState.RuntimeValue >= 0.099999994f)
        this.collectedNirmalaStoryList[11] = true;
      this.collectedNirmalaStoryList[6] = GlobalVariableLibrary.Instance.YomanSidequest_SQYomanDone.RuntimeValue;
      this.collectedNirmalaStoryList[7] = GlobalVariableLibrary.Instance.ConcertSidequest_SQConcertDone.RuntimeValue;
      this.collectedNirmalaStoryList[8] = GlobalVariableLibrary.Instance.MinigameArcade_SQArcadeDone.RuntimeValue;
      this.collectedNirmalaStoryList[9] = GlobalVariableLibrary.Instance.MinigameBottlecap_SQBottleCapDone.RuntimeValue;
      this.collectedNirmalaStoryList[10] = GlobalVariableLibrary.Instance.PetAnimalSidequest_SQPetAnimalDone.RuntimeValue;
    }
    // The bucket list is built only when it is empty and the player has reached chapter 1, state
    // 1, so a save that already has quests keeps them. Each quest gets progress 1 when its story
    // condition holds, and the last one is added with no progress. Example: chapter 3 completes
    // eat cake, watch movie and have pet, but not throw party (needs 5) or launch firework (needs
    // 4).
    if ((GlobalVariableLibrary.Instance.general_chapter.RuntimeValue > 1 || GlobalVariableLibrary.Instance.general_chapter.RuntimeValue == 1 && GlobalVariableLibrary.Instance.general_chapterState.RuntimeValue >= 1f) && this.bucketList.Count == 0)
    {
      QuestSaveData throwParty = new QuestSaveData(QuestManager.GetQuestData("BucketList_RayaThrowParty"));
      if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue >= 5)
        throwParty.progress = 1f;
      this.bucketList.Add(throwParty);
      QuestSaveData collectBottleCap = new QuestSaveData(QuestManager.GetQuestData("BucketList_AtmaCollectBottleCap"));
      if (GlobalVariableLibrary.Instance.MinigameBottlecap_SQBottleCapDone.RuntimeValue)
        collectBottleCap.progress = 1f;
      this.bucketList.Add(collectBottleCap);
      QuestSaveData eatCake = new QuestSaveData(QuestManager.GetQuestData("BucketList_RayaEatCake"));
      if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue >= 3)
        eatCake.progress = 1f;
      this.bucketList.Add(eatCake);
      QuestSaveData petAnimal = new QuestSaveData(QuestManager.GetQuestData("BucketList_AtmaPetAnimal"));
      if (GlobalVariableLibrary.Instance.PetAnimalSidequest_SQPetAnimalDone.RuntimeValue)
        petAnimal.progress = 1f;
      this.bucketList.Add(petAnimal);
      QuestSaveData watchMovie = new QuestSaveData(QuestManager.GetQuestData("BucketList_RayaWatchMovie"));
      if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue > 1)
        watchMovie.progress = 1f;
      this.bucketList.Add(watchMovie);
      QuestSaveData listenMusic = new QuestSaveData(QuestManager.GetQuestData("BucketList_AtmatListenMusic"));
      if (GlobalVariableLibrary.Instance.ConcertSidequest_SQConcertDone.RuntimeValue)
        listenMusic.progress = 1f;
      this.bucketList.Add(listenMusic);
      QuestSaveData havePet = new QuestSaveData(QuestManager.GetQuestData("BucketList_RayaHavePet"));
      // In chapter 1 the pet quest needs state 4 or more; any later chapter completes it.
      if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue == 1)
      {
        if (GlobalVariableLibrary.Instance.general_chapterState.RuntimeValue >= 4f)
          havePet.progress = 1f;
      }
      else if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue > 1)
        havePet.progress = 1f;
      this.bucketList.Add(havePet);
      QuestSaveData ultraFighter = new QuestSaveData(QuestManager.GetQuestData("BucketList_AtmaUltraFighter"));
      if (GlobalVariableLibrary.Instance.MinigameArcade_SQArcadeDone.RuntimeValue)
        ultraFighter.progress = 1f;
      this.bucketList.Add(ultraFighter);
      QuestSaveData launchFirework = new QuestSaveData(QuestManager.GetQuestData("BucketList_RayaLaunchFirework"));
      if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue >= 4)
        launchFirework.progress = 1f;
      this.bucketList.Add(launchFirework);
      QuestSaveData yoman = new QuestSaveData(QuestManager.GetQuestData("BucketList_AtmaYoman"));
      if (GlobalVariableLibrary.Instance.YomanSidequest_SQYomanDone.RuntimeValue)
        yoman.progress = 1f;
      this.bucketList.Add(yoman);
      this.bucketList.Add(new QuestSaveData(QuestManager.GetQuestData("BucketList_RayaFindTreasure")));
    }
    // The achievement checks run on every call, not only during repair, so each call issues the
    // unlocks again.
    if (GlobalFlowchart.GetFlowchart().CheckIfEncounteredCommandOnce("Library.Common.TV_Interact.480"))
      AchievementManager.UnlockAchievement("WatchTV");
    if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue > 0)
      AchievementManager.UnlockAchievement("CompletePrologue");
    if (GlobalVariableLibrary.Instance.general_chapter.RuntimeValue <= 1)
      return;
    AchievementManager.UnlockAchievement("CompleteChapter1");
  }
}
