// Stand-in for the device's touchscreen and display: the start and the tests touch the game through it, and
// read back the texts on screen. A touch on an object is delivered as Unity's event system delivers it (pointer
// down, up and click, or begin drag, drag steps and end drag, each to the first handler up the hierarchy), and
// is pressed on the Input stand-in as well. There is no geometry: a touch hits the object it names.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class Touchscreen
    {
        private const int DragSteps = 6;
        private const float SwipeDistance = 300f;
        private const float HoldSeconds = 1f;

        // The object being touched, which EventSystem.RaycastAll reports as under the pointer.
        internal static GameObject PointerTarget { get; private set; }

        // A touch anywhere (the middle of the screen): pressed and released on the Input stand-in over two
        // frames; if some active full-screen raycast target is showing (a title screen's tap-to-start), the
        // topmost one gets the pointer events and the click.
        public static string Tap()
        {
            var target = FullScreenTarget();
            var data = Press(target, new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f));
            EngineLoop.Frame();
            Release(data, target);
            Finish();
            return null;
        }

        // A tap on the object at a hierarchy path; null when done, else what went wrong.
        public static string Tap(string path)
        {
            string error;
            var target = Reachable(path, out error);
            if (target == null)
            {
                return error;
            }
            var data = Press(target, ScreenPoint(target));
            EngineLoop.Frame();
            Release(data, target);
            Finish();
            return null;
        }

        // A press held for about a second on the object at a path, then released.
        public static string Hold(string path)
        {
            string error;
            var target = Reachable(path, out error);
            if (target == null)
            {
                return error;
            }
            var data = Press(target, ScreenPoint(target));
            EngineLoop.RunFor(HoldSeconds);
            Release(data, target);
            Finish();
            return null;
        }

        // A swipe that starts on the object at a path and moves left, right, up or down.
        public static string Swipe(string path, string dir)
        {
            Vector2 direction;
            switch ((dir ?? "").Trim().ToLowerInvariant())
            {
                case "left":
                    direction = new Vector2(-1f, 0f);
                    break;
                case "right":
                    direction = new Vector2(1f, 0f);
                    break;
                case "up":
                    direction = new Vector2(0f, 1f);
                    break;
                case "down":
                    direction = new Vector2(0f, -1f);
                    break;
                default:
                    return "direction must be left, right, up or down, not '" + dir + "'";
            }
            string error;
            var target = Reachable(path, out error);
            if (target == null)
            {
                return error;
            }
            var data = Press(target, ScreenPoint(target));
            EngineLoop.Frame();
            Vector2 step = direction * (SwipeDistance / DragSteps);
            for (int i = 0; i < DragSteps; i++)
            {
                data.delta = step;
                data.position += step;
                InputMove(data.position);
                Drag(data);
                EngineLoop.Frame();
            }
            data.delta = Vector2.zero;
            Release(data, target);
            Finish();
            return null;
        }

        // Text typed into the InputField at a path (then the edit ends, raising onEndEdit); on a Dropdown, the
        // option with that text is chosen; on a Slider, the number is its value (dragged there).
        public static string Type(string path, string text)
        {
            string error;
            var target = Reachable(path, out error);
            if (target == null)
            {
                return error;
            }
            var field = target.GetComponentInParent<InputField>();
            if (field != null)
            {
                if (!field.IsActive() || !field.IsInteractable())
                {
                    return "the input field at '" + path + "' is not interactable";
                }
                var data = Press(target, ScreenPoint(target));
                EngineLoop.Frame();
                Release(data, target);
                Finish();
                field.text = text ?? "";
                field.EndEdit();
                return null;
            }
            var dropdown = target.GetComponentInParent<Dropdown>();
            if (dropdown != null)
            {
                int index = dropdown.options.FindIndex(o => o.text == text);
                if (index < 0)
                {
                    return "the dropdown at '" + path + "' has no option '" + text + "'";
                }
                dropdown.value = index;
                return null;
            }
            var slider = target.GetComponentInParent<Slider>();
            float number;
            if (slider != null && float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
            {
                slider.value = number;
                return null;
            }
            return "no InputField, Dropdown or Slider (with a number) at '" + path + "'";
        }

        // Each active object's visible text with its hierarchy path, one a line, in hierarchy order (line breaks
        // in a text shown as \n); a slider's value and a toggle's state in brackets.
        public static string Screen()
        {
            var lines = new StringBuilder();
            foreach (var t in ActiveObjects())
            {
                if (Hidden(t))
                {
                    continue;
                }
                foreach (var component in t.GetComponents<Component>())
                {
                    string shown = VisibleText(component);
                    if (!string.IsNullOrEmpty(shown))
                    {
                        lines.Append(PathOf(t)).Append(": ")
                            .Append(shown.Replace("\r\n", "\\n").Replace("\n", "\\n")).Append('\n');
                    }
                }
            }
            return lines.ToString();
        }

        // Not drawn: under a disabled canvas, or faded out by a CanvasGroup at alpha 0.
        private static bool Hidden(Transform t)
        {
            bool groupsCount = true;
            for (; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas != null && !canvas.enabled)
                {
                    return true;
                }
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (groupsCount && group.enabled && group.alpha <= 0f)
                    {
                        return true;
                    }
                    if (group.enabled && group.ignoreParentGroups)
                    {
                        groupsCount = false;
                    }
                }
            }
            return false;
        }

        private static string VisibleText(Component component)
        {
            var text = component as Text;
            if (text != null)
            {
                return text.isActiveAndEnabled ? text.text : null;
            }
            var field = component as InputField;
            if (field != null)
            {
                // a field with a label shows its text there
                return field.isActiveAndEnabled && field.textComponent == null ? field.shownText : null;
            }
            // A slider shows where it stands and a toggle whether it is on.
            var slider = component as Slider;
            if (slider != null)
            {
                return slider.isActiveAndEnabled ? "[" + slider.value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "]" : null;
            }
            var toggle = component as Toggle;
            if (toggle != null)
            {
                return toggle.isActiveAndEnabled ? (toggle.isOn ? "[on]" : "[off]") : null;
            }
            var mesh = component as TextMesh;
            if (mesh != null)
            {
                var renderer = mesh.GetComponent<Renderer>();
                return renderer == null || renderer.enabled ? mesh.text : null;
            }
            return null;
        }

        private static PointerEventData Press(GameObject target, Vector2 position)
        {
            var data = new PointerEventData(EventSystem.current)
            {
                pointerId = 0,
                position = position,
                pressPosition = position,
                delta = Vector2.zero,
                eligibleForClick = true,
                clickTime = Time.unscaledTime,
                clickCount = 1
            };
            PointerTarget = target;
            InputDown(position);
            if (target == null)
            {
                return data;
            }
            var hit = new RaycastResult { gameObject = target, screenPosition = position };
            data.pointerCurrentRaycast = hit;
            data.pointerPressRaycast = hit;

            for (var t = target.transform; t != null; t = t.parent)
            {
                ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerEnterHandler);
            }
            data.pointerEnter = target;

            var system = EventSystem.current;
            if (system != null
                && ExecuteEvents.GetEventHandler<ISelectHandler>(target) != system.currentSelectedGameObject)
            {
                system.SetSelectedGameObject(null, data);
            }

            var pressed = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
            {
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            }
            data.pointerPress = pressed;
            data.rawPointerPress = target;
            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(target);
            if (data.pointerDrag != null)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            }
            return data;
        }

        private static void Drag(PointerEventData data)
        {
            if (data.pointerDrag == null)
            {
                return;
            }
            if (!data.dragging)
            {
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);
                data.dragging = true;
            }
            if (data.pointerPress != data.pointerDrag)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
            }
            ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
        }

        private static void Release(PointerEventData data, GameObject target)
        {
            InputUp(data.position);
            if (target != null)
            {
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                var clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
                if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick)
                {
                    ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
                }
                else if (data.pointerDrag != null && data.dragging)
                {
                    ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.dropHandler);
                }
                data.eligibleForClick = false;
                data.pointerPress = null;
                data.rawPointerPress = null;
                if (data.pointerDrag != null && data.dragging)
                {
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
                }
                data.dragging = false;
                data.pointerDrag = null;
                for (var t = target != null ? target.transform : null; t != null; t = t.parent)
                {
                    ExecuteEvents.Execute(t.gameObject, data, ExecuteEvents.pointerExitHandler);
                }
                data.pointerEnter = null;
            }
        }

        // The frame on which the Input stand-in shows the release; the pointer is still over its target there.
        private static void Finish()
        {
            EngineLoop.Frame();
            PointerTarget = null;
        }

        // The Input stand-in shows each of these on the next frame (Input.GetMouseButtonDown(0), the touches).
        private static void InputDown(Vector2 position)
        {
            Input.BeginHold(position);
        }

        private static void InputMove(Vector2 position)
        {
            Input.MoveHold(position);
        }

        private static void InputUp(Vector2 position)
        {
            Input.EndHold(position);
        }

        // With no screen geometry, an object's screen point is its world position, as on an overlay canvas; a 3D
        // object (a collider in it, no RectTransform) is where the deepest camera that shows it sees its collider.
        private static Vector2 ScreenPoint(GameObject target)
        {
            Collider collider = target.transform is RectTransform ? null : target.GetComponentInChildren<Collider>();
            if (collider != null)
            {
                foreach (Camera camera in Object.FindObjectsOfType<Camera>().Where(c => c.enabled && c.gameObject.activeInHierarchy).OrderByDescending(c => c.depth))
                {
                    Vector3 seen = camera.WorldToScreenPoint(collider.bounds.center);
                    if (seen.z > 0f && camera.pixelRect.Contains(new Vector2(seen.x, seen.y)))
                    {
                        return new Vector2(seen.x, seen.y);
                    }
                }
            }
            Vector3 p = target.transform.position;
            return new Vector2(p.x, p.y);
        }

        // The object at a path that a touch can reach: active, and not behind a CanvasGroup that lets
        // raycasts through.
        private static GameObject Reachable(string path, out string error)
        {
            var target = Find(path, out error);
            if (target == null)
            {
                return null;
            }
            bool checkParents = true;
            for (var t = target.transform; t != null && checkParents; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.isActiveAndEnabled)
                    {
                        continue;
                    }
                    if (!group.blocksRaycasts)
                    {
                        error = "'" + PathOf(target.transform) + "' does not take touches (CanvasGroup at '"
                            + PathOf(t) + "' has blocksRaycasts off)";
                        return null;
                    }
                    if (group.ignoreParentGroups)
                    {
                        checkParents = false;
                    }
                }
            }
            return target;
        }

        // The active object whose hierarchy path is the given one; else the one whose path ends with it (a
        // name alone, or its last parts), when exactly one does.
        private static GameObject Find(string path, out string error)
        {
            error = null;
            path = (path ?? "").Trim().Trim('/');
            if (path.Length == 0)
            {
                error = "no path given";
                return null;
            }
            var all = ActiveObjects().ToList();
            var matches = all.Where(t => PathOf(t) == path).ToList();
            if (matches.Count == 0)
            {
                matches = all.Where(t => PathOf(t).EndsWith("/" + path, StringComparison.Ordinal)).ToList();
            }
            if (matches.Count == 1)
            {
                return matches[0].gameObject;
            }
            if (matches.Count == 0)
            {
                error = "no active object at '" + path + "'";
            }
            else
            {
                error = "'" + path + "' is not unique: " + matches.Count + " active objects ("
                    + string.Join(", ", matches.Take(5).Select(PathOf).ToArray()) + (matches.Count > 5 ? ", ..." : "")
                    + ")";
            }
            return null;
        }

        // The topmost active raycast target stretched over its whole parent: on the canvas of the highest
        // sorting order, and of those the last in hierarchy order (drawn last).
        private static GameObject FullScreenTarget()
        {
            GameObject found = null;
            int foundOrder = int.MinValue;
            foreach (var t in ActiveObjects())
            {
                var rect = t as RectTransform;
                if (rect == null || rect.anchorMin != Vector2.zero || rect.anchorMax != Vector2.one)
                {
                    continue;
                }
                var graphic = t.GetComponent<Graphic>();
                if (graphic == null || !graphic.isActiveAndEnabled || !graphic.raycastTarget
                    || !graphic.Raycast(ScreenPoint(t.gameObject), null))
                {
                    continue;
                }
                int order = SortingOrder(t);
                if (order >= foundOrder)
                {
                    found = t.gameObject;
                    foundOrder = order;
                }
            }
            return found;
        }

        // The sorting order an object is drawn with: that of its nearest canvas that is a root canvas or
        // overrides the sorting.
        private static int SortingOrder(Transform t)
        {
            Canvas last = null;
            for (; t != null; t = t.parent)
            {
                var canvas = t.GetComponent<Canvas>();
                if (canvas == null || !canvas.enabled)
                {
                    continue;
                }
                if (canvas.overrideSorting)
                {
                    return canvas.sortingOrder;
                }
                last = canvas;
            }
            return last != null ? last.sortingOrder : 0;
        }

        // Every active object, roots first in their order, each followed by its children depth-first.
        private static IEnumerable<Transform> ActiveObjects()
        {
            var roots = Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToList();
            var stack = new Stack<Transform>();
            for (int i = roots.Count - 1; i >= 0; i--)
            {
                stack.Push(roots[i]);
            }
            while (stack.Count > 0)
            {
                var t = stack.Pop();
                if (t == null || !t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                yield return t;
                for (int i = t.childCount - 1; i >= 0; i--)
                {
                    stack.Push(t.GetChild(i));
                }
            }
        }

        // Objects of one name among the active children of their parent (a list's rows cloned from one
        // prefab) are told apart by their place among them: "row#1", "row#2", ...
        private static string PathOf(Transform t)
        {
            var parts = new List<string>();
            for (; t != null; t = t.parent)
            {
                var twins = t.parent == null ? new List<Transform>()
                    : t.parent.Children.Where(c => c.name == t.name && c.gameObject.activeInHierarchy).ToList();
                parts.Add(twins.Count > 1 ? t.name + "#" + (twins.IndexOf(t) + 1) : t.name);
            }
            parts.Reverse();
            return string.Join("/", parts.ToArray());
        }
    }
}
