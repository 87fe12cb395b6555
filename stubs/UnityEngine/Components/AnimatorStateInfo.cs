// Stand-in for Unity's AnimatorStateInfo: the current state's name hashes, length and normalized time.
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        private readonly int fullPath;
        private readonly int shortName;
        private readonly float stateLength;
        private readonly float normalized;

        internal AnimatorStateInfo(int fullPathHash, int shortNameHash, float length, float normalizedTime)
        {
            fullPath = fullPathHash;
            shortName = shortNameHash;
            stateLength = length;
            normalized = normalizedTime;
        }

        public float normalizedTime
        {
            get { return normalized; }
        }

        // True for the state's full path ("Base Layer.Name") or its short name.
        public bool IsName(string name)
        {
            int hash = Animator.StringToHash(name);
            return hash == fullPath || hash == shortName;
        }
    }
}
