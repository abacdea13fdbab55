/*
 * Builds three paged tabs (hints, power-ups, bugs) from key lists, and keeps each tab's page
 * indicators and arrows in step with the page its scroll view centers on. Start fills each tab
 * with one page and one indicator toggle per key, and each tab gets its own toggle group. When
 * UICenterOnChild centers a page, Pager marks that page's indicator, sets the arrows, and loads
 * images for the page and the one after it, so textures load lazily. The lookups return the first
 * active tab or indicator strip in the order hints, power-ups, bugs.
 */
using UnityEngine;

public class Bugopedia : MonoBehaviour
{
    public GameObject infoPrefab;
    public GameObject powerUpPrefab;
    public GameObject pageIndicatorPrefab;
    [Header("Tabs")]
    public GameObject hintsTab;
    public GameObject powerUpsTab;
    public GameObject bugsTab;
    [Header("PagesIndicator")]
    public GameObject hintsIndicator;
    public GameObject powerUpsIndicator;
    public GameObject bugsIndicator;
    [Header("PagerArrows")]
    public GameObject leftArrow;
    public GameObject rightArrow;

    /// <summary>
    /// Index of the page centered last in the active tab. SwitchPage steps from it.
    /// </summary>
    private int pageIndex;


    void Start()
    {
        KeysForBugopediaObject keys = KeysForBugopediaObject.Instance;

        // Group numbers 2, 3 and 4 keep each tab's indicator toggles in a separate radio group.
        InitTab(keys.GetHints(), infoPrefab, hintsTab, hintsIndicator, 2);
        InitTab(keys.GetPowerUps(), powerUpPrefab, powerUpsTab, powerUpsIndicator, 3);
        InitTab(keys.GetBugs(), infoPrefab, bugsTab, bugsIndicator, 4);

        // Scroll positions are reset only after InitTab has filled and laid out all three grids.
        hintsTab.GetComponent<UIScrollView>().ResetPosition();
        powerUpsTab.GetComponent<UIScrollView>().ResetPosition();
        bugsTab.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// Loads the centered page's images and preloads the next page's. LoadResource acts once per
    /// page. Example: centering index 2 of a 5-page tab loads pages 2 and 3, while centering index
    /// 4 loads only page 4.
    /// </summary>
    private void NewCentering(GameObject obj)
    {
        obj.SendMessage("LoadResource");
        Transform activeTab = GetActiveTab().transform.GetChild(0);
        int pageCount = activeTab.childCount;

        int nextIndex = obj.GetComponent<InfoPage>().index + 1;

        if (nextIndex < pageCount)
        {
            activeTab.GetChild(nextIndex).SendMessage("LoadResource");

        }
    }

    public void HintsTab(bool selected) {
        Reset(selected, hintsTab, hintsIndicator);
    }

    public void PowerUpsTab(bool selected) {
        Reset(selected, powerUpsTab, powerUpsIndicator);
    }

    public void BugsTab(bool selected) {
        Reset(selected, bugsTab, bugsIndicator);
    }
    
    /// <summary>
    /// When showing a tab, reads the active toggle in that tab's group and recenters on its page,
    /// so returning to a tab restores the page it was on.
    /// </summary>
    void Reset(bool selected, GameObject tab, GameObject indicator)
    {  
        tab.SetActive(selected);
        indicator.SetActive(selected);

        if (selected) 
        {
            int index = UIToggle.GetActiveToggle(indicator.transform.GetChild(0).GetComponent<UIToggle>().group).gameObject.GetComponent<IndexOfIndicator>().index;
            tab.GetComponentInChildren<UICenterOnChild>().CenterOn(tab.transform.GetChild(0).GetChild(index));
        }
    }

    void Pager(GameObject page)
    {
        GameObject indicatorSeries = GetActiveIndicator();
        if (indicatorSeries != null) 
        {
            pageIndex = page.GetComponent<InfoPage>().index;
            // Indicator children are in page order, so the page index picks the matching toggle.
            GameObject currentIndicator = indicatorSeries.transform.GetChild(pageIndex).gameObject;
            currentIndicator.GetComponent<UIToggle>().value = true;

            // The first page hides the left arrow and the last page hides the right one. A
            // one-page tab is both, so it shows neither.
            if (pageIndex == 0)
            {
                SetArrows(false, indicatorSeries.transform.childCount > 1);
            }
            else 
            {
                if (pageIndex == indicatorSeries.transform.childCount - 1)
                {
                    SetArrows(true, false);
                }
                else 
                {
                    SetArrows(true, true);
                }
            }
        }
        // Page images load even when no indicator strip is active.
        NewCentering(page);        
    }

    public void NextPage() {
        SwitchPage(true);
    }

    public void PreviousPage() {
        SwitchPage(false);
    }

    /// <summary>
    /// Pager updates pageIndex after centering. Going past the ends is prevented only by the arrows
    /// being hidden on the first and last page, which keeps pageIndex ± 1 inside the grid.
    /// </summary>
    void SwitchPage(bool next) 
    {
        int value = 0;
        if (next)
        {
            value = 1;
        }
        else 
        {
            value = -1;
        }

        GameObject activeTab = GetActiveTab();

        activeTab.GetComponentInChildren<UICenterOnChild>().CenterOn(activeTab.transform.GetChild(0).GetChild(pageIndex + value));
    }

    /// <summary>
    /// Returns null if no tab is active.
    /// </summary>
    GameObject GetActiveTab() 
    {
        if (hintsTab.activeSelf)
        {
            return hintsTab;
        }
        else 
        {
            if (powerUpsTab.activeSelf)
            {
                return powerUpsTab;
            }
            else 
            {
                if (bugsTab.activeSelf)
                {
                    return bugsTab;
                }
            }
        }
        return null;
    }

    void SetArrows(bool left = true, bool right = true) {
        leftArrow.SetActive(left);
        rightArrow.SetActive(right);
    }

    GameObject GetActiveIndicator()
    {   
       
        if (hintsIndicator.activeSelf)
        {
            return hintsIndicator;
        }
        else
        {
            if (powerUpsIndicator.activeSelf)
            {
                return powerUpsIndicator;
            }
            else
            {
                if (bugsIndicator.activeSelf) {
                    return bugsIndicator;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// The group is set on the prefab before cloning, so every indicator made from it joins this
    /// tab's group. Each key gets a page under the tab's first child, initialised through FirstInit
    /// (text now, images later), plus an indicator that records the page index and the tab.
    /// Example: three keys give pages 0, 1, 2 and indicators 0, 1, 2.
    /// </summary>
    void InitTab(System.Collections.Generic.List<string> list, GameObject prefab, GameObject pages, GameObject indicator, int groupIndex) 
    { 
        int i = 0;
        pageIndicatorPrefab.GetComponent<UIToggle>().group = groupIndex;
        foreach (string key in list)
        {   
            // Add pages for scroll
            GameObject infoObj = NGUITools.AddChild(pages.transform.GetChild(0).gameObject, prefab);
            infoObj.SendMessage("FirstInit", key);
            infoObj.GetComponent<InfoPage>().index = i;
            //Add toggle button 
            GameObject pageIndicatorObject = NGUITools.AddChild(indicator, pageIndicatorPrefab);
            pageIndicatorObject.GetComponent<IndexOfIndicator>().index = i;
            pageIndicatorObject.GetComponent<IndexOfIndicator>().activeTab = pages;

            i++;
        }
        // Reads the indicator strip's first child, so the list needs at least one key.
        indicator.transform.GetChild(0).GetComponent<UIToggle>().value = true;

        pages.GetComponentInChildren<UIGrid>().Reposition();
        indicator.GetComponent<UITable>().Reposition();

        // Hooks centering to Pager, which drives the indicators, arrows and lazy loading.
        pages.GetComponentInChildren<UICenterOnChild>().onCenter = Pager;
    }
}
