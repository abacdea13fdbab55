// Stand-in for NGUI: UIScrollView, UIDragScrollView, SpringPanel and UICenterOnChild. A scroll view sits on the object of
// its UIPanel; dragging moves the panel's transform one way and its clipOffset the other, so the clip region stays on the
// screen while the content moves; on release the content springs back within the region.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }
	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public OnDragNotification onDragFinished;
	public OnDragNotification onMomentumMove;

	protected Transform mTrans;
	protected UIPanel mPanel;
	protected Bounds mBounds;
	protected bool mCalculatedBounds;
	protected Vector3 mMomentum = Vector3.zero;
	protected float mScroll;
	bool mDragged;

	protected void Awake()
	{
		mTrans = transform;
		mPanel = GetComponent<UIPanel>();
	}

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) Awake();
			return mPanel;
		}
	}

	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

	// The box around the content's widgets, in the scroll view's space.
	public virtual Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mTrans = transform;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
			}
			return mBounds;
		}
	}

	public void InvalidateBounds() { mCalculatedBounds = false; }

	public virtual void MoveRelative(Vector3 relative)
	{
		if (mPanel == null) Awake();
		mTrans.localPosition += relative;
		Vector2 co = mPanel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		mPanel.clipOffset = co;
	}

	// Brings the content back within the panel's clip region, at once or springing there over frames.
	public virtual bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
	{
		if (mPanel == null) Awake();
		Bounds b = bounds;
		Vector3 constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
		if (!horizontal) constraint.x = 0f;
		if (!vertical) constraint.y = 0f;
		if (constraint.sqrMagnitude <= 0.1f) return false;
		if (instant) MoveRelative(constraint);
		else SpringPanel.Begin(mPanel.gameObject, mTrans.localPosition + constraint, 13f);
		mMomentum = Vector3.zero;
		mScroll = 0f;
		return true;
	}

	// Puts the content's contentPivot corner on the same corner of the clip region.
	public void ResetPosition()
	{
		if (mPanel == null) Awake();
		mCalculatedBounds = false;
		Bounds b = bounds;
		Vector4 r = mPanel.finalClipRegion;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		Vector3 area = new Vector3(r.x - r.z / 2f + r.z * pv.x, r.y - r.w / 2f + r.w * pv.y, 0f);
		Vector3 content = new Vector3(b.min.x + b.size.x * pv.x, b.min.y + b.size.y * pv.y, 0f);
		Vector3 offset = area - content;
		if (!canMoveHorizontally) offset.x = 0f;
		if (!canMoveVertically) offset.y = 0f;
		MoveRelative(offset);
	}

	// Called by UIDragScrollView on its OnPress.
	public void Press(bool pressed)
	{
		if (pressed)
		{
			mCalculatedBounds = false;
			mDragged = false;
			mMomentum = Vector3.zero;
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
			return;
		}
		if (!mDragged) return;
		RestrictWithinBounds(false, canMoveHorizontally, canMoveVertically);
		if (onDragFinished != null) onDragFinished();
	}

	// Called by UIDragScrollView on its OnDrag: moves the content by the touch's move (delta in screen pixels).
	public void Drag(Vector2 delta)
	{
		if (mPanel == null) Awake();
		Camera cam = UICamera.currentCamera;
		Vector3 move = delta;
		if (cam != null)
		{
			Vector2 pos = UICamera.currentTouch.pos;
			move = cam.ScreenToWorldPoint(pos) - cam.ScreenToWorldPoint(pos - delta);
		}
		if (!canMoveHorizontally) move.x = 0f;
		if (!canMoveVertically) move.y = 0f;
		move.z = 0f;
		mDragged = true;
		MoveRelative(move);
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	UIScrollView Find()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		return scrollView;
	}

	protected void OnPress(bool pressed)
	{
		if (Find() != null && enabled) scrollView.Press(pressed);
	}

	protected void OnDrag(Vector2 delta)
	{
		if (Find() != null && enabled) scrollView.Drag(delta);
	}
}

// Moves a panel's transform toward target over frames (and its clipOffset the other way), then turns itself off.
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;
	UIPanel mPanel;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	protected void Update()
	{
		if (mPanel == null) mPanel = GetComponent<UIPanel>();
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * Time.unscaledDeltaTime));
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
		}
		transform.localPosition = after;
		if (mPanel != null)
		{
			Vector2 co = mPanel.clipOffset;
			co.x -= after.x - before.x;
			co.y -= after.y - before.y;
			mPanel.clipOffset = co;
		}
	}
}

// On a scroll view's content (the pages' parent): springs the panel to centre a page; after a drag, to the nearest page.
public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;
	public float springStrength = 8f;
	UIScrollView mScrollView;

	protected void Start()
	{
		mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScrollView != null) mScrollView.onDragFinished += Recenter;
	}

	void Recenter()
	{
		if (mScrollView == null) return;
		Vector3 centre = Centre(mScrollView.panel);
		Transform best = null;
		float dist = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - centre).sqrMagnitude;
			if (d < dist)
			{
				dist = d;
				best = t;
			}
		}
		if (best != null) CenterOn(best);
	}

	static Vector3 Centre(UIPanel panel)
	{
		Vector3[] c = panel.worldCorners;
		return (c[0] + c[2]) * 0.5f;
	}

	public void CenterOn(Transform target)
	{
		if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (mScrollView == null || target == null) return;
		UIPanel panel = mScrollView.panel;
		Transform pt = panel.cachedTransform;
		Vector3 offset = pt.InverseTransformPoint(target.position) - pt.InverseTransformPoint(Centre(panel));
		if (!mScrollView.canMoveHorizontally) offset.x = 0f;
		if (!mScrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, pt.localPosition - offset, springStrength);
		if (onCenter != null) onCenter(target.gameObject);
	}
}
