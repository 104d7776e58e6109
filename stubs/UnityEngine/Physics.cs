// Stand-in for Unity's 2D physics (CircleCollider2D, BoxCollider2D, Physics2D) and the 3D Rigidbody.
// Shapes scale with their transform and boxes turn with it; z is ignored. Each frame, two
// overlapping active colliders of different objects, one of them a trigger, get OnTriggerEnter2D
// on both sides the first frame and OnTriggerStay2D the frames after. A Rigidbody's relative
// torque changes its angular velocity once a frame, capped by maxAngularVelocity.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Acceleration = 5
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        internal bool Live
        {
            get { return !m_Destroyed && enabled && !gameObject.m_IsAsset && gameObject.activeInHierarchy; }
        }

        internal virtual Physics2D.Shape Shape() { return default(Physics2D.Shape); }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override Physics2D.Shape Shape()
        {
            Vector3 s = transform.lossyScale;
            return Physics2D.Shape.Circle(transform.position, radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Physics2D.Shape Shape()
        {
            Vector3 s = transform.lossyScale;
            Quaternion r = transform.rotation;
            return Physics2D.Shape.Box(transform.position, r * new Vector3(1f, 0f, 0f), r * new Vector3(0f, 1f, 0f),
                size.x * Math.Abs(s.x) / 2f, size.y * Math.Abs(s.y) / 2f);
        }
    }

    public class Rigidbody : Component
    {
        public float maxAngularVelocity = 7f;
        public Vector3 angularVelocity;
        Vector3 m_Torque;

        public void AddRelativeTorque(Vector3 torque, ForceMode mode)
        {
            m_Torque += transform.rotation * torque;
        }

        internal void Integrate()
        {
            angularVelocity += m_Torque * Time.deltaTime;
            m_Torque = Vector3.zero;
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }

    public static class Physics2D
    {
        internal struct Shape
        {
            public Vector2 c;
            public float r;
            public bool box;
            public Vector2 ax, ay;
            public float hx, hy;

            public static Shape Circle(Vector2 c, float r) { return new Shape { c = c, r = r }; }

            public static Shape Box(Vector2 c, Vector2 ax, Vector2 ay, float hx, float hy)
            {
                return new Shape { c = c, box = true, ax = ax.normalized, ay = ay.normalized, hx = hx, hy = hy };
            }

            float Extent(Vector2 n) { return box ? hx * Math.Abs(Vector2.Dot(ax, n)) + hy * Math.Abs(Vector2.Dot(ay, n)) : r; }

            public bool Overlaps(Shape o)
            {
                if (!box && !o.box)
                    return (c - o.c).magnitude <= r + o.r;
                if (box && !o.box)
                    return o.Overlaps(this);
                if (!box)
                {
                    Vector2 d = c - o.c;
                    float lx = Mathf.Clamp(Vector2.Dot(d, o.ax), -o.hx, o.hx);
                    float ly = Mathf.Clamp(Vector2.Dot(d, o.ay), -o.hy, o.hy);
                    return (c - (o.c + o.ax * lx + o.ay * ly)).magnitude <= r;
                }
                foreach (Vector2 n in new[] { ax, ay, o.ax, o.ay })
                {
                    if (Math.Abs(Vector2.Dot(o.c - c, n)) > Extent(n) + o.Extent(n))
                        return false;
                }
                return true;
            }
        }

        static readonly List<Collider2D> s_Colliders = new List<Collider2D>();
        static readonly List<Rigidbody> s_Bodies = new List<Rigidbody>();
        static HashSet<long> s_Touching = new HashSet<long>();

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            Shape circle = Shape.Circle(point, radius);
            return s_Colliders.FindAll(c => c.Live && circle.Overlaps(c.Shape())).ToArray();
        }

        internal static void Added(Component c)
        {
            if (c is Collider2D)
                s_Colliders.Add((Collider2D)c);
            else if (c is Rigidbody)
                s_Bodies.Add((Rigidbody)c);
        }

        internal static void Reset()
        {
            s_Colliders.Clear();
            s_Bodies.Clear();
            s_Touching.Clear();
        }

        internal static void Step()
        {
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            s_Bodies.RemoveAll(b => b.m_Destroyed);
            foreach (Rigidbody body in s_Bodies)
                body.Integrate();

            List<Collider2D> live = s_Colliders.FindAll(c => c.Live);
            Shape[] shapes = live.ConvertAll(c => c.Shape()).ToArray();
            HashSet<long> touching = new HashSet<long>();
            for (int i = 0; i < live.Count; i++)
            {
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger) || !shapes[i].Overlaps(shapes[j]))
                        continue;
                    if (!a.Live || !b.Live)
                        continue;
                    long key = ((long)Math.Min(a.m_InstanceID, b.m_InstanceID) << 32) | (uint)Math.Max(a.m_InstanceID, b.m_InstanceID);
                    touching.Add(key);
                    string message = s_Touching.Contains(key) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    Notify(a.gameObject, message, b);
                    Notify(b.gameObject, message, a);
                }
            }
            s_Touching = touching;
        }

        static void Notify(GameObject go, string message, Collider2D other)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && !other.m_Destroyed)
                    Engine.Send(mb, message, other);
            }
        }
    }
}
