/*
 * At startup, places four child borders just outside the camera's view. The half-width and
 * half-height in world units are measured between screen corners using ScreenToWorldPoint, and
 * each border sits 50 units beyond them.
 */
using UnityEngine;

public class ScreenBorder : MonoBehaviour {
    void Start () {
        GameObject right = transform.GetChild(0).gameObject;
        GameObject left = transform.GetChild(1).gameObject;
        GameObject top = transform.GetChild(2).gameObject;
        GameObject bottom = transform.GetChild(3).gameObject;

        Vector3 cameraCenter = Camera.main.transform.position;
        Vector2 cameraBounds;
        cameraBounds.x = Vector2.Distance(Camera.main.ScreenToWorldPoint(new Vector2(0, 0)), Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, 0))) * 0.5f;
        cameraBounds.y = Vector2.Distance(Camera.main.ScreenToWorldPoint(new Vector2(0, 0)), Camera.main.ScreenToWorldPoint(new Vector2(0, Screen.height))) * 0.5f;

        int padding = 50;

        // Children are placed by index: child 3 goes to +x, child 2 to -x, child 0 to +y and child
        // 1 to -y, so at least four children must exist.
        bottom.transform.position = new Vector2(cameraCenter.x + cameraBounds.x + padding, cameraCenter.y);
        top.transform.position = new Vector2(cameraCenter.x - cameraBounds.x - padding, cameraCenter.y);
        right.transform.position = new Vector2(cameraCenter.x, cameraCenter.y + cameraBounds.y + padding);
        left.transform.position = new Vector2(cameraCenter.x, cameraCenter.y - cameraBounds.y - padding);
    }
}
