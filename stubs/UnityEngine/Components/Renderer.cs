// Stand-in for UnityEngine.Renderer and its kinds (MeshRenderer, TrailRenderer, LineRenderer) (Unity
// engine, not available here): enabled state, materials and line points; nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material[] m_SharedMaterials;
        // Identity of the renderer that owns the array / holds its own material copies in it. A copy made
        // by Instantiate carries the original's number, so it knows to make its own.
        int m_ArrayOwner;
        int m_MaterialsOwner;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        int Id { get { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this) | 1; } }

        // A renderer starts with one default material, as a renderer from a view has.
        Material[] Shared
        {
            get
            {
                if (m_SharedMaterials == null)
                {
                    m_SharedMaterials = new Material[] { new Material() };
                    m_SharedMaterials[0].name = "Default-Material";
                    m_ArrayOwner = Id;
                }
                else if (m_ArrayOwner != Id)
                {
                    // A cloned renderer shares the originals' materials but not the array.
                    m_SharedMaterials = (Material[])m_SharedMaterials.Clone();
                    m_ArrayOwner = Id;
                    m_MaterialsOwner = 0;
                }
                return m_SharedMaterials;
            }
        }

        public Material sharedMaterial
        {
            get
            {
                Material[] shared = Shared;
                return shared.Length > 0 ? shared[0] : null;
            }
            set
            {
                Material[] shared = Shared;
                if (shared.Length == 0)
                    m_SharedMaterials = new Material[] { value };
                else
                    shared[0] = value;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])Shared.Clone(); }
            set
            {
                m_SharedMaterials = value != null ? (Material[])value.Clone() : new Material[0];
                m_ArrayOwner = Id;
                m_MaterialsOwner = 0;
            }
        }

        // Reading material(s) gives this renderer its own copies of the shared materials, as in Unity.
        public Material material
        {
            get
            {
                Material[] mats = materials;
                return mats.Length > 0 ? mats[0] : null;
            }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] shared = Shared;
                if (m_MaterialsOwner != Id)
                {
                    for (int i = 0; i < shared.Length; i++)
                    {
                        if (shared[i] != null)
                        {
                            Material copy = new Material(shared[i]);
                            copy.name = shared[i].name + " (Instance)";
                            shared[i] = copy;
                        }
                    }
                    m_MaterialsOwner = Id;
                }
                return (Material[])shared.Clone();
            }
            set { sharedMaterials = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        // No trail points are kept, so there are none to remove.
        public void Clear()
        {
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];
        float m_StartWidth = 1f;
        float m_EndWidth = 1f;
        Color m_EndColor = Color.white;

        Vector3[] Positions { get { return m_Positions; } }

        public int numPositions
        {
            get { return Positions.Length; }
            set
            {
                Vector3[] positions = Positions;
                int count = value < 0 ? 0 : value;
                if (count != positions.Length)
                {
                    System.Array.Resize(ref positions, count);
                    m_Positions = positions;
                }
            }
        }

        public void SetVertexCount(int count)
        {
            numPositions = count;
        }

        public void SetPosition(int index, Vector3 position)
        {
            Vector3[] positions = Positions;
            // Unity only logs an error for an index out of range.
            if (index >= 0 && index < positions.Length)
                positions[index] = position;
        }

        public void SetPositions(Vector3[] positions)
        {
            Vector3[] own = Positions;
            int count = System.Math.Min(own.Length, positions.Length);
            for (int i = 0; i < count; i++)
                own[i] = positions[i];
        }

        public Vector3 GetPosition(int index)
        {
            Vector3[] positions = Positions;
            if (index < 0 || index >= positions.Length)
                return Vector3.zero;
            return positions[index];
        }

        public float startWidth
        {
            get { return m_StartWidth; }
            set { m_StartWidth = value; }
        }

        public float endWidth
        {
            get { return m_EndWidth; }
            set { m_EndWidth = value; }
        }

        public Color endColor
        {
            get { return m_EndColor; }
            set { m_EndColor = value; }
        }
    }
}
