/*
 * Pulls the mission map scroll view back inside its original widget bounds, shrunk by offset. It
 * does this instantly on start, on re-enable, on momentum moves and on map focus, and with a
 * spring after a drag ends.
 */
using UnityEngine;

[RequireComponent(typeof(UIScrollView))]
public class UIScrollViewSoftBorders : MonoBehaviour
{
	UIMissionMapScrollView mScrollView;
	bool mStarted;
	/// <summary>
	/// These are soft offsets, meaning they can be overstepped
	/// </summary>
	public RectOffset offset;

	/// <summary>
	/// OnEnable runs before Start, so this flag skips that first call until Start has fetched the
	/// scroll view.
	/// </summary>
	void OnEnable() { if (mStarted) Constrain(true); }

	void Start()
	{
		mStarted = true;
		mScrollView = GetComponent<UIMissionMapScrollView>();
		mScrollView.onDragFinished += OnDragFinished;
		mScrollView.onMomentumMove += OnMomentumMove;
		mScrollView.onMapFocused += OnMapFocused;
		Constrain(true);
	}

	void OnDragFinished() { Constrain(false); }
	void OnMomentumMove() { Constrain(true); }
	void OnMapFocused() { Constrain(true); }

	void Constrain(bool instant)
	{
		var b = mScrollView.originalBounds;
		
		// Left and bottom raise the minimum corner, while right and top lower the maximum corner.
		var offs = mScrollView.panel.CalculateConstrainOffset(
			b.min + new Vector3(offset.left, offset.bottom, 0), 
			b.max - new Vector3(offset.right, offset.top, 0));

		if (!mScrollView.canMoveHorizontally) offs.x = 0f;
		if (!mScrollView.canMoveVertically) offs.y = 0f;

		if (offs.sqrMagnitude > 0.1f)
		{
			mScrollView.currentMomentum = Vector3.zero;
			var transform_local_position = transform.localPosition + offs;

			// The target is rounded to whole units before the panel is moved.
			transform_local_position.x = Mathf.Round(transform_local_position.x);
			transform_local_position.y = Mathf.Round(transform_local_position.y);

			if (instant)
			{
				mScrollView.panel.gameObject.transform.localPosition = transform_local_position;
			}
			else
			{
				SpringPanel.Begin(mScrollView.panel.gameObject, transform_local_position, 13f).strength = 8f;
			}
		}
	}
}
