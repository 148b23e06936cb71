// Stand-in for UnityEngine.Rigidbody (Unity engine, not available here): a body that the physics
// stand-in (Physics.Step) moves at each fixed step under gravity, drag and the forces added since.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        Vector3 m_Velocity;
        Vector3 m_AngularVelocity;
        float m_Drag;
        float m_AngularDrag = 0.05f;
        float m_Mass = 1f;
        bool m_IsKinematic;
        bool m_UseGravity = true;
        float m_SleepThreshold = 0.005f;
        RigidbodyConstraints m_Constraints = RigidbodyConstraints.None;
        CollisionDetectionMode m_CollisionDetectionMode = CollisionDetectionMode.Discrete;

        // Applied at the next step, as in Unity: accelerations (forces / mass) and velocity changes.
        Vector3 m_PendingAcceleration;
        Vector3 m_PendingVelocityChange;
        Vector3 m_PendingAngularAcceleration;
        Vector3 m_PendingAngularVelocityChange;
        bool m_HasPendingPosition;
        Vector3 m_PendingPosition;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
        }

        public float drag
        {
            get { return m_Drag; }
            set { m_Drag = value < 0f ? 0f : value; }
        }

        public float angularDrag
        {
            get { return m_AngularDrag; }
            set { m_AngularDrag = value < 0f ? 0f : value; }
        }

        public float mass
        {
            get { return m_Mass; }
            set { m_Mass = value < 1E-07f ? 1E-07f : value; }
        }

        public bool isKinematic
        {
            get { return m_IsKinematic; }
            set { m_IsKinematic = value; }
        }

        /// <summary>
        /// useGravity is internal in this stub, whereas Unity's Rigidbody exposes it as a public
        /// property that scripts can read and set.
        /// </summary>
        internal bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        /// <summary>
        /// Only stored: nothing in this stub reads it, and a body never goes to sleep, unlike
        /// Unity, where a body whose mass-normalized energy stays below this threshold is put to
        /// sleep.
        /// </summary>
        public float sleepThreshold
        {
            get { return m_SleepThreshold; }
            set { m_SleepThreshold = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }

        public CollisionDetectionMode collisionDetectionMode
        {
            get { return m_CollisionDetectionMode; }
            set { m_CollisionDetectionMode = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    m_PendingAcceleration += force / m_Mass;
                    break;
                case ForceMode.Acceleration:
                    m_PendingAcceleration += force;
                    break;
                case ForceMode.Impulse:
                    m_PendingVelocityChange += force / m_Mass;
                    break;
                case ForceMode.VelocityChange:
                    m_PendingVelocityChange += force;
                    break;
            }
        }

        // The inertia is taken as the mass (a plain stand-in, no inertia tensor).
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    m_PendingAngularAcceleration += torque / m_Mass;
                    break;
                case ForceMode.Acceleration:
                    m_PendingAngularAcceleration += torque;
                    break;
                case ForceMode.Impulse:
                    m_PendingAngularVelocityChange += torque / m_Mass;
                    break;
                case ForceMode.VelocityChange:
                    m_PendingAngularVelocityChange += torque;
                    break;
            }
        }

        // Moves the body to the position at the next step.
        public void MovePosition(Vector3 position)
        {
            m_HasPendingPosition = true;
            m_PendingPosition = position;
        }

        // One fixed step: forces, gravity and drag change the velocity, the velocity moves the transform.
        internal void Integrate(float dt, Vector3 gravity)
        {
            Transform tr = transform;
            if (m_HasPendingPosition)
            {
                tr.position = m_PendingPosition;
                m_HasPendingPosition = false;
            }
            if (m_IsKinematic)
            {
                ClearPending();
                return;
            }

            Vector3 accel = m_PendingAcceleration;
            if (m_UseGravity)
                accel += gravity;
            m_Velocity += accel * dt + m_PendingVelocityChange;
            m_Velocity *= 1f / (1f + m_Drag * dt);
            // No maxAngularVelocity limit is applied to the new angular velocity here, unlike
            // Unity, which caps a body's angular speed at that property.
            m_AngularVelocity += m_PendingAngularAcceleration * dt + m_PendingAngularVelocityChange;
            m_AngularVelocity *= 1f / (1f + m_AngularDrag * dt);
            ClearPending();
            ApplyConstraints();

            tr.position = tr.position + m_Velocity * dt;
            float angularSpeed = m_AngularVelocity.magnitude;
            if (angularSpeed > 1E-06f)
                tr.rotation = Quaternion.AngleAxis(angularSpeed * dt * Mathf.Rad2Deg, m_AngularVelocity) * tr.rotation;
        }

        void ClearPending()
        {
            m_PendingAcceleration = Vector3.zero;
            m_PendingVelocityChange = Vector3.zero;
            m_PendingAngularAcceleration = Vector3.zero;
            m_PendingAngularVelocityChange = Vector3.zero;
        }

        void ApplyConstraints()
        {
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0) m_Velocity.x = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0) m_Velocity.y = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0) m_Velocity.z = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationX) != 0) m_AngularVelocity.x = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationY) != 0) m_AngularVelocity.y = 0f;
            if ((m_Constraints & RigidbodyConstraints.FreezeRotationZ) != 0) m_AngularVelocity.z = 0f;
        }

        // A contact stops the part of the velocity that goes into the surface (normal points out of it).
        internal void StopAlong(Vector3 normal)
        {
            float into = Vector3.Dot(m_Velocity, normal);
            if (into < 0f)
                m_Velocity -= normal * into;
            ApplyConstraints();
        }
    }
}
