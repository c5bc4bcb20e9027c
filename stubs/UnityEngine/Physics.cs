// Stand-in for the Unity engine's physics: the layer table, plain rigidbody integration with drag,
// colliders and collisions as data. No collision detection: the host sends trigger and collision messages.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static (int, int) Key(int a, int b) => a < b ? (a, b) : (b, a);
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore) ignored.Add(Key(layer1, layer2)); else ignored.Remove(Key(layer1, layer2));
        }
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignored.Contains(Key(layer1, layer2));
        internal static void Clear() => ignored.Clear();
    }

    public class Rigidbody : Component
    {
        const float MaxAngularVelocity = 7f, Sleep = 1e-3f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        Vector3 force, torque;

        public void AddForce(Vector3 force) => this.force += force;
        public void AddTorque(Vector3 torque) => this.torque += torque;
        public void AddForceAtPosition(Vector3 force, Vector3 position)
        {
            this.force += force;
            torque += Vector3.Cross(position - transform.position, force);
        }

        // One fixed step: forces (the inertia is taken as the mass), gravity, drags, then the move.
        internal void Integrate(float dt)
        {
            float m = mass > 0 ? mass : 1f;
            var v = velocity + force * (dt / m);
            // Gravity is fixed at (0, -9.81, 0) here. Unity reads the settable Physics.gravity,
            // which only starts at that value.
            if (useGravity) v += new Vector3(0, -9.81f, 0) * dt;
            v *= 1f / (1f + drag * dt);
            var w = (angularVelocity + torque * (dt / m)) * (1f / (1f + angularDrag * dt));
            if (w.magnitude > MaxAngularVelocity) w = w.normalized * MaxAngularVelocity;
            // Speeds under 1e-3 are zeroed on every step here. Unity instead puts a body to sleep
            // by comparing its energy with a threshold.
            if (v.magnitude < Sleep) v = Vector3.zero;
            if (w.magnitude < Sleep) w = Vector3.zero;
            velocity = v; angularVelocity = w;
            force = torque = Vector3.zero;
            if (v.sqrMagnitude > 0) transform.position += v * dt;
            if (w.sqrMagnitude > 0) transform.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w) * transform.rotation;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var r = t.GetComponent<Rigidbody>();
                    if (r != null) return r;
                }
                return null;
            }
        }
    }

    public class BoxCollider : Collider { }

    public struct ContactPoint { public Vector3 point; }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }
}
