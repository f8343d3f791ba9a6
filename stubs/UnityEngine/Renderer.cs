// Stand-in for Unity's Renderer, MeshRenderer and SkinnedMeshRenderer (UnityEngine): hold materials and meshes; nothing is drawn, so never visible.
namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] shared = new Material[0];
		bool instanced;
		public Material[] sharedMaterials { get => (Material[])shared.Clone(); set { shared = value != null ? (Material[])value.Clone() : new Material[0]; instanced = false; } }
		public Material sharedMaterial { get => shared.Length > 0 ? shared[0] : null; set { if (shared.Length == 0) shared = new Material[1]; shared[0] = value; instanced = false; } }
		public Material[] materials
		{
			get { if (!instanced) { shared = System.Array.ConvertAll(shared, m => m != null ? new Material(m) { name = m.name + " (Instance)" } : null); instanced = true; } return (Material[])shared.Clone(); }
			set => sharedMaterials = value;
		}
		public Material material { get => materials.Length > 0 ? materials[0] : null; set => sharedMaterial = value; }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Transform[] bones = new Transform[0];
	}
}
