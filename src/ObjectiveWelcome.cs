/*
 * Base for objective welcome widgets: ReadParams tilts the widget by rotationAngle and finds the
 * label that subclasses fill.
 */
using UnityEngine;


public class ObjectiveWelcome : MonoBehaviour {

    public float rotationAngle;

    protected UILabel counterLabel;
    
    protected virtual void ReadParams(ObjectiveData data)
    {
        transform.rotation = Quaternion.Euler(0f, 0f, rotationAngle);
        counterLabel = transform.parent.GetChild(1).GetComponent<UILabel>();
    }

}
