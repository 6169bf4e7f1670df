// Stand-in for UnityEngine.Object: names, Instantiate, deferred Destroy, DontDestroyOnLoad, FindObjectOfType(s) and Unity's null semantics.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value; }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
            => (T)Engine.Clone(original, parent, false, default, default);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Engine.Clone(original, null, true, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Engine.Clone(original, parent, true, position, rotation);

        public static void Destroy(Object obj) => Engine.ScheduleDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => Engine.ScheduleDestroy(obj, t);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.Root.gameObject.persistent = true;
        }

        public static Object FindObjectOfType(Type type) => Engine.LiveComponents(type).FirstOrDefault();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.LiveComponents(typeof(T)).Cast<T>().ToArray();

        static bool Same(Object x, Object y)
        {
            bool xn = x is null, yn = y is null;
            if (xn || yn) return (xn || x.destroyed) && (yn || y.destroyed);
            return ReferenceEquals(x, y);
        }

        public static bool operator ==(Object x, Object y) => Same(x, y);
        public static bool operator !=(Object x, Object y) => !Same(x, y);
        public static implicit operator bool(Object exists) => !(exists is null) && !exists.destroyed;
        public override bool Equals(object other) => other is Object o ? Same(this, o) : other == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().FullName + ")";
    }
}
