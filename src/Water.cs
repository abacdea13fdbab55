/*
 * Places a water area from the position, angle and uniform scale in WaterData; each unpaused tap
 * on it asks SplashGenerator to spawn a splash at the touch point.
 */
using System.Collections.Generic;
using UnityEngine;

public class Water : PauseBehaviour {
    [HideInInspector]
    public List<Vector2> points = new List<Vector2>();
    SpriteRenderer spriteRenderer;

    public static string[] waterTypes = { "Water", "WaterAround", "WaterCircle" };

    public void Setup(WaterData data)
    {
        transform.position = data.position;
        transform.rotation = Quaternion.Euler(0, 0, data.angle);
        transform.localScale = new Vector3(data.scale, data.scale, 1);
    }

    public override void OnTapUnpaused()
    {
        SpawnSplash();
    }

    void SpawnSplash()
    {
        SplashGenerator.Instance.SpawnWater(touchPosition);
    }
}
