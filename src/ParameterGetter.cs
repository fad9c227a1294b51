using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parameter getter.
/// Retrieves query string from web-client
/// </summary>
public class ParameterGetter : MonoBehaviour
{
	public const string GAMEOBJECT_NAME = "Parameters";
	private static ParameterGetter _instance;

	private static Dictionary<string, string> _parameters = new Dictionary<string, string>();
	
	/// <summary>
	/// Gets the singleton instance which is destroyed upon leaving the page.
	/// </summary>
	/// <value>The instance.</value>
	public static ParameterGetter instance
	{
		get
		{
			// The first access creates the receiving object and asks the page for parameters, so a
			// caller must touch instance before values can arrive.
			if (_instance == null)
			{
				var go = new GameObject(GAMEOBJECT_NAME);
				_instance = go.AddComponent<ParameterGetter>();
				// The object must outlive scene loads because the page reply is sent to it by
				// name.
				DontDestroyOnLoad(go);
				
				ObtainParameters();
			}
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether this <see cref="ParameterGetter"/> is ready to obtain parameters.
	/// </summary>
	/// <value><c>true</c> if ready; otherwise, <c>false</c>.</value>
	public static bool ready { get; private set; }
	
	/// <summary>
	/// Gets the parameters used in the query.
	/// </summary>
	/// <value>The parameters.</value>
	private static Dictionary<string, string>  parameters { get { return _parameters; } }

	/// <summary>
	/// Waits for parameters to initialize.
	/// </summary>
	/// <returns>The coroutine created by the request.</returns>
	public static Coroutine WaitForParameters()
	{
		return instance.StartCoroutine(instance._WaitForParameters());
	}
	
	/// <summary>
	/// Wait that actually does the waiting, until 2 seconds have passed.
	/// </summary>
	/// <returns>The parameters.</returns>
	private IEnumerator _WaitForParameters()
	{
		Timer waitTimer = new Timer(2f, true);
		// The Timer converts to true while time remains, so the loop ends on ready or after two
		// seconds, whichever is first.
		while (!ready && waitTimer)
			yield return null;
		
		if (!ready)
		{
			Debug.LogError("Unable to retrieve parameters - wait time expired.");
		}
	}
	
	/// <summary>
	/// Gets the parameter specified by query name. If value does not exist, returns an empty string.
	/// </summary>
	/// <returns>The parameter.</returns>
	/// <param name="name">Query name.</param>
	public static string GetParameter(string name)
	{
		return GetParameter(name, string.Empty);
	}
	
	/// <summary>
	/// Gets the parameter specified by query name. If value does not exist, returns the default.
	/// </summary>
	/// <returns>The parameter.</returns>
	/// <param name="name">Query name.</param>
	/// <param name="defaultValue">The default value, if one exists.</param>
	public static string GetParameter(string name, string defaultValue)
	{
		string result;
		if (parameters.TryGetValue(name, out result))
		{
			return result;
		}
		else
		{
			return defaultValue;
		}
	}
	
	/// <summary>
	/// Calls the JS method to send initial variables to the Unity3D Web Player.
	/// </summary>
	private static void ObtainParameters()
	{
		// The page script must call back the object named GAMEOBJECT_NAME on the method
		// ReceiveParameters.
		Application.ExternalCall("sendInitVariables", GAMEOBJECT_NAME, "ReceiveParameters");
	}
	
	/// <summary>
	/// This handles the callback from JS. Parses the query to obtain the set of variables supplied.
	/// </summary>
	/// <param name="query">Query.</param>
	public void ReceiveParameters(string query)
	{
		Debug.Log("Receiving parameters: " + query);
		
		// Our query will be encoded with special characters, se we need to correct it.
		string unescapedQuery = WWW.UnEscapeURL(query);
		
		// The page escapes the whole query, so each key and value is unescaped once more after
		// splitting, and an escaped '&' or '=' inside a value stays in it.
		string[] variables = unescapedQuery.Split('&');
		foreach (var v in variables)
		{
			string[] columns = v.Split('=');
			
			// Pairs whose value contains '=' or that lack one are skipped.
			if (columns.Length == 2) // Validate that that is what we expect.
			{
				// Store the variables in the dictionary.
				_parameters[WWW.UnEscapeURL(columns[0]).Trim()] = WWW.UnEscapeURL(columns[1]).Trim();
			}
		}
		
		ready = true;
		Debug.Log("[PG] - Parameters received!");
	}
}
