/*
 * Extends the NGUI scroll view so that its scroll bounds come from the mission map's chapters
 * rather than from its widgets. Only Loaded chapters count, and each adds its enabled background
 * textures, widened by that chapter's side padding. A separate originalBounds keeps the plain
 * widget bounds, and recomputing bounds also marks it stale. FocusOnLevel centers the panel on a
 * level button, clamps the panel to that button's chapter, then raises onMapFocused.
 * RestrictWithinBounds reports the base class's correction through onRestrictedWithinBounds.
 */
using UnityEngine;

public class UIMissionMapScrollView : UIScrollView 
{	
	protected Bounds mOriginalBounds;
	protected bool mCalculatedOriginalBounds = false;

	MissionMapView _missionMapView;
	/// <summary>
	/// Looked up among the parents on first use, then cached.
	/// </summary>
	public MissionMapView missionMapView
	{
		get
		{
			if (_missionMapView == null)
			{
				_missionMapView = GetComponentInParent<MissionMapView>();
			}
			return _missionMapView;
		}
	}

	public override Bounds bounds
	{
		get
		{
			// Recomputing here also clears mCalculatedOriginalBounds, so originalBounds is
			// refreshed on its next read too.
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mCalculatedOriginalBounds = false;
				mTrans = transform;
				mBounds = CalculateBounds(); 
			}
			return mBounds;
		}
	}

	public Bounds originalBounds
	{
		get
		{
			if (!mCalculatedOriginalBounds)
			{
				mCalculatedOriginalBounds = true;
				mTrans = transform;
				// Covers all widgets under this transform, in its own space, and ignores chapter
				// state and padding.
				mOriginalBounds = NGUIMath.CalculateRelativeWidgetBounds(mTrans, mTrans);
			}
			return mOriginalBounds;
		}
	}

	private Bounds CalculateBounds()
	{
		// When there are no chapters, the result is an empty box at the origin.
		if ((missionMapView.chaptersArray == null) ||
			(missionMapView.chaptersArray.Length == 0))
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}

		Matrix4x4 worldToLocal = mTrans.worldToLocalMatrix;
		Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		Vector3 v;

		bool has_chapter = false;
		// Each enabled texture adds its four corners, converted into this transform's local space.
		foreach (MissionMapChapter chapter in missionMapView.chaptersArray)
		{
			if (chapter.State == MissionMapChapterState.Loaded)
			{
				has_chapter = true;
				foreach (UITexture tex in chapter.backgroundTextures)
				{
					if (!tex.enabled) continue;

					Vector3[] lWorldCorners = tex.worldCorners;
					for (int i = 0; i < 4; ++i)
					{
						v = worldToLocal.MultiplyPoint3x4(lWorldCorners[i]);

						// NGUI corners run bottom-left, top-left, top-right, bottom-right, so the
						// first two move left by leftPadding and the other two move right by
						// rightPadding. For example, a texture spanning x -100..100 with paddings
						// 20 and 30 yields -120..130.
						v.x += (i < 2) ? -chapter.leftPadding : chapter.rightPadding;

						if (v.x > vMax.x) vMax.x = v.x;
						if (v.y > vMax.y) vMax.y = v.y;
						if (v.z > vMax.z) vMax.z = v.z;
	                    
						if (v.x < vMin.x) vMin.x = v.x;
						if (v.y < vMin.y) vMin.y = v.y;
						if (v.z < vMin.z) vMin.z = v.z;
					}
				}
			}
		}

		if (has_chapter)
		{
			// A zero-size box at vMin, grown to include vMax, spans exactly from the minimum to
			// the maximum.
			Bounds bounds = new Bounds(vMin, Vector3.zero);
			bounds.Encapsulate(vMax);

			return bounds;
		}
		else
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
	}

	/// <summary>
	/// Runs the same corner and padding pass for one chapter, without checking its load state.
	/// </summary>
	private Bounds CalculateChapterBounds(MissionMapChapter chapter)
	{
		Matrix4x4 worldToLocal = mTrans.worldToLocalMatrix;
		Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		Vector3 v;

		foreach (UITexture tex in chapter.backgroundTextures)
		{
			if (!tex.enabled) continue;

			Vector3[] lWorldCorners = tex.worldCorners;
			for (int i = 0; i < 4; ++i)
			{
				v = worldToLocal.MultiplyPoint3x4(lWorldCorners[i]);

				v.x += (i < 2) ? -chapter.leftPadding : chapter.rightPadding;

				if (v.x > vMax.x) vMax.x = v.x;
				if (v.y > vMax.y) vMax.y = v.y;
				if (v.z > vMax.z) vMax.z = v.z;
	                
				if (v.x < vMin.x) vMin.x = v.x;
				if (v.y < vMin.y) vMin.y = v.y;
				if (v.z < vMin.z) vMin.z = v.z;
			}
		}

		Bounds bounds = new Bounds(vMin, Vector3.zero);
		bounds.Encapsulate(vMax);

		return bounds;
	}

	public void FocusOnLevel(MissionButton level)
	{
		// Resets the scroll first and updates the panel, so that its world corners are current.
		ResetPosition();

		mPanel.Update();

		Vector3[] corners = mPanel.worldCorners;
		// Corners 0 and 2 are opposite each other, so their midpoint is the center of the view.
		Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

		Transform panelTransform = mPanel.transform;
		Vector3 levelLocalPos = panelTransform.InverseTransformPoint(level.transform.position);
		Vector3 panelLocalPos = panelTransform.InverseTransformPoint(panelCenter);
		
		Vector3 offsetVector = levelLocalPos - panelLocalPos;
		
		// Only the axes that can scroll move, and depth is left alone.
		if (!canMoveHorizontally) offsetVector.x = 0f;
		if (!canMoveVertically) offsetVector.y = 0f;
		offsetVector.z = 0f;

		// Moving the panel one way and its clip offset the other way shifts the content under a
		// fixed view. For example, with horizontal scrolling, a level 300 units right of center
		// moves the panel 300 left, which leaves the level centered.
		panelTransform.localPosition = panelTransform.localPosition - offsetVector;
		
		var clip = mPanel.clipOffset;
		clip.x += offsetVector.x;
		clip.y += offsetVector.y;
		mPanel.clipOffset = clip;

		// If GetChapter returns null, the restriction returns false and nothing moves.
		RestrictWithinChapterBounds(missionMapView.GetChapter(level.ChapterID));

		if (onMapFocused != null)
		{
			onMapFocused();
		}
	}

	/// <summary>
	/// Restrict the scroll view's contents to be within the chapter's bounds.
	/// </summary>
	
	public bool RestrictWithinChapterBounds (MissionMapChapter chapter)
	{
		if (mPanel == null || chapter == null) return false;

		Bounds b = CalculateChapterBounds(chapter);
		Vector3 constraint = mPanel.CalculateConstrainOffset(b.min, b.max);

		// Offsets shorter than about 0.32 units are ignored, and momentum is cleared only on the
		// axes that actually moved.
		if (constraint.sqrMagnitude > 0.1f)
		{
			MoveRelative(constraint);
			if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0f;
			if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0f;
			if (Mathf.Abs(constraint.z) > 0.01f) mMomentum.z = 0f;
			mScroll = 0f;
			return true;
		}
		return false;
	}

	override public bool RestrictWithinBounds (bool instant, bool horizontal, bool vertical)
	{
		// The position is sampled before the base call, so the listener receives the change the
		// base made to localPosition.
		Vector3 beforeMove = mTrans.localPosition;
		if (base.RestrictWithinBounds(instant, horizontal, vertical))
		{
			Vector3 constraint = mTrans.localPosition - beforeMove;
			if (onRestrictedWithinBounds != null)
			{
				onRestrictedWithinBounds(constraint);
			}

			return true;
		}

		return false;
	}

	/// <summary>
	/// Receives the local-position change made by a successful RestrictWithinBounds.
	/// </summary>
	public delegate void OnRestrictedWithinBoundsNotification(Vector3 constraint);
	public OnRestrictedWithinBoundsNotification onRestrictedWithinBounds;

	/// <summary>
	/// Raised at the end of FocusOnLevel, after the chapter restriction.
	/// </summary>
	public delegate void OnMapFocusedNotification();
	public OnMapFocusedNotification onMapFocused;
}
