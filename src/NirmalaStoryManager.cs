/// <summary>
/// Nirmala's fairy-tale pages: the images come from the library, which Initializer hands over first
/// because SessionData sizes its list from it; which pages are collected is the session's.
/// </summary>
public static class NirmalaStoryManager
{
    public static NirmalaStoryLibrary library;

    public static void Init(NirmalaStoryLibrary storyLibrary)
    {
        library = storyLibrary;
    }

    public static bool CheckIfPageUnlocked(int page)
    {
        bool[] collected = AsftuMainManager.CurrentSessionData.collectedNirmalaStoryList;
        return page >= 0 && page < collected.Length && collected[page];
    }

    /// <summary>
    /// The page's text is the FairyTale term named by its page number.
    /// </summary>
    public static string GetDesc(int page)
    {
        return LocalizationManager.GetLocalizedValue(LocalizationCategory.FairyTale, page.ToString());
    }
}
