/*
 * Shows a smoothed frame rate and frame time on the attached UILabel, rewriting the text once
 * every updateInterval seconds.
 */
using UnityEngine;
public class FPSLabel : MonoBehaviour
{
    private float deltaTime;
    private float timeleft;
    private UILabel label;
    public float updateInterval = 0.5F;
    private void Start()
    {
        label = this.GetComponent<UILabel>();
    }
    void Update()
    {
        timeleft -= Time.deltaTime;
        // This keeps a moving average of the frame time that moves 10% toward each new frame time,
        // so 0.020 followed by a 0.030 frame gives 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        // timeleft starts at zero, so the first frame already writes the label.
        if (timeleft <= 0.0)
        {
            label.text = System.String.Format("{0:0.} FPS ({1:0.0} ms)", fps, msec);
            timeleft = updateInterval;
        }
    }

}
