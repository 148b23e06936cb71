using UnityEngine;

/// <summary>
/// Rebuilds the mesh at start so both faces render. Vertices are duplicated with flipped normals,
/// and each triangle gets a reversed copy. Example: 4 vertices and 6 indices become 8 and 12.
/// MeshFilter.mesh gives this object its own mesh instance, so the shared asset is left unchanged.
/// </summary>
public class DoubleSideMesh : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Mesh	mesh = GetComponent< MeshFilter >().mesh;
		Vector3[]	origVertices = mesh.vertices;
		Vector2[]	origUvs = mesh.uv;
		Vector3[]	origNormals = mesh.normals;
		
		// Number of vertices in the original mesh
		int		vertCount = origVertices.Length;
		
		// The new mesh will have double the vertices
		Vector3[]	verts = new Vector3[ vertCount * 2 ];
		Vector2[]	uvs = new Vector2[ vertCount * 2 ];
		Vector3[]	normals = new Vector3[ vertCount * 2 ];
		
		for( int i = 0; i < vertCount; ++i ) {
			// Set up the new vertices, UV coordinates, and normals
			verts[ i ] = verts[ i + vertCount ] = origVertices[ i ];
			uvs[ i ] = uvs[ i + vertCount ] = origUvs[ i ];
			normals[ i ] = origNormals[ i ];
			normals[ i + vertCount ] = -origNormals[ i ];
		}
		
		
		// Now we need to construct the triangles.  We double the amount of 
		// triangles since we are drawing each side.
		
		// t is the set of indices into the vertex arrays
		int[]		t = mesh.triangles;
		
		int	triCount = t.Length;
		int[]	tris = new int[ triCount * 2 ];
		
		for( int i = 0; i < triCount; i += 3 ) {
			// Copy the original triangle
			tris[ i ] = t[ i ];
			tris[ i + 1 ] = t[ i + 1 ];
			tris[ i + 2 ] = t[ i + 2 ];
			
			// Save the new triangle in reverse order, so that it will be facing the
			// other way.  We have to offset the triangle indices by vertCount, since
			// we want to use the new duplicated vertices.
			int	j = i + triCount;
			// Example with 4 vertices: triangle (0,1,2) gets the copy (4,6,5).
			tris[ j ] = t[ i ] + vertCount;
			tris[ j + 2 ] = t[ i + 1 ] + vertCount;
			tris[ j + 1 ] = t[ i + 2 ] + vertCount;
		}
		
		
		// Now just copy everything into our new mesh
		mesh.vertices = verts;
		mesh.uv = uvs;
		mesh.normals = normals;
		mesh.triangles = tris;	

		// Update MeshCollider if present.
		MeshCollider	meshCollider = GetComponent< MeshCollider >();
		if( meshCollider != null ) {
			// Reassigned so the collider uses the doubled triangles.
			meshCollider.sharedMesh = mesh;
		}
	}
}
