// Stand-in for the Unity engine: plain 2D physics, axis-aligned boxes that move by their velocity and are not pushed apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezeRotation = 4
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        internal virtual Vector2 boxSize => Vector2.zero;

        public Bounds bounds => new Bounds((Vector2)transform.position + offset, boxSize);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        internal override Vector2 boxSize => size;
    }

    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
    }

    internal static class Physics2D
    {
        /// <summary>
        /// Boxes this close count as touching, as Unity's default contact offset makes them.
        /// </summary>
        private const float contactOffset = 0.01f;

        private static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        internal static void Reset() => contacts.Clear();

        internal static void Step()
        {
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>())
            {
                var position = body.transform.position;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionX) == 0)
                    position.x += body.velocity.x * Time.deltaTime;
                if ((body.constraints & RigidbodyConstraints2D.FreezePositionY) == 0)
                    position.y += body.velocity.y * Time.deltaTime;
                body.transform.position = position;
            }

            var colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
            var touching = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                    if (Touch(colliders[i], colliders[j]))
                        touching.Add((colliders[i], colliders[j]));

            foreach (var (a, b) in touching)
            {
                if (!a.enabled || !b.enabled)
                    continue;
                bool trigger = a.isTrigger || b.isTrigger;
                if (trigger && !contacts.Contains((a, b)))
                    Send("OnTriggerEnter2D", a, b);
                // Solid pairs get only Stay and Exit here; Unity also sends OnCollisionEnter2D on
                // their first contact.
                Send(trigger ? "OnTriggerStay2D" : "OnCollisionStay2D", a, b);
            }
            // A collider that a message turned off leaves its contacts in this same step.
            touching.RemoveWhere(pair => !pair.Item1.enabled || !pair.Item2.enabled);
            foreach (var (a, b) in contacts.Where(pair => !touching.Contains(pair)))
                Send(a.isTrigger || b.isTrigger ? "OnTriggerExit2D" : "OnCollisionExit2D", a, b);
            contacts = touching;
        }

        private static bool Touch(Collider2D a, Collider2D b)
        {
            if (!a.GetComponent<Rigidbody2D>() && !b.GetComponent<Rigidbody2D>())
                return false;
            Bounds p = a.bounds, q = b.bounds;
            return Mathf.Abs(p.center.x - q.center.x) <= p.extents.x + q.extents.x + contactOffset
                && Mathf.Abs(p.center.y - q.center.y) <= p.extents.y + q.extents.y + contactOffset;
        }

        /// <summary>
        /// Sent to every MonoBehaviour of both objects, disabled ones too, as Unity sends them.
        /// </summary>
        private static void Send(string message, Collider2D a, Collider2D b)
        {
            bool collision = message.StartsWith("OnCollision");
            foreach (var (self, other) in new[] { (a, b), (b, a) })
                foreach (var behaviour in self.gameObject.components.OfType<MonoBehaviour>().Where(m => m).ToArray())
                    behaviour.Send(message, collision ? new Collision2D { collider = other } : other);
        }
    }
}
