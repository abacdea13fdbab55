/*
 * Stores an indicator's page index and tab, set by Bugopedia.InitTab. Switching the toggle on
 * centers that page.
 */
using UnityEngine;

public class IndexOfIndicator : MonoBehaviour
{
    [HideInInspector]
    public int index;
    [HideInInspector]
    public GameObject activeTab;

    public void ToPage(bool isOn) {
        if (isOn) {
            activeTab.GetComponentInChildren<UICenterOnChild>().CenterOn(activeTab.transform.GetChild(0).GetChild(index));
        }
    }

}
