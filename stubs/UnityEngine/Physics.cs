// Stand-in for the Unity engine's physics (not PhysX): only as much as a delivery needs. Rigidbody spheres move
// under gravity and drag against axis-aligned boxes, bounce on solid boxes, and get trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's ForceMode also has Acceleration and VelocityChange, which this stub lacks.
    /// </summary>
    public enum ForceMode { Force, Impulse }

    public class PhysicMaterial : Object
    {
        public float bounciness;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public PhysicMaterial sharedMaterial;
        private bool ownMaterial;

        // As in Unity, asking for the material gives this collider its own copy of the shared one.
        public PhysicMaterial material
        {
            get
            {
                if (!ownMaterial)
                {
                    sharedMaterial = new PhysicMaterial { name = sharedMaterial?.name, bounciness = sharedMaterial?.bounciness ?? 0f };
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// Bounds here ignore the transform's rotation and scale. A Unity BoxCollider is rotated
        /// and scaled with its transform.
        /// </summary>
        internal Vector3 Min { get { return transform.position + center - size / 2; } }
        internal Vector3 Max { get { return transform.position + center + size / 2; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        internal HashSet<Collider> touching = new HashSet<Collider>(), inside = new HashSet<Collider>();

        // Force acts over one fixed step; Impulse changes the velocity at once.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += mode == ForceMode.Impulse ? force / mass : force * (Time.fixedDeltaTime / mass);
        }

        internal override Component Clone(GameObject owner)
        {
            Rigidbody body = (Rigidbody)base.Clone(owner);
            body.touching = new HashSet<Collider>();
            body.inside = new HashSet<Collider>();
            return body;
        }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        // Below this speed into a surface there is no bounce, as in Unity.
        private const float bounceThreshold = 2f;

        // The nearest box the segment enters.
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue;
            // Only box colliders can be hit in this stub. Unity's Linecast tests colliders of
            // every shape.
            foreach (BoxCollider box in Boxes())
            {
                if (Enter(start, end - start, box.Min, box.Max, out float t, out _) && t >= 0 && t < nearest)
                {
                    nearest = t;
                    hitInfo.point = start + (end - start) * t;
                    hitInfo.collider = box;
                }
            }
            return !(hitInfo.collider is null);
        }

        private static List<BoxCollider> Boxes()
        {
            return Engine.objects.Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<BoxCollider>()).ToList();
        }

        // Slab test of the segment p..p+d against a box: the entry fraction (negative when p is inside) and the face normal.
        private static bool Enter(Vector3 p, Vector3 d, Vector3 min, Vector3 max, out float tIn, out Vector3 normal)
        {
            tIn = float.NegativeInfinity;
            float tOut = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (p[i] < min[i] || p[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - p[i]) / d[i], t2 = (max[i] - p[i]) / d[i];
                if (Math.Min(t1, t2) > tIn)
                {
                    tIn = Math.Min(t1, t2);
                    normal = Vector3.zero;
                    normal[i] = d[i] > 0 ? -1 : 1;
                }
                tOut = Math.Min(tOut, Math.Max(t1, t2));
            }
            return tIn <= tOut && tOut >= 0 && tIn <= 1;
        }

        internal static void Simulate(float dt)
        {
            List<BoxCollider> boxes = Boxes();
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                SphereCollider sphere = go.GetComponent<SphereCollider>();
                if (!go.activeInHierarchy || body == null || sphere == null) continue;
                // Gravity acts on every body here, as the stub has no useGravity switch; Unity
                // applies it only while useGravity is set.
                body.velocity = (body.velocity + gravity * dt) * Math.Max(0f, 1f - body.drag * dt);
                Vector3 r = new Vector3(sphere.radius, sphere.radius, sphere.radius);
                Vector3 p = go.transform.position;
                HashSet<Collider> touching = new HashSet<Collider>();
                float left = 1f;
                // Sweep to the first solid box, bounce off its face, then go on with the rest of the step.
                for (int pass = 0; pass < 3 && left > 0; pass++)
                {
                    Vector3 move = body.velocity * (dt * left);
                    BoxCollider first = null;
                    float at = 1f;
                    Vector3 normal = Vector3.zero;
                    foreach (BoxCollider box in boxes)
                    {
                        if (!box.isTrigger && box.gameObject != go && Enter(p, move, box.Min - r, box.Max + r, out float t, out Vector3 n) && Math.Max(t, 0) < at && n != Vector3.zero)
                        {
                            first = box;
                            at = Math.Max(t, 0);
                            normal = n;
                        }
                    }
                    if (first == null)
                    {
                        p += move;
                        break;
                    }
                    p += move * at + normal * 1e-4f;
                    float into = Vector3.Dot(body.velocity, normal);
                    if (into < 0)
                    {
                        // Only the sphere's material counts here. Unity combines the bounciness of
                        // both colliders, averaging it by default.
                        float bounce = into < -bounceThreshold && sphere.sharedMaterial != null ? sphere.sharedMaterial.bounciness : 0f;
                        body.velocity -= normal * (into * (1 + bounce));
                    }
                    touching.Add(first);
                    left *= 1 - at;
                }
                go.transform.position = p;
                HashSet<Collider> before = body.touching;
                body.touching = touching;
                // Only collision enter messages are sent. Unity also sends OnCollisionStay and
                // OnCollisionExit, and OnTriggerStay for triggers.
                foreach (Collider box in touching)
                {
                    if (!before.Contains(box))
                    {
                        Send(go, "OnCollisionEnter", new Collision { collider = box });
                        Send(box.gameObject, "OnCollisionEnter", new Collision { collider = sphere });
                    }
                }
                HashSet<Collider> inside = new HashSet<Collider>(boxes.Where(b => b.isTrigger && Overlaps(p, sphere.radius, b)));
                HashSet<Collider> was = body.inside;
                body.inside = inside;
                foreach (Collider box in inside.Where(b => !was.Contains(b)))
                {
                    Send(go, "OnTriggerEnter", box);
                    Send(box.gameObject, "OnTriggerEnter", sphere);
                }
                // A trigger that was switched off or destroyed sends no exit.
                foreach (Collider box in was.Where(b => !inside.Contains(b) && boxes.Contains(b)))
                {
                    Send(go, "OnTriggerExit", box);
                    Send(box.gameObject, "OnTriggerExit", sphere);
                }
            }
        }

        private static bool Overlaps(Vector3 p, float radius, BoxCollider box)
        {
            Vector3 min = box.Min, max = box.Max;
            Vector3 closest = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
            return (p - closest).magnitude < radius;
        }

        private static void Send(GameObject go, string message, object arg)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.awoken && !b.destroyed) b.Call(message, arg);
            }
        }
    }
}
