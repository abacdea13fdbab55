// Stand-in for NGUI: UIGrid and UITable, which lay their active children out on Reposition.
using System;
using System.Collections.Generic;
using UnityEngine;

// Children in cells of cellWidth x cellHeight from the grid's origin, rightward then down (Horizontal) or downward then
// right (Vertical), maxPerLine to a line (0 = one line); sorted by onCustomSort if set.
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public int maxPerLine;
	public Comparison<Transform> onCustomSort;

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		if (onCustomSort != null) list.Sort(onCustomSort);
		return list;
	}

	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int a = maxPerLine > 0 ? i % maxPerLine : i;
			int b = maxPerLine > 0 ? i / maxPerLine : 0;
			float z = list[i].localPosition.z;
			list[i].localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * a, -cellHeight * b, z)
				: new Vector3(cellWidth * b, -cellHeight * a, z);
		}
	}
}

// Children in rows of columns (0 = one row), each cell as wide and high as the largest widget box in its column and
// row, plus padding; top-left first. It lays them out when it starts, as NGUI's does.
public class UITable : MonoBehaviour
{
	public int columns;
	public Vector2 padding = Vector2.zero;

	protected void Start()
	{
		Reposition();
	}

	public virtual void Reposition()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		int cols = columns > 0 ? columns : Math.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		Bounds[] boxes = new Bounds[list.Count];
		float[] widths = new float[cols];
		float[] heights = new float[rows];
		for (int i = 0; i < list.Count; i++)
		{
			boxes[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i], list[i]);
			widths[i % cols] = Mathf.Max(widths[i % cols], boxes[i].size.x);
			heights[i / cols] = Mathf.Max(heights[i / cols], boxes[i].size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; r++)
		{
			float x = 0f;
			for (int c = 0; c < cols && r * cols + c < list.Count; c++)
			{
				int i = r * cols + c;
				Vector3 scale = list[i].localScale;
				list[i].localPosition = new Vector3(x + padding.x - boxes[i].min.x * scale.x, y - padding.y - boxes[i].max.y * scale.y, list[i].localPosition.z);
				x += widths[c] + padding.x * 2f;
			}
			y -= heights[r] + padding.y * 2f;
		}
	}
}
