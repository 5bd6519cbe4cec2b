// Stand-in for Unity's engine: coroutines and yield instructions, run by Engine.Step.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class YieldInstruction { }
    public sealed partial class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed partial class WaitForEndOfFrame : YieldInstruction { }

    public partial class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        internal void Finish() => isDone = true;
    }

    public sealed partial class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done, endOfFrame;
        internal int frame;
        internal double until;
        internal Coroutine waitFor;
        internal AsyncOperation op;

        internal bool Ready => !endOfFrame && Time.frameCount > frame && Engine.time >= until - 1e-6
            && (waitFor == null || waitFor.done) && (op == null || op.isDone);
    }

    static class Coroutines
    {
        internal static readonly List<Coroutine> all = new List<Coroutine>();
        internal static Coroutine Current;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            // As Unity's: a destroyed behaviour can't be reached any more.
            if (owner.destroyed) throw new NullReferenceException("The object of type '" + owner.GetType().Name + "' has been destroyed but you are still trying to access it.");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, root = routine, method = method };
            c.stack.Push(routine);
            all.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in all.ToArray())
                if ((object)c.owner == owner && match(c)) { c.done = true; all.Remove(c); }
        }

        static void Advance(Coroutine c)
        {
            var prev = Current;
            Current = c;
            c.endOfFrame = false; c.waitFor = null; c.op = null; c.until = 0;
            try
            {
                while (!c.done)
                {
                    if (c.stack.Count == 0) { c.done = true; break; }
                    var top = c.stack.Peek();
                    bool more;
                    try { more = top.MoveNext(); }
                    catch (Exception e) { Debug.LogException(e); c.done = true; break; }
                    if (c.done) break;
                    if (!more) { c.stack.Pop(); continue; }
                    object y = top.Current;
                    if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                    c.frame = Time.frameCount;
                    if (y is WaitForSeconds w) c.until = Engine.time + w.seconds;
                    else if (y is WaitForEndOfFrame) c.endOfFrame = true;
                    else if (y is Coroutine co) c.waitFor = co;
                    else if (y is AsyncOperation ao) c.op = ao;
                    break;
                }
            }
            finally { Current = prev; }
            if (!c.done) return;
            all.Remove(c);
            foreach (var w in all.ToArray()) if (w.waitFor == c && !w.done) Advance(w);
        }

        internal static void Run(bool endOfFrame)
        {
            foreach (var c in all.ToArray())
            {
                if (c.done) continue;
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; all.Remove(c); continue; }
                if (endOfFrame ? c.endOfFrame : c.Ready) Advance(c);
            }
        }
    }

    static class Messages
    {
        static readonly Dictionary<(Type, string), System.Reflection.MethodInfo[]> cache = new Dictionary<(Type, string), System.Reflection.MethodInfo[]>();
        const System.Reflection.BindingFlags Flags = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
            | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;

        internal static System.Reflection.MethodInfo Find(Type type, string name, bool withArg)
        {
            if (!cache.TryGetValue((type, name), out var ms))
            {
                var list = new List<System.Reflection.MethodInfo>();
                for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                    foreach (var m in t.GetMethods(Flags))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) list.Add(m);
                cache[(type, name)] = ms = list.ToArray();
            }
            foreach (var m in ms) if (m.GetParameters().Length == (withArg ? 1 : 0)) return m;
            return ms.Length > 0 ? ms[0] : null;
        }

        internal static bool Send(object target, string name, object arg)
        {
            var m = Find(target.GetType(), name, arg != null);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                var pt = ps[0].ParameterType;
                if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible) arg = Convert.ChangeType(arg, pt);
                args = new[] { arg ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            Call(target, m, args);
            return true;
        }

        internal static object Call(object target, System.Reflection.MethodInfo m, object[] args = null)
        {
            try { return m.Invoke(target, args); }
            catch (Exception e) { Debug.LogException(e is System.Reflection.TargetInvocationException ? e.InnerException : e); return null; }
        }
    }
}
