/*
 * Base reply type that reads the status code, message and error code from a parsed JSON table. A
 * request creates it or a subclass and fills it after a finished call.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class Response : JsonInterface {
	
	#region Status codes
	public const int CODE_OK = 200;
	public const int CODE_CREATED = 201;
	public const int CODE_PARTIAL = 206;
	public const int CODE_NOTMODIFIED = 304;
	public const int CODE_AUTHREQUIRED = 401;
	public const int CODE_AUTHFAILURE = 403;
	public const int CODE_NAMECONFLICT = 409;
	public const int CODE_ERROR = 500;
	#endregion
	
	#region Protocol Fields
	public int code;
	public string message;
    public int error_code;
	
	[XmlIgnore]
	public Request request;
	#endregion
	
	public Response() : base()
	{
		
	}
	
	public Response(Hashtable ht) : base(ht)
	{
		
	}
	
	public Response(Request r) : base()
	{
		request = r;
	}
	
	public override void FromJson(Hashtable json)
	{
		// A missing key leaves its field unchanged. The unboxing cast needs the stored value to be
		// a boxed int, so any other numeric type throws InvalidCastException.
		if (json.Contains("c"))
        {
            code = (int)json["c"];
        }
	    
		if (json.Contains("m")) 
        {
            message = (string)json["m"];
        }
		if (json.Contains("e"))
        {
            error_code = (int)json["e"];
        }
	} 
	
	public override void ToJsonObject(Hashtable json)
	{
	}
	
	public override string ToString()
	{
		return string.Format("[{0}: code={1}, message={2}]", base.ToString(), code, message);
	}
	
}
