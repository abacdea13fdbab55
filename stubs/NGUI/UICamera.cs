// Stand-in for NGUI: UICamera, the touch dispatcher. It sits on a scene camera; the start and the tests feed touches
// through TouchDown/TouchMove/TouchUp, and the object under the touch gets OnPress(true), OnDragStart, OnDrag(delta),
// OnDragOut, OnPress(false), then OnClick (not dragged) or OnDragEnd (dragged), as NGUI sends them.
using System.Linq;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public GameObject pressed;
		public bool dragged;
		public bool over;
	}

	public static Camera currentCamera;
	public static GameObject hoveredObject;
	public static MouseOrTouch currentTouch = new MouseOrTouch();

	// The topmost object with an enabled Collider2D at the point, by NGUI's raycast depth (see RaycastDepth), then the most
	// recently created.
	static GameObject Hit(Vector3 worldPoint)
	{
		Collider2D best = null;
		int bestDepth = 0;
		foreach (Collider2D c in Physics2D.OverlapPointAll(worldPoint).OrderBy(c => c.serial))
		{
			int d = RaycastDepth(c.gameObject);
			if (best == null || d >= bestDepth)
			{
				best = c;
				bestDepth = d;
			}
		}
		return best != null ? best.gameObject : null;
	}

	// As NGUI ranks a collider's object: its widget's depth plus 1000 times its panel's; with no widget, the lowest of its
	// child widgets', or 0 if it has none.
	static int RaycastDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) return Depth(w);
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		return widgets.Length == 0 ? 0 : widgets.Min(Depth);
	}

	static int Depth(UIWidget w)
	{
		UIPanel p = NGUITools.FindInParents<UIPanel>(w.gameObject);
		return (p != null ? p.depth * 1000 : 0) + w.depth;
	}

	// The camera of the UICamera under the same root as the object, else the first active UICamera's, else Camera.main.
	static Camera CameraFor(GameObject go)
	{
		Camera first = null;
		foreach (UICamera uc in Host.Live<UICamera>())
		{
			if (uc == null || !uc.enabled || !uc.gameObject.activeInHierarchy) continue;
			Camera cam = uc.GetComponent<Camera>();
			if (cam == null) continue;
			if (go != null && uc.transform.root == go.transform.root) return cam;
			if (first == null) first = cam;
		}
		return first != null ? first : Camera.main;
	}

	static void Send(GameObject go, string message, object value = null)
	{
		if (go != null) go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
	}

	public static void TouchDown(Vector3 worldPoint, GameObject target = null)
	{
		Host.StartNew();
		if (target == null) target = Hit(worldPoint);
		currentCamera = CameraFor(target);
		currentTouch = new MouseOrTouch();
		currentTouch.pos = currentCamera != null ? (Vector2)currentCamera.WorldToScreenPoint(worldPoint) : (Vector2)worldPoint;
		currentTouch.pressed = target;
		currentTouch.over = true;
		hoveredObject = target;
		Send(target, "OnPress", true);
	}

	public static void TouchMove(Vector3 worldPoint)
	{
		GameObject pressed = currentTouch.pressed;
		Vector2 pos = currentCamera != null ? (Vector2)currentCamera.WorldToScreenPoint(worldPoint) : (Vector2)worldPoint;
		currentTouch.delta = pos - currentTouch.pos;
		currentTouch.pos = pos;
		if (pressed == null || currentTouch.delta == Vector2.zero) return;
		if (!currentTouch.dragged)
		{
			currentTouch.dragged = true;
			Send(pressed, "OnDragStart");
		}
		Send(pressed, "OnDrag", currentTouch.delta);
		if (currentTouch.over && Hit(worldPoint) != pressed)
		{
			currentTouch.over = false;
			Send(pressed, "OnDragOut");
		}
	}

	public static void TouchUp()
	{
		GameObject pressed = currentTouch.pressed;
		Send(pressed, "OnPress", false);
		if (currentTouch.dragged) Send(pressed, "OnDragEnd");
		else Send(pressed, "OnClick");
		currentTouch.pressed = null;
		currentTouch.dragged = false;
	}
}
