// Stand-in for the Unity engine's physics: box colliders around the transform, rigidbodies moved by
// their velocity (no gravity), and the trigger and collision messages when bounds start or stop
// overlapping. No physics engine is rebuilt.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Vector3 size = new Vector3(1, 1, 1);
        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class CapsuleCollider : Collider
    {
    }

    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;

        public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Collider thisCollider;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Step()
        {
            foreach (var body in Host.Active().SelectMany(g => g.GetComponents<Rigidbody>()))
            {
                body.transform.position += body.velocity * Time.deltaTime;
            }
            var colliders = Host.Live().OfType<Collider>().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Bounds p = a.bounds, q = b.bounds;
                    var lo = Vector3.Max(p.min, q.min);
                    var hi = Vector3.Min(p.max, q.max);
                    if (lo.x >= hi.x || lo.y >= hi.y || lo.z >= hi.z)
                    {
                        continue;
                    }
                    now.Add((a, b));
                    if (touching.Contains((a, b)) || touching.Contains((b, a)))
                    {
                        continue;
                    }
                    // Any two overlapping colliders get messages here, with or without a
                    // Rigidbody; Unity sends trigger and collision messages only when at least one
                    // of the pair has a Rigidbody.
                    if (a.isTrigger || b.isTrigger)
                    {
                        a.gameObject.SendMessage("OnTriggerEnter", b);
                        b.gameObject.SendMessage("OnTriggerEnter", a);
                    }
                    else
                    {
                        var point = (lo + hi) / 2;
                        a.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject, contacts = new[] { new ContactPoint { point = point, thisCollider = a } } });
                        b.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject, contacts = new[] { new ContactPoint { point = point, thisCollider = b } } });
                    }
                }
            }
            // Only pairs with a trigger get an exit message; Unity also sends OnCollisionExit when
            // solid colliders part, which this stub never sends.
            foreach (var (a, b) in touching.Where(t => (t.Item1.isTrigger || t.Item2.isTrigger) && !now.Contains(t) && !now.Contains((t.Item2, t.Item1))))
            {
                if (colliders.Contains(a) && colliders.Contains(b))
                {
                    a.gameObject.SendMessage("OnTriggerExit", b);
                    b.gameObject.SendMessage("OnTriggerExit", a);
                }
            }
            touching = now;
        }
    }
}
