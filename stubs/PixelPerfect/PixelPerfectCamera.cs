// Stand-in for Unity's 2D Pixel Perfect package (not rebuilt): the camera component src switches on and off.
// Nothing is drawn.
namespace UnityEngine.U2D
{
    public class PixelPerfectCamera : MonoBehaviour { }
}
