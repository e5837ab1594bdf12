using System;
using Sigtrap.Relays.Link;
#if !WINDOWS_UWP
using System.Runtime.CompilerServices;
#endif

namespace Sigtrap.Relays{
	/// <summary>
	/// Actionable signal class. Functions as both a Signal and Relay.
	/// </summary>
	public class Relay : RelayBase<Action>, IRelayLink{
		/// <summary>
		/// Get IRelayLink for Relay
		/// </summary>
		/// <returns>IRelayLink for Relay</returns>
		public IRelayLink link{get{if(!_hasLink){_link = new RelayLink(this); _hasLink = true;} return _link;}}
		IRelayLink _link;
	
#if !WINDOWS_UWP
		[MethodImpl(MethodImplOptions.Synchronized)]
#endif
		public void Dispatch(){
			// Normal listeners
			for(uint i=_count; i>0; --i){
				// Detect whether listener list is mutated by a call to a lower listener.
				if(i>_count){
					throw _eIOOR;
				}
				if(_listeners[i-1]!=null){
					_listeners[i-1]();
				}else{
					RemoveAt(i-1);
				}
			}
			// One-shot listeners
			for(uint i=_onceCount; i>0; --i){
				if(_listenersOnce[i-1]!=null){
					Action l = _listenersOnce[i-1];
					l();
					// Listener may be auto-removed on call, so check again
					if(_listenersOnce[i-1] == l){
						_onceCount = RemoveAt(_listenersOnce, _onceCount, i-1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Actionable signal class with 1 parameter. Functions as both a Signal and Relay.
	/// </summary>
	public class Relay<T> : RelayBase<Action<T>>, IRelayLink<T>{
		/// <summary>
		/// Get IRelayLink for Relay
		/// </summary>
		/// <returns>IRelayLink for Relay</returns>
		public IRelayLink<T> link{get{if(!_hasLink){_link = new RelayLink<T>(this); _hasLink = true;} return _link;}}
		IRelayLink<T> _link;

#if !WINDOWS_UWP
		[MethodImpl(MethodImplOptions.Synchronized)]
#endif
		public void Dispatch(T t){
			// Normal listeners
			for(uint i=_count; i>0; --i){
				// Detect whether listener list is mutated by a call to a lower listener.
				if(i>_count){
					throw _eIOOR;
				}
				if(_listeners[i-1]!=null){
					_listeners[i-1](t);
				}else{
					RemoveAt(i-1);
				}
			}
			// One-shot listeners
			for(uint i=_onceCount; i>0; --i){
				if(_listenersOnce[i-1]!=null){
					Action<T> l = _listenersOnce[i-1];
					l(t);
					// Listener may be auto-removed on call, so check again
					if(_listenersOnce[i-1] == l){
						_onceCount = RemoveAt(_listenersOnce, _onceCount, i-1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Actionable signal class with 2 parameters. Functions as both a Signal and Relay.
	/// </summary>
	public class Relay<T, U> : RelayBase<Action<T, U>>, IRelayLink<T, U>{
		/// <summary>
		/// Get IRelayLink for Relay
		/// </summary>
		/// <returns>IRelayLink for Relay</returns>
		public IRelayLink<T, U> link{get{if(!_hasLink){_link = new RelayLink<T, U>(this); _hasLink = true;} return _link;}}
		IRelayLink<T, U> _link;

#if !WINDOWS_UWP
		[MethodImpl(MethodImplOptions.Synchronized)]
#endif
		public void Dispatch(T t, U u){
			// Normal listeners
			for(uint i=_count; i>0; --i){
				// Detect whether listener list is mutated by a call to a lower listener.
				if(i>_count){
					throw _eIOOR;
				}
				if(_listeners[i-1]!=null){
					_listeners[i-1](t, u);
				}else{
					RemoveAt(i-1);
				}
			}
			// One-shot listeners
			for(uint i=_onceCount; i>0; --i){
				if(_listenersOnce[i-1]!=null){
					Action<T, U> l = _listenersOnce[i-1];
					l(t, u);
					// Listener may be auto-removed on call, so check again
					if(_listenersOnce[i-1] == l){
						_onceCount = RemoveAt(_listenersOnce, _onceCount, i-1);
					}
				}
			}
		}
	}

	/// <summary>
	/// Actionable signal class with 3 parameters. Functions as both a Signal and Relay.
	/// </summary>
	public class Relay<T, U, V> : RelayBase<Action<T, U, V>>, IRelayLink<T, U, V>{
		/// <summary>
		/// Get IRelayLink for Relay
		/// </summary>
		/// <returns>IRelayLink for Relay</returns>
		public IRelayLink<T, U, V> link{get{if(!_hasLink){_link = new RelayLink<T, U, V>(this); _hasLink = true;} return _link;}}
		IRelayLink<T, U, V> _link;

#if !WINDOWS_UWP
		[MethodImpl(MethodImplOptions.Synchronized)]
#endif
		public void Dispatch(T t, U u, V v){
			// Normal listeners
			for(uint i=_count; i>0; --i){
				// Detect whether listener list is mutated by a call to a lower listener.
				if(i>_count){
					throw _eIOOR;
				}
				if(_listeners[i-1]!=null){
					_listeners[i-1](t, u, v);
				}else{
					RemoveAt(i-1);
				}
			}
			// One-shot listeners
			for(uint i=_onceCount; i>0; --i){
				if(_listenersOnce[i-1]!=null){
					Action<T, U, V> l = _listenersOnce[i-1];
					l(t, u, v);
					// Listener may be auto-removed on call, so check again
					if(_listenersOnce[i-1] == l){
						_onceCount = RemoveAt(_listenersOnce, _onceCount, i-1);
					}
				}
			}
		}
	}
}
