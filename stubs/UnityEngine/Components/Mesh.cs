// Stand-in for UnityEngine.Mesh, UnityEngine.MeshFilter and UnityEngine.Font (Unity engine, not
// available here): mesh data holders; nothing is drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[] m_Triangles = new int[0];

        public Mesh()
        {
        }

        internal Mesh(Mesh source)
        {
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Normals = (Vector3[])source.m_Normals.Clone();
            m_Uv = (Vector2[])source.m_Uv.Clone();
            m_Triangles = (int[])source.m_Triangles.Clone();
            name = source.name + " Instance";
        }

        // As in Unity, the getters hand back copies and the setters take copies.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])m_Normals.Clone(); }
            set { m_Normals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])m_Uv.Clone(); }
            set { m_Uv = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set { m_Triangles = value != null ? (int[])value.Clone() : new int[0]; }
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        int m_InstanceOwner;     // identity of the filter whose own copy m_Mesh is (a clone carries the original's)

        int Id { get { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this) | 1; } }

        // The first read makes this filter's own copy of the shared mesh, as Unity does.
        public Mesh mesh
        {
            get
            {
                if (m_InstanceOwner != Id)
                {
                    m_Mesh = m_Mesh != null ? new Mesh(m_Mesh) : new Mesh();
                    m_InstanceOwner = Id;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_InstanceOwner = Id;
            }
        }

        internal Mesh sharedMesh
        {
            get { return m_Mesh; }
            set
            {
                m_Mesh = value;
                m_InstanceOwner = 0;
            }
        }
    }

    public sealed class Font : Object
    {
        public Font()
        {
        }
    }
}
