// Stand-in for Unity's UnityException: the engine's general exception.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's UnityException derives from SystemException, while this one derives from Exception
    /// directly.
    /// </summary>
    [Serializable]
    public class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }

        public UnityException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
