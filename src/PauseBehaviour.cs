/*
 * Base class for level objects that routes Unity callbacks by the level state. Each Update calls
 * UnpausedState, PausedState or FinishedState according to LevelController.Instance.state. Trigger
 * events become OnCollide hooks, and UICamera press and drag callbacks become Click, Release and
 * Drag, which store the touch position and call the hook for the current state. While enabled, an
 * instance is subscribed to LevelController's static level events. A static map from GameObject to
 * component is kept from Awake to OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class PauseBehaviour : MonoBehaviour
{
    /// <summary>
    /// Shared by all subclasses: Freeze raises it, and Frog stops stepping while it is set.
    /// </summary>
    public static bool pauseDelay = false;

    [HideInInspector]
    public bool destroyed = false;
    public bool isDraggable = true;

    [HideInInspector]
    public Vector3 touchPosition;
    [HideInInspector]
    public Animator animator;
	[HideInInspector]
	public float timer;

	/// <summary>
	/// Each GameObject maps to the component that ran Awake last; OnDestroy removes the entry by
	/// GameObject.
	/// </summary>
	public static Dictionary<GameObject, PauseBehaviour> Objects = new Dictionary<GameObject, PauseBehaviour>();

    protected virtual void Awake()
    {
		Objects[gameObject] = this;
        animator = GetComponent<Animator>();
    }

	protected virtual void OnDestroy()
    {
        destroyed = true;
		Objects.Remove(gameObject);
    }

	/// <summary>
	/// Subclasses that override OnEnable or OnDisable must call the base, so that subscribing and
	/// unsubscribing stay balanced.
	/// </summary>
	protected virtual void OnEnable()
	{
        LevelController.OnRestart += OnRestart;
        LevelController.OnPause += OnPause;
        LevelController.OnUnpause += OnUnpause;
        LevelController.OnFinish += OnFinish;
        LevelController.OnForcePause += OnForcePause;
        LevelController.OnForceUnpause += OnForceUnpause;
	}

	protected virtual void OnDisable() 
	{
        LevelController.OnRestart -= OnRestart;
        LevelController.OnPause -= OnPause;
        LevelController.OnUnpause -= OnUnpause;
        LevelController.OnFinish -= OnFinish;
        LevelController.OnForcePause -= OnForcePause;
        LevelController.OnForceUnpause -= OnForceUnpause;
	}

    private void Update()
    {
        // Any other level state runs no per-frame hook.
        switch (LevelController.Instance.state)
        {
            case LevelState.Unpaused:
                UnpausedState();
                break;
            case LevelState.Paused:
                PausedState();
                break;
            case LevelState.Finished:
                FinishedState();
                break;
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (LevelController.Instance.Unpaused)
        {
            OnCollide(collider);
        }
        else
        {
            // Every state other than Unpaused, including Finished, goes to OnCollidePaused.
            OnCollidePaused(collider);
        }
    }

    private void OnTriggerStay2D(Collider2D collider)
    {
        // Stay events are dropped outside the unpaused state, while exit events always pass
        // through.
        if (LevelController.Instance.Unpaused)
        {
            OnCollideStay(collider);
        }
    }

    private void OnTriggerExit2D(Collider2D collider)
    {
        OnCollideExit(collider);
    }

    public virtual void RemoveSelf()
    {
        Destroy(gameObject);
    }

    public void Click(Vector3 position)
    {
        touchPosition = position;
        // OnTap runs in every state; in the finished state it is the only hook called.
        OnTap();

        if (LevelController.Instance.Paused)
        {
            OnTapPaused();
        }
        else if (LevelController.Instance.Unpaused)
        {
            OnTapUnpaused();
        }
    }

    public void Release(Vector3 position)
    {
        touchPosition = position;

        if (LevelController.Instance.Paused)
        {
            OnReleasePaused();
        }
        else if (LevelController.Instance.Unpaused)
        {
            OnReleaseUnpaused();
        }
    }

    public void Drag(Vector3 position)
    {
        touchPosition = position;

        if (LevelController.Instance.Unpaused)
        {
            OnDragUnpaused();
        }
        else if (LevelController.Instance.Paused)
        {
            OnDragPaused();
        }
    }

	/// <summary>
	/// scale multiplies the frame time. FreezeController passes 1/timeScale so that its timer
	/// counts real seconds.
	/// </summary>
	protected void UpdateTimer(float scale = 1)
	{
		timer += Time.deltaTime * scale;
	}

    /* STATE METHODS */
    public virtual void PausedState() { }
    public virtual void FinishedState() { }
    public virtual void UnpausedState() { }


    /* PHYSICS EVENTS */
    public virtual void OnCollide(Collider2D collider) { }
    public virtual void OnCollideStay(Collider2D collider) { }
    public virtual void OnCollideExit(Collider2D collider) { }
    public virtual void OnCollidePaused(Collider2D collider) { }


    /* TOUCH EVENTS */
    public virtual void OnTap() { }
    public virtual void OnTapUnpaused() { }
    public virtual void OnTapPaused() { }
    public virtual void OnReleasePaused() { }
    public virtual void OnReleaseUnpaused() { }
    public virtual void OnDragUnpaused() { }
    public virtual void OnDragPaused() { }
    public virtual void OnDragFinished() { }


    /* LEVEL EVENTS */
    public virtual void OnRestart() { }
    public virtual void OnFinish() { }
    public virtual void OnForcePause() { }
    public virtual void OnForceUnpause() { }
    public virtual void OnPause()
    {
        if (animator)
        {
            animator.enabled = false;
        }
    }

    public virtual void OnUnpause()
    {
        if (animator)
        {
            animator.enabled = true;
        }
    }


    private void OnPress(bool pressed)
    {
		// UICamera press callback: a press becomes Click and a release becomes Release, both at
		// the current touch position.
		Vector3 touchPosition = TouchPosition();
		
        if (pressed)
        {
            Click(touchPosition);
        }
        else
        {
            Release(touchPosition);
        }
    }

    private void OnDrag()
    {
		if (isDraggable)
		{
			Drag(TouchPosition());
		}
    }

    private void OnDragEnd()
    {
		if (isDraggable)
		{
	        // An enemy finishes a drag only when its current state is named DraggedState; any
	        // other object always does.
	        if (this is Enemy)
	        {
	            if (((Enemy)this).GetCurrentStateName() == "DraggedState")
	            {
	                OnDragFinished();
	            }
	        }
	        else
	        {
	            OnDragFinished();
	        }
	    }
    }

    protected Vector2 TouchPosition()
    {
        // The camera named Game Camera yields the ray origin unchanged; any other camera's origin
        // is multiplied by Global.CameraHeight. The Vector2 return drops z, so callers get z = 0.
        if (UICamera.currentCamera.name == "Game Camera")
        {
            return UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos).origin;
        }
        else
        {
            return UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos).origin * Global.CameraHeight;
        }
    }

    
}
