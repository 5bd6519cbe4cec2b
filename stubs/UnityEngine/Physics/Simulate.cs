// Stand-in for Unity's physics: the fixed step (gravity, velocities, push-out of boxes, trigger and collision messages).
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static partial class Physics
    {
        const int Iterations = 6;
        const float Margin = 0.01f, Eps = 1e-4f;

        sealed class Body
        {
            public Rigidbody rb;
            public bool dyn, up;
            public float im;
            public Vector3 p0;
            public float[] v = new float[3], m = new float[3], d = new float[3];
            public List<Box> cols = new List<Box>();
        }
        sealed class Box { public Collider c; public Body b; public float mu, e; public float[] lo = new float[3], hi = new float[3]; }

        readonly struct Pair : IEquatable<Pair>
        {
            public readonly Collider a, b;
            public Pair(Collider a, Collider b) { this.a = a; this.b = b; }
            public bool Equals(Pair o) => ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }

        static HashSet<Pair> touching = new HashSet<Pair>(), inTrigger = new HashSet<Pair>();
        static readonly Body ground = new Body();
        static readonly float[] ov = new float[3];

        public static void Simulate(float step)
        {
            var bodies = new Dictionary<Rigidbody, Body>();
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
            {
                Transform t = rb.transform;
                // Only MoveRotation turns a body here, and angularVelocity is never applied; Unity
                // also rotates dynamic bodies by their angular velocity and contacts.
                if (rb.turnTo is Quaternion r) t.rotation = r;
                var b = new Body { rb = rb, dyn = !rb.isKinematic, p0 = t.position };
                Vector3 m = rb.moveTo is Vector3 to ? to - b.p0 : Vector3.zero, v = m / step;
                if (b.dyn)
                {
                    v = rb.velocity + rb.dv;
                    if (rb.useGravity) v += gravity * step;
                    v *= Math.Max(0, 1 - rb.drag * step);
                    m += v * step;
                    b.im = 1 / rb.mass;
                }
                rb.moveTo = null; rb.turnTo = null; rb.dv = Vector3.zero;
                Set(b.v, v); Set(b.m, m); Set(b.d, m);
                bodies[rb] = b;
            }

            var all = new List<Box>(); var dyn = new List<Box>(); var solid = new List<Box>(); var triggers = new List<Box>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled) continue;
                Rigidbody rb = c.attachedRigidbody;
                Body b = rb != null && bodies.TryGetValue(rb, out var f) ? f : ground;
                c.Box(out var ce, out var ex);
                var x = new Box { c = c, b = b, mu = c.material != null ? c.material.dynamicFriction : 0.6f, e = c.material != null ? c.material.bounciness : 0 };
                Set(x.lo, ce - ex); Set(x.hi, ce + ex);
                for (int k = 0; k < 3; k++) { x.lo[k] += b.d[k]; x.hi[k] += b.d[k]; }
                if (b != ground) b.cols.Add(x);
                all.Add(x);
                (c.isTrigger ? triggers : b.dyn ? dyn : solid).Add(x);
            }

            var now = new HashSet<Pair>();
            var hits = new List<(Box, Box, Vector3)>();
            Box[] ds = dyn.ToArray();
            var keys = new float[ds.Length];
            for (int it = 0; it < Iterations; it++)
            {
                foreach (var a in ds) foreach (var s in solid) Resolve(a, s, now, hits);
                for (int i = 0; i < ds.Length; i++) keys[i] = ds[i].lo[0];
                Array.Sort(keys, ds);
                for (int i = 0; i < ds.Length; i++)
                {
                    Box a = ds[i];
                    float[] al = a.lo, ah = a.hi;
                    for (int j = i + 1; j < ds.Length; j++)
                    {
                        Box b = ds[j];
                        float[] bl = b.lo, bh = b.hi;
                        if (bl[0] > ah[0] + Margin) break;
                        if (bl[2] <= ah[2] + Margin && al[2] <= bh[2] + Margin && bl[1] <= ah[1] + Margin && al[1] <= bh[1] + Margin && a.b != b.b)
                            Resolve(a, b, now, hits);
                    }
                }
            }
            foreach (var b in bodies.Values)
            {
                if (b.dyn) { b.rb.velocity = V(b.v); b.rb.grounded = b.up; if (b.up) Settle(b); }
                if (b.d[0] != 0 || b.d[1] != 0 || b.d[2] != 0) b.rb.transform.position = b.p0 + V(b.d);
            }

            var inside = new HashSet<Pair>();
            var entered = new List<Pair>();
            foreach (var t in triggers)
                foreach (var x in all)
                    if (x.b != t.b && Overlap(t, x) && inside.Add(new Pair(t.c, x.c)) && !inTrigger.Contains(new Pair(t.c, x.c)))
                        entered.Add(new Pair(t.c, x.c));
            inTrigger = inside;
            touching = now;

            // Only enter messages are sent; Unity also sends OnTriggerStay and OnTriggerExit, and
            // OnCollisionStay and OnCollisionExit.
            foreach (var p in entered)
                if (Live(p.a) && Live(p.b)) { Send(p.a, "OnTriggerEnter", p.b); Send(p.b, "OnTriggerEnter", p.a); }
            foreach (var (a, b, rv) in hits)
                if (Live(a.c) && Live(b.c)) { Send(a.c, "OnCollisionEnter", Hit(a, b, rv)); Send(b.c, "OnCollisionEnter", Hit(b, a, rv * -1)); }
        }

        // Pushes dynamic box a out of b along the face it came through (else the least overlap), stops
        // the speed driving it in and rubs off sliding speed (friction); one pass of the solver.
        static void Resolve(Box a, Box b, HashSet<Pair> now, List<(Box, Box, Vector3)> hits)
        {
            for (int k = 0; k < 3; k++)
                if ((ov[k] = Math.Min(b.hi[k] - a.lo[k], a.hi[k] - b.lo[k])) < -Margin) return;
            Body A = a.b, B = b.b;
            var pair = new Pair(a.c, b.c);
            if (now.Add(pair) && !touching.Contains(pair)) hits.Add((a, b, V(A.v) - V(B.v)));
            if (ov[0] <= 0 || ov[1] <= 0 || ov[2] <= 0) return;

            int ax = -1; float sg = 0, late = -1;
            for (int k = 0; k < 3; k++)
            {
                float r = A.m[k] - B.m[k];
                if (r == 0) continue;
                float po = Math.Min(a.hi[k] - r, b.hi[k]) - Math.Max(a.lo[k] - r, b.lo[k]);
                if (po <= Eps && -po / Math.Abs(r) > late) { late = -po / Math.Abs(r); ax = k; sg = r > 0 ? -1 : 1; }
            }
            if (ax < 0)
                for (int k = 0; k < 3; k++)
                    if (ax < 0 || ov[k] < ov[ax]) { ax = k; sg = b.hi[k] - a.lo[k] < a.hi[k] - b.lo[k] ? 1 : -1; }
            if (ax == 1 && sg > 0)
                for (int k = 0; k < 3; k += 2)
                {
                    float c = (a.lo[k] + a.hi[k]) / 2;
                    if (c < b.lo[k] || c > b.hi[k]) { ax = k; sg = c < b.lo[k] ? -1 : 1; break; }
                }

            // A body resting on a grounded one treats it as fixed, so stacks stay put.
            float ia = A.im, ib = B.im;
            if (ax == 1 && B.dyn) { if (sg > 0 && B.rb.grounded) ib = 0; else if (sg < 0 && A.rb.grounded) ia = 0; }
            float sum = ia + ib, pen = sg > 0 ? b.hi[ax] - a.lo[ax] : b.lo[ax] - a.hi[ax];
            Move(A, ax, pen * ia / sum);
            Move(B, ax, -pen * ib / sum);
            if (ax == 1) { if (sg > 0) A.up = true; else if (B.dyn) B.up = true; }

            float vn = (A.v[ax] - B.v[ax]) * sg;
            if (vn >= 0) return;
            float j = -(1 + (vn < -2 ? (a.e + b.e) / 2 : 0)) * vn / sum;
            A.v[ax] += sg * j * ia; B.v[ax] -= sg * j * ib;
            int k1 = (ax + 1) % 3, k2 = (ax + 2) % 3;
            float t1 = A.v[k1] - B.v[k1], t2 = A.v[k2] - B.v[k2], tl = MathF.Sqrt(t1 * t1 + t2 * t2);
            if (tl == 0) return;
            float jt = Math.Min(tl / sum, (a.mu + b.mu) / 2 * j) / tl;
            A.v[k1] -= t1 * jt * ia; A.v[k2] -= t2 * jt * ia; B.v[k1] += t1 * jt * ib; B.v[k2] += t2 * jt * ib;
        }

        static void Move(Body b, int k, float s)
        {
            if (s == 0) return;
            b.d[k] += s;
            foreach (var x in b.cols) { x.lo[k] += s; x.hi[k] += s; }
        }

        // A landed body lies flat: thinnest axis up, the others along world axes (no rolling here).
        static void Settle(Body b)
        {
            b.rb.angularVelocity = Vector3.zero;
            Collider c = b.cols.Find(x => !x.c.isTrigger)?.c;
            if (c == null || c is SphereCollider) return;
            Vector3 s = Vector3.Scale(c.Size, c.transform.lossyScale);
            float sx = MathF.Abs(s.x), sy = MathF.Abs(s.y), sz = MathF.Abs(s.z);
            int k = sx <= sy && sx <= sz ? 0 : sy <= sz ? 1 : 2, i = (k + 1) % 3;
            Transform t = b.rb.transform;
            Quaternion q = t.rotation;
            Vector3 ck = q * Axis(k), ci = q * Axis(i);
            if (MathF.Abs(ck.y) > 0.9999f && Math.Max(MathF.Abs(ci.x), MathF.Abs(ci.z)) > 0.9999f) return;
            var n = new Vector3[3];
            n[k] = new Vector3(0, ck.y < 0 ? -1 : 1, 0);
            n[i] = MathF.Abs(ci.x) >= MathF.Abs(ci.z) ? new Vector3(ci.x < 0 ? -1 : 1, 0, 0) : new Vector3(0, 0, ci.z < 0 ? -1 : 1);
            n[(k + 2) % 3] = Vector3.Cross(n[k], n[i]);
            t.rotation = Quaternion.LookRotation(n[2], n[1]);
        }

        static Collision Hit(Box a, Box b, Vector3 rv)
        {
            var p = new float[3];
            int ax = 0;
            for (int k = 0; k < 3; k++)
            {
                float lo = Math.Max(a.lo[k], b.lo[k]), hi = Math.Min(a.hi[k], b.hi[k]);
                p[k] = (lo + hi) / 2;
                if (hi - lo < Math.Min(a.hi[ax], b.hi[ax]) - Math.Max(a.lo[ax], b.lo[ax])) ax = k;
            }
            Vector3 n = Axis(ax) * (a.lo[ax] + a.hi[ax] < b.lo[ax] + b.hi[ax] ? -1 : 1);
            // This reports one contact at the centre of the overlap, with a world-axis normal;
            // Unity's Collision lists the actual contact points.
            return new Collision { collider = b.c, relativeVelocity = rv,
                contacts = new[] { new ContactPoint { point = V(p), normal = n, thisCollider = a.c, otherCollider = b.c } } };
        }

        static bool Overlap(Box a, Box b) =>
            a.lo[0] < b.hi[0] && b.lo[0] < a.hi[0] && a.lo[1] < b.hi[1] && b.lo[1] < a.hi[1] && a.lo[2] < b.hi[2] && b.lo[2] < a.hi[2];
        static bool Live(Collider c) => c != null && c.enabled && c.gameObject.activeInHierarchy;
        static void Send(Collider c, string message, object arg) => c.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        static Vector3 Axis(int k) => new Vector3(k == 0 ? 1 : 0, k == 1 ? 1 : 0, k == 2 ? 1 : 0);
        static Vector3 V(float[] a) => new Vector3(a[0], a[1], a[2]);
        static void Set(float[] a, Vector3 v) { a[0] = v.x; a[1] = v.y; a[2] = v.z; }
    }
}
