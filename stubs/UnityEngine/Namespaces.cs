// Stand-in for the Unity engine (not rebuilt): namespaces that src names in `using` lines and uses nothing from.
namespace UnityEngine.Playables { }
namespace UnityEngine.Rendering { }
namespace UnityEngine.SocialPlatforms.Impl { }
namespace UnityEngine.Scripting.APIUpdating { }
