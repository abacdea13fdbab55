/*
 * Entry component that either goes straight to the main menu or, on Android with expansion files
 * on, fetches the main OBB and waits for it before opening the menu. With the flag string at
 * "False", it contains no "APK" and converts to false, so the menu loads at once.
 */
using UnityEngine;
using System;



public class OBBDownloader : MonoBehaviour
{
#region fields

    private static OBBDownloader    _instance;
    private string                  useAPKExpansionFiles = "False";

    public  bool                    loaded;

    private string                  expPath;
    private bool                    downloadStarted;

#endregion



#region properties methods

    public static OBBDownloader Instance
    {
        get
        {
            return _instance;
        }
    }

#endregion

#region unity methods

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (!useAPKExpansionFiles.Contains("APK") && Convert.ToBoolean(useAPKExpansionFiles))
        {
            if (!GooglePlayDownloader.RunningOnAndroid())
            {
                return;
            }
            
            expPath = GooglePlayDownloader.GetExpansionFilePath();
            
            if (expPath == null)
            {
                Debug.Log("External storage is not available!");
            }
            else
            {
                String MainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
                // Logs the path relative to the expansion directory by cutting off its prefix.
                Debug.Log("Main = ..." + (MainPath == null ? " NOT AVAILABLE" : MainPath.Substring(expPath.Length)));
                if (MainPath == null)
                {
                    Debug.Log("BEFORE OBB FETCH " + Time.realtimeSinceStartup);
                    GooglePlayDownloader.FetchOBB();
                    Debug.Log("AFTER OBB FETCH " + Time.realtimeSinceStartup);
                    StartCoroutine("LoadScene");
                }
                
                // Set right after the fetch starts, before the file exists.
                loaded = true;
            }
        }
        else
        {
            loaded = true;
            Application.LoadLevel("MainMenu");
        }
    }

    /// <summary>
    /// Checks every half second until the main OBB path appears, then loads it once through the
    /// cache with version 0. It opens the menu only if that load has no error, and a later run
    /// skips the load and opens the menu directly.
    /// </summary>
    protected System.Collections.IEnumerator LoadScene()
    {
        string MainPath;
        do
        {
            yield return new WaitForSeconds(0.5f);
            MainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
        } while (MainPath == null);

        if (!downloadStarted)
        {
            downloadStarted = true;
            string uri = "file://" + MainPath;

            WWW www = WWW.LoadFromCacheOrDownload(uri, 0);
            yield return www;
            if (www.error == null)
            {
                Application.LoadLevel("MainMenu");
            }
        }
        else
        {
            Application.LoadLevel("MainMenu");
        }
    }

#endregion
}
