/*
 * Base for states run by SKStateMachine. Subclasses must supply update and may override begin,
 * reason and end, and they reach the shared context and machine through fields that addState or
 * the machine's constructor fills in.
 */
using UnityEngine;


namespace Prime31.StateKit
{
	public abstract class SKState<T>
	{
		protected int _mecanimStateHash;		// can be 0 to allow any state
		protected SKStateMachine<T> _machine;
		protected T _context;
	
	
	    public SKState() : this( 0 ) {}
	    public SKState( string mecanimStateName ) : this( Animator.StringToHash( mecanimStateName ) ) {}
	
	    public SKState( int mecanimStateHash )
	    {
	        _mecanimStateHash = mecanimStateHash;
	    }
	
	
	    internal void setMachineAndContext( SKStateMachine<T> machine, T context )
	    {
	        _machine = machine;
	        _context = context;
	    }
	
	
	    // optional overrides
	    public virtual void begin() {}
	    public virtual void reason() {}
	    public abstract void update( float deltaTime );
	    public virtual void end() {}
		
	}
}
