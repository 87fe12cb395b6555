// Stand-in for Unity's Input: one pointer that is at once mouse button 0 and touch 0, moved only by the
// stand-in touchscreen (UnityEngine.StandIn.Touchscreen) through the internal hooks below; no key is ever
// down.
//
// Internal hooks (call them between frames; each step shows on the next frame, one step a frame):
//   Input.Press(Vector2 screenPos)      a tap: down on the next frame (GetMouseButtonDown(0), touch phase
//                                       Began), up on the frame after (GetMouseButtonUp(0), phase Ended).
//   Input.BeginHold(Vector2 screenPos)  down on the next frame, then held (phase Stationary) until EndHold.
//   Input.MoveHold(Vector2 screenPos)   the held pointer moves there on its frame (phase Moved).
//   Input.EndHold(Vector2 screenPos)    the held pointer lifts there on its frame (phase Ended).
//   Input.PendingSteps                  how many queued steps are still to show.
// A swipe is BeginHold, one or more MoveHold, EndHold. Positions are screen pixels (origin bottom left).
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static partial class Input
    {
        private enum StepKind
        {
            Down,
            Move,
            Up,
        }

        private struct Step
        {
            public StepKind kind;
            public Vector2 position;
        }

        private static readonly Queue<Step> steps = new Queue<Step>();
        private static bool down;
        private static bool downThisFrame;
        private static bool upThisFrame;
        private static Vector2 position;
        private static TouchPhase phase;

        public static bool multiTouchEnabled = true;

        internal static void Press(Vector2 screenPos)
        {
            Enqueue(StepKind.Down, screenPos);
            Enqueue(StepKind.Up, screenPos);
        }

        internal static void BeginHold(Vector2 screenPos)
        {
            Enqueue(StepKind.Down, screenPos);
        }

        internal static void MoveHold(Vector2 screenPos)
        {
            Enqueue(StepKind.Move, screenPos);
        }

        internal static void EndHold(Vector2 screenPos)
        {
            Enqueue(StepKind.Up, screenPos);
        }

        internal static int PendingSteps
        {
            get { return steps.Count; }
        }

        private static void Enqueue(StepKind kind, Vector2 pos)
        {
            EngineLoop.BeforeUpdate -= NextFrame;
            EngineLoop.BeforeUpdate += NextFrame;
            EngineLoop.BeforeUpdate -= SendMouseEvents;
            EngineLoop.BeforeUpdate += SendMouseEvents;
            steps.Enqueue(new Step { kind = kind, position = pos });
        }

        private static void NextFrame()
        {
            downThisFrame = false;
            upThisFrame = false;
            if (steps.Count > 0)
            {
                Step s = steps.Dequeue();
                if (s.kind == StepKind.Down)
                {
                    down = true;
                    downThisFrame = true;
                    position = s.position;
                    phase = TouchPhase.Began;
                    return;
                }
                if (down && s.kind == StepKind.Move)
                {
                    position = s.position;
                    phase = TouchPhase.Moved;
                    return;
                }
                if (down && s.kind == StepKind.Up)
                {
                    down = false;
                    position = s.position;
                    upThisFrame = true;
                    phase = TouchPhase.Ended;
                    return;
                }
            }
            if (down)
            {
                phase = TouchPhase.Stationary;
            }
        }

        private static void SendMouseEvents()
        {
            if (downThisFrame || upThisFrame)
            {
                Physics.SendMouseEvents(downThisFrame, upThisFrame, mousePosition);
            }
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && down;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && downThisFrame;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && upThisFrame;
        }

        public static Vector3 mousePosition
        {
            get { return new Vector3(position.x, position.y, 0f); }
        }

        // A touch is reported from its Began frame through its Ended frame.
        public static int touchCount
        {
            get { return down || upThisFrame ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || touchCount == 0)
            {
                throw new System.ArgumentException("Index out of bounds.");
            }
            return new Touch(position, phase);
        }

        public static Touch[] touches
        {
            get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return false;
        }
    }
}
