// Stand-in for UnityEngine.Physics (Unity engine, not available here): ray and sphere casts against the
// Box/Sphere colliders that exist, and the fixed step (Step) that moves rigidbodies and sends the
// trigger and collision messages, as the engine does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        // Every layer but Ignore Raycast (Unity's DefaultRaycastLayers).
        internal const int DefaultRaycastLayers = -5;
        internal static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static readonly bool[,] s_IgnoredLayers = new bool[32, 32];
        static Dictionary<long, Contact> s_Contacts = new Dictionary<long, Contact>();

        // The project's collision matrix: the layer named IgnoreBall does not collide with balls.
        static Physics()
        {
            int ignoreBall = LayerMask.NameToLayer("IgnoreBall");
            IgnoreLayerCollision(ignoreBall, LayerMask.NameToLayer("Ball"), true);
            IgnoreLayerCollision(ignoreBall, LayerMask.NameToLayer("TransparentBall"), true);
        }

        internal static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            if (layer1 < 0 || layer2 < 0 || layer1 > 31 || layer2 > 31)
                return;
            s_IgnoredLayers[layer1, layer2] = ignore;
            s_IgnoredLayers[layer2, layer1] = ignore;
        }

        // ---- Queries ----

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return CastFirst(origin, 0f, direction, maxDistance, layerMask, out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return CastFirst(ray.origin, 0f, ray.direction, maxDistance, layerMask, out hitInfo);
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, 0f, direction, maxDistance, layerMask).ToArray();
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return CastFirst(origin, radius, direction, maxDistance, layerMask, out hitInfo);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return CastFirst(ray.origin, radius, ray.direction, maxDistance, layerMask, out hitInfo);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Cast(origin, radius, direction, maxDistance, layerMask).ToArray();
        }

        static bool CastFirst(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hitInfo)
        {
            List<RaycastHit> hits = Cast(origin, radius, direction, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default(RaycastHit);
            return hits.Count > 0;
        }

        // All hits of a sphere of the given radius (0: a ray) moving along the direction, nearest first.
        // A collider that already holds the start is not hit, as in Unity.
        static List<RaycastHit> Cast(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1E-12f)
                return hits;
            Vector3 dir = direction.normalized;
            foreach (Collider collider in ActiveColliders())
            {
                if (((1 << collider.gameObject.layer) & layerMask) == 0)
                    continue;
                ColliderShape shape;
                if (!collider.TryGetShape(out shape))
                    continue;
                float distance;
                Vector3 normal;
                Vector3 point;
                bool hit = shape.isSphere
                    ? CastSphere(origin, radius, dir, shape, out distance, out normal, out point)
                    : CastBox(origin, radius, dir, shape, out distance, out normal, out point);
                if (!hit || distance > maxDistance)
                    continue;
                RaycastHit info = new RaycastHit();
                info.m_Collider = collider;
                info.m_Distance = distance;
                info.m_Normal = normal;
                info.m_Point = point;
                hits.Add(info);
            }
            // Sorted nearest first, so RaycastAll and SphereCastAll give a fixed order here,
            // whereas Unity's give none.
            hits.Sort((a, b) => a.m_Distance.CompareTo(b.m_Distance));
            return hits;
        }

        static bool CastSphere(Vector3 origin, float radius, Vector3 dir, ColliderShape shape, out float distance, out Vector3 normal, out Vector3 point)
        {
            distance = 0f;
            normal = Vector3.zero;
            point = Vector3.zero;
            float reach = shape.radius + radius;
            Vector3 m = origin - shape.center;
            float c = Vector3.Dot(m, m) - reach * reach;
            if (c <= 0f)
                return false;
            float b = Vector3.Dot(m, dir);
            if (b > 0f)
                return false;
            float disc = b * b - c;
            if (disc < 0f)
                return false;
            distance = -b - (float)Math.Sqrt(disc);
            Vector3 centerAtHit = origin + dir * distance;
            normal = (centerAtHit - shape.center).normalized;
            point = shape.center + normal * shape.radius;
            return true;
        }

        // Slab test against the box grown by the cast radius.
        static bool CastBox(Vector3 origin, float radius, Vector3 dir, ColliderShape shape, out float distance, out Vector3 normal, out Vector3 point)
        {
            distance = 0f;
            normal = Vector3.zero;
            point = Vector3.zero;
            // Growing the box by the radius on every axis keeps square edges and corners, so a
            // sphere cast passing close to an edge or corner hits here where Unity's rounded sweep
            // would miss or hit later.
            Vector3 lo = shape.min - Vector3.one * radius;
            Vector3 hi = shape.max + Vector3.one * radius;
            if (origin.x > lo.x && origin.x < hi.x && origin.y > lo.y && origin.y < hi.y && origin.z > lo.z && origin.z < hi.z)
                return false;
            float tEnter = float.NegativeInfinity;
            float tExit = float.PositiveInfinity;
            int enterAxis = -1;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis];
                float d = dir[axis];
                if (Math.Abs(d) < 1E-12f)
                {
                    if (o < lo[axis] || o > hi[axis])
                        return false;
                    continue;
                }
                float t1 = (lo[axis] - o) / d;
                float t2 = (hi[axis] - o) / d;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tEnter)
                {
                    tEnter = t1;
                    enterAxis = axis;
                }
                if (t2 < tExit)
                    tExit = t2;
                if (tEnter > tExit)
                    return false;
            }
            if (enterAxis < 0 || tEnter < 0f)
                return false;
            distance = tEnter;
            // The normal is always a world axis of the axis-aligned bounds, not the face normal of
            // a rotated box as in Unity.
            normal[enterAxis] = dir[enterAxis] > 0f ? -1f : 1f;
            Vector3 centerAtHit = origin + dir * distance;
            point = ClosestPoint(shape, centerAtHit);
            return true;
        }

        static Vector3 ClosestPoint(ColliderShape box, Vector3 p)
        {
            Vector3 lo = box.min;
            Vector3 hi = box.max;
            return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
        }

        static List<Collider> ActiveColliders()
        {
            Object[] found = Object.FindObjectsOfType(typeof(Collider));
            List<Collider> colliders = new List<Collider>(found.Length);
            for (int i = 0; i < found.Length; i++)
            {
                Collider collider = found[i] as Collider;
                if (collider != null && collider.enabled && collider.gameObject != null && collider.gameObject.activeInHierarchy)
                    colliders.Add(collider);
            }
            return colliders;
        }

        // ---- The fixed step ----

        class Contact
        {
            public Collider a;
            public Collider b;
            public bool trigger;
            public Vector3 normal;              // from b towards a
            public Vector3 point;
            public Vector3 relativeVelocity;    // velocity of b minus velocity of a (the other's, relative to a), before the contact
        }

        // Called by the frame loop at each fixed step.
        internal static void Step(float dt)
        {
            // Every rigidbody is moved first and contacts are found once afterwards in a single
            // pass, so a body pushed out of one collider is not tested again and can end the step
            // inside another.
            Object[] bodies = Object.FindObjectsOfType(typeof(Rigidbody));
            for (int i = 0; i < bodies.Length; i++)
            {
                Rigidbody body = bodies[i] as Rigidbody;
                if (body != null)
                    body.Integrate(dt, gravity);
            }

            // Each collider's body and shape once per step; only pairs with a body in them can report.
            List<Collider> colliders = ActiveColliders();
            int count = colliders.Count;
            Rigidbody[] owners = new Rigidbody[count];
            ColliderShape[] shapes = new ColliderShape[count];
            bool[] hasShape = new bool[count];
            for (int i = 0; i < count; i++)
            {
                owners[i] = colliders[i].attachedRigidbody;
                hasShape[i] = colliders[i].TryGetShape(out shapes[i]);
            }
            Dictionary<long, Contact> current = new Dictionary<long, Contact>();
            Dictionary<Rigidbody, Vector3> pushed = new Dictionary<Rigidbody, Vector3>();
            for (int i = 0; i < count; i++)
            {
                if (!hasShape[i])
                    continue;
                for (int j = i + 1; j < count; j++)
                {
                    if (!hasShape[j] || (owners[i] == null && owners[j] == null))
                        continue;
                    Contact contact = Test(colliders[i], owners[i], shapes[i], colliders[j], owners[j], shapes[j], pushed);
                    if (contact != null)
                        current[Key(contact.a, contact.b)] = contact;
                }
            }

            Dictionary<long, Contact> previous = s_Contacts;
            s_Contacts = current;
            foreach (KeyValuePair<long, Contact> pair in current)
            {
                Contact before;
                if (previous.TryGetValue(pair.Key, out before) && before.trigger == pair.Value.trigger)
                {
                    Send(pair.Value, "Stay");
                }
                else
                {
                    if (before != null)
                        Send(before, "Exit");
                    Send(pair.Value, "Enter");
                }
            }
            foreach (KeyValuePair<long, Contact> pair in previous)
            {
                if (!current.ContainsKey(pair.Key) && pair.Value.a && pair.Value.b)
                    Send(pair.Value, "Exit");
            }
        }

        static long Key(Collider a, Collider b)
        {
            long ha = (uint)System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(a);
            long hb = (uint)System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(b);
            return ha < hb ? (ha << 32) | hb : (hb << 32) | ha;
        }

        // Whether the two colliders touch and the engine would report it; collisions are resolved here.
        static Contact Test(Collider a, Rigidbody bodyA, ColliderShape shapeA, Collider b, Rigidbody bodyB, ColliderShape shapeB, Dictionary<Rigidbody, Vector3> pushed)
        {
            if (bodyA != null && ReferenceEquals(bodyA, bodyB))
                return null;
            int layerA = a.gameObject.layer;
            int layerB = b.gameObject.layer;
            if (layerA >= 0 && layerA < 32 && layerB >= 0 && layerB < 32 && s_IgnoredLayers[layerA, layerB])
                return null;

            bool trigger = a.isTrigger || b.isTrigger;
            bool dynamicA = bodyA != null && !bodyA.isKinematic;
            bool dynamicB = bodyB != null && !bodyB.isKinematic;
            if (!trigger && !dynamicA && !dynamicB)
                return null;

            Vector3 normal, point;
            float depth;
            if (!Overlap(shapeA, shapeB, out normal, out depth, out point))
                return null;

            Contact contact = new Contact();
            contact.a = a;
            contact.b = b;
            contact.trigger = trigger;
            contact.normal = normal;
            contact.point = point;
            contact.relativeVelocity = (bodyB != null ? bodyB.velocity : Vector3.zero) - (bodyA != null ? bodyA.velocity : Vector3.zero);

            if (!trigger)
            {
                // Push the moving bodies apart and stop their velocity into each other.
                float shareA = dynamicA ? (dynamicB ? 0.5f : 1f) : 0f;
                float shareB = dynamicB ? (dynamicA ? 0.5f : 1f) : 0f;
                if (dynamicA)
                    PushOut(bodyA, normal, depth * shareA, pushed);
                if (dynamicB)
                    PushOut(bodyB, -normal, depth * shareB, pushed);
            }
            return contact;
        }

        // Pushes the body out along the normal by what this step's earlier pushes have not done already,
        // so that two surfaces side by side (a part set flush in the ground) do not lift it twice, and
        // stops its velocity into the surface.
        static void PushOut(Rigidbody body, Vector3 normal, float depth, Dictionary<Rigidbody, Vector3> pushed)
        {
            Vector3 done;
            pushed.TryGetValue(body, out done);
            float rest = depth - Vector3.Dot(done, normal);
            if (rest > 0f)
            {
                body.transform.position = body.transform.position + normal * rest;
                pushed[body] = done + normal * rest;
            }
            body.StopAlong(normal);
        }

        // Overlap of two shapes: normal points from b towards a, depth is how far they go into each other.
        static bool Overlap(ColliderShape a, ColliderShape b, out Vector3 normal, out float depth, out Vector3 point)
        {
            if (a.isSphere && b.isSphere)
            {
                Vector3 d = a.center - b.center;
                float dist = d.magnitude;
                float reach = a.radius + b.radius;
                normal = dist > 1E-06f ? d / dist : Vector3.up;
                depth = reach - dist;
                point = b.center + normal * b.radius;
                return dist < reach;
            }
            if (a.isSphere)
                return SphereBox(a, b, out normal, out depth, out point);
            if (b.isSphere)
            {
                bool hit = SphereBox(b, a, out normal, out depth, out point);
                normal = -normal;
                return hit;
            }

            Vector3 delta = a.center - b.center;
            Vector3 overlap = a.extents + b.extents - Collider.Abs(delta);
            normal = Vector3.zero;
            point = Vector3.zero;
            depth = 0f;
            if (overlap.x <= 0f || overlap.y <= 0f || overlap.z <= 0f)
                return false;
            int axis = overlap.x < overlap.y ? (overlap.x < overlap.z ? 0 : 2) : (overlap.y < overlap.z ? 1 : 2);
            depth = overlap[axis];
            normal[axis] = delta[axis] >= 0f ? 1f : -1f;
            Vector3 lo = Vector3.Max(a.min, b.min);
            Vector3 hi = Vector3.Min(a.max, b.max);
            point = (lo + hi) * 0.5f;
            return true;
        }

        // Normal points from the box towards the sphere.
        static bool SphereBox(ColliderShape sphere, ColliderShape box, out Vector3 normal, out float depth, out Vector3 point)
        {
            Vector3 closest = ClosestPoint(box, sphere.center);
            Vector3 d = sphere.center - closest;
            float dist = d.magnitude;
            // Example: radius 0.5, centre 0.3 above the top and 0.2 past its edge; the closest
            // point is on the edge at distance 0.36, so the sphere is pushed straight up by 0.2
            // rather than by 0.14 along the edge diagonal.
            if (dist > 1E-06f && dist < sphere.radius && sphere.center.y >= box.max.y)
            {
                // A sphere over the box's top that reaches it past an edge rests on the top: a ball
                // rolls from one box onto another whose top is flush with it, not thrown up by the edge.
                normal = Vector3.up;
                depth = sphere.radius - (sphere.center.y - box.max.y);
                point = closest;
                return true;
            }
            if (dist > 1E-06f)
            {
                normal = d / dist;
                depth = sphere.radius - dist;
                point = closest;
                return dist < sphere.radius;
            }

            // The centre is inside the box: leave by the nearest face.
            Vector3 lo = box.min;
            Vector3 hi = box.max;
            float best = float.MaxValue;
            int bestAxis = 1;
            float bestSign = 1f;
            for (int axis = 0; axis < 3; axis++)
            {
                float toLow = sphere.center[axis] - lo[axis];
                float toHigh = hi[axis] - sphere.center[axis];
                if (toLow < best)
                {
                    best = toLow;
                    bestAxis = axis;
                    bestSign = -1f;
                }
                if (toHigh < best)
                {
                    best = toHigh;
                    bestAxis = axis;
                    bestSign = 1f;
                }
            }
            normal = Vector3.zero;
            normal[bestAxis] = bestSign;
            depth = sphere.radius + best;
            point = sphere.center;
            point[bestAxis] = bestSign > 0f ? hi[bestAxis] : lo[bestAxis];
            return true;
        }

        // Sends OnTrigger<phase> or OnCollision<phase> to both sides, as the engine does.
        static void Send(Contact contact, string phase)
        {
            if (contact.trigger)
            {
                SendTo(contact.a, "OnTrigger" + phase, contact.b);
                SendTo(contact.b, "OnTrigger" + phase, contact.a);
            }
            else
            {
                SendTo(contact.a, "OnCollision" + phase, MakeCollision(contact.b, contact.point, contact.normal, contact.relativeVelocity));
                SendTo(contact.b, "OnCollision" + phase, MakeCollision(contact.a, contact.point, -contact.normal, -contact.relativeVelocity));
            }
        }

        static Collision MakeCollision(Collider other, Vector3 point, Vector3 normal, Vector3 relativeVelocity)
        {
            Collision collision = new Collision();
            collision.m_Collider = other;
            collision.m_Rigidbody = other.attachedRigidbody;
            collision.m_RelativeVelocity = relativeVelocity;
            ContactPoint contactPoint = new ContactPoint();
            contactPoint.m_Point = point;
            contactPoint.m_Normal = normal;
            // Always a single contact point, where Unity may report several for one collision,
            // such as a box resting flat on a face.
            collision.m_Contacts = new ContactPoint[] { contactPoint };
            return collision;
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        static void SendTo(Collider receiver, string message, object value)
        {
            if (!receiver || receiver.gameObject == null)
                return;
            receiver.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            Rigidbody body = receiver.attachedRigidbody;
            if (body != null && body.gameObject != receiver.gameObject)
                body.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        }
    }
}
