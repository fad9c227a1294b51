using UnityEngine;

/// <summary>
/// RawJSRequest.cs
/// A request that requires no objects or inputs other than raw Javascript text.
/// The response is also raw Javascript text.
/// </summary>
public class RawJSRequest : JSRequest<string>
{
	private string script;

	/// <summary>
	/// The script runs inside the wrapper and must call cb(msg) itself, or the request waits
	/// forever in a browser.
	/// </summary>
	public RawJSRequest(string script)
	{
		this.script = script;
	}
	
	protected override string CreateRequest()
	{
		return script;
	}
	
	protected override string ParseResponse(string message)
	{
		return message;
	}
}
