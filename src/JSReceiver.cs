using System;
using UnityEngine;

/// <summary>
/// JSReceiver.cs
/// This is a message receiver object for our JavaScript requests. 
/// This object tells us that our request has returned from external JS code for processing and back into our Unity3D code.
/// 
/// Apologies for the multiple casings in this file, starting with this comment! :)
/// </summary>
public class JSReceiver : MonoBehaviour
{
	/// <summary>
	/// The response function name. This must be matched in the JS code called from within Unity3D, and vice versa, 
	/// so that the return message appropriately appears within the Unity3D callstack.
	/// </summary>
	public const string RESPONSE_FUNCTION_NAME = "OnJSResponse";
	
	/// <summary>
	/// Occurs when we have received a response from the browser's JS Environment.
	/// </summary>
	public event Action<string> onResponse;

	/// <summary>
	/// Responses from browser JS Environment.
	/// </summary>
	/// <param name="message">Message.</param>
	public void OnJSResponse(string message)
	{
		// A reply with no subscriber is dropped with a warning rather than lost silently.
		if (onResponse == null)
		{
			Debug.LogWarning(string.Format("{0} received feedback, but has no callback attached.", gameObject.name), this);
		}
		else
		{
			// SendMessage from the page targets this method by name, so renaming it requires
			// changing RESPONSE_FUNCTION_NAME.
			onResponse(message);
		}
	}
}
