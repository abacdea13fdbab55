/*
 * Switches between view GameObjects, keeping one current view and the one shown before it.
 * ShowView either fades the new view in and the old one out, tweening alpha on every UIPanel
 * beneath them, or switches at once. IsViewChanging blocks further switches until a fade-in
 * completes. SetSubviews lets a caller name a chain of nested sub-views, one per nested manager
 * level, and each manager shows its pick as the default the next time it is enabled. Subclasses
 * supply the sub-view lookup through GetSubView and react to switches through OnViewChanged.
 */
using UnityEngine;

public class BaseViewManager : MonoBehaviour {

    public UnityEngine.GameObject defaultView;

    /// <summary>
    /// One-shot replacement for defaultView. SetSubviews sets it on a nested manager, and the next
    /// OnEnable uses it and then clears it.
    /// </summary>
    private UnityEngine.GameObject _tmpDefaultView;

	/// <summary>
	/// Seconds per fade, shared by every manager.
	/// </summary>
	private static float viewFadeDuration = 0.2f;

	public UnityEngine.GameObject previousView { get; protected set; }
	public UnityEngine.GameObject currentView { get; private set; }
    public bool IsViewChanging { get; private set; }

	/// <summary>
	/// Resets history and shows the default view without a fade. The override is cleared
	/// afterwards, so later enables fall back to defaultView.
	/// </summary>
	protected virtual void OnEnable() {
        previousView = null;
        currentView = null;
        DisableViews();
        ShowView(_tmpDefaultView == null ? defaultView : _tmpDefaultView, false);
        _tmpDefaultView = null;
	}

	private void OnDisable() {
        DisableViews();
        previousView = null;
        currentView = null;
        IsViewChanging = false;
	}

    protected virtual UnityEngine.GameObject GetSubView(System.Enum subView)
    {
        return null;
    }

    /// <summary>
    /// Walks the enum chain: subviews[0] picks a sub-view of view, that sub-view's own manager gets
    /// subviews[1], and so on. The walk stops when the index passes the array end, a lookup returns
    /// null, or a sub-view has no manager. Example: with two entries, the outer manager's override
    /// becomes the view for entry 0, and if that view has a manager, its override becomes the view
    /// for entry 1.
    /// </summary>
    void SetSubviews(BaseViewManager view, System.Enum[] subviews, int index)
    {
        if (view == null || subviews == null || subviews.Length <= index)
        {
            return;
        }

        var subView = view.GetSubView(subviews[index]);

        if (subView == null)
        {
            return;
        }

        view._tmpDefaultView = subView;

        var subBaseView = subView.GetComponent<BaseViewManager>();

        if (subBaseView != null)
        {
            subBaseView.SetSubviews(subBaseView, subviews, index + 1);
        }
    }

    /// <summary>
    /// Deactivates only currentView, with no fade. Subclasses can override this to hide more.
    /// </summary>
    protected virtual void DisableViews() 
    {
        HideView(currentView);
	}

    /// <summary>
    /// Hides the current view outright, because the overload called below neither fades nor hides
    /// the previous view.
    /// </summary>
    public void ShowViewWithoutTween(GameObject viewObject)
    {
        HideView(currentView);
        ShowView(viewObject, false, false);
    }

    public void ShowView(UnityEngine.GameObject viewObject) 
    {
        ShowView(viewObject, true);
    }

    /// <summary>
    /// The chain is recorded before the view is activated, so the nested manager's OnEnable, which
    /// runs on activation, picks it up.
    /// </summary>
    public void ShowView(UnityEngine.GameObject viewObject, params System.Enum[] subviews)
    {
        SetSubviews(viewObject.GetComponent<BaseViewManager>(), subviews, 0);
        ShowView(viewObject, true);
    }

	public void ShowView(UnityEngine.GameObject viewObject, bool fadeView) 
	{
        ShowView(viewObject, fadeView, true);
	}

