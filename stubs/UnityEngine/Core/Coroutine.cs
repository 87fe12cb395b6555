// Stand-in for Unity's UnityEngine.Coroutine: a running IEnumerator of a MonoBehaviour, stepped by the
// EngineLoop; it keeps a stack for nested IEnumerators and what it is waiting for.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase
        {
            Update,
            Fixed,
            EndOfFrame
        }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;

        Phase phase;
        int readyFrame;
        double readyTime;
        int readyFixedStep;
        Coroutine waitCoroutine;
        AsyncOperation waitOperation;

        internal Coroutine(MonoBehaviour owner, IEnumerator root, string methodName)
        {
            this.owner = owner;
            this.root = root;
            this.methodName = methodName;
            stack.Push(root);
        }

        internal bool WaitsOnCoroutine
        {
            get { return waitCoroutine != null; }
        }

        internal bool IsReady(Phase now)
        {
            if (done || now != phase)
            {
                return false;
            }
            switch (phase)
            {
                case Phase.Fixed:
                    return Time.fixedStepCount >= readyFixedStep;
                case Phase.EndOfFrame:
                    return Time.frameCount >= readyFrame;
            }
            if (Time.frameCount < readyFrame)
            {
                return false;
            }
            if (waitCoroutine != null)
            {
                return waitCoroutine.done;
            }
            if (waitOperation != null)
            {
                return waitOperation.isDone && waitOperation.doneFrame < Time.frameCount;
            }
            return Time.timeExact + 1e-6 >= readyTime;
        }

        // Runs the routine until its next yield (or its end).
        internal void Step()
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    done = true;
                    return;
                }
                if (done)
                {
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                IEnumerator nested = y as IEnumerator;
                if (nested != null)
                {
                    stack.Push(nested);
                    continue;
                }
                Wait(y);
                return;
            }
        }

        void Wait(object y)
        {
            phase = Phase.Update;
            waitCoroutine = null;
            waitOperation = null;
            readyTime = 0;
            readyFrame = Time.frameCount + 1;
            if (y is WaitForSeconds)
            {
                readyTime = Time.timeExact + ((WaitForSeconds)y).seconds;
            }
            else if (y is WaitForEndOfFrame)
            {
                phase = Phase.EndOfFrame;
                readyFrame = StandIn.EngineLoop.InFrame && !StandIn.EngineLoop.InEndOfFrame ? Time.frameCount : Time.frameCount + 1;
            }
            else if (y is WaitForFixedUpdate)
            {
                phase = Phase.Fixed;
                readyFixedStep = Time.fixedStepCount + 1;
            }
            else if (y is Coroutine)
            {
                waitCoroutine = (Coroutine)y;
                readyFrame = Time.frameCount;
            }
            else if (y is AsyncOperation)
            {
                waitOperation = (AsyncOperation)y;
                readyFrame = Time.frameCount;
            }
        }
    }
}
