using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Zaltanix.Host
{
    /// <summary>
    /// The call a prefab's button makes when clicked, as the prefab keeps it in the button's onClick:
    /// the public handler of that name on the target script, added to onClick when the button wakes.
    /// Its fields are serialized, so an instance of the prefab calls its own script.
    /// </summary>
    public class PersistentCall : MonoBehaviour
    {
        public Button button;
        public MonoBehaviour target;
        public string handler;

        private void Awake()
        {
            MethodInfo method = target.GetType().GetMethod(handler, BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
            button.onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, method));
        }
    }
}
