using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Framework.Resource;

namespace Galletor.Hunter
{
    /// <summary>
    /// Pictures the CDN serves (the gift packages' backgrounds), downloaded once and kept on the
    /// device, so later shows need no download.
    /// </summary>
    public class CDNDownloadController : MonoBehaviour
    {
        private static CDNDownloadController _instance;

        public static CDNDownloadController Instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject host = new GameObject(typeof(CDNDownloadController).ToString());
                    DontDestroyOnLoad(host);
                    _instance = host.AddComponent<CDNDownloadController>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Makes sure the picture is on the device; callback gets id back, and whether it is there.
        /// </summary>
        public void DownLoadGiftPackageTexture(int id, string path, Action<int, bool> callback)
        {
            if (File.Exists(localPath(path)))
            {
                callback(id, true);
                return;
            }
            StartCoroutine(download(path, (bytes) => callback(id, bytes != null)));
        }

        /// <summary>
        /// Puts the picture on image, from the device or, the first time, from the CDN.
        /// </summary>
        public void SetupGiftTexture(string path, RawImage image)
        {
            string file = localPath(path);
            if (File.Exists(file))
            {
                setTexture(image, File.ReadAllBytes(file));
                return;
            }
            StartCoroutine(download(path, (bytes) =>
            {
                // The dialog may have closed while the picture came.
                if (bytes != null && image != null)
                {
                    setTexture(image, bytes);
                }
            }));
        }

        /// <summary>
        /// Hands on the bytes once they are kept on the device, or null when the download failed.
        /// </summary>
        private IEnumerator download(string path, Action<byte[]> callback)
        {
            WWW www = new WWW(ResourceSystem.Instance.Config.CdnRoot + path);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("CDNDownloadController, " + path + " -> " + www.error);
                callback(null);
                yield break;
            }
            string file = localPath(path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllBytes(file, www.bytes);
            callback(www.bytes);
        }

        private static void setTexture(RawImage image, byte[] bytes)
        {
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
            image.texture = texture;
        }

        private static string localPath(string path)
        {
            return Path.Combine(Application.persistentDataPath, "CDN", path.Replace('/', '_'));
        }
    }
}
