using System;
using System.Collections.Generic;
using UnityEngine;

// this is to define the chapter and scene reference. it will be exclusive and the build will exclude all chapters that are not in this collection
[CreateAssetMenu]
public class SceneSettings : ScriptableObject
{
    /// <summary>
    /// includeOnBuild decides whether this chapter's scenes go into the build.
    /// </summary>
    [Serializable]
    public struct ChapterSceneSetting
    {
        public bool includeOnBuild;
        public List<SceneReference> scenes;
    }

    // general scenes
    public List<SceneReference> generalScenes;

    // chapters
    public List<ChapterSceneSetting> chapters;
}
