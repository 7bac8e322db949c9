// Stand-in for Unity's VideoPlayer (UnityEngine.Video): no picture, only the clock and the events.
namespace UnityEngine.Video
{
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted, loopPointReached;
        // The clip's length in seconds, set by the scene.
        public double length;
        public double time;
        public bool isPlaying { get; private set; }
        bool prepared, preparing;

        void OnEnable() => Play();

        public void Play()
        {
            if (time >= length) time = 0;
            isPlaying = true;
            preparing = !prepared;
        }

        public void Pause() => isPlaying = false;

        void Update()
        {
            if (preparing)
            {
                preparing = false;
                prepared = true;
                prepareCompleted?.Invoke(this);
            }
            else if (isPlaying && (time += Time.deltaTime) >= length)
            {
                time = length;
                isPlaying = false;
                loopPointReached?.Invoke(this);
            }
        }
    }
}
