// Stand-in for UnityEngine's physics and navigation (Unity is not on this machine), plain: sphere
// and box colliders, ray and line casts against them, trigger enter/stay/exit on each fixed step,
// rigidbodies that drift with the forces they are given, and a NavMeshAgent that walks straight to
// its destination.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public abstract Bounds bounds { get; }
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.rigidbody) return t.rigidbody;
                return null;
            }
        }
        internal bool live => enabled && !destroyed && gameObject.live;
        /// <summary>Where the segment from a to b first enters this collider (0..1 along it), with the normal there.</summary>
        internal abstract bool Intersect(Vector3 a, Vector3 b, out float t, out Vector3 normal);
        internal abstract Vector3 ClosestPoint(Vector3 p);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        Vector3 worldCenter => transform.TransformPoint(center);
        float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); } }
        public override Bounds bounds => new Bounds(worldCenter, Vector3.one * worldRadius * 2);

        internal override bool Intersect(Vector3 a, Vector3 b, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            Vector3 c = worldCenter, d = b - a, m = a - c;
            float r = worldRadius, qa = Vector3.Dot(d, d), qb = 2 * Vector3.Dot(m, d), qc = Vector3.Dot(m, m) - r * r;
            if (qc <= 0 || qa == 0) return false;
            float disc = qb * qb - 4 * qa * qc;
            if (disc < 0) return false;
            t = (-qb - Mathf.Sqrt(disc)) / (2 * qa);
            if (t < 0 || t > 1) return false;
            normal = (a + d * t - c).normalized;
            return true;
        }
        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 c = worldCenter, d = p - c;
            return d.magnitude <= worldRadius ? p : c + d.normalized * worldRadius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = -min;
                for (int i = 0; i < 8; i++)
                {
                    Vector3 p = transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f).Scaled(size));
                    min = new Vector3(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y), Mathf.Min(min.z, p.z));
                    max = new Vector3(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y), Mathf.Max(max.z, p.z));
                }
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        internal override bool Intersect(Vector3 a, Vector3 b, out float t, out Vector3 normal)
        {
            t = 0; normal = Vector3.zero;
            Vector3 la = transform.InverseTransformPoint(a) - center, lb = transform.InverseTransformPoint(b) - center, d = lb - la;
            float enter = 0, exit = 1;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] / 2;
                if (Mathf.Abs(d[i]) < 1e-9f) { if (la[i] < -half || la[i] > half) return false; continue; }
                float t1 = (-half - la[i]) / d[i], t2 = (half - la[i]) / d[i];
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > enter) { enter = t1; axis = i; }
                exit = Mathf.Min(exit, t2);
                if (enter > exit) return false;
            }
            if (axis < 0) return false;
            t = enter;
            var local = Vector3.zero;
            local[axis] = d[axis] > 0 ? -1 : 1;
            normal = (transform.rotation * local).normalized;
            return true;
        }
        internal override Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 l = transform.InverseTransformPoint(p) - center;
            for (int i = 0; i < 3; i++) l[i] = Mathf.Clamp(l[i], -size[i] / 2, size[i] / 2);
            return transform.TransformPoint(l + center);
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public float mass = 1;
        public Vector3 velocity;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // ForceMode.Acceleration falls into this last branch and is divided by mass like
            // Force, whereas Unity's Acceleration ignores mass.
            velocity += mode == ForceMode.Impulse ? force / mass : mode == ForceMode.VelocityChange ? force : force * Time.fixedDeltaTime / mass;
        }
        public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0)
        {
            Vector3 d = transform.position - position;
            if (d.magnitude > radius) return;
            // The push is measured from the transform's position, not from the nearest point of
            // the collider. The upwardsModifier adds a small upward term to the direction, whereas
            // Unity lowers the explosion point by that amount.
            AddForce((d.normalized * (1 - d.magnitude / radius) + Vector3.up * upwardsModifier * 0.1f) * force * Time.fixedDeltaTime);
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders => Host.sceneComponents.OfType<Collider>().Where(c => c.live).ToArray();

        static bool Cast(Vector3 a, Vector3 b, out RaycastHit hit, int layerMask)
        {
            hit = new RaycastHit();
            float best = float.MaxValue;
            foreach (Collider c in Colliders)
            {
                // Triggers are always skipped, whereas Unity's ray and line casts hit triggers by
                // default.
                if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Intersect(a, b, out float t, out Vector3 n) && t < best)
                {
                    best = t;
                    hit = new RaycastHit { collider = c, normal = n, point = a + (b - a) * t, distance = (b - a).magnitude * t };
                }
            }
            return hit.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Cast(origin, origin + direction.normalized * Mathf.Min(distance, 100000), out hit, layerMask);
        public static bool Raycast(Vector3 origin, Vector3 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(origin, direction, out _, distance, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) => Cast(start, end, out _, layerMask);
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = DefaultRaycastLayers) => Cast(start, end, out hit, layerMask);

        /// <summary>One fixed step: bodies drift, then triggers report what entered, stayed and left.</summary>
        internal static void Simulate()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody rb in Host.sceneComponents.OfType<Rigidbody>().ToArray())
                if (!rb.isKinematic && rb.gameObject.live && rb.velocity != Vector3.zero)
                {
                    // No gravity is applied, and speed drops by 2·dt each step, so dt 0.02 keeps
                    // 96%. In Unity gravity is on by default and drag is 0. Bodies also pass
                    // through one another, since only triggers are tested.
                    rb.transform.position += rb.velocity * dt;
                    rb.velocity *= Mathf.Max(0, 1 - 2 * dt);
                }
            Collider[] all = Colliders.ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var root = all.ToDictionary(c => c, c => c.transform.root);
            var bodied = all.Where(c => c.attachedRigidbody).ToHashSet();
            var box = all.ToDictionary(c => c, c => c.bounds);
            foreach (Collider trigger in all.Where(c => c.isTrigger))
                foreach (Collider other in all)
                    if (other != trigger && (bodied.Contains(trigger) || bodied.Contains(other)) && !ReferenceEquals(root[other], root[trigger])
                        && !now.Contains((other, trigger)) && Touch(trigger, box[trigger], other, box[other]))
                        now.Add((trigger, other));
            foreach (var pair in now) Report(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1.live && p.Item2.live)) Report(pair, "OnTriggerExit");
            touching = now;
        }

        /// <summary>Boxes touch when their bounds do; a sphere needs its radius to reach the other.</summary>
        static bool Touch(Collider a, Bounds ab, Collider b, Bounds bb)
        {
            if (Apart(ab, bb)) return false;
            // Rotated boxes are compared by their world-aligned bounds, so they can touch sooner
            // than under Unity's exact test.
            if (a is SphereCollider) return Within(ab, b, bb);
            if (b is SphereCollider) return Within(bb, a, ab);
            return true;
        }
        static bool Apart(Bounds x, Bounds y)
        {
            for (int i = 0; i < 3; i++)
                if (Mathf.Abs(x.center[i] - y.center[i]) > x.extents[i] + y.extents[i]) return true;
            return false;
        }
        static bool Within(Bounds sphere, Collider other, Bounds ob)
        {
            float r = sphere.extents.x;
            if (other is SphereCollider) return Vector3.Distance(sphere.center, ob.center) < r + ob.extents.x;
            return Vector3.Distance(other.ClosestPoint(sphere.center), sphere.center) < r;
        }

        static void Report((Collider, Collider) pair, string message)
        {
            foreach ((Collider to, Collider with) in new[] { pair, (pair.Item2, pair.Item1) })
                foreach (MonoBehaviour mb in to.gameObject.components.OfType<MonoBehaviour>().ToArray())
                    if (mb.enabled && !mb.destroyed && mb.gameObject.live && to.live) Host.Send(mb, message, with);
        }
    }

    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    /// <summary>Walks straight to its destination at its speed, facing the way it walks.</summary>
    public class NavMeshAgent : Behaviour, IFrameUpdate
    {
        public float speed = 3.5f, angularSpeed = 120;
        public bool autoRepath = true;
        public Vector3 destination { get; private set; }
        public bool hasPath { get; private set; }
        /// <summary>
        /// Always false here, whereas in Unity a path can stay pending after SetDestination while
        /// it is computed.
        /// </summary>
        public bool pathPending => false;
        public NavMeshPathStatus pathStatus { get; private set; } = NavMeshPathStatus.PathComplete;
        Dictionary<int, float> layerCosts = new Dictionary<int, float>();
        bool stopped;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            pathStatus = NavMeshPathStatus.PathComplete;
            return true;
        }
        public void Stop(bool stopUpdates = false) => stopped = true;
        public void Resume() => stopped = false;
        /// <summary>An agent switched on again starts afresh, with no path and not stopped.</summary>
        internal void Reactivate() { stopped = false; hasPath = false; }
        /// <summary>
        /// Costs are stored and read back but never change how the agent moves.
        /// </summary>
        public void SetLayerCost(int layer, float cost) => layerCosts[layer] = cost;
        public float GetLayerCost(int layer) => layerCosts.TryGetValue(layer, out float c) ? c : 1;

        void IFrameUpdate.FrameUpdate(float deltaTime)
        {
            if (!enabled || !hasPath || stopped) return;
            Vector3 to = destination - transform.position;
            float step = speed * deltaTime;
            // The agent heads straight for the goal at full speed, with no acceleration, stopping
            // distance or navmesh. Walls and height changes in the way are ignored.
            if (to.magnitude <= step)
            {
                if (step > 0) { transform.position = destination; hasPath = false; }
                return;
            }
            var flat = new Vector3(to.x, 0, to.z);
            // Turning is instant whenever angularSpeed is above zero, whereas Unity turns at
            // angularSpeed degrees per second.
            if (flat.sqrMagnitude > 0 && angularSpeed > 0) transform.rotation = Quaternion.LookRotation(flat);
            transform.position += to.normalized * step;
        }
        internal override Component CloneComponent()
        {
            var a = (NavMeshAgent)base.CloneComponent();
            a.layerCosts = new Dictionary<int, float>(layerCosts);
            return a;
        }
    }

    static class VectorExtensions
    {
        public static Vector3 Scaled(this Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }
}
