/*
 * Wraps a decoded JSON reply as a code, message and data; Create reads those three keys from a
 * Hashtable.
 */
using System.Collections;

public class ResponseObject
{
	public ResponseObject(ResponseCode code, string message, object data)
	{
		this.code = code;
		this.message = message;
		this.data = data;
	}
	
	public ResponseCode code { get; private set; }
	public string message { get; private set; }
	public object data { get; private set; }
	
	public static ResponseObject Create(Hashtable obj)
	{
		// A boxed number or a string both parse if the text is a whole number; a missing code or
		// message key makes ToString throw.
		int valueCode = int.Parse(obj["code"].ToString());
		ResponseCode code = (ResponseCode)valueCode;
		string message = obj["message"].ToString();
		object data = obj["data"];
		
		
		return new ResponseObject(code, message, data);
	}
	
	public enum ResponseCode
	{
		SUCCESS = 1,
		INVALID_PARAMETERS = -1,
		NOT_LOGGED_IN = -2,
		UNAUTHORIZED = -3
	}
}
