// Stand-in for Fungus (not rebuilt): Parallax, a sprite that moves with the camera by a share of the camera's
// movement, eased toward that place each frame.
using UnityEngine;

namespace Fungus
{
    public class Parallax : MonoBehaviour
    {
        /// <summary>How much of the camera's movement the sprite follows on each axis: 0 stays put, 1 moves with it.</summary>
        [SerializeField] protected Vector2 parallaxScale = new Vector2(0.25f, 0f);
        [SerializeField] protected float decelerationSpeed = 5f;
        Vector3 startPosition, cameraStart;
        bool placed;

        Vector3 Target()
        {
            var camera = Camera.main;
            if (!placed) { startPosition = transform.position; cameraStart = camera.transform.position; placed = true; }
            var moved = camera.transform.position - cameraStart;
            return startPosition + new Vector3(moved.x * parallaxScale.x, moved.y * parallaxScale.y, 0);
        }

        void Update()
        {
            if (Camera.main != null) transform.position = Vector3.Lerp(transform.position, Target(), decelerationSpeed * Time.deltaTime);
        }

        /// <summary>Puts every parallax sprite at its place at once, as after the camera jumps.</summary>
        public static void MoveAllParallaxImmediately()
        {
            if (Camera.main == null) return;
            foreach (var p in FindObjectsOfType<Parallax>()) p.transform.position = p.Target();
        }
    }
}
