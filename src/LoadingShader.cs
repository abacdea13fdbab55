/*
 * Shows a loading overlay while any blocker object is registered. GameSettings is added as a
 * blocker while its data is not loaded. Removing a blocker re-checks the set; once it is empty,
 * the overlay child is hidden for good and "DataLoaded" is broadcast. The Start check can hide the
 * overlay as well, but it broadcasts nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadingShader : MonoBehaviour
{
    private static LoadingShader _instance;
    
    public bool loaded;

    private GameObject _container;

    private List<Object> _blockers = new List<Object>();

    public static void AddBlocker(Object blocker)
    {
        // Both static helpers do nothing when no LoadingShader object can be found.
        if (Instance) {
            Instance.AddShaderBlocker(blocker);
        }
    }

    public static void RemoveBlocker(Object blocker)
    {
        if (Instance) {
            Instance.RemoveShaderBlocker(blocker);
        }
    }

    public static LoadingShader Instance
    {
        get
        {
            // The first access looks up the scene object named "LoadingShader" and registers
            // GameSettings as a blocker if its data is not loaded yet.
            if (_instance == null) {
                var instance = GameObject.Find("LoadingShader");

                if (instance) {
                    _instance = instance.GetComponent<LoadingShader>();

                    if (GameSettings.Instance.loaded == false) {
                        _instance.AddShaderBlocker(GameSettings.Instance);
                    }
                }
            }

            return _instance;
        }
        private set { _instance = value; }
    }

    public static bool Loaded
    {
        get
        {
            // With no instance there is nothing to wait for, so this reports loaded.
            return _instance ? _instance.loaded : true;
        }
    }

    private void AddShaderBlocker(Object blocker)
    {
        // The check keeps duplicates out, so one removal always frees a blocker.
        if (_blockers.Contains(blocker) == false) {
            _blockers.Add(blocker);
        }
    }

    private void RemoveShaderBlocker(Object blocker)
    {
        _blockers.Remove(blocker);
        CheckIfLoaded(true);
    }

    private void Awake()
    {
        Instance = this;

        if (GameSettings.Instance != null && GameSettings.Instance.loaded == false) {
            _instance.AddShaderBlocker(GameSettings.Instance);
        }

        // The overlay visuals are taken to be the first child.
        _container = transform.GetChild(0).gameObject;
    }
    

    private void Start()
    {
        CheckIfLoaded(false);
    }
    
    private void CheckIfLoaded(bool withEvent)
    {
        if (_blockers.Count == 0) {
            // Once loaded, the overlay never reappears, not even for a blocker added later.
            if (loaded == false) {
                loaded = true;
                _container.SetActive(false);

                if (withEvent) {
                    Messenger.Broadcast("DataLoaded");
                }
            }
        } else if (loaded == false) {
            _container.SetActive(true);
        }
    }
}
