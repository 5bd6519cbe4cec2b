// Stand-in for Unity's engine: the base Object (null semantics, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public partial class Object
    {
        internal bool destroyed;
        static int nextId;
        readonly int id = ++nextId;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }

        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;
        public override int GetHashCode() => id;

        static bool IsNull(Object o) => (object)o == null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : (object)a == b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => (T)Serialization.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Serialization.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Serialization.Instantiate(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Serialization.Instantiate(original, parent, true, position, rotation);
        public static Object Instantiate(Object original) => Serialization.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Serialization.Instantiate(original, null, true, position, rotation);

        public static void Destroy(Object obj) { if (obj) Engine.QueueDestroy(obj); }
        public static void DestroyImmediate(Object obj) { if (obj) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            var root = go.transform.root.gameObject;
            // Called on a child, this moves its whole root hierarchy. Unity instead logs a warning
            // that DontDestroyOnLoad only works for root GameObjects and leaves the object in its
            // scene.
            if (root.ownScene != null) root.ownScene = SceneManager.DontDestroy;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => (T[])Engine.Find(typeof(T)).Clone();
        public static Object[] FindObjectsOfType(Type type) => Engine.Find(type).Cast<Object>().ToArray();
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}
