// Stand-in for Unity's Touch and TouchPhase: one finger's screen position and phase, as Input reports it.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        private readonly Vector2 pos;
        private readonly TouchPhase touchPhase;

        internal Touch(Vector2 position, TouchPhase phase)
        {
            pos = position;
            touchPhase = phase;
        }

        public Vector2 position
        {
            get { return pos; }
        }

        public TouchPhase phase
        {
            get { return touchPhase; }
        }
    }
}
