// Stand-in for NGUI: UIPanel and UIRoot. A panel keeps its alpha, depth and clip region (baseClipRegion: centre and size
// in the panel's space, zero size = the whole screen; moved by clipOffset), and works out how far content must move to
// fit it, as the scroll views need.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public static List<UIPanel> list = new List<UIPanel>();

	public int depth;
	public Vector4 baseClipRegion;
	public Vector2 clipOffset;
	float mAlpha = 1f;

	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	protected void OnEnable() { list.Add(this); }
	protected void OnDisable() { list.Remove(this); }

	public Vector4 finalClipRegion
	{
		get
		{
			Vector4 r = baseClipRegion;
			if (r.z <= 0f || r.w <= 0f)
			{
				r.z = Screen.width;
				r.w = Screen.height;
			}
			r.x += clipOffset.x;
			r.y += clipOffset.y;
			return r;
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 r = finalClipRegion;
			return Corners(r.x - r.z / 2f, r.y - r.w / 2f, r.x + r.z / 2f, r.y + r.w / 2f);
		}
	}

	public Vector2 GetViewSize()
	{
		Vector4 r = finalClipRegion;
		return new Vector2(r.z, r.w);
	}

	// The move (in the panel's space) that brings content spanning min..max into the clip region: content smaller than
	// the region is pushed inside it, larger content is kept covering it.
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 r = finalClipRegion;
		return new Vector3(Constrain(min.x, max.x, r.x - r.z / 2f, r.x + r.z / 2f), Constrain(min.y, max.y, r.y - r.w / 2f, r.y + r.w / 2f), 0f);
	}

	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		float over = (max - min) - (areaMax - areaMin);
		if (over > 0f)
		{
			areaMin -= over;
			areaMax += over;
		}
		float offset = 0f;
		if (min < areaMin) offset += areaMin - min;
		if (max > areaMax) offset -= max - areaMax;
		return offset;
	}

	public void Refresh() { }

	public void Update() { }
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	protected void OnEnable() { list.Add(this); }
	protected void OnDisable() { list.Remove(this); }
}
