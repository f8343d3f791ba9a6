// Stand-in for Unity's Camera (UnityEngine): settings holder (field of view).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
	}
}
