// Stand-in for Final Space Studios' footstep audio (not rebuilt): a Surface tells what the ground is made of;
// the walking sound component plays nothing (the game plays footsteps through FMOD).
using UnityEngine;

namespace FinalSpaceStudios.Audio.Components
{
    public class Surface : MonoBehaviour
    {
        public enum SurfaceType { Tile, Grass, Dirt, Asphalt, Metal, Wood, Water }
        public SurfaceType surfaceType;
    }

    public class WalkingSoundComponent : MonoBehaviour { }
}
