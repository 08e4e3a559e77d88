// Stand-in for the Unity engine's 2D physics, with no physics engine: each fixed step forces and
// gravity change a body's velocity and it moves by it; edge colliders are the ground, a body that
// reaches one rests on it, ground ahead higher than a small step stops it dead (it may still
// fall); a grounded body with a wheel joint motor rolls at the motor's surface speed. Trigger boxes
// send OnTriggerEnter2D once per entry, and a pointer press over a box sends OnMouseDown.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;
        public Vector2 centerOfMass;
        internal Vector2 force;
        internal bool grounded;
        internal readonly HashSet<Collider2D> inside = new HashSet<Collider2D>();

        public void AddForceAtPosition(Vector2 force, Vector2 position) => this.force += force;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public PhysicsMaterial2D sharedMaterial;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;

        internal bool Contains(Vector2 p)
        {
            Vector2 c = (Vector2)transform.position + offset;
            return System.Math.Abs(p.x - c.x) <= size.x / 2 && System.Math.Abs(p.y - c.y) <= size.y / 2;
        }
    }

    public class EdgeCollider2D : Collider2D
    {
        public Vector2[] points = new Vector2[0];

        /// <summary>The heights of the edge's segments at world x.</summary>
        internal IEnumerable<float> HeightsAt(float x)
        {
            Vector2 o = transform.position;
            for (int i = 1; i < points.Length; i++)
            {
                Vector2 a = points[i - 1] + o, b = points[i] + o;
                if (a.x > b.x) (a, b) = (b, a);
                if (a.x < b.x && x >= a.x && x <= b.x) yield return a.y + (b.y - a.y) * (x - a.x) / (b.x - a.x);
            }
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction;
        public float bounciness;
    }

    public struct JointMotor2D
    {
        public float motorSpeed;
        public float maxMotorTorque;
    }

    public class WheelJoint2D : Behaviour
    {
        public JointMotor2D motor;
    }

    public class Collision2D { }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
        public const float fixedStep = 0.02f;
        /// <summary>Ground up to this much higher is climbed; higher ground ahead, up to wallHeight, is a wall.</summary>
        public const float stepHeight = 0.5f, wallHeight = 5f;
        /// <summary>A motor's degrees per second roll its body at this many units per radian.</summary>
        public const float wheelRadius = 0.5f;

        internal static void Simulate(float dt)
        {
            var ground = Engine.All<EdgeCollider2D>().Where(e => e.enabled && !e.isTrigger).ToList();
            var triggers = Engine.All<BoxCollider2D>().Where(b => b.enabled && b.isTrigger).ToList();
            foreach (Rigidbody2D rb in Engine.All<Rigidbody2D>())
            {
                rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                rb.force = Vector2.zero;
                WheelJoint2D joint = rb.GetComponent<WheelJoint2D>();
                if (rb.grounded && joint != null && joint.motor.maxMotorTorque > 0)
                    rb.velocity.x = joint.motor.motorSpeed * Mathf.Deg2Rad * wheelRadius;

                Vector2 p = rb.transform.position, n = p + rb.velocity * dt;
                var heights = ground.SelectMany(e => e.HeightsAt(n.x)).ToList();
                if (heights.Any(h => h > p.y + stepHeight && h <= p.y + wallHeight))
                {
                    // A wall: the body stops dead against it, and only falls.
                    rb.velocity.x = 0;
                    n.x = p.x;
                    heights = ground.SelectMany(e => e.HeightsAt(n.x)).ToList();
                }
                float floor = heights.Where(h => h <= p.y + stepHeight).DefaultIfEmpty(float.NegativeInfinity).Max();
                rb.grounded = n.y <= floor;
                if (rb.grounded) { n.y = floor; rb.velocity.y = 0; }
                rb.transform.position = new Vector3(n.x, n.y, rb.transform.position.z);

                foreach (BoxCollider2D t in triggers)
                {
                    if (t.gameObject == rb.gameObject || !t.Contains(n)) rb.inside.Remove(t);
                    else if (rb.inside.Add(t))
                        foreach (MonoBehaviour m in rb.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, "OnTriggerEnter2D", t);
                }
            }
        }

        /// <summary>OnMouseDown to the scripts of each box under the pointer, seen through each camera.</summary>
        internal static void PointerDown()
        {
            var hit = new HashSet<GameObject>();
            foreach (Camera cam in Camera.allCameras)
            {
                Vector2 world = cam.ScreenToWorldPoint(Input.mousePosition);
                foreach (BoxCollider2D b in Engine.All<BoxCollider2D>())
                    if (b.enabled && b.Contains(world) && hit.Add(b.gameObject))
                        foreach (MonoBehaviour m in b.gameObject.components.OfType<MonoBehaviour>().ToList()) Engine.Send(m, "OnMouseDown");
            }
        }
    }
}
