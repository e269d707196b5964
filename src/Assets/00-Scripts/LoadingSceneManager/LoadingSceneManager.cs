/*
 * Loads the "Main" scene additively behind a progress bar, then unloads build index 0 and counts
 * the time taken in 0.1-second steps. ClickLoading starts StartLoad and Timer. When StartLoad
 * finishes it sets isDone, starts StartUnLoad and calls Base.FF on objLoading. IsLoadGame keeps a
 * load or unload from starting while the other holds it, and isDone stops the timer and blocks any
 * further clicks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadingSceneManager : MonoBehaviour
{
    public UI2DSprite bar;
    public UILabel time;
    public UILabel textScript;

    public GameObject objLoading;
    
    AsyncOperation async = null;

    bool IsLoadGame = false;
    bool isDone = false;

    float timer;

    public IEnumerator StartLoad(string strSceneName)
    {
        if (IsLoadGame == false)
        {
            IsLoadGame = true;

            // Additive mode keeps the current scene loaded until StartUnLoad removes it.
            async = SceneManager.LoadSceneAsync(strSceneName, LoadSceneMode.Additive);

            while (!async.isDone)
            {
                // Progress runs from 0 to 1 and is shown as a whole percentage, e.g. 0.45 shows
                // "45".
                textScript.text = Mathf.RoundToInt(async.progress * 100.0f).ToString();
                bar.fillAmount = async.progress;

                // Yielding a plain value waits one frame before the next progress update.
                yield return true;
            }

            isDone = true;

            Debug.Log(timer);
            
            // The flag has to be cleared before StartUnLoad starts, or its own check would skip
            // the unload.
            IsLoadGame = false;
            StartCoroutine("StartUnLoad");

            Base.FF(objLoading);
        }
    }

    public IEnumerator StartUnLoad()
    {
        if (IsLoadGame == false)
        {
            IsLoadGame = true;

            // Build index 0 is the first scene in the build list.
            async = SceneManager.UnloadSceneAsync(0);

            while (!async.isDone)
            {
                textScript.text = Mathf.RoundToInt(async.progress * 100.0f).ToString();
                bar.fillAmount = async.progress;

                yield return true;
            }

            isDone = true;

            Debug.Log(timer);
        }
    }

    public void ClickLoading()
    {
        // Once loading has finished, further clicks return here.
        if (isDone == true) return;

        timer = 0;
        StartCoroutine("StartLoad", "Main");
        StartCoroutine("Timer");
    }

    public IEnumerator Timer()
    {
        // The timer runs in 0.1-second steps until StartLoad sets isDone, so the final time can be
        // up to one step late.
        while (!isDone)
        {
            yield return new WaitForSeconds(0.1f);
            timer += 0.1f;
            time.text = timer.ToString();
        }
    }
}
