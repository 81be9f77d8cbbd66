/*
 * Sets the sprites of two images under GemDetail/chooseBtn on Awake, each loaded from a path built
 * by ResourceManager.GetPath.
 */
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Framework;
using Galletor.Hunter.Framework.Common;
using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Util;
using Galletor.Hunter.Config;
using Galletor.Hunter.Model.User;
using Galletor.Hunter.Manager;

namespace Galletor.Hunter.View.Forge
{
    public class GemDetail : MonoBehaviour
    {
        void Awake()
        {
            string path = ResourceManager.GetPath(false, true, "Forge/zi-xiangqian");
            transform.Find("GemDetail/chooseBtn/ChooseIcon").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
            // The path variable is reused; the second sprite is resolved with the same GetPath
            // flags as the first.
            path = ResourceManager.GetPath(false, true, "Forge/hecheng-blue");
            transform.Find("GemDetail/chooseBtn/Compose").GetComponent<Image>().sprite = ResourcesUtil.LoadSprite(path);
        }
    }
}
