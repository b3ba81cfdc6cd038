// Stand-in for Unity's physics: Rigidbody motion (velocity, drag, forces), BoxCollider as a world axis-aligned
// box, and the trigger and collision messages of touching colliders. There is no gravity and no collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Rigidbody : Component
    {
        /// <summary>
        /// Moves rigidbodies by velocity, drag and queued force each fixed step and reports
        /// overlapping boxes as trigger and collision messages; unlike Unity there is no gravity,
        /// bodies pass through each other, and solid contacts send only OnCollisionEnter, never
        /// Stay or Exit.
        /// </summary>
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        [NonSerialized] internal Vector3 m_force;

        /// <summary>A continuous force (ForceMode.Force): applied over the next fixed step.</summary>
        public void AddForce(Vector3 force) { m_force += force / mass; }
    }

    public partial class Collider : Component
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual bool Bounds(out Vector3 min, out Vector3 max) { min = max = Vector3.zero; return false; }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override bool Bounds(out Vector3 min, out Vector3 max)
        {
            var s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(center);
            // The box ignores the transform's rotation, so a turned collider keeps a world
            // axis-aligned extent, unlike Unity's oriented box collider.
            Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) * 0.5f;
            min = c - half; max = c + half;
            return true;
        }
    }

    public partial class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public static partial class Physics
    {
        static HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();

        /// <summary>One fixed step: moves the bodies, then sends Enter/Stay/Exit for the pairs that touch.</summary>
        internal static void Step(float dt)
        {
            var colliders = new List<Collider>();
            var boxes = new List<(Collider c, Vector3 min, Vector3 max, Rigidbody rb)>();
            foreach (var go in Player.SceneObjects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (var comp in go.m_components)
                {
                    if (comp is Rigidbody rb && !rb.m_destroyed)
                    {
                        rb.velocity += rb.m_force * dt;
                        rb.m_force = Vector3.zero;
                        if (rb.drag > 0) rb.velocity *= Math.Max(0, 1 - rb.drag * dt);
                        rb.transform.position += rb.velocity * dt;
                    }
                    else if (comp is Collider col && !col.m_destroyed) colliders.Add(col);
                }
            }
            foreach (var col in colliders)
                if (col.Bounds(out var mn, out var mx)) boxes.Add((col, mn, mx, col.attachedRigidbody));

            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                var a = boxes[i];
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var b = boxes[j];
                    if (a.rb == null && b.rb == null) continue;
                    if (a.rb != null && ReferenceEquals(a.rb, b.rb)) continue;
                    if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y || a.max.z < b.min.z || b.max.z < a.min.z) continue;
                    now.Add((a.c, b.c));
                }
            }
            foreach (var pair in now)
            {
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                bool isNew = !s_contacts.Contains(pair);
                if (trigger) Notify(pair, isNew ? "OnTriggerEnter" : "OnTriggerStay");
                else if (isNew) NotifyCollision(pair);
            }
            foreach (var pair in s_contacts)
                if (!now.Contains(pair) && (pair.Item1.isTrigger || pair.Item2.isTrigger) && pair.Item1 && pair.Item2
                    && pair.Item1.gameObject.activeInHierarchy && pair.Item2.gameObject.activeInHierarchy)
                    Notify(pair, "OnTriggerExit");
            s_contacts = now;
        }

        static bool Live((Collider a, Collider b) p) => p.a && p.b && p.a.gameObject.activeInHierarchy && p.b.gameObject.activeInHierarchy;

        static void Notify((Collider a, Collider b) p, string message)
        {
            if (!Live(p)) return;
            Player.Send(p.a.gameObject, message, p.b);
            if (!Live(p)) return;
            Player.Send(p.b.gameObject, message, p.a);
        }

        static void NotifyCollision((Collider a, Collider b) p)
        {
            if (!Live(p)) return;
            Player.Send(p.a.gameObject, "OnCollisionEnter", new Collision { collider = p.b });
            if (!Live(p)) return;
            Player.Send(p.b.gameObject, "OnCollisionEnter", new Collision { collider = p.a });
        }
    }
}
