using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Request.cs
/// A contract for generic web requests, both JavaScript and HTTP.
/// </summary>
public abstract class Request<T>
{
	/// <summary>
	/// Occurs when on cancelled.
	/// </summary>
	public event Action<Request<T>> onCancelled;
	/// <summary>
	/// Occurs when on complete.
	/// </summary>
	public event Action<Request<T>> onComplete;
	
	/// <summary>
	/// Gets the result of generic type T. This parses the output of the WWW stream into whatever object T is.
	/// </summary>
	/// <value>The result.</value>
	public T result { get; protected set; }
	
	/// <summary>
	/// Gets the state. One of RequestState.PENDING, PAUSED, CANCELLED, DONE
	/// </summary>
	/// <value>The state.</value>
	public RequestState state { get; private set; }
	
	/// <summary>
	/// Starts the request. Returns the coroutine of our implementer.
	/// </summary>
	/// <returns>The coroutine that runs and waits on the request to complete.</returns>
	public Coroutine Start()
	{
		return Coroutines.Run(Handle());
	}

	/// <summary>
	/// Handle the web request. This simply returns the coroutine for pausing requests.
	/// </summary>
	/// <returns>The enumerator that's running the abstract method DoHandle.</returns>
	private IEnumerator Handle()
	{
		// A request already running or paused is not started twice, while a finished or cancelled
		// one may be restarted.
		if (state == RequestState.PENDING || state == RequestState.PAUSED)
			yield break;
		
		state = RequestState.PENDING;
		
		IEnumerator process = DoHandle();
		// Cancel is checked before each step, so DoHandle stops at its next yield and the rest of
		// it never runs.
		while (state != RequestState.CANCELLED && (state == RequestState.PAUSED || process.MoveNext()))
		{
			
			// While paused, the loop waits a frame at a time without advancing the step, until
			// unpaused.
			if (state == RequestState.PAUSED)
			{
				yield return null;
			}
			else
			{
				yield return process.Current;
			}
		}
		
		if (state != RequestState.CANCELLED)
		{
			// onComplete fires only after a normal finish, never after Cancel.
			state = RequestState.DONE;
			
			if (onComplete != null)
			{
				onComplete(this);
			}
		}
	}
	
	/// <summary>
	/// Handling the web request.
	/// </summary>
	/// <returns>The coroutine created by the request. We return an enumerator for this, because this behavior may be called from other coroutines and within a coroutine itself.</returns>
	protected abstract IEnumerator DoHandle();
	
	/// <summary>
	/// Pause this instance.
	/// </summary>
	public void Pause()
	{
		if (state == RequestState.PENDING)
			state = RequestState.PAUSED;
	}
	
	/// <summary>
	/// Unpause this instance.
	/// </summary>
	public void Unpause()
	{
		if (state == RequestState.PAUSED)
			state = RequestState.PENDING;
	}
	
	/// <summary>
	/// Cancel this instance.
	/// </summary>
	public void Cancel()
	{
		// Cancel changes the state from any state, including after DONE.
		state = RequestState.CANCELLED;
		
		if (onCancelled != null)
		{
			onCancelled(this);
		}
	}
}
