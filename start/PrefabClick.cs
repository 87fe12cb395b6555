using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// A button's click (or its long tap's event, when hold) that a prefab saves: a method of a component in the prefab,
    /// with an argument or none. It is data, so Instantiate copies it and points it at the copy's component, as Unity's
    /// saved events are.
    /// </summary>
    public class PrefabClick : MonoBehaviour
    {
        public Component target;
        public string method;
        public string argument;
        public bool hold;

        private void Awake()
        {
            MethodInfo call = target.GetType().GetMethods().First(m => m.Name == method && m.GetParameters().Length == (argument.Length == 0 ? 0 : 1));
            object[] args = argument.Length == 0 ? null : new[] { Convert.ChangeType(argument, call.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
            if (hold)
            {
                GetComponent<LongTap>().OnLongTap.AddListener(() => SceneTables.Call(call, target, args));
                return;
            }
            GetComponent<Button>().onClick.AddListener(() => SceneTables.Call(call, target, args));
        }
    }
}
