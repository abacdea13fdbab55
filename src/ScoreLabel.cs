using UnityEngine;

public class ScoreLabel : MonoBehaviour
{
    private UILabel label;

    private void Awake()
    {
        label = GetComponent<UILabel>();
    }

    private void OnEnable()
    {
        // 初始偏移
        var p1 = (Vector2)transform.position;
        p1.y += 20;
        transform.position = p1;

        // Read after the first shift, so the label ends 90 units above where it was enabled; the
        // tween moves it in world space, as p2 is a world position.
        var p2 = (Vector2)transform.position;
        p2.y += 70;
        TweenPosition.Begin(gameObject, 0.4f, p2, true);

        var alpha = TweenAlpha.Begin(gameObject, 0.2f, 0f);
        // Fade takes the last 0.2s, ending with the 0.4s rise.
        alpha.delay = 0.2f;

        var scale = TweenScale.Begin(gameObject, 0.4f, new Vector3(1.4f, 1.4f, 1));
        scale.SetOnFinished(Disable);

    }

    private void OnDisable()
    {
        var color = (Color32) label.color;
        color.a = 255;
        label.color = color;

        transform.localScale = Vector3.one;
    }

    private void Disable()
    {
        gameObject.SetActive(false);
    }

}
