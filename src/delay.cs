/*
 * Hides its GameObject at Start and reactivates it after delayTime seconds through
 * M6Main.Instance.DelayExecute.
 */
using UnityEngine;

using Galletor.Hunter;

public class Delay : MonoBehaviour
{
    public float delayTime = 1;
    void Start()
    {
        Handle();
    }

    public void Handle()
    {
        M6Main.Instance.DelayExecute(delayTime, delegate {
            gameObject.SetActive(true);
        });

        gameObject.SetActive(false);
    }
}
