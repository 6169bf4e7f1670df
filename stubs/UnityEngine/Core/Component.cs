// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: owner object, enabled state and coroutines.
using System;
using System.Collections;
using System.Linq;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal long seq;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        /// <summary>
        /// Read-only in this stub, unlike Unity, where Component.tag can also be set.
        /// </summary>
        public string tag => go.tag;
        public override string name { get => go.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false)
            => (T)(object)Engine.Subtree(transform).Where(t => includeInactive || t.go.activeInHierarchy)
                .SelectMany(t => t.go.components).FirstOrDefault(c => c is T);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) Engine.Refresh(mb);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, enableSent;
        [NonSerialized] internal int order;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartRoutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return Engine.StartRoutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine) => Engine.StopRoutines(r => r.owner == this && r.routine == routine);
        public void StopCoroutine(string methodName) => Engine.StopRoutines(r => r.owner == this && r.methodName == methodName);
        public void StopCoroutine(Coroutine routine) => Engine.StopRoutines(r => r == routine);
        public void StopAllCoroutines() => Engine.StopRoutines(r => r.owner == this);
    }
}
