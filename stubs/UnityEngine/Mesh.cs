// Stand-in for Unity's Mesh, BoneWeight and CombineInstance (UnityEngine): vertex data arrays with submeshes; CombineMeshes merges them.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct BoneWeight
	{
		public int boneIndex0, boneIndex1, boneIndex2, boneIndex3;
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public int subMeshIndex;
		public Matrix4x4 transform;
	}

	/// <summary>
	/// Unlike Unity's Mesh, this stub has no triangles, normals or SetTriangles, so submesh indices
	/// come only from CombineMeshes.
	/// </summary>
	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		List<int[]> subs = new List<int[]> { new int[0] };
		public Vector2[] uv = new Vector2[0];
		public BoneWeight[] boneWeights = new BoneWeight[0];
		public Matrix4x4[] bindposes = new Matrix4x4[0];
		public Bounds bounds;
		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
		public int vertexCount => verts.Length;
		public int subMeshCount { get => subs.Count; set { while (subs.Count < value) subs.Add(new int[0]); if (value > 0 && subs.Count > value) subs.RemoveRange(value, subs.Count - value); } }
		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = default; return; }
			var b = new Bounds(verts[0], Vector3.zero);
			foreach (var v in verts) b.Encapsulate(v);
			bounds = b;
		}
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			var v = new List<Vector3>(); var t = new List<Vector2>(); var w = new List<BoneWeight>(); var s = new List<int[]>();
			bool anyWeights = false;
			foreach (var c in combine) anyWeights |= c.mesh.boneWeights.Length > 0;
			// Unity also merges normals, tangents and colours; here only positions, uv and bone
			// weights are copied.
			foreach (var c in combine)
			{
				var m = c.mesh; int b = v.Count, count = m.vertexCount;
				for (int i = 0; i < count; i++)
				{
					v.Add(useMatrices ? c.transform.MultiplyPoint3x4(m.verts[i]) : m.verts[i]);
					t.Add(i < m.uv.Length ? m.uv[i] : Vector2.zero);
					if (anyWeights) w.Add(i < m.boneWeights.Length ? m.boneWeights[i] : default);
				}
				s.Add(System.Array.ConvertAll(m.subs[c.subMeshIndex], i => i + b));
			}
			verts = v.ToArray(); uv = t.ToArray(); boneWeights = w.ToArray();
			if (mergeSubMeshes) { var all = new List<int>(); foreach (var x in s) all.AddRange(x); s = new List<int[]> { all.ToArray() }; }
			subs = s.Count > 0 ? s : new List<int[]> { new int[0] };
			RecalculateBounds();
		}
	}
}
