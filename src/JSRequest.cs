using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// J.S.request.cs
/// A asynchronous request that communicates with the browser's JS Environment.
/// </summary>
public abstract class JSRequest<T> : Request<T>
{
	/// <summary>
	/// The callback function name. This name must be matched in both JS and C# constructs to properly communicate between environments.
	/// </summary>
	public const string CALLBACK_FUNCTION_NAME = "cb";
	
	/// <summary>
	/// The code template.
	/// </summary>
	private const string CODE_TEMPLATE = "(function() {{ var go = '{0}'; var fn = '{1}'; var {2} = function(msg) {{ GetUnity().SendMessage(go, fn, msg); }}; {3} }})();";
	
	/// <summary>
	/// The name format for gameObject.
	/// </summary>
	private const string GAMEOBJECT_NAME_FORMAT = "JSRequest_{0}";

	/// <summary>
	/// This object is not required, but different projects have different needs,
	/// so we can store all GameObject requests made inside a singular GameObject to keep
	/// the Hierarchy nice and clean.
	/// </summary>
	private static Transform _groupingTransform;

	/// <summary>
	/// Gets the grouping transform. This container holds all game objects used for receiving JS callbacks.
	/// </summary>
	/// <value>The grouping transform.</value>
	public static Transform groupingTransform
	{
		// Created on first use and kept across scene loads so every request object has one shared
		// parent.
		get {
			if (_groupingTransform == null)
			{
				GameObject go = new GameObject("JavaScript Requests");
				_groupingTransform = go.transform;
				
				GameObject.DontDestroyOnLoad(go);
			}
			
			return _groupingTransform;
		}
	}
	
	/// <summary>
	/// The gameObject this class uses to receive the message after executing JS callback.
	/// </summary>
	private GameObject gameObject;

	/// <summary>
	/// The receiver component from this a message is sent.
	/// </summary>
	private JSReceiver receiver;

	/// <summary>
	/// The _id. Used to identify this request.
	/// </summary>
	private int _id = -1;

	/// <summary>
	/// The last ID. Used to ensure all requests have unique identifiers.
	/// </summary>
	private static int lastId = -1;

	/// <summary>
	/// If our JavaScript callback has invoked the Unity3D object, and thus our CS code, this value becomes false.
	/// </summary>
	private bool waiting;

	/// <summary>
	/// Creates the request. This is where the JS code will be constructed.
	/// </summary>
	/// <returns>The request of type string.</returns>
	protected abstract string CreateRequest();
	
	/// <summary>
	/// Parses the response. This is where we will interpret the raw string from the JS Environment, into our C# objects.
	/// </summary>
	/// <returns>The response.</returns>
	/// <param name="message">Message.</param>
	protected abstract T ParseResponse(string message);
	
	/// <summary>
	/// Gets the identifier. If one does not exist, generates one.
	/// </summary>
	/// <value>The identifier.</value>
	public int id
	{
		get {
			// Ids are assigned on first read, not at construction, so numbering follows access
			// order.
			if (_id < 0)
				_id = ++lastId;
		
			return _id;
		}
	}
	
	/// <summary>
	/// Gets the response string outputted from the JS Environment, assuming JSON format.
	/// </summary>
	/// <value>The response.</value>
	public string response { get; private set; }
	
	/// <summary>
	/// Handling the web request. This constructs a container object, a receiver component, and then injects JS code for execution.
	/// </summary>
	/// <returns>The coroutine created by the request. We return an enumerator for this, because this behavior may be called from other coroutines and within a coroutine itself.</returns>
	protected override sealed IEnumerator DoHandle()
	{
		// Cancelling can happen while waiting for the browser, so cleanup is hooked before any
		// object is created.
		onCancelled += OnCancel;
		
		// The name carries the id so each request gets its own SendMessage target.
		gameObject = new GameObject(string.Format(GAMEOBJECT_NAME_FORMAT, id)); // Have ID be part of the name.
		gameObject.transform.parent = groupingTransform;
		
		receiver = gameObject.AddComponent<JSReceiver>();
		receiver.onResponse += OnResponse;
		
		// To ensure the object sticks around regardless of other activities in the engine.
		GameObject.DontDestroyOnLoad(gameObject);
		
		// Set before the script runs so a reply arriving during ExternalEval is not overwritten.
		waiting = true;
		
		string script = CreateRequest();
		// Assume GetUnity is the function to return the Unity3D object - this is not true in all browsers (IE), but will function for the majority.
		string js = string.Format(CODE_TEMPLATE, gameObject.name, JSReceiver.RESPONSE_FUNCTION_NAME, CALLBACK_FUNCTION_NAME, script);
			
		// The generated wrapper defines the callback named CALLBACK_FUNCTION_NAME; the injected
		// script must call it with one string to finish the request.
		Application.ExternalEval(js);
		
		// If we're using the Unity Editor, we do not want to wait for our OnJSResponse to be called, because it will never call.
		// Instead, we call an editor response which is a null string, or an override that should be set with a simulation string.
		if (Application.isEditor)
		{
			response = GetEditorResponse();
		}
		else // Otherwise, for browser content, WAIT!
		{
			while (waiting)
				yield return null;
		}
		
		// In the editor this parses the simulated response, which is an empty string unless
		// GetEditorResponse is overridden.
		result = ParseResponse(response);
		CleanUp();
	}
	
	/// <summary>
	/// Cleanups objects involved with JS Request.
	/// </summary>
	private void CleanUp()
	{
		onCancelled -= OnCancel;
		// Destroying the object also removes the receiver, so no late reply can reach this
		// request.
		Hierarchy.SafeDestroy(gameObject);
	}
	
	/// <summary>
	/// Raises the cancel event. Performs deallocation of unused objects.
	/// </summary>
	/// <param name="req">Req.</param>
	private void OnCancel(Request<T> req)
	{
		CleanUp();
	}
	
	/// <summary>
	/// Callback when a response has been received from the JS Environment.
	/// </summary>
	/// <param name="message">Message from environment.</param>
	private void OnResponse(string message)
	{
		response = message;
		waiting = false;
	}

	/// <summary>
	/// Gets the response data from a JSON Based Response String
	/// </summary>
	/// <returns>The response data.</returns>
	/// <param name="responseString">Response string.</param>
	private static object GetResponseData(string responseString)
	{
		Hashtable jsonResponse = (Hashtable)JSON.JsonDecode(responseString);
		ResponseObject response = ResponseObject.Create(jsonResponse);
		
		return response.data;
	}

	/// <summary>
	/// Override to feed a simulated reply, since the browser never answers in the editor.
	/// </summary>
	protected virtual string GetEditorResponse()
	{
		return string.Empty;
	}
}
