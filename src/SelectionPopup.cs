/*
 * Tracks which child rows of table are selected, shows button only while at least one is, and
 * toggles edge splitters as the list scrolls.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectionPopup : MonoBehaviour {

	public GameObject table;
	
	public GameObject upSplitter;
	public GameObject downSplitter;
	public UIScrollView scrollView;
	public UISlider scrollBar;

	public GameObject button;

    private List<GameObject> selectedItems = new List<GameObject>();
    public UIToggle selectAllToggle;

	/// <summary>
	/// Returns the live list, so callers see and can change the same selection.
	/// </summary>
	public List<GameObject> getSelectedItems(){
		return selectedItems;
	}
    private bool allChecked;
    public void SelectAllItems()
    {
        // Alternates between checking and unchecking every SelectionItem child; each one reports
        // back through AddItem or RemoveFriend.
        allChecked = !allChecked;
        for (int i = 0; i < table.transform.childCount; i++)
        {
            SelectionItem item = table.transform.GetChild(i).GetComponent<SelectionItem>();
            if (item != null)
            {
                if (allChecked)
                {
                    item.CheckItem();
                }
                else
                {
                    item.UncheckItem();
                }
                
            }
        }
    }
    
    public void SetSpliters(){
		
		float contentHeight = scrollView.bounds.size.y;

		// Only when the content overflows the view; otherwise the splitters keep their state. The
		// thresholds hide the top splitter at the start of scrolling and the bottom one at the
		// end.
		if(contentHeight > scrollView.panel.GetViewSize().y){
			//set up spliter
			if (scrollBar.value < 0.009f) {
				upSplitter.SetActive(false);
			}else{
				upSplitter.SetActive(true);
			}

			//set down spliter
			if (scrollBar.value > 0.999f) {
				downSplitter.SetActive(false);
			} else {
				downSplitter.SetActive(true);
			}
		}
	}

	public void AddItem(GameObject item)
    {
        // Duplicates are ignored.
        if (!selectedItems.Contains(item))
        {
            selectedItems.Add(item);
            SetButtonState();
        }
    }

    public void RemoveFriend(GameObject item)
    {
        selectedItems.Remove(item);
        SetButtonState();
    }

	private void SetButtonState()
	{
		if (selectedItems.Count != 0) {
			button.SetActive(true);
		} else {
			button.SetActive(false);
            // Emptying the selection resets allChecked, so the next SelectAllItems checks
            // everything.
            allChecked = false;
		}
	}
}
