using System.Collections.Generic;
using UnityEngine;

public class ResolutionManager
{
    /// <summary>
    /// 16:9 expressed as a float; the list filter itself accepts any ratio strictly between 1.6 and
    /// 1.78.
    /// </summary>
    public const float TARGET_ASPECT_RATIO = 1.7777778f;
    private static List<Resolution> resolutions;
    public static List<Resolution> Resolutions { get { return resolutions; } }

    // store current resolution index possition
    public static int indexResolution = 0;

    private static bool hasInitialized = false;
    public static bool HasInitialized { get { return hasInitialized; } }

    /// <summary>
    /// Prepare this class to be used
    /// </summary>
    public static void InitResolution()
    {
        // Must run before any index is chosen, because both FindLargestIndexResolution and
        // ChangeResolution read this list.
        resolutions = GetScreenResolutions();

        if (GlobalVariableLibrary.Instance.general_isExpoBuild.RuntimeValue)
        {
            indexResolution = FindLargestIndexResolution();
        }
        else
        {
            // A negative saved index means no choice was ever stored, so the largest resolution is
            // used instead.
            if (AsftuSaveManager.Instance.mainData.resolutionIndex >= 0)
            {
                indexResolution = AsftuSaveManager.Instance.mainData.resolutionIndex;
            }
            else
            {
                indexResolution = FindLargestIndexResolution();
            }
        }

        // ChangeResolution wraps an out-of-range saved index to the other end, so a stale index
        // from another display still selects an entry.
        ChangeResolution(indexResolution);
        hasInitialized = true;
    }

    /// <summary>
    /// Get available resolutions from the screen and order them from lowest to highest resolution
    /// </summary>
    /// <returns>List of resolutions on the screen</returns>
    private static List<Resolution> GetScreenResolutions()
    {
        Resolution[] screenResolutions = Screen.resolutions;
        List<Resolution> targetResolutions = new List<Resolution>();
        List<Resolution> allResolution = new List<Resolution>();

        foreach (var res in screenResolutions)
        {
            // Screen.resolutions can list one size several times at different refresh rates; only
            // the first entry per width and height is kept.
            if (!CheckIfResolutionHasExist(allResolution, res))
            {
                allResolution.Add(res);

                // Only sizes of at least 640x360 with a supported aspect ratio are offered, so
                // 1920x1080 (ratio 1.777) passes and 1280x1024 (1.25) does not.
                if (res.width >= 640
                    && res.height >= 360
                    && CheckSupportedAspectRatio(res.width, res.height)
                )
                    targetResolutions.Add(res);
            }
        }

        // When no size passes the filter, every distinct size is returned so the list is never
        // empty unless the screen reports none.
        if (targetResolutions.Count > 0)
        {
            return targetResolutions;
        }

        return allResolution;
    }


    /// <summary>
    /// Will check whether the target resolution has exist or not.
    /// </summary>
    /// <param name="resList">input resolution list</param>
    /// <param name="target">target resolution</param>
    /// <returns></returns>
    private static bool CheckIfResolutionHasExist(List<Resolution> resList, Resolution target)
    {
        foreach (var res in resList)
        {
            if (res.width == target.width && res.height == target.height)
                return true;
        }

        return false;
    }


    /// <summary>
    /// Change the resolution base on the current index available resolution. Also, if the input index 
    /// out of bound, it will loops back to other end. For example, if the input index is bigger than the 
    /// count of resolutions list, then it will jump to the first index in the available resolutions, or 
    /// vice versa
    /// </summary>
    /// <param name="indexRes">The chosen resolution index</param>
    public static void ChangeResolution(int indexRes)
    {
        if (AudioManager.Instance != null)
            AudioManager.Instance.PlaySFX("event:/SFX/Generic/SFX_Menu_Select");

        // Wrapping lets menu arrows cycle: -1 becomes the last index and Count becomes 0.
        if (indexRes < 0)
            indexRes = resolutions.Count - 1;
        else if (indexRes >= resolutions.Count)
            indexRes = 0;

        indexResolution = indexRes;
        Resolution targetRes = resolutions[indexResolution];
        Screen.SetResolution(targetRes.width, targetRes.height, Screen.fullScreen);
        // Writes into the in-memory save data only; nothing here writes it to disk.
        AsftuSaveManager.Instance.mainData.resolutionIndex = indexResolution;
    }

    public static int FindLargestIndexResolution()
    {
        int maxIndex = 0;
        int maxSize = 0;
        // Scanning backwards with a strict comparison means equal areas keep the lowest index.
        for (int i = resolutions.Count - 1; i >= 0; i--)
        {
            Resolution res = resolutions[i];
            int size = res.width * res.height;
            if (size > maxSize)
            {
                maxSize = size;
                maxIndex = i;
            }
        }

        return maxIndex;
    }

    /// <summary>
    /// True when the current window ratio is outside the range accepted by
    /// CheckSupportedAspectRatio, so borders are needed to fill the gap.
    /// </summary>
    public static bool CheckIfNeedToShowBorder()
    {
        return !CheckSupportedAspectRatio(Screen.width, Screen.height);
    }

    public static bool CheckSupportedAspectRatio(int width, int height)
    {
        float aspectRatio = (float)width / height;
        // Both bounds are exclusive; 16:10 (1.6 exactly) is rejected while 1.777 is accepted.
        return aspectRatio > 1.6f && aspectRatio < 1.78f;
    }

    public static float GetCurrentAspectRatio()
    {
        // Screen.currentResolution is the display mode, which can differ from the window size that
        // Screen.width and Screen.height report.
        Resolution curRes = Screen.currentResolution;
        return (float)curRes.width / curRes.height;
    }
}
