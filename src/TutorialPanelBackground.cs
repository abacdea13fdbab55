/*
 * During a completed boss objective, a press on this background is turned into a world point, and
 * the press is forwarded as a tap to any loot under that point.
 */
using System.Linq;
using UnityEngine;

public class TutorialPanelBackground : MonoBehaviour {
    private void OnPress(bool pressed)
    {
        if (pressed && Objective.Completed && Objective.CurrentObjective.name.Contains("Boss"))
        {
            // The UI camera's ray origin is scaled by half of Global.CameraHeight to reach the
            // world coordinates used by the colliders.
            Vector2 mousePos = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos).origin * Global.CameraHeight / 2;

            var colliders = Physics2D.OverlapPointAll(mousePos).ToList().Select(c => { return c.gameObject; }).Where(o => o.name.Contains("Loot")).ToList();
            if (colliders.Count > 0)
            {
                // Only the first hit whose name contains "Loot" is forwarded, found through the
                // lootObjects registry.
                Loot.lootObjects.Find(l => l.gameObject == colliders.First()).OnTapUnpaused();
            }
        }
    }
}
