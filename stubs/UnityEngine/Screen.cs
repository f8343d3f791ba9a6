// Stand-in for Unity's Screen (UnityEngine): a landscape phone-sized screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; } = 1136;
		public static int height { get; } = 640;
	}
}
