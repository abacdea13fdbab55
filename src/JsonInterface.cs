using System.Collections;

/// <summary>
/// Base of the data classes kept as JSON. FromJson fills the fields from a parsed table and
/// ToJsonObject writes them into one; nested data objects and lists of them are written by MiniJSON.
/// </summary>
public abstract class JsonInterface
{
	public JsonInterface()
	{
	}

	/// <summary>
	/// Reads the table at once through the subclass's FromJson.
	/// </summary>
	public JsonInterface(Hashtable json)
	{
		FromJson(json);
	}

	public virtual void FromJson(Hashtable json)
	{
	}

	public virtual void ToJsonObject(Hashtable json)
	{
	}

	public string ToJsonString()
	{
		return MiniJSON.jsonEncode(this);
	}
}
