/*
 * Reloads level data on tap. Refresh shows the red sprite, disables the collider and shows a
 * cover. OnRefresh only raises a flag, and Update consumes it to restore them, so the restore
 * happens in Update rather than inside the loader callback.
 */
using UnityEngine;

public class RefreshLevelsButton : MonoBehaviour
{
    public GameObject loadingCover;
    UISprite uiSprite;
    bool turnOff = false;

    void Start()
    {
        uiSprite = GetComponent<UISprite>();
    }

    public void Refresh()
    {
        uiSprite.spriteName = "objective_red";
        DataLoader.Instance.Load(new Callback(OnRefresh));
        GetComponent<BoxCollider2D>().enabled = false;
        loadingCover.SetActive(true);
    }

    void OnRefresh()
    {
        turnOff = true;
    }

    void Update()
    {
        if (turnOff)
        {
            uiSprite.spriteName = "objective_green";
            GetComponent<BoxCollider2D>().enabled = true;
            loadingCover.SetActive(false);
            turnOff = false;
        }
    }
}
