/*
 * Turns a mesh inside out once in Awake by reversing each triangle's winding and negating every
 * normal, so faces render from the other side. A MeshFilter's mesh is taken as a per-object
 * instance, and a skinned mesh is rebuilt as a new Mesh from the shared one.
 */
using UnityEngine;

public class InvertNormals : MonoBehaviour {
	
	void Awake() {
		Mesh mesh = null;
		MeshFilter filter = GetComponent<MeshFilter>();
		SkinnedMeshRenderer smr = GetComponent<SkinnedMeshRenderer>();
		if(filter != null) {
			mesh = filter.mesh;
		} else if(smr != null) {
			Mesh sharedMesh = smr.sharedMesh;
			mesh = new Mesh();
			mesh.vertices = sharedMesh.vertices;
			mesh.triangles = sharedMesh.triangles;
			mesh.normals = sharedMesh.normals;
			mesh.bindposes = sharedMesh.bindposes;
			mesh.boneWeights = sharedMesh.boneWeights;
			mesh.uv = sharedMesh.uv;
		}

		//Invert triangles
		int[] triangles = mesh.triangles;
		for (int i = 0; i < triangles.Length; i += 3) {
			// Swaps the second and third index of each triple, e.g. (0,1,2) becomes (0,2,1).
			int temp = triangles[i + 2];
			triangles[i + 2] = triangles[i + 1];
			triangles[i + 1] = temp;
		}
		mesh.triangles = triangles;
		
		//Invert normals
		Vector3[] normals = mesh.normals;
		for (int i = 0; i < normals.Length; i++) {
			normals[i] = -normals[i];
		}
		mesh.normals = normals;

		if(filter != null) {
			filter.sharedMesh = mesh;
		} else if(smr != null) {
			smr.sharedMesh = mesh;
		}
	}
}
