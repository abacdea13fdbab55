/*
 * Holds an item's current angle in degrees, which Carousel and PlateSlider read, advance and write
 * back.
 */
using UnityEngine;

public class CarouselItem : MonoBehaviour {

    public float counter = 0;

}
