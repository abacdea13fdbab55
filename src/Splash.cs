/*
 * Fades the sprite out over half a second each time the object is enabled, then deactivates it.
 */
using UnityEngine;

public class Splash : MonoBehaviour
{

    private SpriteRenderer spriteRenderer;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }


    private void OnEnable()
    {
        TweenAlpha.Begin(gameObject, 0.5f, 0f).SetOnFinished(Disable);
    }

    private void OnDisable()
    {
        // Restores full opacity, so the sprite is visible again when next enabled.
        var color = (Color32)spriteRenderer.color;
        color.a = 255;
        spriteRenderer.color = color;
    }

    private void Disable()
    {
        gameObject.SetActive(false);
    }

}
