// Stand-in for Unity's AsyncOperation (UnityEngine): a scene load or unload that completes at the next frame.
namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}
