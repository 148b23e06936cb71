// Stand-in for UnityEngine.Collider and its kinds (BoxCollider, SphereCollider, MeshCollider) (Unity
// engine, not available here): shapes for the physics stand-in, placed in world space from the
// transform's position, rotation and lossy scale. Boxes are tested as their world axis-aligned bounds;
// a MeshCollider has no shape here.
using System;

namespace UnityEngine
{
    // A collider's shape in world space: a sphere, or an axis-aligned box.
    internal struct ColliderShape
    {
        public bool isSphere;
        public Vector3 center;
        public float radius;
        public Vector3 extents;

        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }
    }

    public class Collider : Component
    {
        bool m_Enabled = true;
        bool m_IsTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        internal Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal virtual bool TryGetShape(out ColliderShape shape)
        {
            shape = default(ColliderShape);
            return false;
        }

        internal Vector3 WorldPoint(Vector3 localPoint)
        {
            Transform tr = transform;
            return tr.position + tr.rotation * Vector3.Scale(localPoint, tr.lossyScale);
        }

        internal static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }
    }

    public sealed class BoxCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override bool TryGetShape(out ColliderShape shape)
        {
            Transform tr = transform;
            Vector3 half = Abs(Vector3.Scale(m_Size, tr.lossyScale)) * 0.5f;
            Quaternion rot = tr.rotation;
            Vector3 ax = Abs(rot * Vector3.right);
            Vector3 ay = Abs(rot * Vector3.up);
            Vector3 az = Abs(rot * Vector3.forward);
            shape = new ColliderShape();
            shape.center = WorldPoint(m_Center);
            // Rotated boxes grow rather than turn, unlike Unity's oriented BoxCollider: a unit
            // cube turned 45° about y gets x and z extents of 0.5·0.707 + 0.5·0.707 ≈ 0.707, so
            // the empty corners of that larger box count as solid.
            shape.extents = ax * half.x + ay * half.y + az * half.z;
            return true;
        }
    }

    public sealed class SphereCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        float m_Radius = 0.5f;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal override bool TryGetShape(out ColliderShape shape)
        {
            Vector3 scale = Abs(transform.lossyScale);
            shape = new ColliderShape();
            shape.isSphere = true;
            shape.center = WorldPoint(m_Center);
            shape.radius = m_Radius * Math.Max(scale.x, Math.Max(scale.y, scale.z));
            return true;
        }
    }

    /// <summary>
    /// With no TryGetShape override, casts and the fixed step pass over this collider even with a
    /// sharedMesh set, unlike Unity.
    /// </summary>
    public sealed class MeshCollider : Collider
    {
        Mesh m_SharedMesh;

        public Mesh sharedMesh
        {
            get { return m_SharedMesh; }
            set { m_SharedMesh = value; }
        }
    }
}
