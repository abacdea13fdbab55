// Stand-in for NGUI: UIRect, UIWidget, UILabel, UISprite, UITexture and UIDrawCall. Nothing is drawn; the widgets keep the
// state that the game sets and reads (text, sprite name, texture, color and alpha, depth, size, pivot, anchors).
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	// Anchoring itself is not done here; the game only clears the targets.
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public Transform cachedTransform { get { return transform; } }

	public abstract float alpha { get; set; }

	// Corners in world space: bottom-left, top-left, top-right, bottom-right.
	public abstract Vector3[] worldCorners { get; }

	protected Vector3[] Corners(float x0, float y0, float x1, float y1)
	{
		Transform t = transform;
		return new Vector3[] { t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)),
			t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
	}
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public Color color = Color.white;
	public Pivot pivot = Pivot.Center;
	public int depth;
	public int width = 100;
	public int height = 100;
	public UIDrawCall drawCall = new UIDrawCall();

	public override float alpha { get { return color.a; } set { color.a = value; } }

	public override Vector3[] worldCorners
	{
		get
		{
			Vector2 o = NGUIMath.GetPivotOffset(pivot);
			float x0 = -o.x * width, y0 = -o.y * height;
			return Corners(x0, y0, x0 + width, y0 + height);
		}
	}

	public virtual void MakePixelPerfect() { }

	public void ParentHasChanged() { }
}

public class UILabel : UIWidget
{
	string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
	public string spriteName;
	public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UIDrawCall
{
	public int renderQueue = 3000;
}
