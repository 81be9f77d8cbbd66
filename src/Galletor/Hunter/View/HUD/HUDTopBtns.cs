/*
 * Sets the label sprites of the six HUD top buttons once in Awake. For each button,
 * ResourceManager.GetPath turns a "HUD/" name into a path, and the sprite loaded from that path
 * replaces the Image under the button. Each button needs an Image child, since the Find results
 * are used directly.
 */
using UnityEngine;
using UnityEngine.UI;

using Galletor.Hunter.Framework.Language;
using Galletor.Hunter.Manager;
using Galletor.Hunter.Util;


namespace Galletor.Hunter.View.HUD
{
    class HUDTopBtns : MonoBehaviour
    {
        void Awake()
        {
            string imgUrl = ResourceManager.GetPath(false, true, "HUD/" + "zi-chongzhi");
            transform.Find("RechargeBtn/Image").GetComponent<Image>().sprite = (ResourcesUtil.LoadSprite(imgUrl));

            imgUrl = ResourceManager.GetPath(false, true, "HUD/" + "zi-bangpai");
            transform.Find("FactionBtn/Image").GetComponent<Image>().sprite = (ResourcesUtil.LoadSprite(imgUrl));
            imgUrl = ResourceManager.GetPath(false, true, "HUD/" + "zi-zhandou");
            transform.Find("CombatBtn/Image").GetComponent<Image>().sprite = (ResourcesUtil.LoadSprite(imgUrl));

            imgUrl = ResourceManager.GetPath(false, true, "HUD/" + "zi-huanjing");
            transform.Find("DreamlandBtn/Image").GetComponent<Image>().sprite = (ResourcesUtil.LoadSprite(imgUrl));

            imgUrl = ResourceManager.GetPath(false, true, "HUD/" + "zi-huodong");
            transform.Find("ActivityBtn/Image").GetComponent<Image>().sprite = (ResourcesUtil.LoadSprite(imgUrl));
            // This path is the one for EmailBtn and is used by the assignment that follows.
            imgUrl = ResourceManager.GetPath(false, true, "HUD/" + "zi-youjian");

            transform.Find("EmailBtn/Image").GetComponent<Image>().sprite = (ResourcesUtil.LoadSprite(imgUrl));
        }

    }
}
