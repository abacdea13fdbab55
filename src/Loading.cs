/*
 * Starts loading the scene named by SceneLoader.ToLoad in the background when the component
 * starts, then waits frame by frame until it finishes.
 */
using System.Collections;
using UnityEngine;

public class Loading : MonoBehaviour
{
    AsyncOperation _operation;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(NewScene());
    }

    IEnumerator NewScene()
    {
        _operation = Application.LoadLevelAsync(SceneLoader.ToLoad.ToString());
        while (!_operation.isDone)
            yield return null;
    }
}
