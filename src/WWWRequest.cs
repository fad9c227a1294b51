using System.Collections;
using UnityEngine;

/// <summary>
/// WWWRequest.cs
/// A request through the Unity WWW API.
/// </summary>
public abstract class WWWRequest<T> : Request<T>
{
	private WWW request;
	
	/// <summary>
	/// Gets the response string.
	/// </summary>
	/// <value>The response.</value>
	public string response { get; protected set; }
	
	protected abstract WWW CreateRequest();
	protected abstract T ParseResponse(string message);
	
	protected override sealed IEnumerator DoHandle()
	{
		response = string.Empty;
		request = CreateRequest();
		yield return request;
		
		// On error the response stays empty, so ParseResponse must accept an empty string.
		if (string.IsNullOrEmpty(request.error))
		{
			response = request.text;
			
			Log(response);
		}
		else
		{
			Log(request.error);
		}
		
		result = ParseResponse(response);
	}
	
	private void Log(string text)
	{
		Debug.Log(string.Format("[WWW] {0}:\n{1}", request.url, text));
	}
}
