/*
 * Base for views that rebuild their content through PrefillView when enabled, then again on every
 * OnDataChanged message while they stay enabled.
 */
using UnityEngine;

public class BaseView : MonoBehaviour {

    void OnEnable() 
    {
        PrefillView();
        Messenger.AddListener("OnDataChanged", OnDataChanged);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("OnDataChanged", OnDataChanged);
    }

    void OnDataChanged()
    {
        PrefillView();
    }

    protected virtual void PrefillView()
    {

    }
}
