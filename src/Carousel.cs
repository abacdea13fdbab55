/*
 * Spawns itemsCount copies of a prefab as children, spaces them interval degrees apart, and spins
 * them around the local origin on a circle of the given radius, advancing speed degrees per
 * second. Each item's angle lives in its CarouselItem.counter, which Rotate advances and wraps.
 */
using UnityEngine;
using System.Collections.Generic;

public class Carousel : MonoBehaviour 
{
    public GameObject CarouselItemGameObject;
    public int itemsCount = 8;
    public float range = 360;
    public float interval = 45;
    public float radius = 650; 
    private List<GameObject> items = new List<GameObject>(); 
    public float speed = 7;

    public void Start() 
    {
        for (int i = 0; i < itemsCount; i++) 
        {
            GameObject item = NGUITools.AddChild(transform.gameObject, CarouselItemGameObject);            
            AddCarouselItem(item);
        }
        Reposition();
    }

    /// <summary>
    /// Angles are in degrees and are converted to radians for Cos and Sin. An angle past range has
    /// range subtracted once: with range 360, an item at 358 turned by 5 becomes 3.
    /// </summary>
    public void Rotate(float delta) 
    {
        for (int i = 0; i < items.Count; i++) 
        {
            CarouselItem carouselItem = items[i].GetComponent<CarouselItem>();
            float angle = carouselItem.counter;

            angle += delta;
            if (angle > range) 
            {
                angle -= range;
            }
            float x = radius * Mathf.Cos(angle * Mathf.Deg2Rad);
            float y = radius * Mathf.Sin(angle * Mathf.Deg2Rad);
            carouselItem.transform.localPosition = new Vector3(x, y, 0);
            carouselItem.counter = angle;
        }
    }

    public void AddCarouselItem(GameObject go) 
    {
        if (go.GetComponent<CarouselItem>() == null) 
        {
            go.AddComponent<CarouselItem>();
        }
        go.transform.parent = transform.gameObject.transform;
        items.Add(go);
    }

    /// <summary>
    /// With interval 45 and eight items the angles are 0, 45, …, 315. Rotate(0) then places the
    /// items without turning them.
    /// </summary>
    public void Reposition() 
    {
        float count = 0;

        for (int i = 0; i < items.Count; i++) 
        {
            CarouselItem carouselItem = items[i].GetComponent<CarouselItem>();
            carouselItem.counter = count;
            count += interval;
        }
        Rotate(0);
    }

    public void Update() 
    {
        Rotate(Time.deltaTime * speed);
    }
}
