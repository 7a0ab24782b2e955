// Stand-in for the Unity engine's physics, plain: Rigidbody, Collider/BoxCollider, Collision and
// the step run once a frame after FixedUpdate: gravity on free bodies, resting on a solid box's
// top, and enter/exit messages for overlapping axis-aligned boxes. No friction, pushing or
// rotation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;

        // The rigidbody on this object or the nearest parent.
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t is not null; t = t.parent_)
                {
                    Rigidbody rb = t.gameObject.GetComponent<Rigidbody>();
                    if (rb is not null) return rb;
                }
                return null;
            }
        }

        internal abstract void Box(out Vector3 min, out Vector3 max);
    }

    // World box: centre at position + center x lossyScale, size x lossyScale (rotation ignored).
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.position + Vector3.Scale(center, s);
            Vector3 h = Vector3.Scale(size, s) * 0.5f;
            h = new Vector3(System.Math.Abs(h.x), System.Math.Abs(h.y), System.Math.Abs(h.z));
            min = c - h;
            max = c + h;
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }

        // The other rigidbody's object, else the other collider's.
        public GameObject gameObject { get { return collider.attachedRigidbody?.gameObject ?? collider.gameObject; } }
    }

    internal static class PhysicsStep
    {
        const float Eps = 1e-4f;
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static bool On(Collider c) { return !c.destroyed && c.gameObject.activeInHierarchy; }

        static bool OverXZ(Vector3 amin, Vector3 amax, Vector3 bmin, Vector3 bmax)
        {
            return amin.x < bmax.x && amax.x > bmin.x && amin.z < bmax.z && amax.z > bmin.z;
        }

        internal static void Run()
        {
            List<Collider> live = Engine.colliders.Where(On).ToList();
            foreach (Rigidbody rb in Engine.bodies.ToArray())
            {
                if (!rb.destroyed && !rb.isKinematic && rb.gameObject.activeInHierarchy) Move(rb, live);
            }

            // Touching tops count (a body resting on a box is in contact with it).
            int n = live.Count;
            var rbs = new Rigidbody[n];
            var mins = new Vector3[n];
            var maxs = new Vector3[n];
            for (int i = 0; i < n; i++)
            {
                rbs[i] = live[i].attachedRigidbody;
                live[i].Box(out mins[i], out maxs[i]);
            }
            var now = new HashSet<(Collider, Collider)>();
            var enters = new List<(Collider, Collider)>();
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 1; j < n; j++)
                {
                    bool skip = (rbs[i] is null && rbs[j] is null) || (rbs[i] is not null && ReferenceEquals(rbs[i], rbs[j]));
                    if (skip || !OverXZ(mins[i], maxs[i], mins[j], maxs[j]) || mins[i].y > maxs[j].y + Eps || maxs[i].y < mins[j].y - Eps) continue;
                    now.Add((live[i], live[j]));
                    if (!contacts.Contains((live[i], live[j]))) enters.Add((live[i], live[j]));
                }
            }
            // A pair whose collider was switched off or destroyed is dropped without a message.
            var exits = contacts.Where(p => !now.Contains(p) && On(p.Item1) && On(p.Item2)).ToList();
            contacts.Clear();
            contacts.UnionWith(now);
            foreach (var (a, b) in enters)
            {
                Send(a, b, true);
                Send(b, a, true);
            }
            foreach (var (a, b) in exits)
            {
                Send(a, b, false);
                Send(b, a, false);
            }
        }

        // Gravity and velocity on the free axes; a body whose solid box comes down through a solid
        // box's top (its bottom was at or above it before the move) is set on that top.
        static void Move(Rigidbody rb, List<Collider> live)
        {
            RigidbodyConstraints k = rb.constraints;
            bool fx = (k & RigidbodyConstraints.FreezePositionX) != 0;
            bool fy = (k & RigidbodyConstraints.FreezePositionY) != 0;
            bool fz = (k & RigidbodyConstraints.FreezePositionZ) != 0;
            if (rb.useGravity && !fy) rb.velocity.y -= 9.81f * Engine.Dt;
            Vector3 v = rb.velocity;
            var move = new Vector3(fx ? 0f : v.x * Engine.Dt, fy ? 0f : v.y * Engine.Dt, fz ? 0f : v.z * Engine.Dt);
            if (move.x == 0f && move.y == 0f && move.z == 0f) return;
            var own = live.Where(c => !c.isTrigger && ReferenceEquals(c.attachedRigidbody, rb)).ToList();
            var before = own.Select(c => { c.Box(out Vector3 mn, out _); return mn.y; }).ToList();
            rb.transform.position += move;
            if (move.y >= 0f) return;
            float lift = 0f;
            for (int i = 0; i < own.Count; i++)
            {
                own[i].Box(out Vector3 amin, out Vector3 amax);
                foreach (Collider s in live)
                {
                    if (s.isTrigger || ReferenceEquals(s.attachedRigidbody, rb)) continue;
                    s.Box(out Vector3 bmin, out Vector3 bmax);
                    if (OverXZ(amin, amax, bmin, bmax) && before[i] >= bmax.y - Eps && amin.y < bmax.y) lift = System.Math.Max(lift, bmax.y - amin.y);
                }
            }
            if (lift > 0f)
            {
                rb.transform.position += new Vector3(0f, lift, 0f);
                rb.velocity.y = 0f;
            }
        }

        // To every behaviour with the method on the collider's object and on its rigidbody's.
        static void Send(Collider self, Collider other, bool enter)
        {
            bool trigger = self.isTrigger || other.isTrigger;
            string name = trigger ? (enter ? "OnTriggerEnter" : "OnTriggerExit") : (enter ? "OnCollisionEnter" : "OnCollisionExit");
            object arg = trigger ? other : new Collision { collider = other };
            GameObject go = self.gameObject;
            GameObject body = self.attachedRigidbody?.gameObject;
            if (go.activeInHierarchy) Engine.Broadcast(go, name, arg);
            if (body is not null && !ReferenceEquals(body, go) && body.activeInHierarchy) Engine.Broadcast(body, name, arg);
        }
    }
}
