using UnityEngine;

namespace Lanbenex
{
	/// <summary>
	/// A MonoBehaviour state for MonoStateMachine; begin marks it active and end clears that.
	/// </summary>
	public abstract class MonoState<T> : MonoBehaviour
	{
		protected MonoStateMachine<T> _machine;
		public MonoState<T> previousState;

		public bool isActived { get; private set; }

		internal void setMachineAndContext( MonoStateMachine<T> machine, T context )
		{
			_machine = machine;
		}

		public virtual void begin() { isActived = true; }
		public virtual void reason() {}
		public virtual void update( float deltaTime ) {}
		public virtual void end() { isActived = false; }
	}
}