    public void ShowView(UnityEngine.GameObject viewObject, bool fadeView, bool hidePrevious)
    {
        // Calls are ignored while a fade-in is running, when the view is null, and when it is
        // already current.
        if (IsViewChanging) 
		{
			return;
		}

        if (viewObject == null || viewObject == currentView)
        {
			return;
		}

		// With a fade, IsViewChanging stays set until the show tween's finish callback reaches
		// _OnShowViewFinished. The old view is deactivated only when its fade-out ends.
		if (fadeView) 
		{
			IsViewChanging = true;
			_ShowGameObjectTween(viewObject);
			if (currentView != null && hidePrevious) {
                _HideGameObjectTween(currentView);
			}
		}
		else
		{
			IsViewChanging = false;
			_OnShowViewFinished(viewObject);

			if (currentView != null && hidePrevious) {
                _OnHideViewFinished(currentView);
			}
		}

		// History updates right away, even mid-fade, so OnViewChanged sees the new currentView
		// before it is fully visible.
		previousView = currentView;
		currentView = viewObject;
		
		OnViewChanged();

	}

	private void _OnHideViewFinished(UITweener tween)
	{
		_OnHideViewFinished(tween.gameObject);
	}
	/// <summary>
	/// Zeroes every panel's alpha and disables its alpha tween, so a later fade-in starts from a
	/// known state, then deactivates the view.
	/// </summary>
	private void _OnHideViewFinished(UnityEngine.GameObject viewObject)
	{
        var children = viewObject.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0; i < children.Length; i++)
        {
            children[i].alpha = 0;
            var tween = children[i].GetComponent<TweenAlpha>();
            if (tween != null)
            {
                tween.enabled = false;
            }
        }
        viewObject.SetActive(false);
	}

	/// <summary>
	/// Each UIPanel, including the root's, fades to 0 over viewFadeDuration. Completion is tracked
	/// only through the root's TweenAlpha, whose one-shot onFinished callback deactivates the view.
	/// If that tween is already disabled, the hide finishes at once.
	/// </summary>
	private void _HideGameObjectTween(UnityEngine.GameObject obj)
	{
		if (!obj.activeInHierarchy)
		{
			return;
		}

        var children = obj.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0; i < children.Length; i++)
        {
            TweenAlpha.Begin(children[i].gameObject, viewFadeDuration, 0);
            var tween = children[i].GetComponent<TweenAlpha>();
            if (tween != null)
            {
                tween.method = UITweener.Method.EaseOut;
            }
        }

        var tweenAlpha = obj.GetComponent<TweenAlpha>();
        if (tweenAlpha.enabled)
        {
            EventDelegate.Add(tweenAlpha.onFinished, () => _OnHideViewFinished(tweenAlpha), true);
        }
        else
        {
            _OnHideViewFinished(tweenAlpha);
        }
	}


    public void HideObject(GameObject obj)
    {
        _HideGameObjectTween(obj);
    }


    private void _OnShowViewFinished(UITweener tween)
    {
        _OnShowViewFinished(tween.gameObject);
    }

	/// <summary>
	/// The root needs a UIPanel. Clearing IsViewChanging here is what lets ShowView accept the next
	/// switch after a fade.
	/// </summary>
	protected virtual void _OnShowViewFinished(UnityEngine.GameObject viewObject)
	{
        var tween = viewObject.GetComponent<TweenAlpha>();
        if (tween != null)
        {
            tween.value = 1;
        }

        viewObject.SetActive(true);

        viewObject.GetComponent<UIPanel>().Refresh();
        IsViewChanging = false;
	}


	/// <summary>
	/// Activates the view first so its tweens can run. Each panel starts at 0.01 and fades to 1,
	/// and the root's TweenAlpha finish callback completes the show.
	/// </summary>
	private void _ShowGameObjectTween(UnityEngine.GameObject obj)
	{
		obj.SetActive(true);

        var children = obj.GetComponentsInChildren<UIPanel>(true);
        for (int i = 0; i < children.Length; i++)
        {
            children[i].alpha = 0.01f;
            TweenAlpha.Begin(children[i].gameObject, viewFadeDuration, 1);
            var tween = children[i].GetComponent<TweenAlpha>();
            if (tween != null)
            {
                tween.method = UITweener.Method.EaseIn;
            }
        }

        var tweenAlpha = obj.GetComponent<TweenAlpha>();
        if (tweenAlpha.enabled)
        {
            EventDelegate.Add(tweenAlpha.onFinished, () => _OnShowViewFinished(tweenAlpha), true);
        }
        else
        {
            _OnShowViewFinished(tweenAlpha);
        }
	}

	/// <summary>
	/// Plain deactivation with no tween or alpha reset. Null is ignored.
	/// </summary>
	protected void HideView(UnityEngine.GameObject viewObject) 
	{
		if (viewObject != null) {
			viewObject.SetActive(false);
		}
	}
	
	protected virtual void OnViewChanged() 
	{
		
	}
}
