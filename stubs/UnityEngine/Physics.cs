// Stand-in for the Unity engine's physics, plainly: rigidbody forces integrated into velocity and pose
// each fixed step, Physics.IgnoreCollision honoured, and overlapping sphere colliders reported as
// OnCollisionEnter/Stay to the scripts on both sides. No joints, friction or restitution.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Every non-kinematic body is integrated before enabled sphere pairs are tested. Overlapping
    /// spheres are never pushed apart here, whereas Unity separates them.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        internal Vector3 force, torque;
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
        public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) force += f;
            else if (mode == ForceMode.Acceleration) force += f * mass;
            else velocity += mode == ForceMode.Impulse ? f / mass : f;
        }
        public void AddTorque(Vector3 t, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Force) torque += t;
            else if (mode == ForceMode.Acceleration) torque += t * mass;
            else angularVelocity += mode == ForceMode.Impulse ? t / mass : t;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal Vector3 WorldCenter => transform.TransformPoint(center);
        internal float WorldRadius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); } }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        private static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider a, Collider b, bool ignore = true)
        {
            if (a == null || b == null) return;
            if (ignore) { ignored.Add((a, b)); ignored.Add((b, a)); }
            else { ignored.Remove((a, b)); ignored.Remove((b, a)); }
        }

        internal static void Reset() { ignored.Clear(); touching.Clear(); }

        internal static void Simulate(float dt)
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (!body.isKinematic)
                {
                    body.velocity += (body.force / body.mass + (body.useGravity ? gravity : Vector3.zero)) * dt;
                    body.velocity *= 1f / (1f + body.drag * dt);
                    // Torque is divided by mass here, while Unity divides it by the body's inertia
                    // tensor.
                    body.angularVelocity += body.torque / body.mass * dt;
                    body.angularVelocity *= 1f / (1f + body.angularDrag * dt);
                    body.position += body.velocity * dt;
                    var w = body.angularVelocity;
                    if (w.sqrMagnitude > 0) body.rotation = (Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * body.rotation).Normalized();
                }
                body.force = body.torque = Vector3.zero;
            }
            var spheres = Object.FindObjectsOfType<SphereCollider>().Where(c => c.enabled).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            var events = new List<(SphereCollider, SphereCollider, bool)>();
            for (int i = 0; i < spheres.Length; i++)
            {
                for (int j = i + 1; j < spheres.Length; j++)
                {
                    var a = spheres[i];
                    var b = spheres[j];
                    // Any attached rigidbody, kinematic or not, lets a pair report here, while
                    // Unity sends collision messages only when one side has a non-kinematic
                    // rigidbody.
                    if (ignored.Contains((a, b)) || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
                    if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
                    if ((a.WorldCenter - b.WorldCenter).magnitude > a.WorldRadius + b.WorldRadius) continue;
                    now.Add((a, b));
                    events.Add((a, b, !touching.Contains((a, b))));
                }
            }
            // A pair that stops touching simply drops out with no OnCollisionExit, which Unity
            // would send.
            touching = now;
            foreach (var (a, b, enter) in events)
            {
                Report(a, b, enter);
                Report(b, a, enter);
            }
        }

        private static void Report(SphereCollider self, SphereCollider other, bool enter)
        {
            var normal = (self.WorldCenter - other.WorldCenter).normalized;
            var point = other.WorldCenter + normal * other.WorldRadius;
            var collision = new Collision
            {
                collider = other,
                rigidbody = other.attachedRigidbody,
                contacts = new[] { new ContactPoint { point = point, normal = normal } },
            };
            var receivers = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject) receivers.Add(body.gameObject);
            foreach (var g in receivers)
            {
                // Only enabled scripts get the message here, while Unity sends collision messages
                // to disabled MonoBehaviours too.
                foreach (var b in g.GetComponents<MonoBehaviour>().Where(b => b.enabled))
                {
                    Engine.Send(b, enter ? "OnCollisionEnter" : "OnCollisionStay", collision);
                }
            }
        }
    }
}
