// Stand-in for the Unity engine (not rebuilt): UnityEngine.Video. A player plays for its clip's length, then
// raises loopPointReached (and starts over if looping). Nothing is shown.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        public double length { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public VideoClip clip { get; set; }
        public double time { get; set; }
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public Camera targetCamera { get; set; }
        public void Play() => isPlaying = true;
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; time = 0; }

        void Update()
        {
            if (!isPlaying || clip == null) return;
            time += Time.deltaTime;
            if (time < clip.length) return;
            if (isLooping) time -= clip.length;
            else { time = clip.length; isPlaying = false; }
            loopPointReached?.Invoke(this);
        }
    }
}
