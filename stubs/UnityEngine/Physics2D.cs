// Stand-in for the Unity engine: plain 2D physics. Bodies fall, slow by their drag and move by their
// velocity; a body coming down onto a solid axis-aligned box rests on its top; triggers report entry.
// A kinematic body moves by its velocity alone and passes through solids.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        Vector2 v;
        bool sleeping;
        Vector2 force;
        public float gravityScale = 1;
        public float drag;
        public bool freezeRotation;
        public float angularVelocity;
        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        internal HashSet<Collider2D> contacts = new HashSet<Collider2D>(), overlaps = new HashSet<Collider2D>();

        public Vector2 velocity { get => v; set { v = value; sleeping = false; } }

        public void Sleep() => sleeping = true;

        public void AddForce(Vector2 f)
        {
            force += f;
            sleeping = false;
        }

        internal void Step(float dt, List<Collider2D> colliders)
        {
            if (bodyType == RigidbodyType2D.Static || sleeping)
                return;
            if (bodyType == RigidbodyType2D.Dynamic)
                v = (v + new Vector2(0, -9.81f * gravityScale * dt) + force * dt) * (1 / (1 + drag * dt));
            force = Vector2.zero;
            transform.position += (Vector3)(v * dt);
            if (!freezeRotation)
                transform.rotation = transform.rotation * Quaternion.Euler(0, 0, angularVelocity * dt);

            Collider2D own = GetComponent<Collider2D>();
            var touching = new HashSet<Collider2D>();
            var inside = new HashSet<Collider2D>();
            if (own != null && own.enabled)
            {
                foreach (Collider2D other in colliders.Where(c => c.gameObject != gameObject))
                {
                    Area a = own.Box, b = other.Box;
                    if (a.xMax <= b.xMin || a.xMin >= b.xMax || a.yMin > b.yMax + 0.01f || a.yMax < b.yMin)
                        continue;
                    if (other.isTrigger)
                        inside.Add(other);
                    // Rests on the top when it came down onto it, not when it has sunk in.
                    else if (bodyType == RigidbodyType2D.Dynamic && b.yMax - a.yMin <= Mathf.Abs(v.y * dt) + 0.1f && v.y <= 0)
                    {
                        transform.position += new Vector3(0, b.yMax - a.yMin);
                        v = new Vector2(v.x, 0);
                        touching.Add(other);
                    }
                }
            }
            foreach (Collider2D c in touching)
                Collide(c, contacts.Contains(c) ? "OnCollisionStay2D" : "OnCollisionEnter2D");
            foreach (Collider2D c in contacts.Where(c => !touching.Contains(c)).ToList())
                Collide(c, "OnCollisionExit2D");
            // Triggers never get stay or exit messages here, while Unity also sends
            // OnTriggerStay2D and OnTriggerExit2D.
            foreach (Collider2D c in inside.Where(c => !overlaps.Contains(c)))
            {
                gameObject.SendMessage("OnTriggerEnter2D", c);
                c.gameObject.SendMessage("OnTriggerEnter2D", own);
            }
            contacts = touching;
            overlaps = inside;
        }

        void Collide(Collider2D other, string message)
        {
            gameObject.SendMessage(message, new Collision2D(other));
            other.gameObject.SendMessage(message, new Collision2D(GetComponent<Collider2D>()));
        }
    }

    internal struct Area
    {
        public float xMin, yMin, xMax, yMax;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        /// <summary>
        /// Any collider but a box has an empty area at the world origin here, unlike Unity, where
        /// each shape collides by its own outline.
        /// </summary>
        internal virtual Area Box => new Area();
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;

        internal override Area Box
        {
            get
            {
                Vector3 s = transform.lossyScale, c = transform.position + Vector3.Scale(s, offset);
                float w = Mathf.Abs(size.x * s.x) / 2, h = Mathf.Abs(size.y * s.y) / 2;
                return new Area { xMin = c.x - w, xMax = c.x + w, yMin = c.y - h, yMax = c.y + h };
            }
        }
    }

    public class Collision2D
    {
        readonly Collider2D collider;

        public Collision2D(Collider2D collider) { this.collider = collider; }

        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public bool enabled => collider.enabled;
    }

    public static class Physics2D
    {
        internal static void Step(float dt)
        {
            var colliders = Engine.All<Collider2D>().Where(c => c.enabled).ToList();
            foreach (Rigidbody2D body in Engine.All<Rigidbody2D>())
                body.Step(dt, colliders);
        }
    }
}
