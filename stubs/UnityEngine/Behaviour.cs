// Stand-in for Unity's Behaviour (UnityEngine): enabled, with OnEnable/OnDisable on change.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledField = true;
		public bool enabled
		{
			get => enabledField;
			set { if (enabledField == value) return; enabledField = value; Host.Sync(this); }
		}
	}
}
