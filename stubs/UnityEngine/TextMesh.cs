// Stand-in for Unity's TextMesh (UnityEngine): holds 3D text settings.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = "";
	}
}
