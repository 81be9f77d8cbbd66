/*
 * Sets the child Text image's sprite once in Awake, loading it from a path built by
 * ResourceManager.GetPath with flags false and true.
 */
using Galletor.Hunter.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.View.Adventure
{
    public class EndlessResetSuccesView : MonoBehaviour
    {
        private void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Adventure/Endless/zi-chongzhichenggong");
            transform.Find("Text").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
        }
    }
}
