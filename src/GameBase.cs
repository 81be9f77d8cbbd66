using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A MonoBehaviour that runs work later on its own coroutines, so the work stops with it.
/// </summary>
public class GameBase : MonoBehaviour
{
    /// <summary>
    /// Runs action after delay seconds of game time.
    /// </summary>
    public void DelayExecute(float delay, Action action)
    {
        StartCoroutine(delayExecute(delay, action));
    }

    private IEnumerator delayExecute(float delay, Action action)
    {
        yield return new WaitForSeconds(delay);
        if (action != null)
        {
            action();
        }
    }
}
