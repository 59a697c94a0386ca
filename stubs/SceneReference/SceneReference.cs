// Stand-in for the scene-reference package (not rebuilt): the type of the scene lists in SceneSettings, which
// only the editor's build reads, and the package's namespace that src names in a using line.
using System;

[Serializable]
public class SceneReference { }

namespace UnitySceneReference { }
