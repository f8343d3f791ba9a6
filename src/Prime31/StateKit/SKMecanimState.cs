/*
 * Base for states run by SKMecanimStateMachine, each tied to an Animator state by its name hash.
 * The machine passes in itself and the context through setMachineAndContext when the state is
 * added.
 */
using UnityEngine;


namespace Prime31.StateKit
{
	public abstract class SKMecanimState<T>
	{
		public int mecanimStateHash;		// can be 0 to allow any state
		protected SKMecanimStateMachine<T> machine;
		protected T context;
	
	
	    public SKMecanimState() : this( 0 ) {}
	    public SKMecanimState( string mecanimStateName ) : this( Animator.StringToHash( mecanimStateName ) ) {}
		
		public SKMecanimState( int mecanimStateHash )
		{
			this.mecanimStateHash = mecanimStateHash;
		}

	
	    internal void setMachineAndContext( SKMecanimStateMachine<T> machine, T context )
	    {
	        this.machine = machine;
	        this.context = context;
	    }
	
	
	    // optional overrides
	    public virtual void begin() {}
	    public virtual void reason() {}
	    /// <summary>
	    /// Called only while layer 0 of the animator is in mecanimStateHash, or on every update
	    /// when the hash is 0.
	    /// </summary>
	    public abstract void update( float deltaTime, AnimatorStateInfo stateInfo );
	    public virtual void end() {}
		
	}
}
