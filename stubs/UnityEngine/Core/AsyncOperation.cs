// Stand-in for Unity's UnityEngine.AsyncOperation: a background job that a subclass finishes with SetDone;
// a coroutine waiting on it resumes on the frame after.
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> completedHandlers;
        internal int doneFrame = -1;

        public AsyncOperation()
        {
            allowSceneActivation = true;
        }

        public bool isDone { get; private set; }

        public float progress { get; protected internal set; }

        public bool allowSceneActivation { get; set; }

        /// <summary>
        /// Only stored here; in Unity it sets the order in which queued async operations run.
        /// </summary>
        public int priority { get; set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone)
                {
                    value(this);
                }
                else
                {
                    completedHandlers += value;
                }
            }
            remove
            {
                completedHandlers -= value;
            }
        }

        protected internal void SetDone()
        {
            if (isDone)
            {
                return;
            }
            isDone = true;
            progress = 1f;
            doneFrame = Time.frameCount;
            Action<AsyncOperation> handlers = completedHandlers;
            completedHandlers = null;
            if (handlers != null)
            {
                handlers(this);
            }
        }
    }
}
