/*
 * Redirects enemies that enter this object's trigger by sending each one a target point derived
 * from this object's position. Presses on the object are forwarded to the finger tap area while
 * the level is unpaused.
 */
using UnityEngine;

public class BugRedirection : MonoBehaviour {

	public float redirectionAngle = 45;

    #region Enemy Redirection

    void OnTriggerEnter2D(Collider2D collisionObject)
    {
        // Only colliders whose object is a key in Enemy.enemies are redirected; anything else
        // entering the trigger is ignored.
        if (Enemy.enemies.ContainsKey(collisionObject.gameObject))
        {
            ChangeTarget(collisionObject.gameObject, CalculateTarget(collisionObject.transform.position));
        }
    }

    private void ChangeTarget(GameObject bug, Vector2 targetPosition)
    {
        bug.SendMessage("AvoidFrog", targetPosition);
    }

    private Vector2 CalculateTarget(Vector3 bugPosition)
    {
        float product = AngleDirection(bugPosition);
        Vector2 targetPosition;

        if (product > 0f)
        {
            targetPosition = Helper.RotateVector2(new Vector2(transform.position.x, transform.position.y), redirectionAngle);
        }
        else if (product < 0f)
        {
            targetPosition = Helper.RotateVector2(new Vector2(transform.position.x, transform.position.y), -redirectionAngle);
        }
        else
        {
            targetPosition = Helper.RotateVector2(new Vector2(transform.position.x, transform.position.y), -redirectionAngle);
        }
        return targetPosition;
    }

    private float AngleDirection(Vector3 bugPosition) {
        // 2D cross product of this object's position and the bug's, both taken from the world
        // origin. With this object at (0,1), a bug at (1,1) gives -1 and one at (-1,1) gives 1. A
        // zero result takes the negative rotation.
        return -bugPosition.x * transform.position.y + bugPosition.y * transform.position.x;
    }
    #endregion
    private void OnPress(bool pressed)
    {
        if (pressed && LevelController.Instance.state == LevelState.Unpaused)
        {
            FingerTapArea.Instance.touchPosition = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos).origin;
            FingerTapArea.Instance.OnTapUnpaused();
        }
    }
}
