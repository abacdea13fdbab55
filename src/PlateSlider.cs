/*
 * Lays out its child CarouselItems along an arc from startAngle and lets the player drag them
 * around it. Items sit interval degrees apart, starting scaleAngle past startAngle. Items within
 * scaleAngle of either end shrink linearly toward zero, and items outside the range are
 * deactivated. On release, if the list has overshot either end, a coroutine turns it back at
 * triple speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlateSlider : MonoBehaviour
{
    public float startAngle = 0;
    public float range = 360;
    public float scaleAngle = 5;
    public float interval = 45;
    public float radius = 650;
    public float speed = 7;
    public Vector3 center = Vector3.zero;

    public bool revert = false;

    /// <summary>
    /// Filled in Start from the children in sibling order, so every child needs a CarouselItem.
    /// </summary>
    private List<CarouselItem> items = new List<CarouselItem>();

    public void Start() 
    {
        for (int i = 0; i < transform.childCount; i++) 
        {
            items.Add(transform.GetChild(i).gameObject.GetComponent<CarouselItem>());
        }
        Reposition();
    }    

    /// <summary>
    /// Without revert, startAngle 0, scaleAngle 5 and interval 45 give 5, 50, 95, …. With revert,
    /// the last child gets the smallest angle and the list is reversed, so index 0 still holds the
    /// lowest angle. Example: 10 items and range 360 give the last child 5 and the first 410, and
    /// the shift by -(450 − 360) = -90 leaves the first child at 320 and the last at -85, hidden.
    /// </summary>
    public void Reposition()
    {
        float count = startAngle + scaleAngle;
        if (revert) 
        {
            for (int i = items.Count - 1; i >= 0; i--) 
            {
                items[i].counter = count;
                count += interval;
            }
            items.Reverse();
            Rotate(-(items.Count * interval - range));
        }
        else 
        {
            for (int i = 0; i < items.Count; i++) 
            {
                items[i].counter = count;
                count += interval;
            }
            Rotate(0);
        }
    }

    public void Rotate(float delta) 
    {
        for (int i = 0; i < items.Count; i++) 
        {
            CarouselItem carouselItem = items[i];
            float counteri = carouselItem.counter;

            counteri += delta;

            float x = radius * Mathf.Cos(counteri * Mathf.Deg2Rad);
            float y = radius * Mathf.Sin(counteri * Mathf.Deg2Rad);
            // center is in world space and is converted into this transform's space before the arc
            // offset is added.
            carouselItem.transform.localPosition = transform.InverseTransformPoint(center) + new Vector3(x, y, 0);

            // Outside both edge bands an item is at full size.
            float scaleValue = 1;

            // Example with startAngle 0, scaleAngle 5 and range 360: angle 2 scales to 0.4, and
            // angle 357 scales to 0.6.
            if (counteri > startAngle && counteri < startAngle + scaleAngle) 
            {
                scaleValue = (counteri - startAngle) / scaleAngle;
            }
            else
            {
                if (counteri > startAngle + range - scaleAngle && counteri < startAngle + range)
                {
                    scaleValue = (startAngle + range - counteri) / scaleAngle;
                }
            }

            carouselItem.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);

            carouselItem.counter = counteri;

            // Angles exactly at either end count as outside and are hidden.
            if (carouselItem.counter > startAngle && carouselItem.counter < startAngle + range)
            {
                carouselItem.gameObject.SetActive(true);
            }
            else
            {
                carouselItem.gameObject.SetActive(false);
            }
        }
    }

    void OnDragStart()
    {
        touchPos = TouchPosition();
    }

    Vector3 touchPos;    

    void OnDrag(Vector2 delta)
    {
        touchPos += (Vector3)delta;
        // Example: delta.y 10, deltaTime 0.02 and speed 7 turn the items by -1.4 degrees. Revert
        // flips the sign.
        float angle = -Time.deltaTime * delta.y * speed;
        if (revert) 
        {
            angle *= -1;
        }
        Rotate(angle);
    }

    /// <summary>
    /// The first item at or past the start of the full-size band means the list was dragged beyond
    /// its start, and the last item at or before the end band means it was dragged beyond its end.
    /// Only one correction runs per release.
    /// </summary>
    void OnDragEnd()
    {
        touchPos = Vector3.zero;
        if (items[0].counter >= startAngle + scaleAngle)
        {
            StartCoroutine("BackToTop");
        }
        else
        {
            if (items[items.Count - 1].counter <= startAngle + range - scaleAngle) 
            {
                StartCoroutine("BackToBottom");
            }
        }
    }

    /// <summary>
    /// Uses the ray origin at the touch point, scaled by Global.CameraHeight for any camera not
    /// named Game Camera.
    /// </summary>
    private Vector2 TouchPosition() 
    {
        if (UICamera.currentCamera.name == "Game Camera")
        {
            return UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos).origin;
        }
        return UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos).origin * Global.CameraHeight;
    }

    /// <summary>
    /// Steps once per frame; with speed 7 this turns 21 degrees per second until the first item is
    /// back inside the start band.
    /// </summary>
    IEnumerator BackToTop()
    {
        while (items[0].counter >= startAngle + scaleAngle)
        {
            Rotate(-Time.deltaTime * 3 * speed);
            yield return null;
        }
    }

    IEnumerator BackToBottom()
    {
        while (items[items.Count - 1].counter <= startAngle + range - scaleAngle)
        {
            Rotate(Time.deltaTime * 3 * speed);
            yield return null;
        }
    }
}
