using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Galletor.Hunter.Util
{
    /// <summary>
    /// Shows a picture from the net on the RawImage beside it.
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    public class ImageDownloader : MonoBehaviour
    {
        private string mUrl;

        /// <summary>
        /// The last url asked for wins; a picture that fails to come leaves the image as it was.
        /// </summary>
        public void SetOnlineTexture(string url)
        {
            mUrl = url;
            StartCoroutine(download(url));
        }

        private IEnumerator download(string url)
        {
            WWW www = new WWW(url);
            yield return www;
            if (url != mUrl)
            {
                yield break;
            }
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("ImageDownloader, " + url + " -> " + www.error);
                yield break;
            }
            GetComponent<RawImage>().texture = www.texture;
        }
    }
}
