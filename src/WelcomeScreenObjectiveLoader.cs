/*
 * Singleton that lays out objective slots on levelBar and fills each with the prefab matching its
 * objective, passing the data by SendMessage.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WelcomeScreenObjectiveLoader : MonoBehaviour
{
    private static WelcomeScreenObjectiveLoader _instance;
    public GameObject levelBar;
    public GameObject objectiveSlot;
    public GameObject[] objectives;

    public static WelcomeScreenObjectiveLoader Instance { get { return _instance; } }

    void Awake()
    {
        // Later instances destroy their own GameObject, keeping the first.
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public void Setup(List<ObjectiveData> objectivesData)
    {
        float dx = 300;
        // Centres the slots 300 units apart: 3 objectives give x = -300, 0, 300.
        float x = -150 * (objectivesData.Count - 1);
        for (int i = 1; i <= objectivesData.Count; i++)
        {
            GameObject slot = Helper.Instantiate(objectiveSlot, new Vector2(x, 0), levelBar);
            x += dx;

            // The prefab is chosen by name, so type Survive needs SurviveObjectiveWelcome; First
            // throws if none matches.
            NGUITools.AddChild(slot, objectives.Where(prefab => prefab.name == objectivesData[i - 1].objectiveType + "ObjectiveWelcome").First()).SendMessage("ReadParams",
                objectivesData[i - 1]);
        }
    }

    public void Setup()
    {
        GameObject slot = Helper.Instantiate(objectiveSlot, new Vector2(0, 0), levelBar);
        // A single centred slot from objectives[2], set up through Init instead of ReadParams.
        NGUITools.AddChild(slot, objectives[2]).SendMessage("Init");
    }
}
