/*
 * Holds one state per concrete type over a shared context and runs the current one. Each update
 * calls reason before update, and changeState<R> ends the old state, begins the new one and raises
 * onStateChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Prime31.StateKit
{
	public sealed class SKStateMachine<T>
	{
		Dictionary<Type,SKState<T>> _states = new Dictionary<Type,SKState<T>>();
		protected T _context;
		private SKState<T> _currentState;
		
		
		/// <summary>
		/// sent when the current active state of the machine changes
		/// </summary>
		public event Action onStateChanged;
	
	
	    public SKStateMachine( T context, SKState<T> initialState )
	    {
	        _context = context;
	
	        initialState.setMachineAndContext( this, context );
	        _states[initialState.GetType()] = initialState;
	
	        _currentState = initialState;
	        _currentState.begin();
	    }
	
	
	    public SKState<T> currentState
	    {
	        get { return _currentState; }
	    }
	
	
	    public void addState( SKState<T> state )
	    {
	        _states[state.GetType()] = state;
	        state.setMachineAndContext( this, _context );
	    }
	
	
	    public void update( float deltaTime )
	    {
	        // reason runs first so a state can call changeState before its own update. The update
	        // that follows goes to whichever state is current by then.
	        _currentState.reason();
	        _currentState.update( deltaTime );
	    }
	
	
	    /// <summary>
	    /// R must already be registered, or the dictionary lookup throws KeyNotFoundException.
	    /// Requesting the current type returns it without end, begin or the event.
	    /// </summary>
	    public R changeState<R>() where R : SKState<T>
	    {
	        var newType = typeof( R );
	        if( _currentState.GetType() == newType )
	            return _currentState as R;
	
	        // only call end if we have a currentState
	        if( _currentState != null )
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
