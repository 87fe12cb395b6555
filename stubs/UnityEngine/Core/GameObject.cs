// Stand-in for Unity's UnityEngine.GameObject: a named node holding components, with active state,
// tags, layers, finding by name/path/tag and component lookup over the hierarchy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();

        internal readonly List<Component> ComponentList = new List<Component>();
        internal bool dontDestroyOnLoad;

        // Set while EngineLoop.BuildAsset runs: objects made then are prefab assets, outside the scene.
        internal static bool BuildingAssets;

        // A prefab asset: not in the scene, never sent messages; Instantiate makes live copies of it.
        internal readonly bool isAsset;
        bool activeSelfFlag = true;
        Transform transformComponent;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, typeof(Transform), true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        internal GameObject(string name, Type transformType, bool active)
        {
            this.name = name;
            activeSelfFlag = active;
            transformComponent = (Transform)Activator.CreateInstance(transformType, true);
            transformComponent.gameObject = this;
            ComponentList.Add(transformComponent);
            isAsset = BuildingAssets;
            if (!isAsset)
            {
                All.Add(this);
            }
        }

        public Transform transform
        {
            get { return transformComponent; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return tagName; }
            // Any string is stored here, with null becoming "Untagged". Unity instead throws a
            // UnityException when the tag is not defined in the Tag Manager.
            set { tagName = value ?? "Untagged"; }
        }

        /// <summary>
        /// Any int is stored unchecked. Unity logs an error for a layer outside 0 to 31 and keeps
        /// the old one.
        /// </summary>
        public int layer { get; set; }

        public bool CompareTag(string tag)
        {
            return tagName == tag;
        }

        // ---- active state ----

        public bool activeSelf
        {
            get { return activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (!activeSelfFlag || isDestroyed)
                {
                    return false;
                }
                Transform p = transformComponent.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (isDestroyed || activeSelfFlag == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeSelfFlag = value;
            bool now = activeInHierarchy;
            if (was != now)
            {
                if (now)
                {
                    Activate();
                }
                else
                {
                    Deactivate();
                }
            }
        }

        // Runs Awake/OnEnable on this now-active subtree.
        internal void Activate()
        {
            if (!activeSelfFlag || isDestroyed || isAsset)
            {
                return;
            }
            foreach (Component c in ComponentList.ToArray())
            {
                if (!c.isDestroyed && activeInHierarchy)
                {
                    c.OnBecameActive();
                }
            }
            foreach (Transform child in transformComponent.Children.ToArray())
            {
                if (activeInHierarchy && !child.gameObject.isDestroyed)
                {
                    child.gameObject.Activate();
                }
            }
        }

        // Runs OnDisable on this subtree, which is no longer active (the root may just have been switched off).
        internal void Deactivate()
        {
            DeactivateTree(true);
        }

        void DeactivateTree(bool isRoot)
        {
            if ((!isRoot && !activeSelfFlag) || isAsset)
            {
                return;
            }
            foreach (Component c in ComponentList.ToArray())
            {
                if (!c.isDestroyed)
                {
                    c.OnBecameInactive();
                }
            }
            foreach (Transform child in transformComponent.Children.ToArray())
            {
                child.gameObject.DeactivateTree(false);
            }
        }

        internal override void OnDestroyObject()
        {
            if (isDestroyed)
            {
                return;
            }
            if (activeInHierarchy && !isAsset)
            {
                Deactivate();
            }
            DestroyTree();
            transformComponent.DetachFromParent();
        }

        void DestroyTree()
        {
            foreach (Transform child in transformComponent.Children.ToArray())
            {
                child.gameObject.DestroyTree();
            }
            foreach (Component c in ComponentList.ToArray())
            {
                c.DestroyComponent(false);
            }
            All.Remove(this);
            isDestroyed = true;
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // On a destroyed object this stub returns null quietly. In Unity, calling a method on
            // a destroyed GameObject throws a MissingReferenceException.
            if (isDestroyed)
            {
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == transformComponent.GetType() || !componentType.IsSubclassOf(transformComponent.GetType()))
                {
                    return transformComponent;
                }
                Transform replaced = (Transform)Activator.CreateInstance(componentType, true);
                replaced.gameObject = this;
                replaced.TakeOver(transformComponent);
                ComponentList[ComponentList.IndexOf(transformComponent)] = replaced;
                transformComponent.isDestroyed = true;
                transformComponent = replaced;
                return replaced;
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            if (componentType.Assembly != typeof(GameObject).Assembly)
            {
                SerializedDefaults.Fill(c);
            }
            c.gameObject = this;
            ComponentList.Add(c);
            if (activeInHierarchy && !isAsset)
            {
                c.OnBecameActive();
            }
            return c;
        }

        // Adds a component without running Awake (for cloning).
        internal Component AttachQuiet(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            ComponentList.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in ComponentList)
            {
                if (!c.isDestroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            foreach (Component c in ComponentList)
            {
                if (!c.isDestroyed && (c.GetType().Name == type || c.GetType().FullName == type))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            return GetComponents(typeof(T)).Cast<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return ComponentList.Where(c => !c.isDestroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public void GetComponents<T>(List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponents<T>());
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentInChildren<T>(false);
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        }

        public Component GetComponentInChildren(Type type)
        {
            return GetComponentInChildren(type, false);
        }

        // The object itself is always searched, active or not; its children only when active, unless includeInactive.
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return GetComponent(type) ?? ComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public void GetComponentsInChildren<T>(List<T> results)
        {
            GetComponentsInChildren(false, results);
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            results.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type)
        {
            return GetComponentsInChildren(type, false);
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return ComponentsInChildren(type, includeInactive).ToArray();
        }

        // The object itself is always searched, active or not, as Unity's docs say; below it, the children that are
        // active themselves (those that are active once it is), unless includeInactive.
        internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive, bool root = true)
        {
            if (!includeInactive && !root && !activeSelf)
            {
                yield break;
            }
            foreach (Component c in ComponentList.ToArray())
            {
                if (!c.isDestroyed && type.IsInstanceOfType(c))
                {
                    yield return c;
                }
            }
            foreach (Transform child in transformComponent.Children.ToArray())
            {
                foreach (Component c in child.gameObject.ComponentsInChildren(type, includeInactive, false))
                {
                    yield return c;
                }
            }
        }

        public T GetComponentInParent<T>()
        {
            return (T)(object)GetComponentInParent(typeof(T));
        }

        public Component GetComponentInParent(Type type)
        {
            return ComponentsInParent(type, false).FirstOrDefault();
        }

        public T[] GetComponentsInParent<T>()
        {
            return GetComponentsInParent<T>(false);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            return ComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            return ComponentsInParent(type, includeInactive).ToArray();
        }

        internal IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
        {
            for (Transform t = transformComponent; t != null; t = t.parent)
            {
                GameObject go = t.gameObject;
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in go.ComponentList.ToArray())
                {
                    if (!c.isDestroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        // ---- messages ----

        public void SendMessage(string methodName)
        {
            Messages.Send(this, methodName, null, false, true);
        }

        public void SendMessage(string methodName, object value)
        {
            Messages.Send(this, methodName, value, true, true);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            Messages.Send(this, methodName, null, false, options == SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, false);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, true);
        }

        void BroadcastMessage(string methodName, object parameter, bool hasArg)
        {
            foreach (Transform t in transformComponent.SelfAndDescendants().ToArray())
            {
                if (t.gameObject.activeInHierarchy)
                {
                    // Each object here is sent with requireReceiver false, so nothing is logged
                    // when no object in the subtree has the method. Unity's BroadcastMessage
                    // defaults to SendMessageOptions.RequireReceiver and logs an error in that
                    // case.
                    Messages.Send(t.gameObject, methodName, parameter, hasArg, false);
                }
            }
        }

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, false);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, true);
        }

        void SendMessageUpwards(string methodName, object value, bool hasArg)
        {
            for (Transform t = transformComponent; t != null; t = t.parent)
            {
                // The requireReceiver flag is always false here, so a message that finds no
                // receiver anywhere up the chain logs nothing. Unity's SendMessageUpwards defaults
                // to SendMessageOptions.RequireReceiver and logs an error in that case.
                Messages.Send(t.gameObject, methodName, value, hasArg, false);
            }
        }

        // ---- finding ----

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in All.ToArray())
            {
                if (go.isDestroyed || go.name != parts[parts.Length - 1] || !go.activeInHierarchy)
                {
                    continue;
                }
                Transform t = go.transformComponent;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0; i--)
                {
                    t = t.parent;
                    if (t == null || t.name != parts[i])
                    {
                        match = false;
                        break;
                    }
                }
                if (match && (!rooted || t.parent == null))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectWithTag(tag);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag that was never defined just gives an empty array here. Unity throws a
            // UnityException for a tag not defined in the Tag Manager.
            return All.Where(go => !go.isDestroyed && go.tagName == tag && go.activeInHierarchy).ToArray();
        }
    }
}
