/*
 * Handles the Escape key in the main-menu and game scenes, using one instance that survives scene
 * loads. Each press plays a click through SoundManager, then the first case that applies wins. An
 * open popup is closed unless it is not free to close. In the game scene the pause button is
 * tapped. In the main menu the current view chooses between going back from the store, map or
 * credits, or asking to quit. A flag stops a second quit confirmation from stacking.
 */
using Audio;
using UnityEngine;

public class BackButtonController : MonoBehaviour
{

    public AudioClip backButtonSound;

    void Awake()
    {
        // The first instance persists across loads; later copies destroy their whole GameObject.
        if (_instance == null)
        {
            _instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    static BackButtonController _instance = null;

    public static BackButtonController Instance { get { return _instance; } }

    bool isQuitPopupOpened = false;

    void Update()
    {
        // Names are compared through the Scene enum's ToString, so presses in any other scene are
        // ignored.
        if (Application.loadedLevelName != Scene.MainMenu.ToString() && Application.loadedLevelName != Scene.Game.ToString())
            return;

        SystemBackBtn();
    }

    void SystemBackBtn()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The click plays even when the press is then swallowed by a popup that is not free to
            // close.
            SoundManager.Singleton.PlaySound(new Sound(backButtonSound));
            //IF POPUP IS CURRENTLY OPEN THEN CLOSE CURRENT POPUP
            if (PopupStack.popupsOpen && !PopupStack.CurrentPopup.GetComponent<Popup>().freeToClose)
                return;
            else if (PopupStack.popupsOpen)
            {
                PopupStack.Instance.SM_ClosePopup();
                return;
            }


            //SPECIAL HANDLERS FOR OTHER CASES
            if (Application.loadedLevelName == Scene.Game.ToString())
            {
                // Pausing is skipped while the tutorial is active or the level is restarting.
                if (!TutorialPanel.Instance.TutorialActive && !LevelController.Instance.isRestarting)
                    PauseButton.Instance.OnTap();
            }
            else if (MainViewManager.Instance.currentView == MainViewManager.Instance.storeView)
            {
                MainViewManager.Instance.OnBackFromStoreEvent();
            }
            else if (MainViewManager.Instance.currentView == MainViewManager.Instance.missionMapView)
            {
                MainViewManager.Instance.OnMainMenuEventFromMap();
            }
            else if (MainViewManager.Instance.currentView == MainViewManager.Instance.creditsView)
            {
                MainViewManager.Instance.OnMainMenuEvent();
            }

            //QUIT POPUP -- FINAL HANDLER
            else if (MainViewManager.Instance.currentView == MainViewManager.Instance.mainMenuView)
            {
                // The flag is cleared by either confirm callback.
                if (!isQuitPopupOpened)
                {
                    PopupStack.Instance.ShowConfirm("lbl_quitApplication", "btn_No", "btn_Yes",
                        _CloseQuitPopup,
                        _LeaveGame);

                    isQuitPopupOpened = true;
                }
            }

        }
    }

    private void _CloseQuitPopup()
    {
        isQuitPopupOpened = false;
    }

    public void _LeaveGame()
    {
        isQuitPopupOpened = false;
        // The popup is closed before the quit request.
        PopupStack.Instance.ClosePopup();
        Application.Quit();
    }


}
