using System;
using System.Collections.Generic;
using UnityEngine;


namespace Prime31.StateKit
{
	/// <summary>
	/// Works like SKStateMachine, but runs the current state only while the Animator's layer 0 is
	/// in the state it names.
	/// </summary>
	public sealed class SKMecanimStateMachine<T>
	{
		Dictionary<Type,SKMecanimState<T>> _states = new Dictionary<Type,SKMecanimState<T>>();
		private T _context;
		private SKMecanimState<T> _currentState;
		
		public Animator animator;
		
		/// <summary>
		/// sent when the current active state of the machine changes
		/// </summary>
		public event Action onStateChanged;
	
	
	    public SKMecanimStateMachine( Animator animator, T context, SKMecanimState<T> initialState )
	    {
			this.animator = animator;
	        _context = context;
	
	        // addState assigns the machine and context, so the initial state has them before
	        // begin.
	        addState( initialState );
	        _currentState = initialState;
	        _currentState.begin();
	    }
	
	
	    public SKMecanimState<T> currentState
	    {
	        get { return _currentState; }
	    }
	
	
	    public void addState( SKMecanimState<T> state )
	    {
	        state.setMachineAndContext( this, _context );
	        _states[state.GetType()] = state;
	    }
	
	
	    public void update( float deltaTime )
	    {
			// Only layer 0 is checked.
			var currentMecanimState = animator.GetCurrentAnimatorStateInfo(0);
			
			// a hash of 0 matches any mecanim state
			if( _currentState.mecanimStateHash == 0 || currentMecanimState.nameHash == _currentState.mecanimStateHash )
			{
		        var lastState = _currentState;
	
		        // ensure that we reason first in case a transition changes the state
		        _currentState.reason();

		        // When reason switches state, update is skipped this frame. The new state first
		        // updates on a later frame, after its own Animator check.
		        if( lastState == _currentState )
		        	_currentState.update(deltaTime, currentMecanimState);
			}
	    }
	
	
	    public R changeState<R>() where R : SKMecanimState<T>
	    {
	        var newType = typeof( R );
	        // Asking for the current type returns it with no end, no begin and no event.
	        if( _currentState.GetType() == newType )
	            return _currentState as R;
	
	        // R must already be added, or the lookup throws after the old state has ended.
	        _currentState.end();
	
	        _currentState = _states[newType];
	        _currentState.begin();
	
	        // fire off the changed event if we have a listener
	        if( onStateChanged != null )
	            onStateChanged();
	
	        return _currentState as R;
	    }
	}

}
