// Stand-ins for outside namespaces that src names in `using` lines and uses nothing from (Unity's Standard
// Assets, the Fungus extensions and asset-store or studio packages).
namespace UnityStandardAssets._2D { }
namespace AYellowpaper { }
namespace ShinyShip { }
namespace CustomCut { }
namespace RoomManagement { }
namespace AlvarenUtility { }
namespace Fungus.Extensions { }
