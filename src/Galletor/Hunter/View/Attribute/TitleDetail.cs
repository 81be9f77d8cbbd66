/*
 * Sets up one title icon button: it loads the icon, greys it out when the title is not owned, and
 * passes its title to the callback when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Galletor.Hunter.Model.VO.Common;
using System;
using Galletor.Hunter.Framework.Common;

namespace Galletor.Hunter.View.Attribute
{
    public class TitleDetail : MonoBehaviour
    {
        private TitleVo _info;
        public void Init(TitleVo info, bool hasget, Action<TitleVo> callback)
        {
            _info = info;
            if (info != null)
            {
                // A null title shows the title_00 icon; clicking it passes null, which the dialog
                // treats as "no title".
                GetComponent<Image>().sprite = ResourcesUtil.LoadSprite("icon/" + _info.title);
            }
            else
            {
                GetComponent<Image>().sprite = ResourcesUtil.LoadSprite("icon/title_00");
            }
            if (!hasget)
            {
                Material material = Resources.Load<Material>("Materials/Grey Material");
                this.GetComponent<Image>().material = material;
            }
            // The lambda reads _info when clicked, so it passes whatever title was stored last.
            this.GetComponent<Button>().onClick.AddListener(() => {
                callback(_info);
            });
        }
    }
}
