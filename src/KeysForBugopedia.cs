/*
 * Holds the key lists for the hints, bugs and power-ups tabs and maps them to and from a JSON
 * hashtable under Hints, Bugs and PowerUps. A missing entry keeps the current list, which starts
 * empty.
 */
using System.Collections;
using System.Collections.Generic;

public class KeysForBugopedia : JsonInterface
{
    public List<string> hints = new List<string>(); 
    public List<string> bugs = new List<string>(); 
    public List<string> powerUps = new List<string>();

    public override void FromJson(Hashtable json)
    {
        if (json.Contains("Hints"))
        {
            hints = ((ArrayList)json["Hints"]).asList<string>();
        }
        if (json.Contains("Bugs"))
        {
            bugs = ((ArrayList)json["Bugs"]).asList<string>();
        }
        if (json.Contains("PowerUps"))
        {
            powerUps = ((ArrayList)json["PowerUps"]).asList<string>();
        }
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["Hints"] = hints;
        json["Bugs"] = bugs;
        json["PowerUps"] = powerUps;
    }
}
