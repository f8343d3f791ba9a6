/*
 * Runs one current state at a time over a shared context, keeping registered states keyed by their
 * concrete type, so each type has at most one instance. The constructor registers and begins the
 * initial state. addState registers the others, and every state is given this machine and the
 * context. Each update call asks the current state to reason and then to update. changeState<R>
 * switches by type, records the state left behind as previousState and raises onStateChanged.
 * Passing false for endPrevious leaves the old state running, so changeToPreviousState can return
 * to it without restarting it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Lanbenex
{
	public sealed class MonoStateMachine<T>
	{
		Dictionary<Type,MonoState<T>> _states = new Dictionary<Type,MonoState<T>>();
		List<object> _activedState = new List<object>();
		protected T _context;
		private MonoState<T> _currentState;
		
		
		/// <summary>
		/// sent when the current active state of the machine changes
		/// </summary>
		public event Action onStateChanged;
	
	
	    public MonoStateMachine( T context, MonoState<T> initialState )
	    {
	        _context = context;
	
	        initialState.setMachineAndContext( this, context );
	        _states[initialState.GetType()] = initialState;
	
	        _currentState = initialState;
	        _currentState.begin();
	    }
	
	
	    public MonoState<T> currentState
	    {
	        get { return _currentState; }
	    }
	
	
	    public List<object> activedState
	    {
	        get { return _activedState; }
	    }
	
	
	    public void addState( MonoState<T> state )
	    {
	        _states[state.GetType()] = state;
	        state.setMachineAndContext( this, _context );
	    }
	
	
	    public void update( float deltaTime )
	    {
	        _currentState.reason();
	        _currentState.update( deltaTime );
	    }
	
	
	    /// <summary>
	    /// R must have been passed to addState or to the constructor, or the dictionary lookup
	    /// throws KeyNotFoundException. Asking for the type that is already current returns it with
	    /// no end, begin or event.
	    /// </summary>
	    public R changeState<R>( bool endPrevious = true ) where R : MonoState<T>
	    {
	        var newType = typeof( R );
	        if( _currentState.GetType() == newType )
	            return _currentState as R;
	
	        // end the current state and a still active state before it
	        if( endPrevious && _currentState != null )
	        {
	            _currentState.end();
	            if( _currentState.previousState != null && _currentState.previousState.isActived )
	                _currentState.previousState.end();
	        }
	
	        _states[newType].previousState = _currentState;
	        _currentState = _states[newType];
	        _currentState.begin();
	
	        // fire off the changed event if we have a listener
	        if( onStateChanged != null )
	            onStateChanged();
	
	        return _currentState as R;
	    }
	
	
	    public MonoState<T> changeToPreviousState()
	    {
	        if( _currentState != null && _currentState.previousState != null )
	        {
	            _currentState.end();
	            _currentState = _currentState.previousState;
	            // begin is skipped when the state was never ended, as after changeState<R>(false).
	            if( !_currentState.isActived )
	                _currentState.begin();
	
	            // fire off the changed event if we have a listener
	            if( onStateChanged != null )
	                onStateChanged();
	        }
	
	        return _currentState;
	    }
	}
}
