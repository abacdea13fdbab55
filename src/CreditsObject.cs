/*
 * Fills a credits entry from a parsed JSON table, copying the Title and Content values as strings
 * when present; serializing back writes nothing.
 */
using System.Collections;

public class CreditsObject : JsonInterface
{
    public string title;
    public string content;

    public override void FromJson(Hashtable json)
    {
        if (json.Contains("Title"))
        {
            title = json["Title"].ToString();
        }

        if (json.Contains("Content"))
        {
            content = json["Content"].ToString();
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
    }
}
